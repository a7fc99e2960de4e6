/*
 * Fills an ending entry with its text and an optional sketch. A given sprite is shown at its
 * native size; with no sprite the image object is hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EndingEntry_Text : MonoBehaviour
{
    public Image image_Sketch;
    public TextMeshProUGUI text_Entry;

    public void Init(string txt, Sprite img)
    {
        text_Entry.text = txt;

        if (img != null)
        {
            image_Sketch.sprite = img;
            image_Sketch.SetNativeSize();
        }
        else
        {
            image_Sketch.gameObject.SetActive(false);
        }
    }
}
