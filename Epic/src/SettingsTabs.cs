/*
 * Shows one settings tab at a time: switching hides the current tab's content and sets its label
 * to the unselected colour, then shows the new tab and colours it as selected. Each enable resets
 * to the default tab and, at the end of that frame, requests UI selection of it.
 */
using System.Collections;
using UnityEngine;

public class SettingsTabs : MonoBehaviour {
    public TabSelector defaultTab;
    public Color selectedColour;
    public Color unselectedColour;
    
    
    public GameEventWithObject event_trySelectButton;
    private TabSelector currentTab;

    void OnEnable() {
        SwitchTab(defaultTab);
        StartCoroutine(WaitAndThenSelectDefaultTab());
    }

    IEnumerator WaitAndThenSelectDefaultTab() {
        // Selection is requested only once the current frame has finished.
        yield return new WaitForEndOfFrame();
        event_trySelectButton.Raise(defaultTab.gameObject);
    }

    void OnClickTabButton(TabSelector tab) {
        SwitchTab(tab);
    }

    public void SwitchTab(TabSelector tab) {
        // currentTab is null before the first switch, so nothing is hidden then.
        if (currentTab != null) {
            currentTab.tab.SetActive(false);
            currentTab.text.color = unselectedColour;
        }
        tab.tab.SetActive(true);
        tab.text.color = selectedColour;
        currentTab = tab;
    }
}
