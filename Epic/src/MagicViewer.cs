/*
 * Gates a plant-identification viewer: until the required plant lands in its slot, the camera
 * renders the inactive culling mask, and once activated it renders the active mask, plays its
 * Spine activation animation and then loops an idle one. The activated flag lives in PlayerData,
 * so Start restores the active look when it is already set. Update polls the slot while that flag
 * is false, and the BroughtToTop handlers share magnifyingLayerVisible with Activate to choose
 * whether the magnifying-glass layer is added to the mask.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using NormeRio.Localization;

public class MagicViewer : MonoBehaviour
{
    public GameEvent onPlantIdentified;
    public PlantData plantRequired;
    public PlantSlot plantSlot;
    public PlantSlotMini plantSlotMini;
    public Camera cam;
    public LayerMask camCullingMask_Inactive;
    public LayerMask camCullingMask_Active;
    public LayerMask magnifyingGlassLayer;
    public SkeletonGraphic skeletongGraphic;
    public CardAnimEffect cameraEffect;
    WrongPlantHandler wrongPlantHandler;
    public GameEvent resetHintActionEvent;

    [SpineAnimation] public string activatedIdleAnim;
    [SpineAnimation] public string activateAnim;
    [SpineAnimation] public string wrongPlantAnim;

    /// <summary>
    /// Set by the BroughtToTop handlers, so activating while the viewer is on top keeps the
    /// magnifying-glass layer visible.
    /// </summary>
    bool magnifyingLayerVisible = false;

    void Awake()
    {
        if (cameraEffect != null)
        {
            cameraEffect.enabled = false;
        }
        cam.cullingMask = camCullingMask_Inactive;
        wrongPlantHandler = FindObjectOfType<WrongPlantHandler>();
    }

    void Start()
    {
        if (PlayerData.instance.viewingDeviceHasBeenActivated)
        {
            if (cameraEffect != null)
            {
                cameraEffect.enabled = true;
            }
            cam.cullingMask = camCullingMask_Active;
            skeletongGraphic.AnimationState.SetAnimation(0, activatedIdleAnim, true);
            plantSlot.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (!PlayerData.instance.viewingDeviceHasBeenActivated)
        {
            if (plantSlot.currentPlant != null)
            {
                // The cheat flag makes any plant count as the required one.
                if (plantSlot.currentPlant.plantData == plantRequired || PlayerData.instance.acceptAnyPlantCheatEnabled)
                {
                    Activate();
                }
                else
                {
                    WrongPlant();
                }
            }
        }
    }

    void WrongPlant()
    {
        // Update calls this on every frame that the slot holds a non-matching plant, so the plant
        // is handed back here first.
        plantSlot.ReleaseCurrentPlant();
        plantSlotMini.OnStopDraggingPlant();
        skeletongGraphic.AnimationState.SetAnimation(0, wrongPlantAnim, false);
        wrongPlantHandler.OnWrongPlantUsed(plantSlot, LocalizationService.GetPhraseTranslation("narration_mistake"));
    }

    void Activate()
    {
        // Setting the flag first stops Update from reaching Activate or WrongPlant on later
        // frames.
        PlayerData.instance.viewingDeviceHasBeenActivated = true;
        if (magnifyingLayerVisible)
        {
            cam.cullingMask = camCullingMask_Active + magnifyingGlassLayer;
        }
        else
        {
            cam.cullingMask = camCullingMask_Active;
        }
        // Reads currentPlant before ReleaseCurrentPlant below hands the plant back.
        PlayerData.instance.OnPlantIdentified(plantSlot.currentPlant);
        onPlantIdentified.Raise();
        plantSlot.ReleaseCurrentPlant();
        plantSlot.gameObject.SetActive(false);

        if (cameraEffect != null)
        {
            cameraEffect.enabled = true;
        }

        // Clearing the tracks and resetting bones and slots to the setup pose starts the
        // activation animation from a neutral pose, not from whatever an earlier wrong-plant
        // animation left.
        skeletongGraphic.AnimationState.ClearTracks();
        skeletongGraphic.Skeleton.SetBonesToSetupPose();
        skeletongGraphic.Skeleton.SetSlotsToSetupPose();

        TrackEntry trackEntry = skeletongGraphic.AnimationState.SetAnimation(0, activateAnim, false);
        trackEntry.Complete += OnActivateAnimComplete;

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.startViewer, 1f, false);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant, 1f, false);
        resetHintActionEvent.Raise();

        // The true argument includes inactive desk items, so items hidden at this moment are
        // notified too.
        foreach (DeskItem deskItem in FindObjectsOfType<DeskItem>(true))
        {
            deskItem.OnActivatedMagicViewer();
        }

        SteamAchievements.AwardAchievement("HiddenTexts");
    }

    private void OnActivateAnimComplete(TrackEntry trackEntry)
    {
        // Unsubscribes so the idle swap runs once for this track entry.
        trackEntry.Complete -= OnActivateAnimComplete;
        skeletongGraphic.AnimationState.SetAnimation(0, activatedIdleAnim, true);
    }

    public void OnMagnifyingGlassBroughtToTop()
    {
        magnifyingLayerVisible = false;
        if (PlayerData.instance.viewingDeviceHasBeenActivated)
        {
            cam.cullingMask = camCullingMask_Active;
        }
        else
        {
            cam.cullingMask = camCullingMask_Inactive;
        }
    }

    /// <summary>
    /// Adds the magnifying-glass layer bits to the base mask for the current activation state;
    /// OnMagnifyingGlassBroughtToTop removes them again.
    /// </summary>
    public void OnMagicViewerBroughtToTop()
    {
        magnifyingLayerVisible = true;
        if (PlayerData.instance.viewingDeviceHasBeenActivated)
        {
            cam.cullingMask = camCullingMask_Active + magnifyingGlassLayer;
        }
        else
        {
            cam.cullingMask = camCullingMask_Inactive + magnifyingGlassLayer;
        }
    }
}
