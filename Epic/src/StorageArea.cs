/*
 * Files a desk item into this area's trays or label slot according to its item type. It plays a
 * put-away sound unless the move is instant, and it closes a plant book or folds a map as they
 * come in. CanAdd rejects any type listed in notPermittedItems.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorageArea : MonoBehaviour
{
    public DeskDrawer deskDrawer;
    public DeskItemTray tray_Notes;
    public DeskItemTray tray_Letters;
    public DeskItemTray tray_Misc;
    public RectTransform slot_Labels;

    public bool archiveStorage;
    public List<DeskItemType> notPermittedItems;

    public bool CanAdd(DeskItem item)
    {
        return !notPermittedItems.Contains(item.itemType);
    }

    public void AddDeskItem(DeskItem item, bool positionImmediately = false)
    {
        // Cancels any running tween first, so an earlier movement does not keep moving the item
        // after it is stored.
        LeanTween.cancel(item.gameObject);

        item.RemoveFromTray();
        item.transform.SetParent(transform);
        item.SetStorageState(this);
        // Routing: Labels go to the label slot; Misc, Viewer, PlantBook and Map go to the misc
        // tray; Letter, Page and Note go to the letters tray; Clue goes to the notes tray. A type
        // in none of these groups is still reparented and given its storage state, but is placed
        // nowhere.
        if (item.itemType == DeskItemType.Labels)
        {
            AddToSlot(item, slot_Labels, positionImmediately);
        }
        else if(item.itemType == DeskItemType.Misc || item.itemType == DeskItemType.Viewer || item.itemType == DeskItemType.PlantBook || item.itemType == DeskItemType.Map)
        {
            AddToTray(item, tray_Misc, positionImmediately);
        }
        else if(item.itemType == DeskItemType.Letter || item.itemType == DeskItemType.Page || item.itemType == DeskItemType.Note)
        {
            AddToTray(item, tray_Letters, positionImmediately);
        }
        else if (item.itemType == DeskItemType.Clue)
        {
            AddToTray(item, tray_Notes, positionImmediately);
        }

        // The sound plays only for animated adds, so instant placement stays silent. Misc and
        // Viewer items use the solid sound at half volume.
        if (!positionImmediately)
        {
            if(item.itemType == DeskItemType.Misc || item.itemType == DeskItemType.Viewer)
            {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.putItemAway_Solid, 0.5f, false);
            }
            else
            {
                SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.putItemAway, 1, false);
            }
        }

        if(item.itemType == DeskItemType.PlantBook)
        {
            item.GetComponent<PlantBook>().Close();
        }
        else if(item.itemType == DeskItemType.Map)
        {
            item.GetComponent<MapOnDesk>().Fold();
        }
    }

    void AddToTray(DeskItem item, DeskItemTray tray, bool positionImmediately)
    {
        // A tray left unassigned falls back to the letters tray.
        if(tray == null)
        {
            AddToTray(item, tray_Letters, positionImmediately);
            return;
        }

        tray.AddItem(item);

        // After the tray has taken the item, an instant add stops its tween and snaps it to
        // prevTargetPos instead of letting it move there.
        if (positionImmediately)
        {
            LeanTween.cancel(item.gameObject);
            item.transform.localPosition = item.prevTargetPos;
        }
    }

    void AddToSlot(DeskItem item, RectTransform slot, bool positionImmediately)
    {
        // Without a label slot the item goes to the letters tray instead.
        if(slot == null)
        {
            AddToTray(item, tray_Letters, positionImmediately);
            return;
        }

        // An instant add sets the position directly; otherwise SetTargetPos moves the item to the
        // slot.
        if (positionImmediately)
        {
            LeanTween.cancel(item.gameObject);
            item.transform.localPosition = slot.localPosition;
            return;
        }

        item.SetTargetPos(slot.localPosition);
    }
}
