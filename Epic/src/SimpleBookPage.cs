/*
 * Shows this page object and fills its title and body text with the given strings.
 */
using TMPro;
using UnityEngine;

public class SimpleBookPage : MonoBehaviour {
    public TextMeshProUGUI text_Title;
    public TextMeshProUGUI text_Body;

    public void UpdateDisplay(string title, string body) {
        gameObject.SetActive(true);
        text_Title.text = title;
        text_Body.text = body;
    }
}
