/*
 * Button popup that opens the envelope given to Init and then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LetterOpenPopup : MonoBehaviour
{
    public Button button_Open;

    private Envelope envelope;

    public void Init(Envelope _envelope)
    {
        envelope = _envelope;
    }

    private void OnEnable()
    {
        button_Open.onClick.AddListener(OnClickOpen);
    }

    private void OnDisable()
    {
        button_Open.onClick.RemoveListener(OnClickOpen);
    }

    private void OnClickOpen()
    {
        // Init must have been called first. Deactivating the popup also removes this listener
        // through OnDisable.
        envelope.Open();
        this.gameObject.SetActive(false);
    }
}
