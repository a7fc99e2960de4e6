using NormeRio.Localization;
using UnityEngine;

/// <summary>
/// One plant: its ID, names and book texts, and the small (shelf) and large (display) prefabs.
/// </summary>
[CreateAssetMenu]
public class PlantData : ScriptableObject
{
    public int plantID;
    public string plantName;
    public string phrase_plantName;
    public string latinName;
    public string phrase_bookEntry1;
    public string phrase_bookEntry2;
    public string phrase_examinationDetails;
    public string phrase_hint;
    public bool alsoShowGeneralHint;
    public Sprite sketch;
    public GameObject small;
    public GameObject large;
    public bool isWateringCan;

    public string localisedPlantName
    {
        get
        {
            return LocalizationService.GetPhraseTranslation(phrase_plantName);
        }
    }
}
