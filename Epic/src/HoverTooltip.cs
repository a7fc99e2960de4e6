/*
 * Holds a tooltip's image and text; Init sets both, replacing whatever was shown before.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HoverTooltip : MonoBehaviour
{
    public Image letter;
    public TextMeshProUGUI text_Tooltip;
    public void Init(Sprite letterSprite, string text)
    {
        text_Tooltip.text = text;
        letter.sprite = letterSprite;
    }
}
