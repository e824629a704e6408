/*
 * Builds the player's eleven input actions, each with a default keyboard or mouse binding, and
 * switches them on and off as one set. PlayerActions owns the actions, and Controls only wraps its
 * Enable and Disable. Field initializers create the actions first, and then the constructor adds
 * the Movement binding.
 */
using UnityEngine.InputSystem;

// The player's input actions and default bindings, as Unity's generated class holds them.
public class Controls
{
    public readonly PlayerActions Player = new PlayerActions();

    public void Enable()
    {
        Player.Enable();
    }

    public void Disable()
    {
        Player.Disable();
    }

    public class PlayerActions
    {
        /// <summary>
        /// Created without a binding path, because the constructor gives it a WASD composite
        /// instead.
        /// </summary>
        public readonly InputAction Movement = new InputAction("Movement", InputActionType.Value);
        public readonly InputAction Look = new InputAction("Look", InputActionType.Value, "<Mouse>/delta");
        public readonly InputAction Jump = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
        public readonly InputAction Sprint = new InputAction("Sprint", InputActionType.Button, "<Keyboard>/leftShift");
        public readonly InputAction PrimaryAction = new InputAction("PrimaryAction", InputActionType.Button, "<Mouse>/leftButton");
        public readonly InputAction SecondaryAction = new InputAction("SecondaryAction", InputActionType.Button, "<Mouse>/rightButton");
        public readonly InputAction PrimaryInteract = new InputAction("PrimaryInteract", InputActionType.Button, "<Keyboard>/e");
        public readonly InputAction SecondaryInteract = new InputAction("SecondaryInteract", InputActionType.Button, "<Keyboard>/r");
        public readonly InputAction ScrollAction = new InputAction("ScrollAction", InputActionType.Value, "<Mouse>/scroll");
        public readonly InputAction Drop = new InputAction("Drop", InputActionType.Button, "<Keyboard>/q");
        public readonly InputAction Menu = new InputAction("Menu", InputActionType.Button, "<Keyboard>/escape");

        public PlayerActions()
        {
            // The 2DVector composite turns the four keys into one Vector2: W alone reads (0, 1)
            // and A alone (-1, 0), while W with D reads about (0.71, 0.71) because the composite
            // normalises by default.
            Movement.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
        }

        /// <summary>
        /// This builds a new array on each access, and Enable and Disable reach only the actions
        /// listed here.
        /// </summary>
        InputAction[] All => new[] { Movement, Look, Jump, Sprint, PrimaryAction, SecondaryAction, PrimaryInteract, SecondaryInteract, ScrollAction, Drop, Menu };

        public void Enable()
        {
            foreach (InputAction action in All)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in All)
            {
                action.Disable();
            }
        }
    }
}
