/*
 * Card component holding an Image; Init takes a ClueData and sets nothing.
 */
using UnityEngine;

public class Clue : MonoBehaviour
{
    public UnityEngine.UI.Image img;

    public void Init(ClueData clueData)
    {
    }
}
