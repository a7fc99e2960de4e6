using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does nothing on enable; the button field is not used.
/// </summary>
public class DefaultButtonSelector : MonoBehaviour
{
    public Button button;

    private void OnEnable()
    {
    }
}
