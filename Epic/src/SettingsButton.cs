/*
 * Opens the settings overlay from a click or the Esc input action. OnClick raises the opened
 * event, stores the currently selected UI object on the overlay so focus can return there on
 * close, plays a whoosh and activates the overlay. Start initialises the overlay and then hides
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class SettingsButton : MonoBehaviour {
    public GameEvent event_OnSettingsOpened;
    public MapOnDesk mapOnDesk;
    public SettingsOverlay settings;
    public PlayerInput playerInput;
    private InputAction escAction;

    private void OnEnable() {
        // The action is looked up once and cached, so OnDisable removes the same handler this
        // adds.
        if (escAction == null) {
            escAction = playerInput.actions["Esc"];
        }
        escAction.performed += OnPressedEsc;
    }

    private void OnDisable() {
        escAction.performed -= OnPressedEsc;
    }

    void Start() {
        settings.Init();
        settings.gameObject.SetActive(false);
    }
    
    void Update() {
        
    }

    void OnPressedEsc(InputAction.CallbackContext obj) {
        // Esc opens settings only while they are not already shown; in Explore mode it also folds
        // the desk map, whether or not settings just opened.
        if(!GlobalReferences.settingsAreEnabled)
            OnClick();
        if(ModeTracker.currentMode == Mode.Explore && mapOnDesk != null) {
            mapOnDesk.Fold();
        }
    }
    
    public void OnClick() {
        event_OnSettingsOpened.Raise();
        settings.previouslySelectedObject = EventSystem.current.currentSelectedGameObject;
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.settingsWhoosh,1f,false);
        settings.gameObject.SetActive(true);
    }
}
