/*
 * Keeps the PlayerInput on this object on the control scheme last used, which is held in
 * GlobalReferences.currentControlScheme so that it outlives this component, and adapts the UI when
 * the scheme changes. Awake reapplies that scheme, OnEnable records the active one and subscribes
 * to control changes, and OnControlsChanged moves UI selection and cursor visibility to suit the
 * new scheme. AttemptSelectButton selects at once under gamepad or touch, and otherwise keeps the
 * target in savedSelected until a switch to one of those schemes.
 */
using NormeRio.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

[RequireComponent(typeof(PlayerInput))]
public class PlayerInputCompanion : MonoBehaviour
{
    private PlayerInput playerInput;

    public SoftwareCursor softwareCursor;

    /// <summary>
    /// The UI object to select again when gamepad or touch control resumes.
    /// </summary>
    private GameObject savedSelected;

    private string currentControlScheme;

    private void Awake()
    {
        if (playerInput == null)
        {
            playerInput = GetComponent<PlayerInput>();
        }

        // A recorded scheme is reapplied only if its devices are present; otherwise the
        // PlayerInput keeps its own choice.
        if (!string.IsNullOrWhiteSpace(GlobalReferences.currentControlScheme))
		{
            Debug.Log("Control scheme exists: " + GlobalReferences.currentControlScheme);
            if (Mouse.current != null && Keyboard.current != null && GlobalReferences.currentControlScheme == ControlScheme.mouseScheme)
			{
                Debug.Log("Set mouse scheme");
                playerInput.SwitchCurrentControlScheme(ControlScheme.mouseScheme, Keyboard.current, Mouse.current);
            }
            else if (Gamepad.current != null && GlobalReferences.currentControlScheme == ControlScheme.gamepadScheme)
            {
                Debug.Log("Set gamepad scheme");
                playerInput.SwitchCurrentControlScheme(ControlScheme.gamepadScheme, Gamepad.current);
            }
		}
		else
		{
            // With nothing recorded, keyboard and mouse are preferred over a gamepad.
            if (Mouse.current != null && Keyboard.current != null)
            {
                playerInput.SwitchCurrentControlScheme(ControlScheme.mouseScheme, Keyboard.current, Mouse.current);
            }
            else if (Gamepad.current != null)
            {
                playerInput.SwitchCurrentControlScheme(ControlScheme.gamepadScheme, Gamepad.current);
            }
		}
    }

    private void OnEnable()
    {
        if (playerInput == null)
        {
            playerInput = GetComponent<PlayerInput>();
        }

        currentControlScheme = playerInput.currentControlScheme;
        GlobalReferences.currentControlScheme = currentControlScheme;

        playerInput.onControlsChanged += OnControlsChanged;
    }

    private void OnDisable()
    {
        playerInput.onControlsChanged -= OnControlsChanged;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        // When leaving gamepad or touch, the current selection is remembered and then cleared, so
        // no highlight stays while the mouse is in use.
        if (currentControlScheme == ControlScheme.gamepadScheme || currentControlScheme == ControlScheme.touchScheme)
        {
            //Save and unselect
            if (EventSystem.current != null)
			{
                savedSelected = EventSystem.current.currentSelectedGameObject;
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        currentControlScheme = input.currentControlScheme;
        GlobalReferences.currentControlScheme = input.currentControlScheme;

        if (currentControlScheme == ControlScheme.gamepadScheme || currentControlScheme == ControlScheme.touchScheme)
		{
            // Clearing first makes setting savedSelected count as a new selection even when it is
            // already the selected object.
            if (EventSystem.current != null)
            {
                //FORCE SELECT
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(savedSelected);
            }
        }

        // The hardware cursor shows only under keyboard and mouse.
        Cursor.visible = currentControlScheme == ControlScheme.mouseScheme;
    }
    
    public void AttemptSelectButton(GameObject toSelect)
    {
        if (currentControlScheme == ControlScheme.gamepadScheme || currentControlScheme == ControlScheme.touchScheme)
        {
            if (EventSystem.current != null && toSelect != null && toSelect.activeInHierarchy)
            {
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(toSelect);
            }
        }
        else
        {
            savedSelected = toSelect;
        }
    }
}
