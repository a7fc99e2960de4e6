/*
 * Holds the game's audio clips as one shared asset, grouped under inspector headers, which
 * SoundManager exposes through its sfx field so callers can pick a clip by field name. The
 * CreateAssetMenu attribute lets instances be made from the editor's Assets menu. The two methods
 * pick one clip at random from an array, such as a page turn.
 */
using UnityEngine;

[CreateAssetMenu]
public class SFX : ScriptableObject
{
    [Header("Music")]
    public AudioClip mainTheme;
    public AudioClip finaleLoop;
    public AudioClip finaleLoop2;
    public AudioClip diaryLoop;
    public AudioClip endingTheme;
    public AudioClip rainAmbience;
    /// <summary>
    /// Kept as an array so a caller can pick a varied thunder clip through GetRandom or
    /// SoundManager.PlayRandom.
    /// </summary>
    public AudioClip[] thunder;

    [Header("UI")]
    public AudioClip buttonClick;
    public AudioClip buttonOver;
    public AudioClip introAppear;
    public AudioClip introWhoosh;
    public AudioClip volumeBeep;
    public AudioClip settingsWhoosh;
    public AudioClip charBiosWhoosh;
    public AudioClip getScrap;
    public AudioClip hint;
    public AudioClip logoStart;
    public AudioClip logoAppear;

    [Header("Gameplay")]
    public AudioClip[] pageTurns;
    public AudioClip bookOpen;
    public AudioClip bookClose;
    public AudioClip bookDrop;
    public AudioClip drawerOpen;
    public AudioClip drawerClose;
    public AudioClip mapOpen;
    public AudioClip mapClose;
    public AudioClip woodenBoxOpen;
    public AudioClip letterPullOut;
    public AudioClip letterOpen;
    public AudioClip envelopeOpen;
    public AudioClip putItemAway;
    public AudioClip putItemAway_Solid;
    public AudioClip putPlantAway;
    public AudioClip getItemOut;
    public AudioClip getItemOut_Solid;
    public AudioClip wateringCanLoop;
    public AudioClip putWateringCanAway;
    public AudioClip deskBell;
    public AudioClip addPlantToSlot;
    public AudioClip useRightPlant;
    public AudioClip startViewer;
    public AudioClip inspectPlant;
    public AudioClip earnDread;
    public AudioClip woodScrape;
    public AudioClip labMove;
    public AudioClip elixirSuccess;
    public AudioClip elixirFailure;
    public AudioClip startExplore;
    public AudioClip cantExplore;
    public AudioClip earnExploreBurst;
    public AudioClip exploreReady;
    public AudioClip doExplore;
    public AudioClip leaveArea;
    public AudioClip writeDiary;
    public AudioClip writeLabel;
    public AudioClip finishLabel;
    public AudioClip openInspectArea;
    public AudioClip gotNewPlant;
    public AudioClip fieryWhoosh;
    public AudioClip characterEnter; // bio item
    public AudioClip characterExit; // bio item
    public AudioClip newSpeechBubble; // bio item
    public AudioClip onOpenSecretDrawer; // bio item
    public AudioClip clueCardSuccess; // bio item
    public AudioClip characterBioTransition; // bio item
    public AudioClip handcuffs;

    public AudioClip chomp;
    public AudioClip horrorStab;

    [Header("Cat")]
    public AudioClip catPurr1;
    public AudioClip catPurr2;

    [Header("EndOfDay")]
    public AudioClip onFlipCard;

    [Header("GameOver")]
    public AudioClip scrape;

    public AudioClip shatter;
    public AudioClip onTileFitSuccess;
    public AudioClip metalGateClose;

    public AudioClip locked;
    public AudioClip unlock;

    // Chains, Rouellette game
    public AudioClip chainClank;
    public AudioClip rouletteSpin;
    /// <summary>
    /// Like thunder and pageTurns, an array for random picking through GetRandom or
    /// SoundManager.PlayRandom.
    /// </summary>
    public AudioClip[] keyWhooshes;

    public AudioClip GetPageTurn()
    {
        // Returns one of pageTurns at random on each call, so repeated turns can sound different.
        return GetRandom(pageTurns);
    }

    public AudioClip GetRandom(AudioClip[] clips)
    {
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // Length - 1; with three clips it yields 0, 1 or 2. The array needs at least one entry,
        // since an empty one makes Range return 0 and clips[0] throws.
        return clips[Random.Range(0, clips.Length)];
    }
}
