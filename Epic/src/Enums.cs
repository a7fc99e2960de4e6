// Fold away region using ctrl+M+M
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using TMPro;
using System;

#region Cat
/// <summary>
/// Members take implicit values from 0 in declared order, Sleeping 0 to Swatting 7, so inserting or
/// reordering one shifts the number of every later member.
/// </summary>
public enum CatState
{
    Sleeping,
    Sitting,
    Startled,
    Walking,
    LickingPaw,
    OffScreen,
    Purring,
    Swatting
}
#endregion

#region DeskItem
/// <summary>
/// PlantBook is 0 and Note is 8; a desk item kept as a number keeps its meaning only while this
/// order holds.
/// </summary>
public enum DeskItemType
{
    PlantBook,
    Map,
    Letter,
    Clue,
    Viewer,
    Labels,
    Misc,
    Page,
    Note
}
#endregion

#region DeskQuery
/// <summary>
/// normal is 0, so an Emotion field left unset reads as normal.
/// </summary>
public enum Emotion
{
    normal,
    confused,
    angry,
    angry2,
    coy,
    suprised
}
#endregion

#region Storage
public enum StorageAreaType
{
    Drawer,
    Desk,
    Archive,
    Map
}
#endregion

#region LeanController
/// <summary>
/// Both groups share one numeric run, position 0 through scale 8, then color 9, with no gap marking
/// where the text property starts.
/// </summary>
public enum LeanProp
{
    // Transform
    position,
    localPosition,
    x,
    y,
    z,
    localX,
    localY,
    localZ,
    scale,
    // TMP_Text
    color
}
#endregion

public enum BuildType
{
    Standalone,
    Switch,
    MacOS,
    Xbox,
    Luna
}

public enum Mode
{ // game mode, for testing big decisions (vs ToggleTestModes)
    Normal,
    Explore // more navigation options for dev
}

public enum FontSwitchType
{
    SameAsDefault,
    SpecificToLocale
}

public enum PlayerPrefSetting {
    MusicVol,
    SFXVol,
    Windowed,
    AutoLabel,
    SimplifiedText,
    ZoomSetting
}

public enum AnchorPos
{
    MiddleRight,
    BottomRight,
    MiddleTop
}

public enum EndingEntryType
{
    Text,
    Title,
    Character,
    PlantRequired,
    MultiplePlantsRequired,
    FadeOut,
    FadeIn,
    PlantChoice,
    Continuation
}

public enum EventOptionType
{
    NoRequirement,
    PlantRequired
}

public enum MouseMode
{
    Normal,
    Button,
    PageTurnLeft,
    PageTurnRight
}

/// <summary>
/// Forty-nine members, OfferingExpected 0 to VisitedWinster 48; new ones added at the end leave
/// existing numbers unchanged.
/// </summary>
public enum NamedTrigger
{
    OfferingExpected,
    OfferingIgnored,
    OfferingToArduinna_1,
    OfferingToArduinna_2,
    PsychicInsane,
    PsychicProtected,
    InvitedToSizergh,
    BurbidgeCured,
    BurbidgeAngered,
    BurbidgeDazed,
    BurbidgeKilled,
    OfferingMadeToArduinna,
    CultJoined,
    CultSpurned,
    RenUsed,
    HunterKilled,
    HunterSaved,
    StrongControl,
    WeakControl,
    AbbeyBefriended,
    ElixirGivenToFaye,
    SwiftsnareGivenToFaye,
    InsectProtection,
    GateUnlocked,
    Invisible,
    SwinsideMurderKnownAbout,
    BoulderMoved,
    WarmedUp,
    Ending_Main_Ready,
    Ending_Cult_Ready,
    Ending_Control_Ready,
    LibrarianTruth,
    Ending_Main_Started,
    Ending_Cult_Started,
    Ending_Control_Started,
    SisterhoodDestroyed,
    SisterhoodSaved,
    PlantCollectedGrizedale,
    PlantCollectedGreatGable,
    LetterCollectedCalderAbbey,
    PlantCollectedMarsh,
    PlantCollectedHardKnott,
    PlantCollectedSisterhood,
    PlantCollectedCave,
    SecretDrawerOpened,
    WinsterVisit,
    BlackVeilFriendly,
    PlantCollectedBlackVeil,
    VisitedWinster
}

/// <summary>
/// Switch is 2 here but 1 in BuildType, so casting between the two types by number does not line up
/// their names.
/// </summary>
[Serializable]
public enum SystemSpecificControlScheme
{
    MouseAndKeyboard,
    GenericGamepad,
    Switch,
    Xbox
}

/// <summary>
/// TriggerType.NamedTrigger, value 3, is a member distinct from the NamedTrigger enum of the same
/// name.
/// </summary>
public enum TriggerType
{
    PlantOwned,
    BookPageOwned,
    ItemOwned,
    NamedTrigger,
    PlantIdentified
}
