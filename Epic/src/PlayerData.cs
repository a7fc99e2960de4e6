/*
 * Holds one playthrough's progress as a single shared, binary-serializable object, reached through
 * the lazily created static instance. It writes and reads that object as .gd files in Unity's
 * persistent data folder. Game code changes the instance through the collect, identify, trigger
 * and day methods, then calls Autosave, SaveUserData or SaveUserDataDayEnd to write it under a
 * file name built from gameID and the day, and every save stamps timeStamp first.
 * LoadLatestAutosave picks the newest acceptable autosave and installs it with Load, while
 * GetAllUserSaves lists every readable save that is neither game-overed nor below the minimum
 * version.
 */
using NormeRio.Common;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class PlayerData
{
	/// <summary>
	/// In this class it is set only by GetAllUserSaves, to the file each returned instance was read
	/// from; saving writes to paths built from gameID instead.
	/// </summary>
	public string filePath;

	//SCENES
	public const string Scene_Menu = "Titles";
	public const string Scene_Main = "Main";
	public const string Scene_EndOfDay = "EndOfDay";
	public const string Scene_Diary = "EndOfGame_Diary";
	public const string Scene_EndOfGame = "EndOfGame";
	public const string Scene_GameOver = "GameOver";

	//HELPERS
	public string currentGridRef = "";
	public string currentScene = Scene_Main;
	/// <summary>
	/// -1 means no visit yet; NewDay resets both visit indices to -1.
	/// </summary>
	public int prevVisitIndex = -1;
	public int currentVisitIndex = -1;
	
	/// <summary>
	/// True only when the active scene is one of the five in-game scenes above; the menu scene and
	/// any other scene name give false.
	/// </summary>
	public static bool CurrentIsGameScene()
	{
        string currentSceneName = SceneManager.GetActiveScene().name;

		return currentSceneName == Scene_Main || currentSceneName == Scene_EndOfDay || currentSceneName == Scene_Diary || currentSceneName == Scene_EndOfGame || currentSceneName == Scene_GameOver;
	}

	//PROPS
	public int version;
	/// <summary>
	/// Set from the clock's tick count in SetInitialData and built into every file name, so saves
	/// from different playthroughs do not overwrite one another.
	/// </summary>
	public long gameID;

	/// <summary>
	/// Written by every save just before serializing; LoadLatestAutosave compares it to pick the
	/// newest autosave.
	/// </summary>
	public System.DateTime timeStamp;
	public PlayerData()
	{
		
	}

	/// <summary>
	/// Backing field for instance; Load and NewGame replace it as a whole.
	/// </summary>
	private static PlayerData _instance;
	
	//Saves
	private static string AutosaveFilePath()
    {
        // Example: gameID 123 gives Autosave_123.gd in the persistent data folder, so each game
        // keeps one autosave that every Autosave call overwrites.
        return Application.persistentDataPath + "/" + "Autosave_" + instance.gameID + ".gd";
    }

    private static string NewFilePath()
    {
        return FilePathForDay(instance.currentDayIndex, instance.gameID);
    }

    private static string EndOfDayFilePath()
	{
        return FilePathForDayEnd(instance.currentDayIndex, instance.gameID);
    }

    private static string FilePathForDay(int dayIndex, long gameID)
    {
        // Day numbers in file names are one-based: dayIndex 0 with gameID 123 gives Day1_123.gd.
        return Application.persistentDataPath + "/" + "Day" + (dayIndex + 1) + "_" + gameID + ".gd";
    }

    private static string FilePathForDayEnd(int dayIndex, long gameID)
    {
        // Same day and game as FilePathForDay with an End marker, e.g. Day1_End_123.gd, so a day's
        // start-of-day and end-of-day saves are kept apart.
        return Application.persistentDataPath + "/" + "Day" + (dayIndex + 1) + "_" + "End" + "_" + gameID + ".gd";
    }

    /// <summary>
    /// Reads every .gd file, whether autosave, day save or end-of-day save, and returns those that
    /// deserialize, are not game-overed and meet the minimum version, each tagged with its path; a
    /// file that throws is logged and skipped, so one corrupt file does not abort the scan.
    /// </summary>
    public static List<PlayerData> GetAllUserSaves()
    {
        Debug.Log("Loading user data");
        List<PlayerData> saveFiles = new List<PlayerData>();

        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveFileBinder();
        foreach(string filePath in Directory.EnumerateFiles(Application.persistentDataPath, "*.gd"))
		{
            FileStream file = File.Open(filePath, FileMode.Open);
            try
            {
                using (file)
                {
                    PlayerData data = (PlayerData)bf.Deserialize(file);
                    data.filePath = filePath;

                    if (!data.gameOvered && data.version >= GlobalReferences.minSaveVersion)
                    {
                        saveFiles.Add(data);
                    }
                }
                
            }
            catch
            {
                Debug.Log("ERROR LOADING SAVE, IGNORING");
			}
		}

        return saveFiles;
    }

    /// <summary>
    /// Chooses the autosave with the latest timeStamp among those meeting the minimum version and
    /// makes it the instance; unreadable autosaves are skipped.
    /// </summary>
    public static void LoadLatestAutosave()
	{
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveFileBinder();

        // Starts at DateTime's default, its earliest value, so any qualifying autosave beats it;
        // if none qualifies, data stays as the current instance, which reading instance creates
        // through NewGame when none exists yet.
        DateTime latestTimeStamp = new DateTime();
        PlayerData data = instance;
        foreach (string filePath in Directory.EnumerateFiles(Application.persistentDataPath, "Autosave_*.gd"))
        {
            FileStream file = File.Open(filePath, FileMode.Open);
            Debug.Log("Checking autosave: " + filePath);
            try
			{
                using (file)
                {
                    PlayerData loadedData = (PlayerData)bf.Deserialize(file);
                    if (loadedData.timeStamp > latestTimeStamp && loadedData.version >= GlobalReferences.minSaveVersion)
                    {
                        latestTimeStamp = loadedData.timeStamp;
                        data = loadedData;
                    }
                }
            }
            catch
            {
                Debug.Log("ERROR LOADING SAVE, IGNORING");
            }
        }

        // A game-overed autosave is not resumed: the start-of-day save for the same game and day
        // is loaded instead, and if that file is absent or below the minimum version a new game
        // takes its place.
        if (data.gameOvered)
        {
            string path = FilePathForDay(data.currentDayIndex, data.gameID);
            Debug.Log("Autosave is game overed, loading " + path + " instead");

            if (File.Exists(path))
			{
                FileStream file = File.Open(path, FileMode.Open);
               

                using (file)
                {
                    data = (PlayerData)bf.Deserialize(file);
                    if (data.version < GlobalReferences.minSaveVersion)
                    {
                        NewGame();
                        data = instance;
                    }
				}
            }
            else
			{
                NewGame();
                data = instance;
            }
        }

        Load(data);
    }

    /// <summary>
    /// Only swaps the shared instance; nothing is read from disk here.
    /// </summary>
    public static void Load(PlayerData data)
    {
        _instance = data;
    }
    public static void Autosave()
    {
        SaveUserData(AutosaveFilePath());
    }

    /// <summary>
    /// Same as Autosave, but runs callback once the file has been written and closed.
    /// </summary>
    public static void Autosave(System.Action callback)
    {
        SaveUserData(AutosaveFilePath(), callback);
    }

    /// <summary>
    /// Writes the start-of-day file for the current day, but not once the game is over, so a
    /// game-overed state never replaces the file LoadLatestAutosave falls back to.
    /// </summary>
    public static void SaveUserData()
    {
        if (instance.gameOvered)
		{
            return;
		}

        SaveUserData(NewFilePath());
    }

    public static void SaveUserDataDayEnd()
    {
        SaveUserData(EndOfDayFilePath());
    }

    private static void SaveUserData(string filePath)
    {
        SaveUserData(filePath, null);
    }

    /// <summary>
    /// All saves end here; File.Create replaces any existing file of the same name.
    /// </summary>
    private static void SaveUserData(string filePath, System.Action callback)
    {

        Debug.Log("Save data for game " + instance.gameID);

        // Stamped before serializing so that the stored copy carries the save time.
        instance.timeStamp = System.DateTime.Now;

        string path =
            filePath;
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(path);
        bf.Serialize(file, instance);
        file.Close();

        if (callback != null)
		{
            callback();
		}

        Debug.Log("Saved locally");
    }

    /// <summary>
    /// Starts a new game on first access, so reading instance, including through the file path
    /// helpers, never returns null.
    /// </summary>
    public static PlayerData instance
    {
        get
        {
            if (_instance == null)
            {
                NewGame();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Discards the current state and installs a fresh PlayerData with empty lists and a new
    /// gameID.
    /// </summary>
    public static void NewGame()
    {
        Debug.Log("________________________________________NEW GAME________________________________________");

        _instance = new PlayerData();

        _instance.SetInitialData();
    }

    /// <summary>
    /// These lists have private setters; they are assigned in SetInitialData and ReorderBookPages,
    /// and triggersSet and areasTickedOff are also created on demand when found null.
    /// </summary>
    public List<SavedPlant> plantsOwned { get; private set; }
    public List<int> bookPagesOwned { get; private set; }
    public List<SavedDeskItem> itemsOwned { get; private set; }
    public List<SavedDeskItem> usedItems { get; private set; }

    public List<NamedTrigger> triggersSet { get; private set; }

    public List<string> areasTickedOff { get; private set; }

    /// <summary>
    /// Zero-based; file names add one to it.
    /// </summary>
    public int currentDayIndex { get; private set; }

    public bool acceptAnyPlantCheatEnabled = false;

    public PendingRewards pendingRewards;

    //End of day
    public bool finalVisitHasOccurred;

    public bool gameFinished;
    public bool hasLabelled;
    public bool hasStartedGame;
    public bool postGameFinished;

    public bool characterBiosAvailable = false;
    public bool exploreHasBeenActivated = false;
    public bool drawerHasBeenOpened = false;
    public bool viewingDeviceHasBeenActivated = false;
    public bool boxHasBeenOpened = false;
    public bool labHasBeenUnlocked = false;
    public bool labHasBeenVisited = false;

    public float currentExploreTokens;
    public float currentDreadTokens;

    public int totalPlantsIdentified;
    public int catPets;
    public int locationsVisited;

    public bool hasUsedHint;
    public int currentTipIndex;

    public int timesFailed;

    public bool gameOvered;

	/// <summary>
	/// Runs only for new games; version records the save format so that loaders can reject files
	/// below the minimum version.
	/// </summary>
	private void SetInitialData()
	{
        //MAKE SURE TO SET VERSION
        version = GlobalReferences.version;

        gameID = System.DateTime.Now.Ticks;
        plantsOwned = new List<SavedPlant>();
        bookPagesOwned = new List<int>();
        itemsOwned = new List<SavedDeskItem>();
        usedItems = new List<SavedDeskItem>();
        triggersSet = new List<NamedTrigger>();

        areasTickedOff = new List<string>();
    }

    public void ReorderBookPages(AllPlantData plantData)
	{
        // Keeps owned pages sorted by localised plant name, so a page's position can shift
        // whenever a page is added, and GetOwnedBookPagePlantIndexAt and GetPageIndex work with
        // positions in this order.
        bookPagesOwned = bookPagesOwned.OrderBy(o => plantData.GetPlantByID(o).localisedPlantName).ToList();
    }
    /// <summary>
    /// Takes a one-based day and applies it only while the index is still 0: SetStartDay(3) on a
    /// fresh game sets currentDayIndex to 2, and later calls change nothing.
    /// </summary>
    public void SetStartDay(int day)
	{
        if (currentDayIndex == 0)
		{
            currentDayIndex = day - 1;
		}
	}

    /// <summary>
    /// Moves to the next day and resets the per-day state: no visits yet, 10 explore tokens and no
    /// dread.
    /// </summary>
    public void NewDay()
    {
        prevVisitIndex = -1;
        currentVisitIndex = -1;
        currentDayIndex++;
        currentExploreTokens = 10;
        currentDreadTokens = 0;
    }

    public bool PlantIsOwned(PlantData plant)
	{
        return PlantIsOwned(plant.plantID);
	}

    public bool PlantIsOwned(int plantIndex)
    {
        // A fresh SavedPlant holding only the ID serves as the probe, and PlantIDComparer decides
        // the match.
        return plantsOwned.Contains(new SavedPlant(plantIndex), new PlantIDComparer());
    }

    public bool BookPageIsOwned(PlantData plant)
	{
        return BookPageIsOwned(plant.plantID);
	}

    public bool BookPageIsOwned(int plantIndex)
	{
        return bookPagesOwned.Contains(plantIndex);
    }

    public bool ItemIsOwned(ItemData item)
	{
        return ItemIsOwned(item.itemID);
	}

    public bool ItemIsOwned(int itemIndex)
	{
        return itemsOwned.Contains(new SavedDeskItem(itemIndex), new ItemIDComparer());
    }

    public bool ItemHasBeenUsed(ItemData item)
    {
        return ItemHasBeenUsed(item.itemID);
    }

    public bool ItemHasBeenUsed(int itemIndex)
    {
        return usedItems.Contains(new SavedDeskItem(itemIndex), new ItemIDComparer());
    }

    public SavedDeskItem GetSavedItem(int itemID)
	{
        // Returns null when the item is not owned, including after OnItemUsedUp has moved it to
        // usedItems.
        return itemsOwned.Find(x => x.ID == itemID);
	}

    public SavedPlant GetSavedPlant(int plantID)
    {
        return plantsOwned.Find(x => x.ID == plantID);
    }

    public void UpdatePlantInfo(int plantID, int shelfID, Vector3 localShelfPos)
    {
        SavedPlant plant = GetSavedPlant(plantID);
        
        if (plant != null)
		{
            plant.shelfID = shelfID;
            plant.localShelfPos = new MyVec2(localShelfPos);
        }
    }

    /// <summary>
    /// Logs and returns when the plant is not owned. The identified count rises only on the first
    /// identification of a non-elixir plant, so repeats and elixirs are not counted.
    /// </summary>
    public void OnPlantIdentified(Plant plantUsed)
    {
        SavedPlant plant = GetSavedPlant(plantUsed.plantData.plantID);
        if (plant == null)
        {
            Debug.Log("OnPlantIdentified ERROR");
            Debug.Log("Plant ID: " + plantUsed.plantData.plantID);
            return;
        }

        if (plantUsed.plantData is ElixirData == false && plant.identified == false)
		{
            totalPlantsIdentified++;
        }

        plant.identified = true;

        // With the AutoLabel preference set to 1, the saved label is filled with the plant's
        // localised name and the scene plant is told to refresh its label.
        if (PlayerPrefs.GetInt(PlayerPrefSetting.AutoLabel.ToString(), 0) == 1)
		{
            if (plantUsed != null)
			{
                plant.label = plantUsed.plantData.localisedPlantName;
                plantUsed.OnUpdatedLabel();
                hasLabelled = true;
            }
        }
    }

    public void SetPlantNOTIdentified_OnlyUseForOldSaves(PlantData plantData)
    {
        if (plantsOwned.Contains(new SavedPlant(plantData.plantID), new PlantIDComparer()))
        {
            GetSavedPlant(plantData.plantID).identified = false;
        }
    }

    /// <summary>
    /// Follows the same counting rule as OnPlantIdentified, without any labelling.
    /// </summary>
    public void SetPlantIdentified_OnlyUseForOldSaves(PlantData plantData)
    {
        SavedPlant plant = GetSavedPlant(plantData.plantID);
        // Old saves list required plants whether owned or not; only owned ones can be identified.
        if (plant == null) return;

        if (plantData is ElixirData == false && plant.identified == false)
        {
            totalPlantsIdentified++;
        }

        plant.identified = true;
    }

    public bool PlantHasBeenIdentified(PlantData plant)
    {
        return PlantHasBeenIdentified(plant.plantID);
    }

    public bool PlantHasBeenIdentified(int plantID)
    {
        // The order of the two checks matters: GetSavedPlant returns null for an unowned plant, so
        // ownership is tested first.
        return plantsOwned.Contains(new SavedPlant(plantID), new PlantIDComparer()) && GetSavedPlant(plantID).identified;
    }

    public void UpdateItemInfo(int itemID, Vector2 localPos, int areaID)
	{
        SavedDeskItem item = GetSavedItem(itemID);

        if (item != null)
        {
            item.parentID = areaID;
            item.localPos = new MyVec2(localPos);
        }
    }

    /// <summary>
    /// A position outside the owned pages returns Constants.k_iInvalidIndex instead of throwing.
    /// </summary>
    public int GetOwnedBookPagePlantIndexAt(int pageIndex)
    {
        if (pageIndex < 0 || pageIndex >= bookPagesOwned.Count)
		{
            return Constants.k_iInvalidIndex;
		}

        return bookPagesOwned[pageIndex];
    }

    public int GetPageIndex(PlantData plantData)
	{
        // Gives -1 when the page is not owned.
        return bookPagesOwned.FindIndex(x => x == plantData.plantID);
    }

    /// <summary>
    /// Collecting is idempotent: a plant that is already owned is not added a second time.
    /// </summary>
    public void OnPlantCollected(int plantIndex)
    {
        SavedPlant plant = new SavedPlant(plantIndex);
        if (!plantsOwned.Contains(plant, new PlantIDComparer()))
        {
            plantsOwned.Add(plant);
        }
    }
    
    /// <summary>
    /// Adds the page at most once, then re-sorts so that page positions follow plant names.
    /// </summary>
    public void OnBookPageCollected(int plantIndex, AllPlantData allPlants)
    {
        if (!bookPagesOwned.Contains(plantIndex))
        {
            bookPagesOwned.Add(plantIndex);
        }

        ReorderBookPages(allPlants);
    }

    public void OnItemCollected(int itemIndex)
	{
        Debug.Log("Collected item " + itemIndex);
        SavedDeskItem item = new SavedDeskItem(itemIndex);
        if (!itemsOwned.Contains(item, new ItemIDComparer()))
        {
            itemsOwned.Add(item);
        }
    }

    /// <summary>
    /// Moves an owned item into usedItems, so ItemHasBeenUsed finds it and ItemIsOwned no longer
    /// does; IDs that are not owned are ignored.
    /// </summary>
    public void OnItemUsedUp(int itemIndex)
	{
        SavedDeskItem item = GetSavedItem(itemIndex);

        if (item != null)
		{
            usedItems.Add(item);
            itemsOwned.Remove(item);
        }
    }

    /// <summary>
    /// Records each grid reference once and ignores duplicates.
    /// </summary>
    public void TickOffArea(string gridRef)
	{
        if (areasTickedOff == null)
		{
            areasTickedOff = new List<string>();
		}

        if (!areasTickedOff.Contains(gridRef))
		{
            areasTickedOff.Add(gridRef);
		}
	}

    /// <summary>
    /// True when the item has a non-blank primary grid reference or at least one secondary one.
    /// </summary>
    public bool ItemLeadsSomwhere(ItemData itemData)
	{
        if (!string.IsNullOrWhiteSpace(itemData.leadsToGridRef) || (itemData.secondaryGridRefs != null && itemData.secondaryGridRefs.Length > 0))

        {
            return true;
		}

        return false;
	}

    /// <summary>
    /// True if the primary grid reference or any secondary one has been ticked off; a blank primary
    /// is skipped.
    /// </summary>
    public bool AreaHasBeenVisited(ItemData itemData)
	{
        if (areasTickedOff == null)
        {
            areasTickedOff = new List<string>();
        }

        if (!string.IsNullOrWhiteSpace(itemData.leadsToGridRef) && areasTickedOff.Contains(itemData.leadsToGridRef))
		{
            return true;
		}

        if (itemData.secondaryGridRefs != null)
		{
            for (int i = 0; i < itemData.secondaryGridRefs.Length; i++)
			{
                if (areasTickedOff.Contains(itemData.secondaryGridRefs[i]))
                {
                    return true;
                }
            }
		}

        return false;
    }

    public void SetNamedTrigger(NamedTrigger namedTrigger)
	{
        if (triggersSet == null)
        {
            triggersSet = new List<NamedTrigger>();
        }
        Debug.Log("Setting trigger: " + namedTrigger);
        if (!triggersSet.Contains(namedTrigger))
		{
            triggersSet.Add(namedTrigger);
		}
	}

    /// <summary>
    /// Every trigger must hold, and the loop stops at the first that fails; an empty array gives
    /// true.
    /// </summary>
    public bool TriggersSet(Trigger[] triggers)
	{
        for (int i = 0; i < triggers.Length; i++)
		{
            Debug.Log("Checking trigger - " + triggers[i].namedTrigger);
            if (!TriggerIsSet(triggers[i]))
			{
                Debug.Log("Trigger is not set");
                return false;
			}
		}

        return true;
	}

    public bool TriggersSet(NamedTrigger[] triggers)
    {
        for (int i = 0; i < triggers.Length; i++)
        {
            if (!TriggerIsSet(triggers[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each check is compared with triggerMustNotBeSet, which inverts it: a PlantOwned trigger with
    /// triggerMustNotBeSet true on an unowned plant gives false != true, which is true. Trigger
    /// types not listed here give false.
    /// </summary>
    public bool TriggerIsSet(Trigger trigger)
	{
        if (trigger.triggerType == TriggerType.PlantOwned)
        {
            return PlantIsOwned(trigger.plant) != trigger.triggerMustNotBeSet;
        }
        else if (trigger.triggerType == TriggerType.BookPageOwned)
        {
            return BookPageIsOwned(trigger.plant) != trigger.triggerMustNotBeSet;
        }
        else if (trigger.triggerType == TriggerType.ItemOwned)
        {
            // A negated item trigger only requires the item not to be held, while a positive one
            // also passes once the item has been used up, so using up an item keeps the triggers
            // that needed it met.
            if (trigger.triggerMustNotBeSet)
			{
                return ItemIsOwned(trigger.item) != trigger.triggerMustNotBeSet;
            }
            else
			{
                return ItemIsOwned(trigger.item) != trigger.triggerMustNotBeSet || ItemHasBeenUsed(trigger.item) != trigger.triggerMustNotBeSet;
            }
        }
        else if (trigger.triggerType == TriggerType.NamedTrigger)
		{
            return triggersSet.Contains(trigger.namedTrigger) != trigger.triggerMustNotBeSet;
        }
        else if (trigger.triggerType == TriggerType.PlantIdentified)
		{
            return PlantHasBeenIdentified(trigger.plant) != trigger.triggerMustNotBeSet;
		}
        return false;
	}

    /// <summary>
    /// Checks only the named-trigger list, with no inversion.
    /// </summary>
    public bool TriggerIsSet(NamedTrigger trigger)
    {
        return triggersSet.Contains(trigger);
    }

    /// <summary>
    /// Replaces any earlier pending rewards with the chosen option's plants, pages, desk items,
    /// triggers and lab unlock, held by ID until OnRewardsCollected clears them.
    /// </summary>
    public void AddPendingRewards(EventOption option)
	{
        pendingRewards = new PendingRewards();

        for (int i = 0; i < option.rewards.plants.Length; i++)
		{
            pendingRewards.plantIDs.Add(option.rewards.plants[i].plantID);
        }

        for (int i = 0; i < option.rewards.plant_BookPages.Length; i++)
        {
            pendingRewards.pageIDs.Add(option.rewards.plant_BookPages[i].plantID);
        }

        for (int i = 0; i < option.rewards.deskItems.Length; i++)
        {
            pendingRewards.deskItemIDs.Add(option.rewards.deskItems[i].itemID);
        }

        for (int i = 0; i < option.triggersToSet.Length; i++)
        {
            pendingRewards.triggersToSet.Add(option.triggersToSet[i]);
        }

        if (option.rewards.unlockLab)
		{
            pendingRewards.unlockLab = true;
        }
    }

    public void OnRewardsCollected()
	{
        Debug.Log("Clear pending rewards");
        pendingRewards = null;
	}
}
