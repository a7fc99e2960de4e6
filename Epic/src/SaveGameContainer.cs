/*
 * Shows a given title string in its text label.
 */
using UnityEngine;
using TMPro;

public class SaveGameContainer : MonoBehaviour
{
    public TextMeshProUGUI text_Title;

    public void SetTitle(string title)
    {
        text_Title.text = title;
    }


}
