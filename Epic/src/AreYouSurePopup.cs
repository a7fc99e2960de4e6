/*
 * Init fills the texts and wires both buttons; Close unwires them and destroys the popup, so each
 * popup instance answers one question.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to confirm: Yes runs the action and closes the popup, No only closes it.
/// </summary>
public class AreYouSurePopup : MonoBehaviour
{
    public TextMeshProUGUI text_Title;
    public TextMeshProUGUI text_Message;
    public Button button_Yes;
    public Button button_No;

    Action onConfirm;

    public void Init(string message, Action _onConfirm)
    {
        Init("", message, _onConfirm);
    }

    public void Init(string title, string message, Action _onConfirm)
    {
        text_Title.text = title;
        text_Message.text = message;
        onConfirm = _onConfirm;
        button_Yes.onClick.AddListener(OnClickYes);
        button_No.onClick.AddListener(Close);
        // No starts selected, so the default focus declines.
        button_No.Select();
    }

    void OnClickYes()
    {
        // Close runs first, so the buttons are unwired before the action runs and a second Yes
        // click cannot reach it.
        Close();
        onConfirm?.Invoke();
    }

    void Close()
    {
        button_Yes.onClick.RemoveListener(OnClickYes);
        button_No.onClick.RemoveListener(Close);
        Destroy(gameObject);
    }
}
