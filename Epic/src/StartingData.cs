using UnityEngine;

/// <summary>
/// What a game starts with: its day, plants, book pages, desk items and triggers.
/// </summary>
[CreateAssetMenu]
public class StartingData : ScriptableObject
{
    public int currentDay = 1;
    public PlantData[] startingPlants = new PlantData[0];
    public PlantData[] startingPages = new PlantData[0];
    public ItemData[] startingItems = new ItemData[0];
    public NamedTrigger[] startingNamedTriggers = new NamedTrigger[0];
}
