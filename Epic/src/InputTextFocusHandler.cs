/*
 * Lets a TMP input field take text from Steam's gamepad keyboard. OnSelect opens the keyboard, and
 * the dismissal callback registered in OnEnable copies submitted text into the field.
 */
using UnityEngine;
using TMPro;
using Steamworks;

public class InputTextFocusHandler : MonoBehaviour
{
    private TMP_InputField inputField;
    /// <summary>
    /// Kept in a field so the registered Steam callback stays alive while the component exists.
    /// </summary>
    protected Callback<GamepadTextInputDismissed_t> m_TextInputDismissed;
    void Awake()
    {
        inputField = GetComponent<TMP_InputField>();
    }

    private void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            // Registered only when Steam has initialised, so no callback exists without Steam.
            m_TextInputDismissed = Callback<GamepadTextInputDismissed_t>.Create(OnGamepadTextInputDismissed);
        }
    }
    private void OnGamepadTextInputDismissed(GamepadTextInputDismissed_t pCallback)
    {
        if(pCallback.m_bSubmitted)
        {
            string text;
            // Cancelled input is ignored; the reported length plus one is passed as the size of
            // the buffer to read.
            SteamUtils.GetEnteredGamepadTextInput(out text, pCallback.m_unSubmittedText + 1);
            inputField.text = text;
        }
    }
    /// <summary>
    /// Opens the single-line on-screen keyboard, limited to 100 characters, only on the Steam Deck and once
    /// Steam initialised.
    /// </summary>
    public void OnSelect()
    {
        if (SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
        {
            SteamUtils.ShowGamepadTextInput(EGamepadTextInputMode.k_EGamepadTextInputModeNormal, EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine, "Label", 100, "");
        }
    }
}
