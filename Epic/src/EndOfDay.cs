/*
 * Runs the end-of-day scene. On start it fades in and prepares a face-down card for the current
 * day's clue. Clicking the deck flips the card once, shows the prologue and the Start New Day
 * button, and enables that button half a second later. A click can come from the mouse hovering
 * the deck or from the Click input action. The button then fades out and NewDay grants the clue,
 * advances the day, saves and loads the main scene. The clicked and canClickNewDay flags keep the
 * flip and the day change to a single run each.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;

public class EndOfDay : MonoBehaviour
{
    private CursorMode cursorMode = CursorMode.Auto;
    /// <summary>
    /// Pixel offset inside the cursor image that acts as the click point; it is used both when
    /// setting the button cursor and when resetting it.
    /// </summary>
    private Vector2 hotSpot = new Vector2(9, 6);

    public SimpleEntryAnimFade fadeAnim;
    public SwitchableGameObject button_StartNewDay;
    public EntryAnimBase anim_button_ContinueSwitch;

    public AllCharacterVisits allVisits;

    public CardAnimation cardAnim;

    public GameObject prologueDisplay;

    public GameEventWithObject event_trySelectButton;

    public PlayerInput playerInput;
    private InputAction clickAction;
    /// <summary>
    /// Stays false until 0.5 seconds after the card flips, so the button cannot be used before it
    /// appears.
    /// </summary>
    private bool canClickNewDay;
    /// <summary>
    /// True if last frame's ray hit the deck, so the cursor is swapped only when the mouse enters
    /// or leaves the deck, not every frame.
    /// </summary>
    private bool wasOverDeck;
    /// <summary>
    /// Set when the deck is first clicked and never cleared, which makes the flip happen only once.
    /// </summary>
    private bool clicked;

    private void Awake()
    {
        // Hidden until OnClickedDeck reveals them after the flip.
        prologueDisplay.SetActive(false);
        button_StartNewDay.gameObject.SetActive(false);
    }

    private void Start()
    {
        // The card shows the same clue that NewDay later grants.
        cardAnim.Init(allVisits.GetCurrentDay().clueAtEndOfDay);
        fadeAnim.AnimateIn(OnAnimatedIn);
    }

    private void OnAnimatedIn()
    {
        fadeAnim.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The action is looked up once and cached; subscribing here and unsubscribing in OnDisable
        // keeps the handler attached only while enabled.
        if (clickAction == null)
            clickAction = playerInput.actions["Click"];
        clickAction.performed += OnClickAction;
    }

    private void OnDisable()
    {
        clickAction.performed -= OnClickAction;
    }

    private void OnClickAction(InputAction.CallbackContext obj)
    {
        // Clicks are ignored while the settings screen is open.
        if (!GlobalReferences.settingsAreEnabled)
        {
            // With nothing selected, the button's gamepad object is requested as the selection so
            // gamepad navigation has a focus.
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                event_trySelectButton.Raise(button_StartNewDay.gamepadObject);
            }
            OnClickedDeck();
        }
    }

    public void OnClickStartNewDay()
    {
        if (!canClickNewDay)
            return;
        // Cleared before the fade so a second press during the fade does nothing.
        canClickNewDay = false;
        fadeAnim.gameObject.SetActive(true);
        fadeAnim.AnimateOut(NewDay);
    }

    private void NewDay()
    {
        // The clue is granted before NewDay and the saves, so the saved data includes it.
        ClueData clue = allVisits.GetCurrentDay().clueAtEndOfDay;
        if (!PlayerData.instance.ItemIsOwned(clue))
        {
            PlayerData.instance.OnItemCollected(clue.itemID);
        }
        PlayerData.instance.NewDay();
        PlayerData.instance.currentScene = "Main";
        PlayerData.SaveUserData();
        PlayerData.Autosave();
        LoadingScreen.LoadScene("Main");
    }

    private void Update()
    {
        if (Mouse.current != null)
        {
            // The ray from the mouse position is tested only against the 3DItems layer, and any
            // hit there counts as the deck.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(GlobalReferences.GetMousePos()), out RaycastHit hit, Mathf.Infinity, LayerMask.GetMask(new string[] { "3DItems" })))
            {
                if (!clicked)
                {
                    if (!wasOverDeck)
                    {
                        Cursor.SetCursor(GlobalReferences.Instance.buttonCursor, hotSpot, cursorMode);
                    }
                    if (Mouse.current.leftButton.wasPressedThisFrame)
                    {
                        OnClickedDeck();
                    }
                }
                // Set even after the flip, so leaving the deck still resets the cursor through the
                // branch below.
                wasOverDeck = true;
            }
            else if (wasOverDeck)
            {
                Cursor.SetCursor(null, hotSpot, cursorMode);
                wasOverDeck = false;
            }
        }
    }

    private void OnClickedDeck()
    {
        if (!clicked)
        {
            // Set first so a mouse click and the Click action in the same frame flip the card only
            // once.
            clicked = true;
            Cursor.SetCursor(null, hotSpot, cursorMode);
            cardAnim.DoAnim(allVisits.GetCurrentDay().clueAtEndOfDay);
            prologueDisplay.SetActive(true);
            button_StartNewDay.gameObject.SetActive(true);
            // After 0.5 seconds, SetCanClickNewDay lets OnClickStartNewDay proceed.
            LeanTween.delayedCall(0.5f, SetCanClickNewDay);
            event_trySelectButton.Raise(button_StartNewDay.gamepadObject);

            anim_button_ContinueSwitch.AnimateOut();
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.onFlipCard);
        }
        
    }

    private void SetCanClickNewDay()
    {
        canClickNewDay = true;
    }
}
