using UnityEngine.InputSystem;

/// <summary>
/// The game's own input actions, as Unity generates them from its actions asset: the UI map with
/// the Submit and Cancel actions that the menus listen to.
/// </summary>
public class GamepadMouse
{
    readonly InputActionMap m_UI = new InputActionMap("UI", "Submit", "Cancel");

    public UIActions UI => new UIActions(this);

    public struct UIActions
    {
        readonly GamepadMouse m_Wrapper;

        public UIActions(GamepadMouse wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Submit => m_Wrapper.m_UI["Submit"];
        public InputAction Cancel => m_Wrapper.m_UI["Cancel"];

        public void Enable()
        {
            m_Wrapper.m_UI.Enable();
        }

        public void Disable()
        {
            m_Wrapper.m_UI.Disable();
        }
    }
}
