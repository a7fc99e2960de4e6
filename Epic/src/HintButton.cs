/*
 * Picks a hint that fits the player's current situation, shows it as narration with a sound, and
 * runs a three-button flow of main hint, repeat and next hint. GetNextHint works down a priority
 * order: the plant the open map entry needs, then an elixir still missing from an owned recipe,
 * then the visitor's plant, then the ending triggers, then the visitor and day state. Many
 * branches hand off to GetHintForSpecificPlant, GetItemHint or GetDrawerHint. These helpers read
 * the shared counter hintsRequested to move from vague to explicit text, set
 * multipleHintsAvailable so the next button can appear, and hide that button at their last step.
 * To find where a missing plant, page or recipe comes from, the ...Received... methods follow grid
 * references from owned items and from reward items through map entries, recursively. When the
 * player already has the plant, shelf plants fly out with LeanTween; the text and plants are
 * cached for the repeat button, and ResetHint clears all of this state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using NormeRio.Localization;
using System.Linq;

public class HintButton : MonoBehaviour
{
    /// <summary>
    /// At the start only btn_Hint is visible; after the first hint it is swapped for
    /// btn_RepeatHint, and btn_NextHint appears only when the chosen hint has further steps.
    /// </summary>
    public Button btn_Hint, btn_RepeatHint, btn_NextHint;
    [Header("Event Systems")]
    public MapEvent mapEvent;
    public CharacterEvent characterEvent;
    public CharacterVisitHandler characterVisitHandler;
    [Header("Data")]
    public AllMapEntries allMapEntries;
    public AllItems allItems;
    public AllPlantData allPlants;
    public ItemData treasureBoxNote;
    public PlantData redAbony;
    public ItemData magicViewer, noteThatLeadsToWinsterSpring;
    /// <summary>
    /// Grid-reference keys passed to allMapEntries.GetMapEntry; a plant found at one of these
    /// entries gets the viewer-specific hints in GetHintForSpecificPlant.
    /// </summary>
    public string[] magicViewerMapLocations;
    /// <summary>
    /// The deskItems of this reward count as locked in the secret drawer until the
    /// SecretDrawerOpened trigger is set.
    /// </summary>
    public EventReward drawerRewards;
    /// <summary>
    /// Its plantsRequired array is checked in order, and the first plant or page the player still
    /// lacks decides the ritual hint.
    /// </summary>
    public EndingEntry ritualEndingEntry;
    public PlantShelving plantShelving;
    public Transform dragContainer;
    public GameObject plantHintBackground;
    public Trigger mainEndingReady, cultEndingReady, controlEndingReady, mainEndingStarted, cultEndingStarted, controlEndingStarted;
    public ItemData blackVeilElixirRecipe;

    /// <summary>
    /// Set only when the plant animation runs, and cleared only by ResetHint, so the repeat button
    /// replays the most recent set of animated plants.
    /// </summary>
    List<PlantData> cachedPlants;
    /// <summary>
    /// Step index shared by the hint helpers: 0 on the first hint, raised by one on each next-hint
    /// press, and mapped by each helper to text that grows more specific, usually as 0, 1 and 2 or
    /// more.
    /// </summary>
    int hintsRequested = 0;
    /// <summary>
    /// Cleared at the start of each GetNextHint and set by any branch that has a further step;
    /// OnClickHint reads it after the hint is built.
    /// </summary>
    bool multipleHintsAvailable = false;
    /// <summary>
    /// Listeners are added here and removed in OnDisable, so disabling and re-enabling the object
    /// never leaves duplicate click handlers.
    /// </summary>
    private void OnEnable()
    {
        btn_Hint.onClick.AddListener(OnClickHint);
        btn_RepeatHint.onClick.AddListener(OnClickRepeatHint);
        btn_NextHint.onClick.AddListener(OnClickNextHint);
    }
    private void OnDisable()
    {
        btn_Hint.onClick.RemoveListener(OnClickHint);
        btn_RepeatHint.onClick.RemoveListener(OnClickRepeatHint);
        btn_NextHint.onClick.RemoveListener(OnClickNextHint);
    }
    // Start is called before the first frame update
    void Start()
    {
        // The secondary buttons stay hidden until the first hint has been given.
        btn_RepeatHint.gameObject.SetActive(false);
        btn_NextHint.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns to the first-hint state: step counter at zero, both caches empty so repeat has
    /// nothing to replay, and only the main button showing.
    /// </summary>
    public void ResetHint()
    {
        hintsRequested = 0;
        cachedHint = "";
        cachedPlants = null;
        btn_Hint.gameObject.SetActive(true);
        btn_RepeatHint.gameObject.SetActive(false);
        btn_NextHint.gameObject.SetActive(false);
    }
    void OnClickHint()
    {
        // GetNextHint must run before multipleHintsAvailable is read, because it is the call that
        // sets the flag for this hint.
        ShowHint(GetNextHint());
        btn_Hint.gameObject.SetActive(false);
        btn_RepeatHint.gameObject.SetActive(true);
        if (multipleHintsAvailable)
        {
            btn_NextHint.gameObject.SetActive(true);
        }
        // Records on the player's save data that a hint has been used.
        PlayerData.instance.hasUsedHint = true;
    }
    void OnClickRepeatHint()
    {
        // Does nothing before any hint has been shown; otherwise it replays the text and, if
        // plants were cached, runs the plant animation again with the same plants in the same
        // order.
        if (!string.IsNullOrEmpty(cachedHint))
        {
            ShowHint(cachedHint);
            if (cachedPlants != null)
            {
                for (int i = 0; i < cachedPlants.Count; i++)
                {
                    AddHintPlant(cachedPlants[i], cachedPlants.Count, i);
                }
            }
        }
    }
    void OnClickNextHint()
    {
        // The counter is raised before the hint is built, so the helpers see the new step: the
        // first press of next gives step 1.
        hintsRequested++;
        ShowHint(GetNextHint());
    }
    void ShowHint(string hintText)
    {
        // Caching happens here, so both new hints and repeats update the text the repeat button
        // will show.
        cachedHint = hintText;
        NarrationHandler.AddNarration(hintText);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.hint);
    }
    string GetNextHint()
    {
        // Reset first so that only the branch taken this time can turn the next-hint option on.
        multipleHintsAvailable = false;
        // When the open map entry needs a plant, its own hint text is preferred; if that text is
        // empty, plantRequired stays set and the visitor-hint or plant-search path below handles
        // the map plant.
        PlantData plantRequired = mapEvent.CurrentMapEntryPlantRequired();
        if (plantRequired != null)
        {
            string hintForPlant = mapEvent.GetHint();
            if (!string.IsNullOrEmpty(hintForPlant)) 
            {
                return hintForPlant;
            }
        }
        // Only away from the map: an owned black veil recipe whose elixir is not yet owned comes
        // before the current visitor's plant.
        if (plantRequired == null && !mapEvent.gameObject.activeInHierarchy)
        {
            if (PlayerData.instance.ItemIsOwned(blackVeilElixirRecipe) && !PlayerData.instance.PlantIsOwned(blackVeilElixirRecipe.resultsInElixir))
            {
                return GetHintForSpecificPlant(blackVeilElixirRecipe.resultsInElixir);
            }
            plantRequired = characterEvent.CurrentVisitPlantRequired();
        }
        if (plantRequired != null)
        {
            // The visitor's hint list depends on the step index; an empty list falls back to the
            // search for where the plant can be found.
            List<string> hints = characterEvent.GetValidHints(hintsRequested);
            if (hints.Count > 0)
            {
                //For when phrases are specific to the combination of herbs being used in art
                return GetHintFromValidHints(hints);
            }
            else
            {
                //For when phrases reveal the general direction to a specific herb
                return GetHintForSpecificPlant(plantRequired);
            }
        }
        else if (!mapEvent.gameObject.activeInHierarchy)
        {
            // Ending hints apply only while the game is unfinished; if no ending trigger is set,
            // control falls through to the visitor and day checks below.
            if (!PlayerData.instance.gameFinished)
            {
                if (PlayerData.instance.TriggerIsSet(mainEndingStarted) || PlayerData.instance.TriggerIsSet(cultEndingStarted) || PlayerData.instance.TriggerIsSet(controlEndingStarted))
                {
                    // For the main ending the lock hint comes first while the box is unopened;
                    // then the first ritual plant missing either the plant or its page gets a
                    // search hint.
                    if (PlayerData.instance.TriggerIsSet(mainEndingStarted))
                    {
                        //Ritual
                        if (!PlayerData.instance.boxHasBeenOpened)
                        {
                            return LocalizationService.GetPhraseTranslation("hint_lock");
                        }
                        else
                        {
                            for (int i = 0; i < ritualEndingEntry.plantsRequired.Length; i++)
                            {
                                if (
                                    !PlayerData.instance.PlantIsOwned(ritualEndingEntry.plantsRequired[i])
                                    ||
                                    !PlayerData.instance.BookPageIsOwned(ritualEndingEntry.plantsRequired[i])
                                    )
                                {
                                    return GetHintForSpecificPlant(ritualEndingEntry.plantsRequired[i]);
                                }
                            }
                            // Once every ritual plant and page is owned, steps 0 to 4 each give
                            // their own text; for example, the third press (step 2) gives the
                            // swiftsnare key, and step 5 or more hides next and gives the
                            // all-plants text.
                            multipleHintsAvailable = true;
                            if (hintsRequested == 0)
                            {
                                return LocalizationService.GetPhraseTranslation("hint_dendra");
                            }
                            else if (hintsRequested == 1)
                            {
                                return LocalizationService.GetPhraseTranslation("hint_ritual_devilsnightcap");
                            }
                            else if (hintsRequested == 2)
                            {
                                return LocalizationService.GetPhraseTranslation("hint_ritual_swiftsnare");
                            }
                            else if (hintsRequested == 3)
                            {
                                return LocalizationService.GetPhraseTranslation("hint_ritual_widowswoe");
                            }
                            else if (hintsRequested == 4)
                            {
                                return LocalizationService.GetPhraseTranslation("hint_ritual_longverecund");
                            }
                            else
                            {
                                btn_NextHint.gameObject.SetActive(false);
                                return LocalizationService.GetPhraseTranslation("hint_ritual_allplants");
                            }
                        }
                        
                    }
                    else
                    {
                        // A started cult or control ending, without the main one, gets a single
                        // end hint.
                        return LocalizationService.GetPhraseTranslation("hint_end");
                    }
                }
                else if (PlayerData.instance.TriggerIsSet(mainEndingReady))
                {
                    // When the main ending is ready, the mix of cult and control ready triggers
                    // chooses one of four keys; with both set, the combined control and sor key is
                    // used.
                    if (PlayerData.instance.TriggerIsSet(cultEndingReady) && PlayerData.instance.TriggerIsSet(controlEndingReady))
                    {
                        return LocalizationService.GetPhraseTranslation("hint_ending_control_sor_ritual");
                    }
                    else if (PlayerData.instance.TriggerIsSet(cultEndingReady))
                    {
                        return LocalizationService.GetPhraseTranslation("hint_ending_sor_ritual");
                    }
                    else if (PlayerData.instance.TriggerIsSet(controlEndingReady))
                    {
                        return LocalizationService.GetPhraseTranslation("hint_ending_control_ritual");
                    }
                    else
                    {
                        return LocalizationService.GetPhraseTranslation("hint_ending_ritual");
                    }
                }
            }
            // A visitor is present but needs no plant.
            if(characterEvent.CurrentVisitorExists())    
            {
                return LocalizationService.GetPhraseTranslation("hint_noplant");
            }
            // Worked out before the day-ended check, but only the next-customer branch uses it.
            bool ownItemsWhichLeadSomewhere = DoIOwnAnItemThatLeadsSomewhereNew();
            if (characterVisitHandler.DayHasEnded())
            {
                return LocalizationService.GetPhraseTranslation("hint_dayended");
            }
            else
            {
                // When an owned item leads to an unvisited area, a space and the notes-and-letters
                // phrase are appended to the next-customer text.
                return LocalizationService.GetPhraseTranslation("hint_nextcustomer") + (ownItemsWhichLeadSomewhere ? " " + LocalizationService.GetPhraseTranslation("hint_notesandletters") : "");
            }
        }
        else
        {
            // Reached only while the map is open and its entry needs no plant.
            return LocalizationService.GetPhraseTranslation("hint_return");
        }
    }
    /// <summary>
    /// True for the first owned item that is not locked in the drawer, leads somewhere, and whose
    /// area has not been visited.
    /// </summary>
    bool DoIOwnAnItemThatLeadsSomewhereNew()
    {
        for (int i = 0; i < PlayerData.instance.itemsOwned.Count; i++)
        {
            // Owned entries store only an ID, so the full ItemData is looked up through allItems.
            ItemData item = allItems.GetItem(PlayerData.instance.itemsOwned[i].ID);
            if (!ItemIsLockedInSecretDrawer(item) && PlayerData.instance.ItemLeadsSomwhere(item) && !PlayerData.instance.AreaHasBeenVisited(item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The step index is clamped to the last hint. With three hints, step 0 gives hints[0], step 2
    /// gives hints[2] and hides next, and step 5 still gives hints[2]. A single hint never offers a
    /// next step.
    /// </summary>
    string GetHintFromValidHints(List<string> hints)
    {
        if (hints.Count > 1)
        {
            multipleHintsAvailable = true;
            if (hintsRequested >= hints.Count - 1)
            {
                btn_NextHint.gameObject.SetActive(false);
            }
        }
        return hints[Mathf.Min(hintsRequested, hints.Count - 1)];
    }
    /// <summary>
    /// The last hint text shown; an empty string means the repeat button has nothing to replay.
    /// </summary>
    string cachedHint = "";
    /// <summary>
    /// Works out where the player can get a plant or its book page. It calls itself for elixir
    /// ingredients and for redAbony.
    /// </summary>
    string GetHintForSpecificPlant(PlantData plantRequired)
    {
        Debug.Log("Getting hint for " + plantRequired.plantName);
        //Find the page for that item
        if (plantRequired is ElixirData)    
        {
            //we need an elixir from our secret hoard
            ElixirData elixirData = plantRequired as ElixirData;
            if (!PlayerData.instance.ItemIsOwned(elixirData.recipeItem))
            {
                //do we even have the recipe?
                for (int i = 0; i < PlayerData.instance.itemsOwned.Count; i++)
                {
                    ItemData item = allItems.GetItem(PlayerData.instance.itemsOwned[i].ID);
                    if (ItemIsReceivedFromItem(item, elixirData.recipeItem))
                    {
                        Debug.Log("Recipe item is received from " + item.name);
                        if (!ItemIsLockedInSecretDrawer(item))
                        {
                            return GetItemHint(item);
                        }
                        else
                        {
                            return GetDrawerHint();
                        }
                    }
                }
            }
            // If the elixir is missing, the first missing ingredient in recipe order gets the
            // not-all-plants prefix plus its own hint. When all ingredients are owned, there are
            // three steps, and the last one fills names from recipe[0] to recipe[2], so the recipe
            // needs at least three entries.
            if (!PlayerData.instance.PlantIsOwned(plantRequired))
            {
                for (int i = 0; i < elixirData.recipe.Length; i++)
                {
                    if (!PlayerData.instance.PlantIsOwned(elixirData.recipe[i]))
                    {
                        return LocalizationService.GetPhraseTranslation("hint_elixir_notallplants") + " " + GetHintForSpecificPlant(elixirData.recipe[i]);
                    }

                }
                multipleHintsAvailable = true;
                if (hintsRequested == 0)
                {
                    return LocalizationService.GetPhraseTranslation("hint_elixir");
                }
                else if (hintsRequested == 1)
                {
                    return LocalizationService.GetPhraseTranslation(elixirData.phrase_hint);
                }
                else if(hintsRequested > 1)
                {
                    btn_NextHint.gameObject.SetActive(false);
                    return LocalizationService.GetPhraseTranslation("hint_elixir_plantnames")
                    .Replace("<ElixirName>", elixirData.localisedPlantName)
                    .Replace("<PlantName1>", elixirData.recipe[0].localisedPlantName)
                    .Replace("<PlantName2>", elixirData.recipe[1].localisedPlantName)
                    .Replace("<PlantName3>", elixirData.recipe[2].localisedPlantName);
                }
            }
            else
            {
                // The elixir is already owned, so only the got-plant text with its localised name
                // is given.
                return LocalizationService.GetPhraseTranslation("hint_gotplant").Replace("<PlantName>", plantRequired.localisedPlantName);
            }
        }

        // The plant or its page is missing, so owned items are searched for a destination that
        // hands out whichever part is still missing.
        if (!PlayerData.instance.PlantIsOwned(plantRequired) || !PlayerData.instance.BookPageIsOwned(plantRequired))
        {
            for (int i = 0; i < PlayerData.instance.itemsOwned.Count; i++)
            {
                ItemData item = allItems.GetItem(PlayerData.instance.itemsOwned[i].ID);
                // An item counts only for the part still lacking: if the plant is owned but the
                // page is not, an item that gives only the plant is skipped.
                if ((PlantIsReceivedFromItem(plantRequired, item) && !PlayerData.instance.PlantIsOwned(plantRequired)) || (PageIsReceivedFromItem(plantRequired, item) && !PlayerData.instance.BookPageIsOwned(plantRequired)))
                {
                    //plant is in this item
                    if (!ItemIsLockedInSecretDrawer(item))
                    {
                        return GetItemHint(item);
                    }
                    else
                    {
                        return GetDrawerHint();
                    }
                }
                
            }
            // Only the plant, not the page, is checked at the viewer locations. With the device
            // activated, the map hint is given. Without the viewer, the note hint is given if the
            // note is owned, and otherwise the search continues. With the viewer but no
            // activation, the device text plus the redAbony hint is given.
            for (int i = 0; i < magicViewerMapLocations.Length; i++)
            {
                MapEntry mapEntry = allMapEntries.GetMapEntry(magicViewerMapLocations[i]);
                if (PlantIsReceivedAtMapEntry(false, plantRequired, mapEntry) && !PlayerData.instance.PlantIsOwned(plantRequired))
                {
                    if (PlayerData.instance.viewingDeviceHasBeenActivated)
                    {
                        return LocalizationService.GetPhraseTranslation("hint_map");
                    }else if (!PlayerData.instance.ItemIsOwned(magicViewer))
                    {
                        if (PlayerData.instance.ItemIsOwned(noteThatLeadsToWinsterSpring))
                        {
                            return GetItemHint(noteThatLeadsToWinsterSpring);
                        }
                    }else
                    {
                        return LocalizationService.GetPhraseTranslation("hint_device") + " " +GetHintForSpecificPlant(redAbony);
                    }
                }
            }
            // PlantIsReceivedFromItem and PageIsReceivedFromItem return false once the note's area
            // has been visited, so the lock hint applies only before that.
            if (PlantIsReceivedFromItem(plantRequired, treasureBoxNote) || PageIsReceivedFromItem(plantRequired, treasureBoxNote))
            {
                return LocalizationService.GetPhraseTranslation("hint_lock");
            }
            else if(plantRequired.plantName == "Common Trouse")
            {
                return LocalizationService.GetPhraseTranslation("hint_commontrouse");
            }
            else
            {
                // Fallback when no source could be found.
                return LocalizationService.GetPhraseTranslation("hint_lost");
            }
        }
        else
        {
            // Both the plant and its page are owned; the plant's own hint phrase wins, optionally
            // after the got-plant text.
            if (!string.IsNullOrEmpty(plantRequired.phrase_hint))
            {
                if (plantRequired.alsoShowGeneralHint)
                {
                    return LocalizationService.GetPhraseTranslation("hint_gotplant").Replace("<PlantName>", plantRequired.localisedPlantName) + " " + LocalizationService.GetPhraseTranslation(plantRequired.phrase_hint);
                }
                else
                {
                    return LocalizationService.GetPhraseTranslation(plantRequired.phrase_hint); 
                }
            }
            // Two steps: step 0 names the plant, and any later step hides next and runs the shelf
            // animation.
            multipleHintsAvailable = true;
            if (hintsRequested == 0)
            {
                return LocalizationService.GetPhraseTranslation("hint_gotplant").Replace("<PlantName>", plantRequired.localisedPlantName);
            }
            else
            {
                btn_NextHint.gameObject.SetActive(false);
            }
            // The required plant plus up to four other owned plants, leaving out elixirs, shelf
            // items and the required plant itself, picked at random without repeats. For example,
            // with two other eligible plants owned, three plants are shown.
            List<PlantData> randomizedPlants = new List<PlantData> { plantRequired };
            List<int> otherPlantsToChooseFrom = new List<int>();
            for (int i = 0; i < PlayerData.instance.plantsOwned.Count; i++)
            {
                if (PlayerData.instance.plantsOwned[i].ID != plantRequired.plantID)
                {
                    PlantData plantInList = allPlants.GetPlantByID(PlayerData.instance.plantsOwned[i].ID);
                    if (!(plantInList is ElixirData) && !(plantInList is ShelfItemData))
                    {
                        otherPlantsToChooseFrom.Add(PlayerData.instance.plantsOwned[i].ID);
                    }
                }
            }
            int totalPlantsToShow = 5;
            for (int i = 0; i < totalPlantsToShow - 1 && otherPlantsToChooseFrom.Count > 0; i++)
            {
                int p = Random.Range(0, otherPlantsToChooseFrom.Count);
                randomizedPlants.Add(allPlants.GetPlantByID(otherPlantsToChooseFrom[p]));
                otherPlantsToChooseFrom.RemoveAt(p);
            }

            // The shuffle stops the required plant from always appearing in the first slot.
            randomizedPlants = randomizedPlants.OrderBy(a => Random.value).ToList();

            
            for (int i = 0; i < randomizedPlants.Count; i++)
            {
                AddHintPlant(randomizedPlants[i], randomizedPlants.Count, i);
            }
            // Kept so the repeat button can run the same animation again.
            cachedPlants = randomizedPlants;
            return LocalizationService.GetPhraseTranslation("hint_showplants").Replace("<PlantName>", plantRequired.localisedPlantName);
        }
    }
    /// <summary>
    /// Three kinds of items are handled with their own step sequences; any step that yields no text
    /// of its own falls to the letters fallback at the end.
    /// </summary>
    string GetItemHint(ItemData itemData, PlantData plantRequired = null)
    {
        if (itemData is ClueData)
        {
            // Clue steps: 0 gives a generic clue text, 1 gives the clue's phrase, and 2 or more
            // gives its grid reference in lower case and hides next.
            multipleHintsAvailable = true;
            ClueData clue = itemData as ClueData;
            if (hintsRequested == 0)
            {
                return LocalizationService.GetPhraseTranslation("hint_clue");
            }
            else if (hintsRequested == 1)
            {
                return LocalizationService.GetPhraseTranslation(clue.phrase_hint);
            }
            else if (hintsRequested > 1)
            {
                btn_NextHint.gameObject.SetActive(false);
                return LocalizationService.GetPhraseTranslation("hint_clue_gridref").Replace("<GridReference>", clue.leadsToGridRef.ToLower());
            }
        }
        else if (itemData is LetterData)
        {
            multipleHintsAvailable = true;
            LetterData letterData = itemData as LetterData;
            // For a Bryers clue, the drawer hint sequence applies while the drawer is shut; once
            // it is open, step 1 shows the letter text inside the bryer phrase.
            if (letterData.isBryersClue)
            {
                if (PlayerData.instance.TriggerIsSet(NamedTrigger.SecretDrawerOpened))
                {
                    if (hintsRequested == 1)
                    {
                        return LocalizationService.GetPhraseTranslation("hint_bryer").Replace("<LetterText>", LocalizationService.GetPhraseTranslation(letterData.phrase_letterText));
                    }
                }
                else
                {
                    return GetDrawerHint();
                }
            }
            else if (!string.IsNullOrEmpty(letterData.phrase_hint))
            {
                if (hintsRequested == 1)
                {
                    return LocalizationService.GetPhraseTranslation(letterData.phrase_hint);
                }
            }
            else
            {
                // A letter with no hint phrase skips step 1. Its first press (step 0) raises the
                // counter to 1 and gets the letters fallback. The next press makes it 2, and this
                // line makes it 3, which gives the grid reference.
                hintsRequested++;
            }
            if (hintsRequested > 1)
            {
                btn_NextHint.gameObject.SetActive(false);
                return LocalizationService.GetPhraseTranslation("hint_letter_gridref").Replace("<GridReference>", letterData.leadsToGridRef.ToLower());
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(itemData.phrase_hint))
            {
                // After the VisitedWinster trigger, this note gives one fixed text with no further
                // steps.
                if(itemData == noteThatLeadsToWinsterSpring && PlayerData.instance.TriggerIsSet(NamedTrigger.VisitedWinster))
                {
                    return LocalizationService.GetPhraseTranslation("hint_winster2");
                }
                multipleHintsAvailable = true;
                // Step 1 shows the item's own phrase; step 2 or later shows the grid reference
                // when the item has one.
                if (hintsRequested == 1)
                {
                    if (!string.IsNullOrEmpty(itemData.leadsToGridRef))
                    {
                        btn_NextHint.gameObject.SetActive(false);
                    }
                    return LocalizationService.GetPhraseTranslation(itemData.phrase_hint);
                }
                else if (hintsRequested > 1)
                {
                    if (!string.IsNullOrEmpty(itemData.leadsToGridRef))
                    {
                        btn_NextHint.gameObject.SetActive(false);
                        return LocalizationService.GetPhraseTranslation("hint_letter_gridref").Replace("<GridReference>", itemData.leadsToGridRef.ToLower());
                    }
                }
            }
        }
        // Step 0, and any step with no text of its own, ends here. The page variant is used only
        // when a passed plant is already owned.
        if (plantRequired == null || !PlayerData.instance.PlantIsOwned(plantRequired))
        {
            return LocalizationService.GetPhraseTranslation("hint_letters");
        }
        else
        {
            return LocalizationService.GetPhraseTranslation("hint_letters_page");
        }
    }

    /// <summary>
    /// Each plant starts 0.1 s after the one before it; for example, index 3 starts at 0.3 s.
    /// </summary>
    void AddHintPlant(PlantData plantData, int totalToAdd, int i)
    {
        LeanTween.delayedCall(i * 0.1f, delegate
        {
            ActuallyAddHintPlant(plantData, totalToAdd, i);
        });
    }
    void ActuallyAddHintPlant(PlantData plantData, int totalToAdd, int i)
    {
        // The small prefab is spawned inside dragContainer, and an elixir's Liquid component is
        // switched off for the animation.
        GameObject plantAnim = Instantiate(plantData.small, dragContainer);
        if (plantData is ElixirData)
        {
            plantAnim.GetComponentInChildren<Liquid>().enabled = false;
        }
        float gap = 175;
        // Starts at the matching shelf plant, with y replaced by its smallAnimYPos, or at the
        // world origin when the plant is not on the shelf.
        Plant plant = plantShelving.FindPlant(plantData);
        Vector3 startPosWorld;
        if (plant != null)
        {
            startPosWorld = plant.transform.position;
            startPosWorld.y = plant.smallAnimYPos;
        }
        else
        {
            startPosWorld = Vector3.zero;
        }
        plantAnim.transform.position = startPosWorld;
        float time = 0.5f;
        float waitFor = 7;
        Vector3 pos = plantAnim.transform.position;
        // Plants are spread 175 units apart at local y 100. With five plants, index 0 sits at x
        // -437.5 and index 4 at x 262.5.
        pos.x = (i - totalToAdd * 0.5f) * gap;
        pos.y = 100;
        LeanTween.moveLocal(plantAnim, pos, time).setOnComplete(delegate
        {
            // After the 0.5 s move, a background is placed 60 units higher and drawn behind its
            // siblings. It fades in over 0.3 s, starts a 0.2 s fade-out after the 7 s hold, and is
            // then destroyed.
            GameObject bg = Instantiate(plantHintBackground, dragContainer);
            pos.y += 60;
            bg.transform.localPosition = pos;
            bg.transform.SetAsFirstSibling();
            RectTransform bgRect = bg.GetComponent<RectTransform>();
            Color col = Color.white;
            col.a = 0;
            bg.GetComponent<Image>().color = col;
            LeanTween.alpha(bgRect, 1f, 0.3f);
            LeanTween.alpha(bgRect, 0f, 0.2f).setDelay(waitFor).setOnComplete(delegate
            {
                Destroy(bg);
            });
        });
        // At 7.5 s, the same moment the background starts to fade, the plant is sent back.
        LeanTween.delayedCall(time + waitFor, delegate {
            ReturnHintPlant(plant, plantAnim, time);
        });
    }
    /// <summary>
    /// Moves the copy back in world space over the same time, pulses the shelf plant to 1.1 scale
    /// and back once, then destroys the copy. With no shelf plant it flies to the origin and is
    /// simply destroyed.
    /// </summary>
    void ReturnHintPlant(Plant plant, GameObject plantAnim, float time)
    {
        Vector3 endPos;
        if(plant != null)
        {
            endPos = plant.transform.position;
            endPos.y = plant.smallAnimYPos;
        }else
        {
            endPos = Vector3.zero;
        }
        float scaleUp = 1.1f;
        LeanTween.move(plantAnim, endPos, time).setOnComplete(delegate {
            if (plant != null)
            {
                LeanTween.scale(plant.gameObject, new Vector3(scaleUp, scaleUp, scaleUp), 0.1f).setLoopPingPong(1);
            }
            Destroy(plantAnim);
        });
    }
    /// <summary>
    /// Three steps, each with its own key; step 2 or later gives the code text and hides next.
    /// </summary>
    string GetDrawerHint()
    {
        multipleHintsAvailable = true;
        if (hintsRequested == 0)
        {
            return LocalizationService.GetPhraseTranslation("hint_buttons");
        }
        else if (hintsRequested == 1)
        {
            return LocalizationService.GetPhraseTranslation("hint_scraps");
        }
        else
        {
            btn_NextHint.gameObject.SetActive(false);
            return LocalizationService.GetPhraseTranslation("hint_code");
        }
    }
    /// <summary>
    /// Once SecretDrawerOpened is set, nothing is locked; before that, an item is locked if it is
    /// the same reference as one of drawerRewards.deskItems.
    /// </summary>
    bool ItemIsLockedInSecretDrawer(ItemData item)
    {
        if (PlayerData.instance.TriggerIsSet(NamedTrigger.SecretDrawerOpened))
        {
            return false;
        }
        else
        {
            for (int i = 0; i < drawerRewards.deskItems.Length; i++)
            {
                if (drawerRewards.deskItems[i] == item)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Searches book-page rewards instead of plant rewards.
    /// </summary>
    bool PageIsReceivedFromItem(PlantData plantData, ItemData itemData)
    {
        return IsReceivedFromItem(true, plantData, itemData);
    }
    bool PlantIsReceivedFromItem(PlantData plantData, ItemData itemData)
    {
        return IsReceivedFromItem(false, plantData, itemData);
    }
    /// <summary>
    /// Only items whose area has not been visited count. An envelope uses its inner letter's grid
    /// reference, and an empty location returns false.
    /// </summary>
    bool IsReceivedFromItem(bool lookingForPage, PlantData plantData, ItemData itemData)
    {
        if (!PlayerData.instance.AreaHasBeenVisited(itemData))
        {
            string location = itemData.leadsToGridRef;
            if (itemData is EnvelopeData)
            {
                location = (itemData as EnvelopeData).letter.leadsToGridRef;
            }
            if (!string.IsNullOrEmpty(location))
            {
                MapEntry mapEntry = allMapEntries.GetMapEntry(location);
                if (PlantIsReceivedAtMapEntry(lookingForPage, plantData, mapEntry))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The main options are searched, then the options of every trigger-dependent entry whatever
    /// the trigger state, then the continuedEntry chain, followed recursively.
    /// </summary>
    bool PlantIsReceivedAtMapEntry(bool lookingForPage, PlantData plantData, MapEntry mapEntry)
    {
        if (PlantIsReceivedAtOptions(lookingForPage, plantData, mapEntry.entry.options))
        {
            return true;
        }
        for (int i = 0; i < mapEntry.triggerDependentEntries.Count; i++)
        {
            if (PlantIsReceivedAtOptions(lookingForPage, plantData, mapEntry.triggerDependentEntries[i].entry.options))
            {
                return true;
            }
        }
        if (mapEntry.continuedEntry != null)
        {
            return PlantIsReceivedAtMapEntry(lookingForPage, plantData, mapEntry.continuedEntry);
        }
        else
        {
            return false;
        }
    }
    bool PlantIsReceivedAtOptions(bool lookingForPage, PlantData plantData, EventOption[] options)
    {
        for (int i = 0; i < options.Length; i++)
        {
            if (PlantIsReceivedFromRewards(lookingForPage, plantData, options[i].rewards))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A direct match in the page or plant array wins. Otherwise, each reward desk item with a
    /// destination is followed into that map entry, whether or not its area has been visited.
    /// </summary>
    bool PlantIsReceivedFromRewards(bool lookingForPage, PlantData plantData, EventReward rewards)
    {
        if (lookingForPage)
        {
            for (int i = 0; i < rewards.plant_BookPages.Length; i++)
            {
                if (rewards.plant_BookPages[i] == plantData)
                {
                    return true;
                }
            }
        }
        else
        {
            for (int i = 0; i < rewards.plants.Length; i++)
            {
                if (rewards.plants[i] == plantData)
                {
                    return true;
                }
            }
        }
        for (int i = 0; i < rewards.deskItems.Length; i++)
        {
            ItemData itemData = rewards.deskItems[i];
            string location = itemData.leadsToGridRef;
            if (itemData is EnvelopeData)
            {
                location = (itemData as EnvelopeData).letter.leadsToGridRef;
            }
            if (!string.IsNullOrEmpty(location))
            {
                MapEntry mapEntry = allMapEntries.GetMapEntry(location);
                if (PlantIsReceivedAtMapEntry(lookingForPage, plantData, mapEntry))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The same search as IsReceivedFromItem, but it looks for a desk item rather than a plant or
    /// page.
    /// </summary>
    bool ItemIsReceivedFromItem(ItemData itemWeOwn, ItemData itemWeAreLookingFor)
    {
        if (!PlayerData.instance.AreaHasBeenVisited(itemWeOwn))
        {
            string location = itemWeOwn.leadsToGridRef;
            if (itemWeOwn is EnvelopeData)
            {
                location = (itemWeOwn as EnvelopeData).letter.leadsToGridRef;
            }
            if (!string.IsNullOrEmpty(location))
            {
                MapEntry mapEntry = allMapEntries.GetMapEntry(location);
                if (ItemIsReceivedAtMapEntry(itemWeAreLookingFor, mapEntry))
                {
                    return true;
                }
            }
        }
        return false;
    }
    bool ItemIsReceivedAtMapEntry(ItemData itemData, MapEntry mapEntry)
    {
        if (ItemIsReceivedAtOptions(itemData, mapEntry.entry.options))
        {
            return true;
        }
        for (int i = 0; i < mapEntry.triggerDependentEntries.Count; i++)
        {
            if (ItemIsReceivedAtOptions(itemData, mapEntry.triggerDependentEntries[i].entry.options))
            {
                return true;
            }
        }
        if (mapEntry.continuedEntry != null)
        {
            return ItemIsReceivedAtMapEntry(itemData, mapEntry.continuedEntry);
        }
        else
        {
            return false;
        }
    }
    bool ItemIsReceivedAtOptions(ItemData itemData, EventOption[] options)
    {
        for (int i = 0; i < options.Length; i++)
        {
            if (ItemIsReceivedFromRewards(itemData, options[i].rewards))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A reward that is the sought item by reference matches at once; otherwise its destination, if
    /// any, is searched recursively.
    /// </summary>
    bool ItemIsReceivedFromRewards(ItemData itemData, EventReward rewards)
    {
        for (int i = 0; i < rewards.deskItems.Length; i++)
        {
            ItemData itemInRewards = rewards.deskItems[i];
            if(itemData == itemInRewards)
            {
                return true;
            }
            string location = itemInRewards.leadsToGridRef;
            if (itemInRewards is EnvelopeData)
            {
                location = (itemInRewards as EnvelopeData).letter.leadsToGridRef;
            }
            if (!string.IsNullOrEmpty(location))
            {
                MapEntry mapEntry = allMapEntries.GetMapEntry(location);
                if (ItemIsReceivedAtMapEntry(itemData, mapEntry))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
