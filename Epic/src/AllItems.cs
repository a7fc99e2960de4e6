using UnityEngine;

/// <summary>
/// Every desk item in the game.
/// </summary>
[CreateAssetMenu]
public class AllItems : ScriptableObject
{
    public ItemData[] items;

    public ItemData GetItem(int itemID)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].itemID == itemID)
            {
                return items[i];
            }
        }
        return null;
    }
}
