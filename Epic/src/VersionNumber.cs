/*
 * On start, writes the app version into the TextMeshPro label on the same object, with "v " in
 * front and "st" after, so "1.2" shows as "v 1.2st".
 */
using UnityEngine;
using TMPro;

public class VersionNumber : MonoBehaviour
{
    TextMeshProUGUI text;

    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        string str = "v " + Application.version;
        str += "st";
        text.text = str;
    }
}
