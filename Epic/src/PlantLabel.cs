/*
 * Sets the displayed label text to the given plant name.
 */
using UnityEngine;
using TMPro;

public class PlantLabel : MonoBehaviour
{
    public TextMeshProUGUI text_Label;

    public void UpdateLabel(string plantName)
    {
        text_Label.text = plantName;
    }
}
