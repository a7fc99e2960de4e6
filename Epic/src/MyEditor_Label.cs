/*
 * Unity component whose two methods set the colour of an assigned Image and the string of an
 * assigned Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyEditor_Label : MonoBehaviour {
    public Image img;
    public Text  text;

    public void SetColour(Color color) {
        img.color = color;
    }


    public void SetText(string str) {
        text.text = str;
    }
}
