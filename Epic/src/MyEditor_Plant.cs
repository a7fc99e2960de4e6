/*
 * Shows one plant in an editor view of the scripted content and reports where the player gets that
 * plant and its book page. The SetPlant overload without indices fills in only the name and
 * animation and hides both labels. The indexed overload stores a day and visit position and calls
 * UpdatePlant, which searches the starting data, end-of-day clues, drawer rewards and visit option
 * rewards in day and visit order, following desk items through map entries. The first source found
 * decides each label, and a source later than the stored position is shown in red as a warning.
 * The name button toggles a selector, and choosing a plant there calls UpdatePlant again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyEditor_Plant : MonoBehaviour
{
    public StartingData startingData;
    public AllCharacterVisits allVisits;
    public AllMapEntries allMapEntries;
    public RectTransform container;
    public UnityEngine.UI.Text text_PlantName;
    public MyEditor_Label label_PlantReceived;
    public MyEditor_Label label_PageReceived;
    public GameObject plantSelectorPrefab;
    public UnityEngine.UI.Button button_PlantName;

    GameObject plantSelectorObj;
    GameObject smallAnim;
    /// <summary>
    /// Both indices stay -1 until the indexed SetPlant runs. With -1 and -1, DecimalPos gives -1.1,
    /// so every day or visit source counts as in the future and every clue as well, since clues
    /// need d of at least 1.
    /// </summary>
    int dayIndexPlantReceivedAt = -1;
    int visitIndexPlantReceivedAt = -1;

    /// <summary>
    /// This is the spawned animation's rect height times the container's vertical scale. It reads
    /// smallAnim, so it is valid only after SetPlantInfo has instantiated the animation.
    /// </summary>
    float height
    {
        get
        {
            return (smallAnim.GetComponent<RectTransform>().rect.height * container.GetComponent<RectTransform>().localScale.y);
        }
    }

    /// <summary>
    /// The listener is added on enable and removed on disable, so re-enabling the object does not
    /// register it twice.
    /// </summary>
    void OnEnable()
    {
        button_PlantName.onClick.AddListener(OnClickPlantButton);
    }

    void OnDisable()
    {
        button_PlantName.onClick.RemoveListener(OnClickPlantButton);
    }

    /// <summary>
    /// Either creates the selector as the next sibling after the name button and hands it this
    /// component, or destroys the open selector.
    /// </summary>
    void OnClickPlantButton()
    {
        if (plantSelectorObj == null)
        {
            plantSelectorObj = Instantiate(plantSelectorPrefab, transform);
            plantSelectorObj.transform.SetSiblingIndex(button_PlantName.transform.GetSiblingIndex() + 1);
            plantSelectorObj.GetComponent<MyEditor_PlantSelector>().SetPlant(this);
        }
        else
        {
            Destroy(plantSelectorObj);
            plantSelectorObj = null;
        }
    }

    /// <summary>
    /// Used where there is no day or visit context, such as starting plants and reward lists. The
    /// received-at labels are hidden because there is no position to compare against.
    /// </summary>
    public void SetPlant(PlantData plantData)
    {
        SetPlantInfo(plantData);

        label_PlantReceived.gameObject.SetActive(false);
        label_PageReceived.gameObject.SetActive(false);
    }


    /// <summary>
    /// The label joins the plant name, the second '_'-separated part of the large asset's name, and
    /// the ID. The large asset's name must contain '_', because part [1] is read.
    /// </summary>
    void SetPlantInfo(PlantData plantData)
    {
        text_PlantName.text = plantData.plantName + " - " + plantData.large.name.Split('_')[1] + "/" + plantData.plantID;
        smallAnim = Instantiate(plantData.small, container);
        Vector3 pos = smallAnim.transform.localPosition;
        // Moves the animation down by half its scaled height. For example, a 200-unit rect in a
        // container scaled 0.5 gives y = -50.
        pos.y = -(height * 0.5f);
        smallAnim.transform.localPosition = pos;
    }

    /// <summary>
    /// The indices are zero-based. MyEditor_Visit passes dayNumber - 1 and visitNumber - 1.
    /// </summary>
    public void SetPlant(PlantData plantData, int dayIndex, int visitIndex)
    {
        dayIndexPlantReceivedAt = dayIndex;
        visitIndexPlantReceivedAt = visitIndex;

        label_PlantReceived.gameObject.SetActive(true);
        label_PageReceived.gameObject.SetActive(true);
        UpdatePlant(plantData);
    }

    /// <summary>
    /// The old animation is destroyed first because SetPlantInfo spawns a new one. Each label turns
    /// red when its source is missing or comes after the stored position. Any open selector is
    /// closed at the end.
    /// </summary>
    public void UpdatePlant(PlantData plantData)
    {
        Destroy(smallAnim);

        ReceivedAtInfo receivedAtInfo_Plant = GetPlantReceivedAt(plantData, dayIndexPlantReceivedAt, visitIndexPlantReceivedAt);
        ReceivedAtInfo receivedAtInfo_Page = GetPageReceivedAt(plantData, dayIndexPlantReceivedAt, visitIndexPlantReceivedAt);

        label_PlantReceived.SetText(receivedAtInfo_Plant.str);
        if (!receivedAtInfo_Plant.found)
        {
            label_PlantReceived.SetColour(Color.red);
        }
        else
        {
            label_PlantReceived.SetColour(Color.white);
        }

        label_PageReceived.SetText(receivedAtInfo_Page.str);
        if (!receivedAtInfo_Page.found)
        {
            label_PageReceived.SetColour(Color.red);
        }
        else
        {
            label_PageReceived.SetColour(Color.white);
        }

        SetPlantInfo(plantData);
        Destroy(plantSelectorObj);
        plantSelectorObj = null;
    }

    /// <summary>
    /// Packs day and visit into one comparable number. For example, day 2, visit 3 gives 2.3. The
    /// ordering holds only for visit indices 0 to 9, because day 1, visit 10 also comes to 2.0.
    /// </summary>
    float DecimalPos(int dayIndex, int visitIndex)
    {
        return dayIndex + visitIndex * 0.1f;
    }

    /// <summary>
    /// The search order is: starting pages, pages reachable from starting items, then for each day
    /// the previous day's end clue followed by each visit's options. The first match returns its
    /// message, whether it lies in the past or the future.
    /// </summary>
    ReceivedAtInfo GetPageReceivedAt(PlantData plantData, int dayIndex, int visitIndex)
    {
        for (int i = 0; i < startingData.startingPages.Length; i++)
        {
            if (startingData.startingPages[i] == plantData)
            {
                return new ReceivedAtInfo("Starting Page");
            }
        }

        for (int i = 0; i < startingData.startingItems.Length; i++)
        {
            if (PageIsReceivedFromItem(plantData, startingData.startingItems[i]))
            {
                return new ReceivedAtInfo("Page received as a result of starting item.");
            }
        }

        for (int d = 0; d < allVisits.days.Length; d++)
        {
            // A clue given at the end of day d-1 is treated as arriving on day d, so it is
            // compared by day alone against dayIndex. The message shows d + 1 as the one-based
            // day.
            if (d > 0 && allVisits.days[d - 1].clueAtEndOfDay != null)
            {
                if (PageIsReceivedFromItem(plantData, allVisits.days[d - 1].clueAtEndOfDay))
                {
                    if (d <= dayIndex)
                    {
                        return new ReceivedAtInfo("Page received from Clue (Day " + (d + 1) + ")");
                    }
                    else
                    {
                        return new ReceivedAtInfo(false, "WARNING, page received from clue in the future: Day " + (d + 1));
                    }
                }
            }

            for (int v = 0; v < allVisits.days[d].visits.Length; v++)
            {
                string str = PageIsReceivedAtOptions(plantData, allVisits.days[d].visits[v].options);
                if (!string.IsNullOrEmpty(str))
                {
                    // "Direct" means the page is in an option's page list. Any other non-empty
                    // result is the grid reference of the desk item's map entry that leads to the
                    // page, and it is shown as the map event.
                    if (str == "Direct")
                    {
                        if (DecimalPos(d, v) <= DecimalPos(dayIndex, visitIndex))
                        {
                            // The day shown is the day's own dayNo, while the visit is shown
                            // one-based as v + 1.
                            return new ReceivedAtInfo("Page received on Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ")");
                        }
                        else
                        {
                            return new ReceivedAtInfo(false, "WARNING, page received in the future: Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ")");
                        }
                    }
                    else
                    {
                        if (DecimalPos(d, v) <= DecimalPos(dayIndex, visitIndex))
                        {
                            return new ReceivedAtInfo("Page received on Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ") --> Map Event: " + str);
                        }
                        else
                        {
                            return new ReceivedAtInfo(false, "WARNING, page received in the future: Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ") --> Map Event: " + str);
                        }
                    }
                }
            }
        }

        // Reached only when no starting entry, clue or visit option provides the page.
        return new ReceivedAtInfo(false, "WARNING, page not found");
    }

    /// <summary>
    /// Follows the same order as the page search with two differences. On each visit that can open
    /// the drawer, the drawer rewards of the scene's MyEditor are checked before that visit's
    /// options. A failed search also logs an error.
    /// </summary>
    ReceivedAtInfo GetPlantReceivedAt(PlantData plantData, int dayIndex, int visitIndex)
    {
        for (int i = 0; i < startingData.startingPlants.Length; i++)
        {
            if (startingData.startingPlants[i] == plantData)
            {
                return new ReceivedAtInfo("Starting Plant");
            }
        }

        for (int i = 0; i < startingData.startingItems.Length; i++)
        {
            if (PlantIsReceivedFromItem(plantData, startingData.startingItems[i]))
            {
                return new ReceivedAtInfo("Plant received as a result of starting item.");
            }
        }

        for (int d = 0; d < allVisits.days.Length; d++)
        {
            if (d > 0 && allVisits.days[d - 1].clueAtEndOfDay != null)
            {
                if (PlantIsReceivedFromItem(plantData, allVisits.days[d - 1].clueAtEndOfDay))
                {
                    if (d <= dayIndex)
                    {
                        return new ReceivedAtInfo("Plant received from Clue (Day " + (d + 1) + ")");
                    }
                    else
                    {
                        return new ReceivedAtInfo(false, "WARNING, plant received from clue in the future: Day " + (d + 1));
                    }
                }
            }

            for (int v = 0; v < allVisits.days[d].visits.Length; v++)
            {
                if (allVisits.days[d].visits[v].canOpenDrawerAfterVisit)
                {
                    // A MyEditor must exist in the scene, because its drawerRewards are read
                    // straight away.
                    MyEditor myEditor = GameObject.FindObjectOfType<MyEditor>();
                    string str = PlantIsReceivedFromRewards(plantData, myEditor.drawerRewards);
                    if (!string.IsNullOrEmpty(str))
                    {
                        if (str == "Direct")
                        {
                            // The drawer counts at the position of the visit that opens it, so the
                            // same d and v comparison applies.
                            if (DecimalPos(d, v) <= DecimalPos(dayIndex, visitIndex))
                            {
                                return new ReceivedAtInfo("Plant received on Day " + allVisits.days[d].dayNo + " (Secret drawer)");
                            }
                            else
                            {
                                return new ReceivedAtInfo(false, "WARNING, plant received in the future: Day " + allVisits.days[d].dayNo + " (Secret drawer)");
                            }
                        }
                        else
                        {
                            if (DecimalPos(d, v) <= DecimalPos(dayIndex, visitIndex))
                            {
                                return new ReceivedAtInfo("Plant received on Day " + allVisits.days[d].dayNo + " (Secret drawer)" + " --> Map Event: " + str);
                            }
                            else
                            {
                                return new ReceivedAtInfo(false, "WARNING, plant received in the future: Day " + allVisits.days[d].dayNo + " (Secret drawer)" + " --> Map Event: " + str);
                            }
                        }
                    }
                }

                string s = PlantIsReceivedAtOptions(plantData, allVisits.days[d].visits[v].options);
                if (!string.IsNullOrEmpty(s))
                {
                    if (s == "Direct")
                    {
                        if (DecimalPos(d, v) <= DecimalPos(dayIndex, visitIndex))
                        {
                            return new ReceivedAtInfo("Plant received on Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ")");
                        }
                        else
                        {
                            return new ReceivedAtInfo(false, "WARNING, plant received in the future: Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ")");
                        }
                    }
                    else
                    {
                        if (DecimalPos(d, v) <= DecimalPos(dayIndex, visitIndex))
                        {
                            return new ReceivedAtInfo("Plant received on Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ") --> Map Event: " + s);
                        }
                        else
                        {
                            return new ReceivedAtInfo(false, "WARNING, plant received in the future: Day " + allVisits.days[d].dayNo + ", Visit " + (v + 1) + " (" + allVisits.days[d].visits[v].character.fullName + ") --> Map Event: " + s);
                        }
                    }
                }
            }
        }

        Debug.LogError("Plant not found: " + plantData.plantName);
        return new ReceivedAtInfo(false, "WARNING, plant not found");
    }

    /// <summary>
    /// An envelope is followed through its letter's grid reference instead of its own. An empty
    /// reference means the item leads nowhere.
    /// </summary>
    bool PageIsReceivedFromItem(PlantData plantData, ItemData itemData)
    {
        string str = itemData.leadsToGridRef;
        if (itemData is EnvelopeData)
        {
            str = ((EnvelopeData)itemData).letter.leadsToGridRef;
        }
        if (!string.IsNullOrEmpty(str))
        {
            MapEntry mapEntry = allMapEntries.GetMapEntry(str);
            if (PageIsReceivedAtMapEntry(plantData, mapEntry))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same envelope rule as the page version, but runs the plant search at the map entry,
    /// which also covers magic viewer locations.
    /// </summary>
    bool PlantIsReceivedFromItem(PlantData plantData, ItemData itemData)
    {
        string str = itemData.leadsToGridRef;
        if (itemData is EnvelopeData)
        {
            str = ((EnvelopeData)itemData).letter.leadsToGridRef;
        }
        if (!string.IsNullOrEmpty(str))
        {
            MapEntry mapEntry = allMapEntries.GetMapEntry(str);
            if (PlantIsReceivedAtMapEntry(plantData, mapEntry))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first non-empty result across the options, or null when no option gives the
    /// plant.
    /// </summary>
    string PlantIsReceivedAtOptions(PlantData plantData, EventOption[] options)
    {
        for (int o = 0; o < options.Length; o++)
        {
            string s = PlantIsReceivedFromRewards(plantData, options[o].rewards);
            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Direct plants are checked before any desk item, so a plant that is given both ways reports
    /// "Direct". Otherwise the result is the grid reference of the first desk item whose map entry
    /// leads to the plant.
    /// </summary>
    string PlantIsReceivedFromRewards(PlantData plantData, EventReward rewards)
    {
        for (int p = 0; p < rewards.plants.Length; p++)
        {
            if (rewards.plants[p] == plantData)
            {
                return "Direct";
            }
        }


        for (int p = 0; p < rewards.deskItems.Length; p++)
        {
            ItemData deskItem = rewards.deskItems[p];
            string leadsToGridRef = deskItem.leadsToGridRef;
            if (deskItem is EnvelopeData)
            {
                leadsToGridRef = ((EnvelopeData)deskItem).letter.leadsToGridRef;
            }

            if (!string.IsNullOrEmpty(leadsToGridRef))
            {
                MapEntry mapEntry = allMapEntries.GetMapEntry(leadsToGridRef);
                if (PlantIsReceivedAtMapEntry(plantData, mapEntry))
                {
                    return leadsToGridRef;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Follows the entry's options, its trigger-dependent entries, then its continuation. A
    /// continued entry returns its own result, so the magic viewer check runs only on entries
    /// without one. Each entry is searched once, so entries that lead back to one another end.
    /// </summary>
    bool PlantIsReceivedAtMapEntry(PlantData plantData, MapEntry mapEntry, HashSet<MapEntry> searched = null)
    {
        // One set is shared through the continuation and viewer calls below, so an entry reached
        // again along that chain returns false instead of being searched twice.
        searched = searched ?? new HashSet<MapEntry>();
        if (!searched.Add(mapEntry))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(PlantIsReceivedAtOptions(plantData, mapEntry.entry.options)))
        {
            return true;
        }

        for (int t = 0; t < mapEntry.triggerDependentEntries.Count; t++)
        {
            if (!string.IsNullOrEmpty(PlantIsReceivedAtOptions(plantData, mapEntry.triggerDependentEntries[t].entry.options)))
            {
                return true;
            }
        }

        if (mapEntry.continuedEntry != null)
        {
            return PlantIsReceivedAtMapEntry(plantData, mapEntry.continuedEntry, searched);
        }

        // Every viewer location is searched from here.
        if (mapEntry.canUseMagicViewerAfter)
        {
            // A MyEditor must exist in the scene, because its magicViewerMapLocations are read
            // here.
            MyEditor myEditor = GameObject.FindObjectOfType<MyEditor>();
            for (int i = 0; i < myEditor.magicViewerMapLocations.Length; i++)
            {
                MapEntry mapEntry_Viewer = allMapEntries.GetMapEntry(myEditor.magicViewerMapLocations[i]);
                if (PlantIsReceivedAtMapEntry(plantData, mapEntry_Viewer, searched))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// For each option, the page list is checked before its desk items. A desk item yields its grid
    /// reference when the page can be reached through that reference's map entry.
    /// </summary>
    string PageIsReceivedAtOptions(PlantData plantData, EventOption[] options)
    {
        for (int o = 0; o < options.Length; o++)
        {
            for (int p = 0; p < options[o].rewards.plant_BookPages.Length; p++)
            {
                if (options[o].rewards.plant_BookPages[p] == plantData)
                {
                    return "Direct";
                }
            }

            for (int p = 0; p < options[o].rewards.deskItems.Length; p++)
            {
                ItemData deskItem = options[o].rewards.deskItems[p];
                string leadsToGridRef = deskItem.leadsToGridRef;
                if (deskItem is EnvelopeData)
                {
                    leadsToGridRef = ((EnvelopeData)deskItem).letter.leadsToGridRef;
                }

                if (!string.IsNullOrEmpty(leadsToGridRef))
                {
                    MapEntry mapEntry = allMapEntries.GetMapEntry(leadsToGridRef);
                    if (PageIsReceivedAtMapEntry(plantData, mapEntry))
                    {
                        return leadsToGridRef;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Follows the options, then the trigger-dependent entries, then the continuation. Magic viewer
    /// locations are not searched for pages.
    /// </summary>
    bool PageIsReceivedAtMapEntry(PlantData plantData, MapEntry mapEntry)
    {
        if (!string.IsNullOrEmpty(PageIsReceivedAtOptions(plantData, mapEntry.entry.options)))
        {
            return true;
        }

        for (int t = 0; t < mapEntry.triggerDependentEntries.Count; t++)
        {
            if (!string.IsNullOrEmpty(PageIsReceivedAtOptions(plantData, mapEntry.triggerDependentEntries[t].entry.options)))
            {
                return true;
            }
        }

        if (mapEntry.continuedEntry != null)
        {
            return PageIsReceivedAtMapEntry(plantData, mapEntry.continuedEntry);
        }
        return false;
    }
}
