/*
 * Handles the explore button. It explores only when the timer is full and no map event is shown;
 * otherwise it shows a tooltip beside the button and plays a refusal sound. When the timer is not
 * full, a second tooltip about watering follows a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using NormeRio.Localization;

public class ExploreAction : MonoBehaviour
{
    public Button button;
    public EventTimer eventTimer;
    public MapOnDesk map;

    public GameObject tooltipPrefab;
    public GameObject tooltip2Prefab;

    public MapEvent mapEvent;

    void OnEnable()
    {
        button.onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        if (eventTimer.IsReady())
        {
            Vector3 pos;
            // Even with a full timer, an active map event blocks exploring.
            if (mapEvent.gameObject.activeInHierarchy)
            {
                pos = transform.position;
                pos.x += 0.8f;
                AddTooltip(tooltipPrefab, LocalizationService.GetPhraseTranslation("cant_explore_mapevent"), pos);
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.cantExplore);
            }
            else
                map.OnClickExploreAction();
        }
        else
        {
            Vector3 pos = transform.position;
            pos.x += 0.8f;
            AddTooltip(tooltipPrefab, LocalizationService.GetPhraseTranslation("cant_explore"), pos);
            // Delayed one second so the watering hint appears after the first tooltip.
            LeanTween.delayedCall(1, ShowWateringTooltip);
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.cantExplore);
        }
    }

    void ShowWateringTooltip()
    {
        Vector3 pos = transform.position;
        // Height is a fixed world y rather than an offset from the button.
        pos.y = 1.7f;
        AddTooltip(tooltip2Prefab, LocalizationService.GetPhraseTranslation("tooltip_watering"), pos);
    }

    void AddTooltip(GameObject prefab, string text, Vector3 pos)
    {
        // Parented to the button's parent, then moved to the given world position.
        GameObject go = Instantiate(prefab, transform.parent);
        go.GetComponent<Tooltip>().SetText(text);
        go.transform.position = pos;
    }

    public void OnExploreReady()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.exploreReady);
    }
}
