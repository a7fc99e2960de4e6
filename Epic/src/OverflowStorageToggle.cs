using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The archive box: desk items dropped on it are filed in the overflow storage, and clicking it
/// shows or hides that storage.
/// </summary>
public class OverflowStorageToggle : MonoBehaviour, IPointerClickHandler
{
    public StorageArea overflowStorage;

    public bool CanAdd(DeskItem item)
    {
        return overflowStorage.CanAdd(item);
    }

    /// <summary>
    /// An item filed while the storage is hidden is placed at once, without a tween.
    /// </summary>
    public void AddItem(DeskItem item)
    {
        overflowStorage.AddDeskItem(item, !overflowStorage.gameObject.activeInHierarchy);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        overflowStorage.gameObject.SetActive(!overflowStorage.gameObject.activeSelf);
        SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.woodenBoxOpen);
    }
}
