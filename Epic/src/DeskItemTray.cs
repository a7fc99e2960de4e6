using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A tray in a storage area: it holds desk items side by side, left to right in the order of their
/// x, itemSpacing apart or closer when they would not fit its width.
/// </summary>
public class DeskItemTray : MonoBehaviour
{
    public float itemSpacing = 60f;

    readonly List<DeskItem> items = new List<DeskItem>();
    RectTransform rt;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    public void AddItem(DeskItem item)
    {
        if (!items.Contains(item))
        {
            items.Add(item);
        }
        item.AddToTray(this);
        Layout(null);
    }

    public void RemoveItem(DeskItem item)
    {
        items.Remove(item);
        Layout(null);
    }

    /// <summary>
    /// While an item is dragged over the storage, the tray makes room for it where it is; the
    /// dragged item itself keeps following the pointer.
    /// </summary>
    public void ShuffleItemsToFit(DeskItem item, bool itemIsInStorage)
    {
        if (itemIsInStorage && !items.Contains(item))
        {
            Layout(item);
        }
    }

    void Layout(DeskItem hoveringItem)
    {
        List<DeskItem> ordered = items.Where(i => i != null).ToList();
        if (hoveringItem != null)
        {
            ordered.Add(hoveringItem);
        }
        ordered = ordered.OrderBy(i => i.transform.position.x).ToList();

        float spacing = ordered.Count > 1 ? Mathf.Min(itemSpacing, rt.rect.width / (ordered.Count - 1)) : 0f;
        for (int i = 0; i < ordered.Count; i++)
        {
            if (ordered[i] == hoveringItem)
            {
                continue;
            }
            Vector3 trayPos = new Vector3(rt.rect.center.x + spacing * (i - (ordered.Count - 1) * 0.5f), rt.rect.center.y);
            ordered[i].SetTargetPos(ordered[i].transform.parent.InverseTransformPoint(rt.TransformPoint(trayPos)));
        }
    }
}
