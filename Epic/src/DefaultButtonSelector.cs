using System.Collections;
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
        StartCoroutine(SelectAtEndOfFrame());
    }

    private IEnumerator SelectAtEndOfFrame()
    {
        // By the end of the frame the button's own select handlers are enabled too, so it shows
        // its selected feedback.
        yield return new WaitForEndOfFrame();
        button.Select();
    }
}
