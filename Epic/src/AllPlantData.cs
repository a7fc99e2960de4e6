using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every plant and elixir in the game.
/// </summary>
[CreateAssetMenu]
public class AllPlantData : ScriptableObject
{
    public PlantData[] plants;
    public List<ElixirData> elixirs;

    /// <summary>
    /// Null for an ID that no plant has, such as -1 for a missing book page.
    /// </summary>
    public PlantData GetPlantByID(int plantID)
    {
        for (int i = 0; i < plants.Length; i++)
        {
            if (plants[i].plantID == plantID)
            {
                return plants[i];
            }
        }
        return null;
    }
}
