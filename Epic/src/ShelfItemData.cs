using UnityEngine;

/// <summary>
/// Something that sits on the shelves like a plant but is not one (the watering can, seasonal items).
/// </summary>
[CreateAssetMenu]
public class ShelfItemData : PlantData
{
    public bool isHalloweenItem;
}
