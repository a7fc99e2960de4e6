/*
 * Runs an inspection panel with one slot. It polls the slot each frame to show the held item's
 * examine text, or the default tooltip when the slot is empty. Close runs an exit animation and
 * hides the panel when it ends; it can be triggered by the Cancel input action while enabled, or
 * called directly.
 */
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;
using NormeRio.Localization;

public class ExaminePlantPopup : MonoBehaviour
{
    public TextMeshProUGUI text_Info;
    public PlantSlot plantSlot;
    public EntryAnimBase anim;

    public GameObject bios;
    public GameObject itemInspect;

    public PlayerInput playerInput;

    InputAction cancelAction;

    Plant slotWasOccupiedBy;

    string phrase_defaultText = "tooltip_inspect";

    void Awake()
    {
        text_Info.text = LocalizationService.GetPhraseTranslation(phrase_defaultText);
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.openInspectArea, 0.5f);
        if (cancelAction == null)
        {
            // The action is looked up once, on first enable, and reused afterwards.
            cancelAction = playerInput.actions["Cancel"];
        }
        // Subscribed only while enabled, so Cancel affects the panel only while it is visible.
        cancelAction.performed += OnCancel;
    }

    void OnDisable()
    {
        if (cancelAction != null)
        {
            cancelAction.performed -= OnCancel;
        }
    }

    void OnCancel(InputAction.CallbackContext obj)
    {
        if (!GlobalReferences.settingsAreEnabled)
        {
            Close();
        }
    }

    bool closing = false;
    public void Close()
    {
        // Closing is refused while either inner panel is active.
        if (itemInspect.activeInHierarchy || bios.activeInHierarchy) return;
        // Guards against starting a second exit animation while one is already running; Hide
        // clears it when the animation finishes.
        if (closing) return;

        closing = true;

        plantSlot.ReleaseCurrentPlant();

        anim.AnimateOut(Hide);
    }

    void Hide()
    {
        closing = false;

        gameObject.SetActive(false);
    }

    public void AddPlant(Plant plant)
    {
        // Reset so the panel can close again if it is reopened in the middle of a close animation.
        closing = false;

        gameObject.SetActive(true);
        anim.AnimateIn();

        plantSlot.AddPlantThatIsntBeingDragged(plant);
    }

    void Update()
    {
        if (plantSlot.isOccupied)
        {
            // Comparing with the previous frame's item means the text and sound fire once per
            // change, not every frame.
            if (slotWasOccupiedBy != plantSlot.currentPlant)
            {
                OnNewPlantAdded();
            }
        }
        else
        {
            if (slotWasOccupiedBy != plantSlot.currentPlant)
            {
                text_Info.text = LocalizationService.GetPhraseTranslation(phrase_defaultText);
            }
        }

        // Recorded after both checks so the next frame compares against this frame's item.
        slotWasOccupiedBy = plantSlot.currentPlant;
    }

    void OnNewPlantAdded()
    {
        text_Info.text = plantSlot.currentPlant.GetExamineInfo();
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.inspectPlant, 0.4f);
    }
}
