/*
 * Fills one plant book page from a PlantData: the localized name and entries, the uppercase Latin
 * name, the sketch, and a tick if the plant is identified. A null plant hides the page instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NormeRio.Localization;


public class PlantBookPage : MonoBehaviour
{
    public Image sketch;
    public TextMeshProUGUI text_PlantName;
    public TextMeshProUGUI text_PlantName_Latin;
    public TextMeshProUGUI text_PlantInfo1;
    public TextMeshProUGUI text_PlantInfo2;
    
    public Image tick;
    public Sprite[] ticks;

    public void UpdateDisplay(PlantData plantData)
    {
        if (plantData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // An empty phrase key gives blank text rather than a translation lookup.
        if(string.IsNullOrEmpty(plantData.phrase_plantName))
            text_PlantName.text = "";
        else
            text_PlantName.text = plantData.localisedPlantName;
        text_PlantName_Latin.text = plantData.latinName.ToUpper();

        
        if (string.IsNullOrEmpty(plantData.phrase_bookEntry1))
            text_PlantInfo1.text = "";
        else
            text_PlantInfo1.text = LocalizationService.GetPhraseTranslation(plantData.phrase_bookEntry1);
        if (string.IsNullOrEmpty(plantData.phrase_bookEntry2))
            text_PlantInfo2.text = "";
        else
            text_PlantInfo2.text = LocalizationService.GetPhraseTranslation(plantData.phrase_bookEntry2);
        // The sketch takes its sprite's native size, or is hidden when the plant has none.
        if(plantData.sketch != null)
        {
            sketch.gameObject.SetActive(true);
            sketch.sprite = plantData.sketch;
            sketch.SetNativeSize();
        }
        else
        {
            sketch.gameObject.SetActive(false);
        }

        if (PlayerData.instance.PlantHasBeenIdentified(plantData))
        {
            // Only identified plants get a tick. It is picked from ticks by
            // GlobalReferences.SeededRandomRange, seeded with the plant ID, with 0 and
            // ticks.Length - 1 as bounds.
            tick.sprite = ticks[GlobalReferences.SeededRandomRange(plantData.plantID, 0, ticks.Length-1)];
            tick.SetNativeSize();
            tick.gameObject.SetActive(true);
        }
        else
        {
            tick.gameObject.SetActive(false);
        }
    }
}
