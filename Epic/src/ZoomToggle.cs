using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using TMPro;

//This monobehaviour toggles/controls the zoom feature.
public class ZoomToggle : MonoBehaviour
{
    public Camera cam;
    public GameObject zoomObj;
    public GameObject otherMagnifyingGlass;

    public PlayerInput playerInput;
    InputAction toggleZoomAction;

    private void Awake() {
        zoomObj.SetActive(false);

    }

    /// <summary>
    /// The action is looked up once and reused on later re-enables; playerInput must be assigned.
    /// </summary>
    private void OnEnable() {
        if(toggleZoomAction == null) {
            toggleZoomAction = playerInput.actions["HoldForZoom"];
        }

        // Both phases go to one handler because hold mode needs the release to hide the view.
        toggleZoomAction.performed += OnZoomed;
        toggleZoomAction.canceled += OnZoomed;
    }

    private void OnDisable() {
        toggleZoomAction.performed -= OnZoomed;
        toggleZoomAction.canceled -= OnZoomed;
    }

    //On zoom action is performed, enable the magnifying glass. On zoom action is canceled, disable magnifying glass.
    public void OnZoomed(InputAction.CallbackContext context) {
        int zoomSetting = ZoomToggle.GetZoomSettingValue();

        // Shift is ignored while a text field has focus, so typing does not zoom.
        if(context.action.activeControl.displayName == "Shift") {
            GameObject currentobj = EventSystem.current.currentSelectedGameObject;
            if(currentobj != null && currentobj.GetComponent<TMP_InputField>() != null) {
                return;
            }
        }

        // 0 (the default when unsaved) means hold, 1 means toggle; any other value does nothing.
        if (zoomSetting == 0) {
            if (context.performed) {
                SetZoom(true);
            }else if(context.canceled) {
                SetZoom(false);
            }
        }
        else if (zoomSetting == 1) {
            if (context.performed) {
                SetZoom(!zoomObj.activeInHierarchy);
            }
        }
    }

    public static int GetZoomSettingValue() {

        return PlayerPrefs.GetInt(PlayerPrefSetting.ZoomSetting.ToString(), 0);
    }

    private void Update() {

        //adjust camera zoom level based on the current mode.
        if (ModeTracker.currentMode == Mode.Explore) {
            cam.orthographicSize = 1.65f;
        } else {
            cam.orthographicSize = 2f;
        }

        //if zoom option is set to toggle and a mouse is connected,
        //scrolling up turns the zoom on and scrolling down turns it off.
        if (ZoomToggle.GetZoomSettingValue() == 1 && Mouse.current != null) {
            Vector2 scroll = Mouse.current.scroll.ReadValue();

            // Zero scroll leaves the view unchanged.
            if (scroll.y > 0) {
                SetZoom(true);
            }else if(scroll.y < 0) {
                SetZoom(false);
            }
        }
    }

    void SetZoom(bool isOn) {
        zoomObj.SetActive(isOn);
        // The other magnifying glass is shown exactly when the zoom view is hidden.
        if(otherMagnifyingGlass != null) {
            otherMagnifyingGlass.SetActive(!isOn);
        }
    }
}
