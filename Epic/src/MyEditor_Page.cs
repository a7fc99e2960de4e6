using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a book page in the day planner lists: the plant's name and ID.
/// </summary>
public class MyEditor_Page : MonoBehaviour
{
    public Text text_PlantName;

    public void SetPlant(PlantData plantData)
    {
        text_PlantName.text = plantData.plantName + "/" + plantData.plantID;
    }
}
