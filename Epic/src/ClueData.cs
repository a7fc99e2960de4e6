using UnityEngine;

/// <summary>
/// A clue card dealt at the end of a day.
/// </summary>
[CreateAssetMenu]
public class ClueData : ItemData
{
    public Sprite image_Back;
}
