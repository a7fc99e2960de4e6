/*
 * Adds hover and click sounds and a custom cursor to a UI object. Awake attaches a MouseOver
 * component and routes its pointer enter, exit and up callbacks here. EventSystem select and
 * submit events give keyboard or gamepad navigation the same sounds, but they leave the cursor
 * alone. Pointer enter sets the shared GlobalReferences.mouseMode to Button, and both exit and
 * disabling set it back to Normal.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyButton : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    public bool playClickSFX = true;
    public bool playEnterSFX = true;
    private CursorMode cursorMode = CursorMode.Auto;
    private Vector2 hotSpot = new Vector2(9, 6);
    private MouseOver mouseOver;

    private void Awake()
    {
        // The MouseOver is added at runtime, so the object needs no other setup for hover
        // detection.
        mouseOver = gameObject.AddComponent<MouseOver>();
        mouseOver.onPointerEnterDelegate = OnEnter;
        mouseOver.onPointerExitDelegate = OnExit;
        mouseOver.onPointerUpDelegate = OnClick;
    }

    public void OnEnter(GameObject obj)
    {
        if (playEnterSFX)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.buttonOver, 0.4f);
        }
        Cursor.SetCursor(GlobalReferences.Instance.buttonCursor, hotSpot, cursorMode);
        GlobalReferences.mouseMode = MouseMode.Button;
    }

    public void OnExit(GameObject obj)
    {
        // A null texture restores the system default cursor.
        Cursor.SetCursor(null, hotSpot, cursorMode);
        GlobalReferences.mouseMode = MouseMode.Normal;
    }

    public void OnClick(GameObject obj)
    {
        if (playClickSFX)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.buttonClick, 0.5f);
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (playEnterSFX)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.buttonOver, 0.4f);
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (playClickSFX)
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.sfx.buttonClick, 0.5f);
        }
    }

    private void OnDisable()
    {
        // If the button is disabled while hovered, this resets the cursor and mouse mode so they
        // don't stay in the button state.
        if(mouseOver != null && mouseOver.mouseIsOver)
        {
            Cursor.SetCursor(null, hotSpot, cursorMode);
            GlobalReferences.mouseMode = MouseMode.Normal;
        }
    }
}
