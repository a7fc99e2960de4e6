/*
 * Shows a dismissable message panel. Init sets the text and schedules an automatic dismissal after
 * 10 s. Dismissal by timer or by the OK button plays the exit animation and then destroys the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrongPlantUsed : MonoBehaviour
{
    public Button button_OK;
    public Text text_Entry;

    public EntryAnimBase entryAnim;

    void OnEnable()
    {
        button_OK.onClick.AddListener(OnClickOK);
    }

    void OnDisable()
    {
        button_OK.onClick.RemoveListener(OnClickOK);
    }

    public void Init(string str)
    {
        text_Entry.text = str;

        LeanTween.delayedCall(gameObject, 10f, OnClickOK);
    }

    void OnClickOK()
    {
        // Cancels the pending 10 s call so a manual dismissal is not followed by a second one.
        LeanTween.cancel(gameObject);
        // Removed here so clicks during the exit animation do not start it again.
        button_OK.onClick.RemoveListener(OnClickOK);

        entryAnim.AnimateOut(OnFinishedAnimatingOut);
    }

    void OnFinishedAnimatingOut()
    {
        Destroy(gameObject);
    }
}
