using UnityEngine;

/// <summary>
/// The button on a shelf that marks where plants are taken from.
/// </summary>
public class ItemGetButton : MonoBehaviour
{
}
