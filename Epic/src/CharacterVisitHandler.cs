using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

/// <summary>
/// Runs one shop day: the desk bell starts the next visit whose triggers are met, and the day ends
/// once no visit is left.
/// </summary>
public class CharacterVisitHandler : MonoBehaviour
{
    public CharacterData currentCharacter { get; private set; }

    public GameEvent onDayEnded;
    public CharacterInfoButton characterInfoButton;
    public CharacterInfoButton characterInfoButton_Main;
    public SimpleEntryAnimFade fadeToBlack;
    public GameObject endOfDaySign;
    public EventTimer exploreTimer;
    public Button button_NextPlease;
    public SkeletonGraphic bell_skeletonGraphic;
    public string bellRingAnim;
    public string bellWaitingAnim;
    public Button button_EndDay;
    public GameEvent onLoudNoise;

    public CharacterEvent characterEventObject;
    public AllCharacterVisits allCharacterVisits;
    public AllPlantData allPlants;

    /// <summary>
    /// True while the desk is free and a bell press may start a visit; a press while it is false
    /// only rings the bell.
    /// </summary>
    private bool waitingForCharacter;

    public GameObject drawerTutorial;
    
    void Awake()
    {
        fadeToBlack.gameObject.SetActive(false);
        endOfDaySign.SetActive(false);
        waitingForCharacter = true;
    }

    void Start()
    {
        characterInfoButton_Main.gameObject.SetActive(PlayerData.instance.characterBiosAvailable);
        // An epilogue day hides the bell and starts its first visit after five seconds, with no
        // player input.
        if (allCharacterVisits.days[PlayerData.instance.currentDayIndex].isEpilogue)
        {
            button_NextPlease.gameObject.SetActive(false);
            LeanTween.delayedCall(5f, NewVisit);
        }
        else if(PlayerData.instance.prevVisitIndex != -1)
        {
            // A saved visit index means a visit already happened today, so on resume this runs the
            // same path as a visitor leaving: either end the day or wait for the bell.
            OnCharacterLeft();
        }
        else
        {
            Waiting();
        }
    }

    void OnEnable()
    {
        button_EndDay.onClick.AddListener(OnClickEndDay);
        button_NextPlease.onClick.AddListener(OnClickNextPlease);
    }

    void OnDisable()
    {
        button_EndDay.onClick.RemoveListener(OnClickEndDay);
        button_NextPlease.onClick.RemoveListener(OnClickNextPlease);
    }

    public void OnEndingTriggered()
    {
        PlayerData.instance.finalVisitHasOccurred = true;
        button_NextPlease.gameObject.SetActive(false);
    }

    void OnClickNextPlease()
    {
        onLoudNoise.Raise();
        bell_skeletonGraphic.AnimationState.ClearTrack(0);
        bell_skeletonGraphic.Skeleton.SetToSetupPose();
        bell_skeletonGraphic.AnimationState.SetAnimation(0, bellRingAnim, false).MixDuration = 0f;
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.deskBell, 1f, false);

        if (waitingForCharacter)
        {
            waitingForCharacter = false;
            NewVisit();
        }
    }

    public void OnCharacterLeft()
    {
        waitingForCharacter = true;
        if (DayHasEnded())
        {
            // Once the final visit has happened, the day end sign and event are held back, except
            // on a post-game day.
            if(!PlayerData.instance.finalVisitHasOccurred || allCharacterVisits.GetCurrentDay().isPostGame)
            {
                exploreTimer.End();
                endOfDaySign.SetActive(true);
                onDayEnded.Raise();
            }
        }
        else
        {
            Waiting();
        }
    }

    /// <summary>
    /// OnCharacterLeft may end the day and leave waitingForCharacter true, in which case NewVisit
    /// finds no visit and shows nothing.
    /// </summary>
    public void DisplayNextVisitImmediately()
    {
        OnCharacterLeft();
        if (waitingForCharacter)
        {
            waitingForCharacter = false;
            NewVisit();
        }
    }

    /// <summary>
    /// Peeks with allowUpdateData false, so skipped visits do not advance prevVisitIndex and the
    /// post-game finished flag is not set by this check.
    /// </summary>
    public bool DayHasEnded()
    {
        if (GetNextVisit(PlayerData.instance.prevVisitIndex + 1, false) == null)
        {
            return true;
        }
        return false;
    }

    void Waiting()
    {
        bell_skeletonGraphic.AnimationState.ClearTrack(0);
        bell_skeletonGraphic.Skeleton.SetToSetupPose();
        bell_skeletonGraphic.AnimationState.SetAnimation(0, bellWaitingAnim, true).MixDuration = 0f;
    }

    VisitData GetNextVisit()
    {
        return GetNextVisit(PlayerData.instance.prevVisitIndex + 1);
    }

    /// <summary>
    /// Visits whose required triggers are unset are skipped by recursion; with allowUpdateData,
    /// prevVisitIndex moves past each skip, so index 2 being skipped leaves prevVisitIndex at 2 and
    /// the visit at 3 becomes current.
    /// </summary>
    VisitData GetNextVisit(int nextVisitIndex, bool allowUpdateData = true)
    {
        // Regular visits
        if(allCharacterVisits.GetCurrentDay().visits.Length > nextVisitIndex )
        {
            VisitData visitData = allCharacterVisits.GetCurrentDay().GetVisit(nextVisitIndex);
            if (!PlayerData.instance.TriggersSet(visitData.requiredTriggers))
            {
                if (allowUpdateData)
                {
                    PlayerData.instance.prevVisitIndex++;
                }
                return GetNextVisit(nextVisitIndex + 1, allowUpdateData);
            }

            return visitData;
        }

        // Post Game
        if(allCharacterVisits.GetCurrentDay().isPostGame)
        {
            // Post-game: the first plant not both owned and identified, other than shelf items and
            // elixirs, becomes the next request, so the day goes on until every such plant is
            // done.
            for (int i = 0; i < allPlants.plants.Length; i++)
            {
                Debug.Log(allPlants.plants[i].plantName + ":    Plant is owned: " + PlayerData.instance.PlantIsOwned(allPlants.plants[i].plantID).ToString() + ", plant is identified: " + PlayerData.instance.PlantHasBeenIdentified(allPlants.plants[i].plantID).ToString());
                if (!(PlayerData.instance.PlantIsOwned(allPlants.plants[i].plantID)) || !(PlayerData.instance.PlantHasBeenIdentified(allPlants.plants[i].plantID)))
                {
                    if(!(allPlants.plants[i] is ShelfItemData) && !(allPlants.plants[i] is ElixirData))
                    {
                        // The shared template is changed in place, so each request overwrites the
                        // line and required plant of the last one.
                        VisitData visitData = allCharacterVisits.postGameVisitTemplate;
                        // Random.Range with ints excludes the upper bound, so the suffix is 16 to
                        // 19.
                        visitData.visitDialogue.lines[0].phrase_line = "dialogue_simone_postgame_line" + Random.Range(16, 20).ToString();
                        visitData.options[0].plantRequired = allPlants.plants[i];
                        return visitData;
                    }
                }
            }

            // The closing visit is returned once; after the flag is set the next call returns null
            // and the post-game day ends.
            if(!PlayerData.instance.postGameFinished)
            {
                if (allowUpdateData)
                {
                    PlayerData.instance.postGameFinished = true;
                }
                return allCharacterVisits.finalPostGameVisit;
            }
        }

        return null;
    }

    void NewVisit()
    {
        // Uses the updating overload, so skipped visits advance prevVisitIndex before
        // currentVisitIndex is set from it.
        VisitData nextVisit = GetNextVisit();
        if(nextVisit != null)
        {
            currentCharacter = nextVisit.character;
            characterEventObject.DisplayEvent(nextVisit);
            if (!PlayerData.instance.drawerHasBeenOpened)
            {
                drawerTutorial.SetActive(true); 
            }

            // Pre triggers are set when the visit is shown, before any option is chosen.
            for (int i = 0; i < nextVisit.preTriggersToSet.Length; i++)
            {
                PlayerData.instance.SetNamedTrigger(nextVisit.preTriggersToSet[i]);
            }

            string bioString = currentCharacter.bioText;
            if(!string.IsNullOrWhiteSpace(bioString))
            {
                characterInfoButton_Main.OnFirstCharacterBioShown();
            }
            characterInfoButton.gameObject.SetActive(!string.IsNullOrWhiteSpace(bioString));
            // currentVisitIndex is one past prevVisitIndex, the slot of the visit now shown.
            PlayerData.instance.currentVisitIndex = PlayerData.instance.prevVisitIndex + 1;
            if (nextVisit.finalVisit)
            {
                PlayerData.instance.finalVisitHasOccurred = true;
                button_NextPlease.gameObject.SetActive(false);
            }
        }
    }

    void OnClickEndDay()
    {
        fadeToBlack.gameObject.SetActive(true);
        fadeToBlack.AnimateIn(EndDay);
    }

    /// <summary>
    /// Sets the first option's triggers of every visit left today as if each had been answered,
    /// then ends the day.
    /// </summary>
    public void CheatSkipDay()
    {
        for (int i = PlayerData.instance.prevVisitIndex + 1; i < allCharacterVisits.GetCurrentDay().visits.Length; i++)
        {
            if(allCharacterVisits.GetCurrentDay().GetVisit(i).options.Length > 0)
            {
                if(allCharacterVisits.GetCurrentDay().GetVisit(i).options[0].triggersToSet != null)
                {
                    for (int j = 0; j < allCharacterVisits.GetCurrentDay().GetVisit(i).options[0].triggersToSet.Length; j++)
                    {
                        PlayerData.instance.SetNamedTrigger(allCharacterVisits.GetCurrentDay().GetVisit(i).options[0].triggersToSet[j]);
                    }
                }
            }
        }
        OnClickEndDay();
    }

    void EndDay()
    {
        // A post-game day returns to the title screen with no save; other days save and autosave
        // before loading the end-of-day scene.
        if(allCharacterVisits.days[PlayerData.instance.currentDayIndex].isPostGame)
        {
            SoundManager.Instance.StopAllMusic(2f);
            LoadingScreen.LoadScene("Titles");
        } 
        else
        {
            PlayerData.instance.currentScene = "EndOfDay";
            PlayerData.SaveUserDataDayEnd();
            PlayerData.Autosave();
            LoadingScreen.LoadScene("EndOfDay");
        }
        SoundManager.Instance.StopAllAmbient(3f);
    }
}
