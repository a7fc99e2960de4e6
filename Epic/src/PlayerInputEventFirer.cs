/*
 * Raises event_OnControlsChanged whenever the PlayerInput on this object switches controls, so
 * listeners need no PlayerInput reference; the subscription lasts only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInputEventFirer : MonoBehaviour
{
    public GameEvent event_OnControlsChanged;

    private PlayerInput playerInput;

    private void OnEnable()
    {
        if (playerInput == null)
        {
            playerInput = GetComponent<PlayerInput>();
        }

        playerInput.onControlsChanged += OnControlsChanged;
    }

    private void OnDisable()
    {
        playerInput.onControlsChanged -= OnControlsChanged;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        event_OnControlsChanged.Raise();
    }
}
