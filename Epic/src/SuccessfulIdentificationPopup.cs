/*
 * Popup shown after a plant or elixir is identified. Init fills in the name, heading and rewards,
 * then starts a 2.7-second reveal driven by the material's _Progress value. Only when the reveal
 * finishes do the collect button and the Submit input action work. Collecting hands the option to
 * the RewardCollector and plays a one-second reverse reveal. The popup then destroys itself,
 * queuing the labels narration first when its conditions hold.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class SuccessfulIdentificationPopup : MonoBehaviour
{
    public GameObject mainContainer;
    public TextMeshProUGUI text_PlantName;
    public TextMeshProUGUI text_Identified;
    public GameObject button_Collect;
    public TextMeshProUGUI text_Collect;
    public TextMeshProUGUI text_Collect_Switch;
    public GameObject rewardsText;

    public RewardSection rewardsSection;

    RewardCollector rewardCollector;
    EventOption option;

    public RawImage image_RT;
    public Transform plantContainer;
    public GameObject plantSection;

    Plant plantUsed;
    bool canClickCollect;

    private void Awake()
    {
        // Clones the material so that animating _Progress changes only this popup; OnDestroy frees
        // the clone.
        image_RT.material = Instantiate(image_RT.material);
        image_RT.material.SetFloat("_Progress", 0);
        plantSection.SetActive(false);

        rewardCollector = FindObjectOfType<RewardCollector>();
    }

    /// <summary>
    /// Forwards to the two-argument Init, which does all the setup.
    /// </summary>
    public void Init(Plant plant, EventOption _option, CharacterData character)
    {
        Init(plant, _option);
    }


    public void Init(Plant plant, EventOption _option)
    {
        plantUsed = plant;
        option = _option;
        gameObject.SetActive(true);

        GameObject largeImage = Instantiate(option.plantRequired.large, plantContainer);
        if(option.plantRequired is ElixirData)
        {
            largeImage.GetComponentInChildren<Liquid>().enabled = false;
        }

        text_PlantName.text = option.plantRequired.localisedPlantName;

        if(option.plantRequired is ElixirData)
        {
            text_Identified.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation("elixir_identified");
        }
        else
        {
            text_Identified.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation("plant_identified");
        }

        rewardsSection.UpdateRewardDisplay(option.rewards);

        // With no desk items, plants or book pages, both button labels read "ok" and the rewards
        // heading is hidden; otherwise both read "collect".
        if (!RewardsExist(option.rewards))
        {
            text_Collect_Switch.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation("ok");
            text_Collect.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation("ok");
            rewardsText.SetActive(false);
        }
        else
        {
            text_Collect_Switch.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation("collect");
            text_Collect.text = NormeRio.Localization.LocalizationService.GetPhraseTranslation("collect");
        }


        AnimateIn();
    }

    /// <summary>
    /// Returns true as soon as any of the three reward arrays has at least one entry.
    /// </summary>
    bool RewardsExist(EventReward rewards)
    {
        if(rewards.deskItems.Length > 0)
        {
            return true;
        }
        if(rewards.plants.Length > 0)
        {
            return true;
        }
        if(rewards.plant_BookPages.Length > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the render-texture image and moves the real panel far to the right (x = 10000), so
    /// only the image is seen during the effect.
    /// </summary>
    void PrepareToAnimate()
    {
        image_RT.gameObject.SetActive(true);

        Vector3 localPosition = mainContainer.transform.localPosition;
        localPosition.x = 10000;
        mainContainer.transform.localPosition = localPosition;
    }

    float time = 2.7f;
    void AnimateIn()
    {
        PrepareToAnimate();

        plantSection.SetActive(true);
        image_RT.material.SetFloat("_Progress", 0);

        // Tweens _Progress from 0 to 1 over 2.7 seconds with cubic ease in and out; OnAnimatedIn
        // runs at the end.
        LeanTween.value(gameObject, 0, 1, time).setEase(LeanTweenType.easeInOutCubic).setOnUpdate(OnUpdateVal).setOnComplete(OnAnimatedIn);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.fieryWhoosh, 0.5f, false);
    }

    void AnimateInSecondary()
    {
    }

    /// <summary>
    /// Swaps the image for the real panel, back at x = 0, and only then allows collecting, so input
    /// during the reveal is ignored.
    /// </summary>
    void OnAnimatedIn()
    {
        image_RT.gameObject.SetActive(false);
        Vector3 localPosition = mainContainer.transform.localPosition;
        localPosition.x = 0;
        mainContainer.transform.localPosition = localPosition;

        canClickCollect = true;
    }

    void OnUpdateVal(float val)
    {
        image_RT.material.SetFloat("_Progress", val);
    }

    void AnimateOut()
    {
        PrepareToAnimate();

        // Plays the reveal backwards, from 1 to 0 over one second and without the reveal's easing,
        // then runs OnComplete.
        LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate(OnUpdateVal).setOnComplete(OnComplete);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.fieryWhoosh, 0.5f, false);
    }

    void OnComplete()
    {
        // The labels narration is queued only when the player has not labelled yet and the
        // previous visit index is 3.
        if (!PlayerData.instance.hasLabelled && PlayerData.instance.prevVisitIndex == 3)
        {
            NarrationHandler.AddNarration(NormeRio.Localization.LocalizationService.GetPhraseTranslation("narration_labels"));
        }
        Destroy(gameObject);
    }

    PlayerInput playerInput;
    InputAction submitAction;
    /// <summary>
    /// Finds the PlayerInput and its Submit action once and caches them. Subscribing here and
    /// unsubscribing in OnDisable stops Submit from reaching a disabled or destroyed popup.
    /// </summary>
    private void OnEnable()
    {
        if (playerInput == null)
        {
            playerInput = FindObjectOfType<PlayerInput>();
        }
        if (submitAction == null)
        { 
            submitAction = playerInput.actions["Submit"];
        }
        submitAction.performed += OnSubmit;
    }

    private void OnDisable()
    {
        submitAction.performed -= OnSubmit;
    }

    private void OnDestroy()
    {
        // The material copy made in Awake belongs to this popup alone.
        if (image_RT != null)
        {
            Destroy(image_RT.material);
        }
    }

    void OnSubmit(InputAction.CallbackContext obj)
    {
        OnClickCollect();
    }

    public void OnClickCollect()
    {
        // canClickCollect is cleared after collecting, so repeated clicks or Submit presses during
        // the exit collect the rewards only once.
        if (!canClickCollect)
        {
            return;
        }
        // Looks the collector up again if it was not found in Awake.
        if (rewardCollector == null)
        {
            rewardCollector = FindObjectOfType<RewardCollector>();
        }

        rewardCollector.CollectRewards(option, button_Collect.transform);
        AnimateOut();

        canClickCollect = false;
    }
}
