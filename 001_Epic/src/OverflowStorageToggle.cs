using UnityEngine;

/// <summary>
/// The archive box that desk items can be dropped into.
/// </summary>
public class OverflowStorageToggle : MonoBehaviour
{
    public bool CanAdd(DeskItem item)
    {
        return true;
    }

    public void AddItem(DeskItem item)
    {
    }
}
