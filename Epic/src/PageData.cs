using UnityEngine;

/// <summary>
/// A loose plant-book page found on the desk.
/// </summary>
[CreateAssetMenu]
public class PageData : ItemData
{
    public PlantData plantData;
}
