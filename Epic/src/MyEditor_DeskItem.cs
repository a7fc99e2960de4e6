using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a desk item in the day planner: its name and the map event it leads to, with each plant
/// that event requires, checked against the day and visit the item arrives at.
/// </summary>
public class MyEditor_DeskItem : MonoBehaviour
{
    public AllMapEntries allMapEntries;
    public Text text_ItemName;
    public GameObject plantRequiredPrefab;

    public void SetItem(ItemData itemData, int dayIndex, int visitIndex)
    {
        // As in the plant checks, an envelope leads where its letter does.
        string leadsToGridRef = itemData.leadsToGridRef;
        if (itemData is EnvelopeData)
        {
            leadsToGridRef = ((EnvelopeData)itemData).letter.leadsToGridRef;
        }

        text_ItemName.text = itemData.name + "/" + itemData.itemID;
        if (string.IsNullOrEmpty(leadsToGridRef))
        {
            return;
        }

        text_ItemName.text += " --> Map Event: " + leadsToGridRef;
        EventOption[] options = allMapEntries.GetMapEntry(leadsToGridRef).entry.options;
        for (int o = 0; o < options.Length; o++)
        {
            if (options[o].optionType == EventOptionType.PlantRequired)
            {
                GameObject go = Instantiate(plantRequiredPrefab, transform);
                go.GetComponentInChildren<MyEditor_Plant>().SetPlant(options[o].plantRequired, dayIndex, visitIndex);
            }
        }
    }
}
