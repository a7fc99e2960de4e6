/*
 * Fills up to two plant labels from event options. The first PlantRequired option goes to the
 * first label, and the second goes to the second label and turns on the "or" label. Any further
 * ones are ignored, and names show as "???" when the option hides them.
 */
using UnityEngine;

public class LabelsSection : MonoBehaviour
{
    public PlantLabel plantLabel1;
    public PlantLabel plantLabel2;
    public GameObject orLabel;

    public void UpdateDisplay(EventOption[] options)
    {
        // Everything is reset first, so with no plant option all three stay hidden.
        plantLabel1.gameObject.SetActive(false);
        plantLabel2.gameObject.SetActive(false);
        orLabel.gameObject.SetActive(false);

        int plantCount = 0;
        for (int i = 0; i < options.Length; i++)
        {
            // Other option types do not count towards plantCount.
            if(options[i].optionType == EventOptionType.PlantRequired)
            {
                plantCount++;
                if (plantCount == 1)
                {
                    plantLabel1.gameObject.SetActive(true);
                    if (options[i].displayPlantName)
                    { plantLabel1.UpdateLabel(options[i].plantRequired.localisedPlantName); }
                    else
                    { plantLabel1.UpdateLabel("???"); }
                }
                else if (plantCount == 2)
                {
                    plantLabel2.gameObject.SetActive(true);
                    orLabel.gameObject.SetActive(true);

                    if (options[i].displayPlantName)
                    { plantLabel2.UpdateLabel(options[i].plantRequired.localisedPlantName); }
                    else
                    { plantLabel2.UpdateLabel("???"); }
                }
            }
        }
    }

    public void Hide()
    {
        plantLabel1.gameObject.SetActive(false);
        plantLabel2.gameObject.SetActive(false);
        orLabel.gameObject.SetActive(false);
    }
}
