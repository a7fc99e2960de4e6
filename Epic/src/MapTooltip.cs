/*
 * Shows tooltip text with an entry animation. It animates out only once on null or empty text, and
 * animates in only when the text changes or the tooltip was hidden.
 */
using TMPro;
using UnityEngine;

public class MapTooltip : MonoBehaviour
{
    public TextMeshProUGUI text_Tooltip;
    public EntryAnimBase anim;
    private bool isEmpty;
    public void UpdateText(string str) {
        if (string.IsNullOrEmpty(str)) {
            if (!isEmpty) {
                anim.AnimateOut();
                isEmpty = true;
            }
        }
        else if(text_Tooltip.text != str || isEmpty) {
            text_Tooltip.text = str;
            anim.AnimateIn();
            isEmpty = false;
        }
    }
}
