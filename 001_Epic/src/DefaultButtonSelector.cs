using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selects its default button whenever it is enabled.
/// </summary>
public class DefaultButtonSelector : MonoBehaviour
{
    public Button button;

    private void OnEnable()
    {
        button.Select();
    }
}
