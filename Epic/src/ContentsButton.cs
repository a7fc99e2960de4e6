using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plant's entry on the plant book's contents page; clicking it turns to the plant's page.
/// </summary>
public class ContentsButton : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI text_PlantName;

    PlantBook plantBook;
    PlantData plantData;

    public void Init(PlantBook _plantBook, PlantData _plantData)
    {
        plantBook = _plantBook;
        plantData = _plantData;
        text_PlantName.text = plantData.localisedPlantName;
        button.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        plantBook.GoToPlantPage(plantData);
    }
}
