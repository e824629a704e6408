/*
 * Creates the Controls and forwards each action's performed or canceled callback to a C# event, so
 * other components subscribe to plain events instead of input actions. Continuous values
 * (movement, look delta, scroll and whether the secondary action is held) are read on demand
 * through properties. The whole action set follows this component's enabled state, so no event
 * fires while it is disabled. FormatKeybindString stands apart and turns a control name into
 * display text.
 */
using System;
using System.Text;
using UnityEngine;

// Turns the player's input actions into plain events and values for the other player components.
public class InputManager : MonoBehaviour
{
    public Controls controls;

    public event Action MenuPressed;
    public event Action JumpPressed;
    public event Action PrimaryActionPressed;
    public event Action SecondaryActionPressed;
    public event Action SecondaryActionReleased;
    public event Action PrimaryInteractPressed;
    public event Action SecondaryInteractPressed;
    public event Action SecondaryInteractReleased;
    public event Action DropPressed;
    public event Action OnMovementChanged;

    public Vector2 Movement => controls.Player.Movement.ReadValue<Vector2>();
    public Vector2 MouseDelta => controls.Player.Look.ReadValue<Vector2>();
    public bool SecondaryAction => controls.Player.SecondaryAction.IsPressed();
    public float Scroll => controls.Player.ScrollAction.ReadValue<float>();

    void Awake()
    {
        // Unity calls Awake before OnEnable, so controls exists by the time OnEnable enables it;
        // OnEnable would throw on a null controls otherwise.
        controls = new Controls();
        Controls.PlayerActions player = controls.Player;
        player.Menu.performed += context => MenuPressed?.Invoke();
        player.Jump.performed += context => JumpPressed?.Invoke();
        player.PrimaryAction.performed += context => PrimaryActionPressed?.Invoke();
        player.SecondaryAction.performed += context => SecondaryActionPressed?.Invoke();
        player.SecondaryAction.canceled += context => SecondaryActionReleased?.Invoke();
        player.PrimaryInteract.performed += context => PrimaryInteractPressed?.Invoke();
        player.SecondaryInteract.performed += context => SecondaryInteractPressed?.Invoke();
        player.SecondaryInteract.canceled += context => SecondaryInteractReleased?.Invoke();
        player.Drop.performed += context => DropPressed?.Invoke();
        // A Value action fires performed each time the vector changes while non-zero, and canceled
        // when it returns to zero, so listeners hear both changes and stops.
        player.Movement.performed += context => OnMovementChanged?.Invoke();
        player.Movement.canceled += context => OnMovementChanged?.Invoke();
    }

    public void OnEnable()
    {
        controls.Enable();
    }

    public void OnDisable()
    {
        controls.Disable();
    }

    // Mouse buttons become the mouse glyphs of the info panel; other names become capitalised words ("leftShift" is "Left Shift").
    public static string FormatKeybindString(string controlName)
    {
        // controlName must not be null, because Equals is called on it, and an empty name returns
        // an empty string.
        if (controlName.Equals("leftButton", StringComparison.OrdinalIgnoreCase))
        {
            return "<i>0<#A37DE7>1</color>2</i>";
        }
        if (controlName.Equals("rightButton", StringComparison.OrdinalIgnoreCase))
        {
            return "<i>01<#A37DE7>2</color></i>";
        }
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < controlName.Length; i++)
        {
            if (i == 0)
            {
                text.Append(char.ToUpperInvariant(controlName[i]));
                continue;
            }
            // A space goes only before an uppercase letter that follows a lowercase one:
            // "leftShift" gives "Left Shift", while a run of capitals stays together.
            if (char.IsUpper(controlName[i]) && char.IsLower(controlName[i - 1]))
            {
                text.Append(' ');
            }
            text.Append(controlName[i]);
        }
        return text.ToString();
    }
}
