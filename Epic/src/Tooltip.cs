/*
 * Sets the text of its TextMeshPro label on request.
 */
using UnityEngine;
using TMPro;

public class Tooltip : MonoBehaviour
{
    public TextMeshProUGUI text_Tooltip;

    public void SetText(string text)
    {
        text_Tooltip.text = text;
    }
}
