/*
 * Fills the popup with each plant's large prefab and a comma-separated name list, plays the
 * new-plant sound and animates in; OK animates out and then destroys it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup that shows plants just acquired; OK animates it out and removes it.
/// </summary>
public class NewPlantAcquired : MonoBehaviour
{
    public TextMeshProUGUI text_PlantName;
    public Transform plantContainer;
    public Button button_OK;
    public EntryAnimBase entryAnim;

    public void Init(PlantData plantData)
    {
        Init(new PlantData[] { plantData });
    }

    public void Init(PlantData[] plants)
    {
        string names = "";
        for (int i = 0; i < plants.Length; i++)
        {
            // The separator goes before every name but the first, so two plants give "A, B".
            names += (i > 0 ? ", " : "") + plants[i].localisedPlantName;
            Instantiate(plants[i].large, plantContainer);
        }
        text_PlantName.text = names;
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.gotNewPlant);
        button_OK.onClick.AddListener(OnClickOK);
        entryAnim.AnimateIn();
    }

    void OnClickOK()
    {
        // Removing the listener first means further clicks during the out animation do nothing.
        button_OK.onClick.RemoveListener(OnClickOK);
        entryAnim.AnimateOut(() => Destroy(gameObject));
    }
}
