/*
 * Runs a locked box that opens only when the required plant is placed in its slot. Update polls
 * the slot every frame until the saved opened flag is set. The right plant, or any plant while the
 * cheat flag is on, triggers Open. Any other plant is ejected and reported to the
 * WrongPlantHandler. Open saves the flag, plays the Spine open animation, adds a note item to the
 * desk, and moves the lid so it can be destroyed when the animation completes.
 */
using UnityEngine;
using UnityEngine.Events;
using Spine;


public class TreasureBox : MonoBehaviour
{
    public PlantData plantRequired;
    public PlantSlot plantSlot;
    public PlantSlotMini plantSlotMini;

    public ItemData note;

    public Spine.Unity.SkeletonGraphic skeletongGraphic;

    WrongPlantHandler wrongPlantHandler;

    public Transform lidAnim;
    [Spine.Unity.SpineAnimation]public string openAnim;

    void Awake()
    {
        // Looked up once by type, so it is expected to exist in the scene when this box wakes.
        wrongPlantHandler = FindObjectOfType<WrongPlantHandler>();
    }

    void Start()
    {
        // On reload after the box was opened, the slot is hidden and the lid removed, so the box
        // appears already open.
        if (PlayerData.instance.boxHasBeenOpened)
        {
            plantSlot.gameObject.SetActive(false);
            Destroy(lidAnim.gameObject);
        }
    }

    void Update()
    {
        if(!PlayerData.instance.boxHasBeenOpened && plantSlot.currentPlant != null)
        {
            // The cheat flag makes any plant count as the required one.
            if (plantSlot.currentPlant.plantData == plantRequired || PlayerData.instance.acceptAnyPlantCheatEnabled)
            {
                Open();
            }
            else
            {
                WrongPlant();
            }
        }
    }

    void WrongPlant()
    {
        // The plant is released and dragging stopped before reporting, so the slot is empty on the
        // next Update check.
        plantSlot.ReleaseCurrentPlant();
        plantSlotMini.OnStopDraggingPlant();
        wrongPlantHandler.OnWrongPlantUsed(plantSlot, NormeRio.Localization.LocalizationService.GetPhraseTranslation("narration_box"));
    }

    void Open()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.useRightPlant, 1f, false);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodenBoxOpen, 1f, false);

        // The flag is set first, so Update's check fails from the next frame on and Open runs only
        // once.
        PlayerData.instance.boxHasBeenOpened = true;
        plantSlot.ReleaseCurrentPlant();
        plantSlot.gameObject.SetActive(false);
        // Clearing tracks and restoring the setup pose makes the open animation start from a known
        // pose.
        skeletongGraphic.AnimationState.ClearTracks();
        skeletongGraphic.Skeleton.SetBonesToSetupPose();
        skeletongGraphic.Skeleton.SetSlotsToSetupPose();

        skeletongGraphic.AnimationState.SetAnimation(0, openAnim, false).Complete += OnLidOpenAnimComplete;

        // The note is added to the desk in relation to this box's own DeskItem.
        GetComponentInParent<Desk>().AddItem(note, GetComponent<DeskItem>());

        // The lid is moved out to the box's parent and placed two sibling indices after the box,
        // so it draws above the box during the animation.
        lidAnim.SetParent(transform.parent);
        lidAnim.SetSiblingIndex(transform.GetSiblingIndex() + 2);
    }

    void OnLidOpenAnimComplete(TrackEntry trackEntry)
    {
        // Unsubscribes before destroying the lid so the handler does not stay attached to the
        // track entry.
        trackEntry.Complete -= OnLidOpenAnimComplete;
        Destroy(lidAnim.gameObject);
    }
}
