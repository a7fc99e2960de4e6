/*
 * Makes a settings tab header respond both to clicks and to controller or keyboard selection by
 * asking the shared SettingsTabs to switch to it. On a click, focus is then handed to the control
 * set as this button's right-hand navigation neighbor by raising an event carrying that
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class TabSelector : MonoBehaviour, ISelectHandler
{
    public GameObject tab;
    public Button tabButton;
    public TextMeshProUGUI text;

    public SettingsTabs settingsTabs;
    public SettingsOverlay settingsOverlay;

    public GameEventWithObject event_trySelectButton;

    void OnEnable()
    {
        tabButton.onClick.AddListener(OnClickTabButton);
    }

    void OnDisable()
    {
        tabButton.onClick.RemoveListener(OnClickTabButton);
    }

    void Awake()
    {
        // Every tab starts hidden and drawn in the unselected text color until SwitchTab acts on
        // it.
        tab.SetActive(false);
        text.color = settingsTabs.unselectedColour;
    }

    void OnClickTabButton()
    {
        settingsTabs.SwitchTab(this);

        // Only explicit navigation with a right-hand neighbor moves focus into the tab's content;
        // otherwise focus stays on the header.
        if(tabButton.navigation.selectOnRight != null)
        {
            event_trySelectButton.Raise(tabButton.navigation.selectOnRight.gameObject);
        }
    }

    /// <summary>
    /// Moving the selection onto the header is enough to switch tabs, without a click.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        settingsTabs.SwitchTab(this);
    }
}
