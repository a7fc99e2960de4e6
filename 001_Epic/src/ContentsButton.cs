using UnityEngine;

/// <summary>
/// A plant's entry on the plant book's contents page.
/// </summary>
public class ContentsButton : MonoBehaviour
{
    public void Init(PlantBook plantBook, PlantData plantData)
    {
    }
}
