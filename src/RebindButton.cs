/*
 * Ties a UI button to one InputBindings value. At start it shows the current key from
 * MenuController; a click starts an interactive rebind and makes the button ignore further events.
 * OnInputActionBound updates the label only when a key was chosen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.InputSystem;

public class RebindButton : MonoBehaviour
{
    Pigeon.Button button;

    public TextMeshProUGUI text;

    public MenuController menuController;

    public InputBindings inputBinding;

    public enum InputBindings
    {
        Movement,
        Jump,
        Sprint,
        PrimaryAction,
        SecondaryAction,
        PrimaryInteract,
        SecondaryInteract,
        ScrollAction
    }

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Pigeon.Button>();
        button.OnClickDown.AddListener(() => menuController.RemapInput(inputBinding, OnInputActionBound));
        button.OnClickDown.AddListener(() => button.ignoreEvents = true);

        text.text = menuController.GetInputKeybind(inputBinding);
    }

    void OnInputActionBound(string input)
    {
        if (input != null)
        {
            text.text = input;
        }

        // This runs after a cancel as well, so the button always accepts clicks again.
        button.ignoreEvents = false;
    }
}
