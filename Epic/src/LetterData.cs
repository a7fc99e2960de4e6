using UnityEngine;

/// <summary>
/// A letter or note: its paper, text phrase and sketch.
/// </summary>
[CreateAssetMenu]
public class LetterData : ItemData
{
    public Sprite paper;
    public string phrase_letterText;
    public Sprite sketch;
    public bool isBryersClue;
    public bool isMagicViewerNote;
}
