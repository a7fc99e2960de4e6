/*
 * Builds the editor column for one visit: required named triggers, the visit number, the
 * character, the dialogue, and then for each option its required plant, the triggers it sets and
 * its rewards. Widgets are appended as children in creation order, except the trigger labels,
 * which are moved to fixed sibling positions near the top. Day and visit numbers arrive one-based
 * and are passed on as zero-based indices, so plant widgets can check whether each plant could
 * have been obtained by then.
 */
using UnityEngine;
using UnityEngine.UI;


public class MyEditor_Visit : MonoBehaviour
{
    public Text text_VisitNumber;
    public MyEditor_Character character;
    public Text text_Dialogue;
    public GameObject plantRequiredPrefab;
    public GameObject rewardsPrefab;
    public GameObject arrowPrefab;
    public GameObject labelPrefab;

    public void SetVisit(VisitData visitData, int visitNumber, int dayNumber)
    {
        // The heading goes to sibling index 2 and each named trigger label to 3 + t, so they
        // appear after the first two existing children. Only NamedTrigger types get a label.
        if (visitData.requiredTriggers.Length > 0)
        {
            GameObject go = Instantiate(labelPrefab, transform);
            go.GetComponent<MyEditor_Label>().SetText("Required Triggers:");
            go.GetComponent<MyEditor_Label>().SetColour(MyEditor.triggerColour);
            go.transform.SetSiblingIndex(2);

            for (int t = 0; t < visitData.requiredTriggers.Length; t++)
            {
                if (visitData.requiredTriggers[t].triggerType == TriggerType.NamedTrigger)
                {
                    GameObject go2 = Instantiate(labelPrefab, transform);
                    go2.GetComponent<MyEditor_Label>().SetText(visitData.requiredTriggers[t].namedTrigger.ToString() + (visitData.requiredTriggers[t].triggerMustNotBeSet ? ": NOT SET" : ""));
                    go2.GetComponent<MyEditor_Label>().SetColour(MyEditor.triggerColour);
                    go2.transform.SetSiblingIndex(3 + t);
                }
            }
        }


        text_VisitNumber.text = "Visit " + visitNumber;
        // With no character assigned, the character widget keeps whatever it shows by default.
        if (visitData.character != null)
        {
            character.SetCharacter(visitData.character);
        }

        // The dialogue starts with a blank line, and every line ends with a newline.
        string str = "\n";
        for (int i = 0; i < visitData.visitDialogue.lines.Length; i++)
        {
            str += visitData.visitDialogue.lines[i].line;
            str += "\n";
        }
        text_Dialogue.text = str;

        // The CHOICE heading and the per-option numbers appear only when there is more than one
        // option.
        if (visitData.options.Length > 1)
        {
            GameObject go = Instantiate(labelPrefab, transform);
            go.GetComponent<MyEditor_Label>().SetText("CHOICE");
        }

        for (int o = 0; o < visitData.options.Length; o++)
        {
            if (visitData.options.Length > 1)
            {
                GameObject go = Instantiate(labelPrefab, transform);
                go.GetComponent<MyEditor_Label>().SetText("Option " + (o + 1));
            }

            if (visitData.options[o].optionType == EventOptionType.PlantRequired)
            {
                GameObject go = Instantiate(plantRequiredPrefab, transform);
                // GetComponentInChildren is used because the plant widget sits inside the prefab.
                // Positions are zero-based: day 3, visit 2 becomes (2, 1), which MyEditor_Plant
                // compares through DecimalPos as 2.1.
                go.GetComponentInChildren<MyEditor_Plant>().SetPlant(visitData.options[o].plantRequired, dayNumber - 1, visitNumber - 1);

                // For an elixir, each recipe plant also gets its own required-plant widget,
                // checked against the same position.
                if (visitData.options[o].plantRequired is ElixirData)
                {
                    ElixirData elixir = (visitData.options[o].plantRequired as ElixirData);
                    for (int p = 0; p < elixir.recipe.Length; p++)
                    {
                        GameObject go2 = Instantiate(plantRequiredPrefab, transform);
                        go2.GetComponentInChildren<MyEditor_Plant>().SetPlant(elixir.recipe[p], dayNumber - 1, visitNumber - 1);

                    }
                }
            }

            if (visitData.options[o].triggersToSet.Length > 0)
            {
                Instantiate(arrowPrefab, transform);
                for (int i = 0; i < visitData.options[o].triggersToSet.Length; i++)
                {
                    GameObject go = Instantiate(labelPrefab, transform);
                    go.GetComponent<MyEditor_Label>().SetColour(MyEditor.triggerColour);
                    go.GetComponent<MyEditor_Label>().SetText("Trigger set: " + visitData.options[o].triggersToSet[i].ToString());
                }
            }

            // Drawer rewards are added to the same rewards widget, and only for options whose own
            // rewards need display. A MyEditor must exist in the scene for this.
            if (visitData.options[o].rewards.RequiresRewardDisplay())
            {
                Instantiate(arrowPrefab, transform);
                GameObject go = Instantiate(rewardsPrefab, transform);
                go.GetComponent<MyEditor_Rewards>().AddRewards(visitData.options[o].rewards, dayNumber - 1, visitNumber - 1);

                if (visitData.canOpenDrawerAfterVisit)
                {
                    MyEditor myEditor = GameObject.FindObjectOfType<MyEditor>();
                    go.GetComponent<MyEditor_Rewards>().AddRewards(myEditor.drawerRewards, dayNumber - 1, visitNumber - 1);
                }
            }
        }
    }
}
