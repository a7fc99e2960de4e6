using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tray that holds desk items.
/// </summary>
public class DeskItemTray : MonoBehaviour
{
    readonly List<DeskItem> items = new List<DeskItem>();

    public void AddItem(DeskItem item)
    {
        items.Add(item);
        item.AddToTray(this);
    }

    public void RemoveItem(DeskItem item)
    {
        items.Remove(item);
    }

    public void ShuffleItemsToFit(DeskItem item, bool itemIsInStorage)
    {
    }
}
