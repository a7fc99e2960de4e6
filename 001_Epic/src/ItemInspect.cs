using UnityEngine;

/// <summary>
/// The close-up view of a desk item.
/// </summary>
public class ItemInspect : MonoBehaviour
{
    public void AddItem(DeskItem item)
    {
    }
}
