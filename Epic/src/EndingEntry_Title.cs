/*
 * Sets the displayed title text of an ending entry.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EndingEntry_Title : MonoBehaviour
{
    public TextMeshProUGUI text_Title;

    public void Init(string txt)
    {
        text_Title.text = txt;
    }
}
