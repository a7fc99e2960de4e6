/*
 * Runs a label-editing popup for the plant held in a PlantSlot. While enabled, it focuses the text
 * field and loads the saved label text and colour whenever the slot's plant changes. It mirrors
 * its background and contents when its corner passes the right screen edge. The Done button or the
 * Enter action saves the text and chosen colour to the plant's saved data, then releases the plant
 * from the slot and clears the field.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class PlantLabelPopup : MonoBehaviour
{
    /// <summary>
    /// Which way the popup faces, so each flip is applied once when the edge test changes rather
    /// than every frame.
    /// </summary>
    bool facingRight = true;
    public Camera cam;
    public Transform background;
    public Transform container;
    public TMP_InputField text_Input;
    public Button button_Done;
    public PlantSlotMini plantSlotMini;
    public PlantSlot plantSlot;
    public Button[] colourButtons;
    UnityAction[] colourButtonListeners;
    public Sprite[] colouredLabels;

    public Image image_Label;
    /// <summary>
    /// Index into colouredLabels, saved with the label on Done.
    /// </summary>
    int labelColour;

    /// <summary>
    /// Plant whose saved label was last loaded. It is reset on enable so the current plant is
    /// loaded again.
    /// </summary>
    Plant prevPlant;

    bool waitingForFocus;

    RectTransform rt;

    [SerializeField] public PlayerInput playerInput;
    InputAction enterAction;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        SetLabelColour(0);
    }

    void OnEnable()
    {
        prevPlant = null;

        button_Done.onClick.AddListener(OnClickDone);
        CheckForNewPlant();

        // Focus is requested on the first Update after enabling.
        waitingForFocus = true;

        // index is copied per iteration so each lambda gets its own button index. The lambdas are
        // kept so that OnDisable removes the same delegates.
        colourButtonListeners = new UnityAction[colourButtons.Length];
        for (int i = 0; i < colourButtons.Length; i++)
        {
            int index = i;
            colourButtonListeners[i] = () => OnClickColourButton(index);
            colourButtons[i].onClick.AddListener(colourButtonListeners[i]);
        }

        // The Enter action is looked up once and kept across enable cycles.
        if (enterAction == null)
            enterAction = playerInput.actions["Enter"];
        enterAction.performed += OnPressedEnter;
    }

    void OnDisable()
    {
        button_Done.onClick.RemoveListener(OnClickDone);

        for (int i = 0; i < colourButtons.Length; i++)
        {
            colourButtons[i].onClick.RemoveListener(colourButtonListeners[i]);
        }

        enterAction.performed -= OnPressedEnter;
    }

    void OnPressedEnter(InputAction.CallbackContext obj)
    {
        OnClickDone();
    }

    void OnClickColourButton(int index)
    {
        SetLabelColour(index);
    }

    void SetLabelColour(int index)
    {
        labelColour = index;
        image_Label.sprite = colouredLabels[index];
    }

    void Update()
    {
        if(waitingForFocus)
        {
            text_Input.ActivateInputField();
            text_Input.Select();
            waitingForFocus = false;
        }

        CheckForNewPlant();

        CheckForScreenEdge();
    }

    void CheckForScreenEdge()
    {
        // rect.max is scaled by 0.01, added to the world position and projected to screen pixels,
        // then tested against Screen.width.
        Vector2 maxScreenpos = cam.WorldToScreenPoint((Vector2)rt.position + rt.rect.max * 0.01f);


        Vector3 localScaleBG = background.localScale;
        Vector3 localPosContainer = container.localPosition;
        // Flipping negates the background's x scale and the container's x position, so a second
        // flip restores both.
        if (maxScreenpos.x > Screen.width)
        {
            if (facingRight == true)
            {
                facingRight = false;

                localScaleBG.x *= -1;
                background.localScale = localScaleBG;

                localPosContainer.x *= -1;
                container.localPosition = localPosContainer;
            }
        }
        else
        {
            if (facingRight == false)
            {
                facingRight = true;

                localScaleBG.x *= -1;
                background.localScale = localScaleBG;

                localPosContainer.x *= -1;
                container.localPosition = localPosContainer;
            }
        }
    }

    void CheckForNewPlant()
    {
        // A plant's saved label is loaded only when the slot holds a different plant than last
        // time, so the typed text isn't overwritten every frame.
        if (plantSlot.currentPlant != null && plantSlot.currentPlant != prevPlant)
        {
            SavedPlant savedPlant = PlayerData.instance.GetSavedPlant(plantSlot.currentPlant.plantData.plantID);

            string plantName = savedPlant.label;
            // Blank or whitespace-only labels load as an empty field.
            if (!string.IsNullOrWhiteSpace(plantName))
                text_Input.text = plantName;
            else
                text_Input.text = "";

            SetLabelColour(savedPlant.labelColour);

            prevPlant = plantSlot.currentPlant;

            text_Input.ActivateInputField();
            text_Input.Select();
        }
    }

    void OnClickDone()
    {
        if (plantSlot.currentPlant != null)
        {
            // Line breaks are stripped before saving so the label stays on one line.
            text_Input.text = text_Input.text.Replace("\r", "").Replace("\n", "");
            PlayerData.instance.GetSavedPlant(plantSlot.currentPlant.plantData.plantID).SetLabel(text_Input.text, labelColour);
            plantSlot.currentPlant.OnUpdatedLabel();
            PlayerData.instance.hasLabelled = true;
        }

        // Whether or not a plant was held, the slot is released, the mini slot is told dragging
        // stopped, and the field is cleared.
        plantSlot.ReleaseCurrentPlant();
        plantSlotMini.OnStopDraggingPlant();
        text_Input.text = "";

        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.writeLabel);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.finishLabel);
    }
}
