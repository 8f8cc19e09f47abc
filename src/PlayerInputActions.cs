using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions in two maps, Player and UI, as Unity's Input System generates them.
/// </summary>
public class PlayerInputActions : System.IDisposable
{
    public PlayerActions Player { get; } = new PlayerActions();
    public UIActions UI { get; } = new UIActions();

    public void Dispose()
    {
        Player.Disable();
        UI.Disable();
    }

    private static InputAction Create(string name, params string[] bindings)
    {
        var action = new InputAction(name);
        foreach (var binding in bindings)
        {
            action.AddBinding(binding);
        }
        return action;
    }

    public class PlayerActions
    {
        public InputAction Move { get; } = Create("Move", "<Gamepad>/leftStick", "<Keyboard>/wasd");
        public InputAction Dash { get; } = Create("Dash", "<Keyboard>/space", "<Gamepad>/buttonEast");
        public InputAction Attack { get; } = Create("Attack", "<Mouse>/leftButton", "<Keyboard>/j", "<Gamepad>/buttonWest");

        public void Enable()
        {
            Move.Enable();
            Dash.Enable();
            Attack.Enable();
        }

        public void Disable()
        {
            Move.Disable();
            Dash.Disable();
            Attack.Disable();
        }
    }

    public class UIActions
    {
        public InputAction Click { get; } = Create("Click", "<Mouse>/leftButton");
        public InputAction ScrollWheel { get; } = Create("ScrollWheel", "<Mouse>/scroll");
        public InputAction Progress { get; } = Create("Progress", "<Keyboard>/space", "<Keyboard>/enter", "<Gamepad>/buttonSouth");
        public InputAction GoBack { get; } = Create("GoBack", "<Keyboard>/backspace", "<Gamepad>/buttonEast");
        public InputAction Point { get; } = Create("Point", "<Mouse>/position");

        public void Enable()
        {
            Click.Enable();
            ScrollWheel.Enable();
            Progress.Enable();
            GoBack.Enable();
            Point.Enable();
        }

        public void Disable()
        {
            Click.Disable();
            ScrollWheel.Disable();
            Progress.Disable();
            GoBack.Disable();
            Point.Disable();
        }
    }
}
