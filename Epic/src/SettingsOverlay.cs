/*
 * Settings panel that loads saved preferences into its sliders, toggles and zoom switch, applies
 * them, and writes every change back to PlayerPrefs. OnEnable marks settings as open, subscribes
 * each control and the Esc action, hides the software cursor and reinitialises; OnDisable removes
 * those subscriptions, raises the closed event, shows the cursor and returns UI focus. Closing
 * goes through OnClickResume, which plays every entry animation out and deactivates the object
 * once all report done. The main-menu button asks for confirmation before autosaving and loading
 * the title scene.
 */
using NormeRio.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class SettingsOverlay : MonoBehaviour {
    public GameEvent event_OnSettingsClosed;
    public GameObject areYouSurePopupPrefab;
    /// <summary>
    /// Keeps Esc or repeated background clicks from starting the exit animation again while it is
    /// running.
    /// </summary>
    bool exitingSettings = false;
    public Slider slider_MusicVol;
    public Slider slider_SFXVol;
    public TextMeshProUGUI text_MusicVolDisplay;
    public TextMeshProUGUI text_SFXVolDisplay;
    public Button btn_ClickableBackground;
    public Button btn_MainMenu;
    public GameObject mainMenu_Background;
    public Toggle toggle_Windowed;
    public Toggle toggle_AutoLabel;
    public Toggle toggle_SimplifiedText;
    public SwitchableSetting switchableSetting_Zoom;
    public EntryAnimBase[] anims;
    /// <summary>
    /// False while Init pushes saved values into controls, so handlers still apply and save values
    /// but skip the beep and the scene reload.
    /// </summary>
    bool initialised;
    public GameObject defaultGameObjectToSelectOnExit;
    /// <summary>
    /// Focus returns here on close if the object is still active in the hierarchy.
    /// </summary>
    public GameObject previouslySelectedObject;
    public SoftwareCursor softwareCursor;
    public GraphicRaycaster raycaster;
    public PlayerInput playerInput;
    public GameEventWithObject event_trySelectButton;
    private InputAction escAction;
    void Start() {
        Init();
    }

    public void Init() {
        initialised = false;
        
        // Volumes are stored as integer percentages and default to 100 when nothing is saved;
        // toggles are stored as 1 for on and 0 for off.
        float vol = PlayerPrefs.GetInt(PlayerPrefSetting.MusicVol.ToString(),100);
        float sfxVol = PlayerPrefs.GetInt(PlayerPrefSetting.SFXVol.ToString(),100);

        toggle_Windowed.isOn = PlayerPrefs.GetInt(PlayerPrefSetting.Windowed.ToString(), 0) == 1;

        toggle_AutoLabel.isOn = PlayerPrefs.GetInt(PlayerPrefSetting.AutoLabel.ToString(), 0) == 1;
        toggle_SimplifiedText.isOn = PlayerPrefs.GetInt(PlayerPrefSetting.SimplifiedText.ToString(), 0) == 1;
        switchableSetting_Zoom.UpdateValue(PlayerPrefs.GetInt(PlayerPrefSetting.ZoomSetting.ToString(), 0));
        
        slider_MusicVol.value = vol;
        slider_SFXVol.value = sfxVol;
        // Called directly because setting a slider to its current value raises no change event, so
        // volume and labels would otherwise not be applied.
        OnMusicVolChanged(vol);
        OnSFXVolChanged(sfxVol);
        OnWindowedToggleChanged(toggle_Windowed.isOn);
        
        // On the title scene there is no main menu to return to, so that button and its background
        // are hidden.
        if (SceneManager.GetActiveScene().name == "Titles") {
            btn_MainMenu.gameObject.SetActive(false);
            mainMenu_Background.SetActive(false);
        }

        initialised = true;
    }

    void OnEnable() {
        // Read by the settings button so Esc does not reopen the overlay while it is shown.
        GlobalReferences.settingsAreEnabled = true;
        btn_ClickableBackground.onClick.AddListener(OnClickResume);
        btn_MainMenu.onClick.AddListener(OnClickMain);
        toggle_Windowed.onValueChanged.AddListener(OnWindowedToggleChanged);
        toggle_AutoLabel.onValueChanged.AddListener(OnAutoLabelToggleChanged);
        toggle_SimplifiedText.onValueChanged.AddListener(OnSimplifiedTextToggleChanged);
        slider_MusicVol.onValueChanged.AddListener(OnMusicVolChanged);
        slider_SFXVol.onValueChanged.AddListener(OnSFXVolChanged);
        switchableSetting_Zoom.onValueChanged += OnZoomSettingChanged;
        exitingSettings = false;
        if (softwareCursor != null) {
            softwareCursor.HideVirtualMouse();
            if (playerInput != null) {
                playerInput.onControlsChanged += OnControlsChanged;
                // Called once up front so the raycaster matches the scheme already in use, not
                // only later changes.
                OnControlsChanged(playerInput);
            }
        }

        if (escAction == null) {
            escAction = playerInput.actions["Esc"];
        }
        escAction.performed += OnPressedEsc;
        
        // Init runs after the listeners are attached, so a stored value that differs fires its
        // handler, but with initialised false no beep or reload happens.
        Init();
    }

    void OnDisable() {
        GlobalReferences.settingsAreEnabled = false;
        event_OnSettingsClosed.Raise();
        btn_ClickableBackground.onClick.RemoveListener(OnClickResume);
        btn_MainMenu.onClick.RemoveListener(OnClickMain);
        toggle_Windowed.onValueChanged.RemoveListener(OnWindowedToggleChanged);
        toggle_AutoLabel.onValueChanged.RemoveListener(OnAutoLabelToggleChanged);
        toggle_SimplifiedText.onValueChanged.RemoveListener(OnSimplifiedTextToggleChanged);
        slider_MusicVol.onValueChanged.RemoveListener(OnMusicVolChanged);
        slider_SFXVol.onValueChanged.RemoveListener(OnSFXVolChanged);
        switchableSetting_Zoom.onValueChanged -= OnZoomSettingChanged;
        // Focus goes to the object selected when settings opened if it is still active, otherwise
        // to the default; with neither set, no selection is requested.
        if (previouslySelectedObject != null && previouslySelectedObject.activeInHierarchy) {
            Debug.Log("On Exit settings, return to " + previouslySelectedObject);
            event_trySelectButton.Raise(previouslySelectedObject);
        } else if (defaultGameObjectToSelectOnExit != null) {
            Debug.Log("On Exit settings, return to " + defaultGameObjectToSelectOnExit);
            event_trySelectButton.Raise(defaultGameObjectToSelectOnExit);
        }
        if (softwareCursor != null) {
            softwareCursor.ShowVirtualMouse();
            if (playerInput != null) {
                playerInput.onControlsChanged -= OnControlsChanged;
            }
        }
        
        escAction.performed -= OnPressedEsc;
        
    }

    void OnControlsChanged(PlayerInput input) {
        // Pointer raycasting on this panel is enabled only while the mouse scheme is current.
        raycaster.enabled = input.currentControlScheme == ControlScheme.mouseScheme;
    }
    
    void OnWindowedToggleChanged(bool isOn) {
        if (isOn) {
            if (Screen.fullScreenMode != FullScreenMode.Windowed)
                Screen.fullScreenMode = FullScreenMode.Windowed;
        } else {
            if (Screen.fullScreenMode != FullScreenMode.FullScreenWindow) {
                // Leaving windowed mode uses the display's current resolution in fullscreen-window
                // mode; it is skipped if already in that mode.
                Screen.SetResolution(Screen.currentResolution.width,  Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
            }
        }
        PlayerPrefs.SetInt(PlayerPrefSetting.Windowed.ToString(), isOn ? 1 : 0);
    }
    
    void OnAutoLabelToggleChanged(bool isOn) {
        PlayerPrefs.SetInt(PlayerPrefSetting.AutoLabel.ToString(), isOn ? 1 : 0);
    }
    
    void OnSimplifiedTextToggleChanged(bool isOn) {
        PlayerPrefs.SetInt(PlayerPrefSetting.SimplifiedText.ToString(), isOn ? 1 : 0);
        // Simplified text is applied by stopping music and ambient sound and reloading the active
        // scene through the loading screen; during Init the reload is skipped.
        if (initialised) {
            SoundManager.Instance.StopAllMusic(2);
            SoundManager.Instance.StopAllAmbient(2);
            LoadingScreen.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
    
    void OnMusicVolChanged(float vol) {
        // The slider value is a percentage: 50 sets volume 0.5, is saved as 50 and shown as "50%";
        // the int cast truncates, so 50.7 is saved as 50.
        SoundManager.Instance.SetMusicVolume(vol/100f);
        PlayerPrefs.SetInt(PlayerPrefSetting.MusicVol.ToString(),(int) vol);
        UpdateDisplay(text_MusicVolDisplay, vol);
        if (initialised) {
            // Beep pitch rises with volume: 0 gives 0.5, 50 gives 0.75 and 100 gives 1.0.
            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.volumeBeep, 1f, vol/200 + 0.5f);
        }
    }
    
    void OnSFXVolChanged(float vol) {
        SoundManager.Instance.SetSFXVolume(vol/100f);
        PlayerPrefs.SetInt(PlayerPrefSetting.SFXVol.ToString(),(int) vol);
        UpdateDisplay(text_SFXVolDisplay, vol);
        if (initialised) {
            SoundManager.Instance.PlaySingleWithPitch(SoundManager.Instance.sfx.volumeBeep, 1f, vol/200 + 0.5f);
        }
    }

    void OnZoomSettingChanged(int value) {
        PlayerPrefs.SetInt(PlayerPrefSetting.ZoomSetting.ToString(),value);
    }

    void UpdateDisplay(TextMeshProUGUI textBox, float vol) {
        textBox.text = vol.ToString() + "%";
    }

    void OnPressedEsc(InputAction.CallbackContext obj) {
        OnClickResume();
    }

    public void OnClickResume() {
        if(!exitingSettings) {
            exitingSettings = true;
            AnimateOut();
        }
    }

    void OnClickMain() {
        // The popup is parented to the enclosing canvas as its newest child; confirming calls
        // ActuallyQuit.
        GameObject clone = Instantiate(areYouSurePopupPrefab, GetComponentInParent<Canvas>().transform);
        AreYouSurePopup popup = clone.GetComponent<AreYouSurePopup>();
        popup.Init(
            LocalizationService.GetPhraseTranslation("areyousure_quit_mainmenu"),
            delegate { ActuallyQuit(); }
        );
        
    }

    void ActuallyQuit() {
        // Progress is autosaved and music and ambient sound stopped before the title scene loads.
        PlayerData.Autosave();
        SoundManager.Instance.StopAllMusic(2);
        SoundManager.Instance.StopAllAmbient(2);
        LoadingScreen.LoadScene("Titles");
    }
    
    
    void AnimateOut() {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.introWhoosh, 1f, false);
        // Reset so each exit counts only its own animation callbacks.
        animsDone = 0;
        foreach (EntryAnimBase anim in anims) {
            anim.AnimateOut(AnimDone);
        }
    }

    int animsDone;
    void AnimDone() {
        animsDone ++;
        // Deactivation waits until every entry animation reports done; with an empty anims array
        // AnimDone is never called and the overlay stays active.
        if(animsDone == anims.Length)
            OnAnimatedOut();
    }
    
    void OnAnimatedOut() {
        gameObject.SetActive(false);
    }
}
