/*
 * Keeps one button visible out of a set keyed by control scheme and switches it when PlayerInput
 * reports a controls change. Awake builds the lookup before OnEnable hides every button and shows
 * the one for the current scheme.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Inspector pairing of a button with the control scheme it is shown for.
/// </summary>
[System.Serializable]
public class ButtonWithControlScheme
{
    public Button button;
    public SystemSpecificControlScheme controlScheme;
}

public class SwitchableButton : MonoBehaviour
{
    [SerializeField] private PlayerInput playerInput;
    [SerializeField] private ButtonWithControlScheme[] buttons;

    Dictionary<SystemSpecificControlScheme, Button> dict_Buttons;

    private Button currentButton;

    /// <summary>
    /// The gamepad scheme picks the GenericGamepad entry and any other scheme picks
    /// MouseAndKeyboard; a missing entry gives null.
    /// </summary>
    public Button button
    {
        get
        {
            if(playerInput.currentControlScheme == ControlScheme.gamepadScheme)
            {
                return gamepadButton;
            }
            if (dict_Buttons.ContainsKey(SystemSpecificControlScheme.MouseAndKeyboard))
            {
                return dict_Buttons[SystemSpecificControlScheme.MouseAndKeyboard];
            }
            return null;
        }
    }

    public Button gamepadButton
    {
        get
        {
            if (dict_Buttons.ContainsKey(SystemSpecificControlScheme.GenericGamepad))
            {
                return dict_Buttons[SystemSpecificControlScheme.GenericGamepad];
            }
            return null;
        }
    }

    private void Awake()
    {
        dict_Buttons = new Dictionary<SystemSpecificControlScheme, Button>();
        
        for (int i = 0; i < buttons.Length; i++)
        {
            // Dictionary.Add throws on a repeated scheme, so each scheme may appear only once in
            // buttons.
            dict_Buttons.Add(buttons[i].controlScheme, buttons[i].button);
        }
    }

    private void OnEnable()
    {
        if (playerInput == null)
        {
            playerInput = FindObjectOfType<PlayerInput>();
        }
        playerInput.onControlsChanged += OnControlsChanged;

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].button.gameObject.SetActive(false);
        }

        UpdateButton();
    }

    private void OnDisable()
    {
        playerInput.onControlsChanged -= OnControlsChanged;
    }

    void OnControlsChanged(PlayerInput obj)
    {
        UpdateButton();
    }

    /// <summary>
    /// Hides the previous button and shows the one now resolved. The active scheme must have an
    /// entry, because the result is dereferenced here without a null check.
    /// </summary>
    void UpdateButton()
    {
        if (currentButton != null)
        {
            currentButton.gameObject.SetActive(false);
        }
        button.gameObject.SetActive(true);
        currentButton = button;
    }
}
