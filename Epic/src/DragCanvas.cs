using UnityEngine;

/// <summary>
/// The top canvas that dragged plants move into, and the layer they fly back to the shelves on.
/// </summary>
public class DragCanvas : MonoBehaviour
{
    public Transform draggingContainer;
    public Transform returningToShelfContainer;
}
