/*
 * Update checks each frame for an ending to start, and NextEntry then walks its copied entry list
 * by entryIndex. Text, title, character and continuation entries call NextEntry again at once,
 * while fades and plant entries stop and resume from a callback: the fade's completion or the slot
 * handlers' CorrectPlantsTriggered. Continuations splice their entries into the list just after
 * the current one.
 */
using System.Collections.Generic;
using NormeRio.Localization;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Runs the endings. Once a visitor has left and an ending's started triggers are set, its entries
/// play in order: texts, titles and characters show at once, fades wait for their animation, and
/// plant requests wait until the right plants are given. After the last entry the EndOfGame scene
/// loads.
/// </summary>
public class EndingHandler : MonoBehaviour
{
    public EndingWithStartedTrigger[] endings;

    public CharacterVisitHandler characterVisitHandler;
    public CharacterEvent characterEvent;

    public ShrineHandler shrineHandler;
    public SingleSlotHandler singleSlotHandler;
    public ChoiceSlotHandler choiceSlotHandler;

    public Transform entryContainer;
    public EndingEntry_Text prefab_Text;
    public EndingEntry_Title prefab_Title;
    public SkeletonGraphic character_skeletonGraphic;

    public SimpleEntryAnimFade fadeToBlack;
    public SimpleEntryAnimFade flash;

    private List<EndingEntry> entries;
    private int entryIndex;

    void Update()
    {
        // entries stays non-null once an ending starts, so at most one ending runs per scene, and
        // none starts while a visitor is present or after the game is finished.
        if (entries != null || PlayerData.instance.gameFinished || characterEvent.CurrentVisitorExists())
        {
            return;
        }

        // Array order decides: the first ending whose triggers are set wins.
        foreach (EndingWithStartedTrigger ending in endings)
        {
            if (PlayerData.instance.TriggersSet(ending.requiredTriggers))
            {
                characterVisitHandler.OnEndingTriggered();
                // A copy, so that Continuation can insert into it without changing the ending
                // asset.
                entries = new List<EndingEntry>(ending.ending.entries);
                entryIndex = 0;
                NextEntry();
                return;
            }
        }
    }

    /// <summary>
    /// The slot handlers call this before they hide themselves, so the next entry starts a moment
    /// later.
    /// </summary>
    public void CorrectPlantsTriggered()
    {
        // The one-second delay lets the slot handler hide itself before the next entry shows.
        Invoke(nameof(NextEntry), 1f);
    }

    void NextEntry()
    {
        if (entryIndex >= entries.Count)
        {
            // The scene is recorded before the autosave, so the save records the end-of-game
            // scene.
            PlayerData.instance.currentScene = PlayerData.Scene_EndOfGame;
            PlayerData.Autosave();
            LoadingScreen.LoadScene(PlayerData.Scene_EndOfGame);
            return;
        }

        // The post-increment leaves entryIndex at the entry after this one, which is where
        // Continuation inserts.
        EndingEntry entry = entries[entryIndex++];

        if (entry.playEndingMusic)
        {
            SoundManager.Instance.PlayMusicLoop(SoundManager.Instance.sfx.endingTheme, 2f);
        }
        if (entry.sfx != null)
        {
            SoundManager.Instance.PlaySingle(entry.sfx);
        }
        if (entry.doFlash)
        {
            flash.gameObject.SetActive(true);
            flash.AnimateIn(() => flash.AnimateOut());
        }

        // The phrase key takes precedence; the raw text is used only when the key is null or
        // empty.
        string text = string.IsNullOrEmpty(entry.phrase_text) ? entry.text : LocalizationService.GetPhraseTranslation(entry.phrase_text);

        switch (entry.entryType)
        {
            case EndingEntryType.Text:
                Instantiate(prefab_Text, entryContainer).Init(text, entry.sketch);
                // Immediate entries recurse, so a run of them all appears in the same frame.
                NextEntry();
                break;
            case EndingEntryType.Title:
                Instantiate(prefab_Title, entryContainer).Init(text);
                NextEntry();
                break;
            case EndingEntryType.Character:
                character_skeletonGraphic.gameObject.SetActive(true);
                character_skeletonGraphic.Skeleton.SetSkin(string.IsNullOrEmpty(entry.characterAltSkin) ? entry.character.spineID : entry.characterAltSkin);
                NextEntry();
                break;
            case EndingEntryType.PlantRequired:
                // Play stops here until the handler reports the right plants through
                // CorrectPlantsTriggered.
                singleSlotHandler.Init(entry);
                break;
            case EndingEntryType.MultiplePlantsRequired:
                shrineHandler.Init(entry);
                break;
            case EndingEntryType.PlantChoice:
                choiceSlotHandler.Init(entry);
                break;
            case EndingEntryType.FadeOut:
                fadeToBlack.gameObject.SetActive(true);
                // AnimateIn's completion callback resumes the sequence once the screen is black.
                fadeToBlack.AnimateIn(NextEntry);
                break;
            case EndingEntryType.FadeIn:
                fadeToBlack.AnimateOut(NextEntry);
                break;
            case EndingEntryType.Continuation:
                // The first continuation whose triggers are set plays before the rest of this
                // ending.
                foreach (EndingData continuation in entry.triggerDependentContinuations)
                {
                    if (PlayerData.instance.TriggersSet(continuation.requiredTriggers))
                    {
                        // With entries [A, Cont, B] and entryIndex 2, a continuation [X, Y] gives
                        // [A, Cont, X, Y, B].
                        entries.InsertRange(entryIndex, continuation.entries);
                        break;
                    }
                }
                // When no continuation matches, the ending simply goes on.
                NextEntry();
                break;
        }
    }
}
