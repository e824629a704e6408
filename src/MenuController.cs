/*
 * Runs a sliding in-game menu. MenuPressed opens it at sub-menu 1, adds rotation and interaction
 * lock requests and frees the cursor; later presses step back one level, and reaching 0 removes
 * those requests and relocks the cursor. While active, Update eases the menu strip, title and
 * options panel toward targets taken from subMenu and optionsSubMenu, and hides them once the
 * strip is back near x 0. UI buttons call the sub-menu and settings methods, and RemapInput and
 * GetInputKeybind turn a RebindButton binding into an action in the InputManager's controls.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Both references come from this GameObject in Awake, which runs before OnEnable subscribes to
    /// inputManager.
    /// </summary>
    InputManager inputManager;
    PlayerInteract playerInteract;

    /// <summary>
    /// True from opening until Update has slid the strip home and hidden the menu; while false,
    /// Update moves nothing.
    /// </summary>
    bool active;

    public GameObject menu;
    public RectTransform menuMove;
    public RectTransform optionsSubMenus;

    public RectTransform title;
    public float titleOutPosition;
    public float titleInPosition;

    /// <summary>
    /// 0 means closed and 1 is the first page; the strip's target x is subMenu * menuLength, so
    /// with menuLength 800 and subMenu 2 it eases toward 1600.
    /// </summary>
    int subMenu;
    /// <summary>
    /// Selects the options panel row; its target y is optionsSubMenu * subMenuHeight.
    /// </summary>
    int optionsSubMenu;

    [Space(10f)]
    public float menuLength;
    public float subMenuHeight;

    public float menuMoveSpeed;
    public float cameraRectSpeed;

    void Awake()
    {
        playerInteract = GetComponent<PlayerInteract>();
        inputManager = GetComponent<InputManager>();
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled menu no longer reacts to the menu
        // key.
        inputManager.MenuPressed += MenuPressed;
    }

    void OnDisable()
    {
        inputManager.MenuPressed -= MenuPressed;
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            // Read before this frame's move, so the close check below uses the position from
            // before the Lerp.
            Vector2 position = menuMove.localPosition;
            // Lerp covers menuMoveSpeed * deltaTime of the remaining gap each frame, so motion
            // slows near the target; speed 10 at 60 fps covers about a sixth. Mathf.Lerp clamps t,
            // so a value above 1 snaps straight to the target.
            menuMove.localPosition = new Vector2(Mathf.Lerp(position.x, subMenu * menuLength, menuMoveSpeed * Time.deltaTime), position.y);
            // The title slides to titleOutPosition while closing and to titleInPosition at any
            // open level.
            title.localPosition = new Vector2(Mathf.Lerp(title.localPosition.x, subMenu == 0 ? titleOutPosition : titleInPosition, menuMoveSpeed * Time.deltaTime), title.localPosition.y);
            optionsSubMenus.localPosition = new Vector2(optionsSubMenus.localPosition.x, Mathf.Lerp(optionsSubMenus.localPosition.y, optionsSubMenu * subMenuHeight, menuMoveSpeed * Time.deltaTime));

            // The eased strip only approaches 0, so a 0.01 threshold decides when it counts as
            // home.
            if (subMenu == 0 && Mathf.Abs(position.x) < 0.01f)
            {
                active = false;
                menu.SetActive(false);
                title.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Blends the first player's camera rect y and height from its current values to targetRect,
    /// leaving x and width alone. Progress grows by cameraRectSpeed per frame, not per second, so
    /// 0.1 finishes in ten frames at any frame rate.
    /// </summary>
    IEnumerator SetCameraRect(Rect targetRect)
    {
        Rect originalRect = FloatingWorldOrigin.playerInteracts[0].playerLook.camera.rect;
        // This Rect's values are continuously updated to affect the camera.
        Rect rect = new(originalRect);
        // Rect is a struct, so every change to rect takes effect only when it is written back to
        // camera.rect.
        FloatingWorldOrigin.playerInteracts[0].playerLook.camera.rect = rect;

        float time = 0;

        while (time < 1)
        {
            yield return new WaitForEndOfFrame();

            time += cameraRectSpeed;
            // Clamping makes the last step land exactly on targetRect before the loop ends.
            if (time > 1)
            {
                time = 1;
            }

            rect.y = Mathf.Lerp(originalRect.y, targetRect.y, time);
            rect.height = Mathf.Lerp(originalRect.height, targetRect.height, time);
            FloatingWorldOrigin.playerInteracts[0].playerLook.camera.rect = rect;
        }
    }

    /// <summary>
    /// Opens from 0, otherwise goes back one level; the slide home and hiding happen later in
    /// Update.
    /// </summary>
    public void MenuPressed()
    {
        if (subMenu == 0)
        {
            active = true;
            menu.SetActive(true);
            title.gameObject.SetActive(true);
            subMenu = 1;
            // These are request counts, so this adds one request alongside any held by other code.
            playerInteract.playerLook.RotationLockRequests++;
            playerInteract.InteractionLockRequests++;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            // Example: at subMenu 2 the first press goes to 1 and the second to 0, which removes
            // the lock requests.
            subMenu--;

            if (subMenu == 0)
            {
                playerInteract.playerLook.RotationLockRequests--;
                playerInteract.InteractionLockRequests--;
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
    }

    public void IncreaseSubMenu()
    {
        // No upper bound is checked, so the button layout must keep subMenu within the strip's
        // pages.
        subMenu++;
    }

    // Only called by back button on main menu.
    public void DecreaseSubMenu()
    {
        // At 0 this removes the lock requests exactly as MenuPressed does.
        subMenu--;

        if (subMenu == 0)
        {
            playerInteract.playerLook.RotationLockRequests--;
            playerInteract.InteractionLockRequests--;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    public void OpenDeathScreenTEMP()
    {
        // Closes at once: subMenu goes to 0, one lock request of each kind is removed, and the
        // strip and title snap to their closed spots instead of sliding.
        subMenu = 0;
        playerInteract.playerLook.RotationLockRequests--;
        playerInteract.InteractionLockRequests--;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // With subMenu 0 the strip sits at exactly x 0, so if active is set, the next Update hides
        // the menu.
        menuMove.localPosition = new Vector2(subMenu * menuLength, menuMove.localPosition.y);
        title.localPosition = new Vector2(titleOutPosition, title.localPosition.y);

        // Needs a PlayerDeath somewhere in the loaded scene.
        FindObjectOfType<PlayerDeath>().InitiateDeath();
    }

    public void SetOptionsSubMenu(int n)
    {
        // Update eases the options panel to n * subMenuHeight, but only while the menu is active.
        optionsSubMenu = n;
    }

    public void SetLookSensitivity(float value)
    {
        // The slider value is scaled by 0.005, so 100 gives 0.5; zoom sensitivity below is stored
        // unscaled.
        playerInteract.playerLook.lookSensitivity = value * 0.005f;
    }

    public void SetZoomSensitivity(float value)
    {
        playerInteract.playerLook.zoomSensitivity = value;
    }

    public void QuitToDesktop()
    {
        Application.Quit();
    }

    public static void LoadScene(int scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Maps the binding to its action, disables the InputManager, then starts an interactive rebind
    /// in which Escape cannot be chosen and cancels instead. A match waits 0.1 seconds in case a
    /// better control follows, and the InputManager is re-enabled in the completion handler.
    /// </summary>
    public void RemapInput(RebindButton.InputBindings binding, Action<string> callback)
    {
        // Throw error if no input is selected for rebind.
        InputAction inputAction;
        switch (binding)
        {
            case RebindButton.InputBindings.Movement:
                inputAction = inputManager.controls.Player.Movement;
                break;
            case RebindButton.InputBindings.Jump:
                inputAction = inputManager.controls.Player.Jump;
                break;
            case RebindButton.InputBindings.Sprint:
                inputAction = inputManager.controls.Player.Sprint;
                break;
            case RebindButton.InputBindings.PrimaryAction:
                inputAction = inputManager.controls.Player.PrimaryAction;
                break;
            case RebindButton.InputBindings.SecondaryAction:
                inputAction = inputManager.controls.Player.SecondaryAction;
                break;
            case RebindButton.InputBindings.PrimaryInteract:
                inputAction = inputManager.controls.Player.PrimaryInteract;
                break;
            case RebindButton.InputBindings.SecondaryInteract:
                inputAction = inputManager.controls.Player.SecondaryInteract;
                break;
            case RebindButton.InputBindings.ScrollAction:
                inputAction = inputManager.controls.Player.ScrollAction;
                break;
            default:
                // Any enum value without a case here throws.
                throw new Exception("No input binding selected for RemapInput.");
        }

        // Disable input manager
        inputManager.OnDisable();

        // Handles both cancel and completion: reports null on cancel or the formatted control
        // name, then disposes the operation and re-enables input.
        void OnOperationComplete(InputActionRebindingExtensions.RebindingOperation operation)
        {
            callback(operation.canceled ? null : InputManager.FormatKeybindString(operation.selectedControl.name));

            // The null-conditional covers a cancelled operation, where no control may have been
            // selected.
            string keyString = operation.selectedControl?.path;
            operation.Dispose();
            inputManager.OnEnable();
            print("REBOUND KEY TO " + keyString);
        }

        // Remap input
        inputAction
            .PerformInteractiveRebinding()
            .WithControlsExcluding("/Keyboard/Escape")
            .WithCancelingThrough("/Keyboard/Escape")
            .OnMatchWaitForAnother(0.1f)
            .OnCancel(OnOperationComplete)
            .OnComplete(OnOperationComplete).Start();
    }

    /// <summary>
    /// Shows only the first resolved control of each action, so the action needs at least one
    /// control for controls[0] to exist.
    /// </summary>
    public string GetInputKeybind(RebindButton.InputBindings binding)
    {
        switch (binding)
        {
            case RebindButton.InputBindings.Movement:
                return InputManager.FormatKeybindString(inputManager.controls.Player.Movement.controls[0].name);
            case RebindButton.InputBindings.Jump:
                return InputManager.FormatKeybindString(inputManager.controls.Player.Jump.controls[0].name);
            case RebindButton.InputBindings.Sprint:
                return InputManager.FormatKeybindString(inputManager.controls.Player.Sprint.controls[0].name);
            case RebindButton.InputBindings.PrimaryAction:
                return InputManager.FormatKeybindString(inputManager.controls.Player.PrimaryAction.controls[0].name);
            case RebindButton.InputBindings.SecondaryAction:
                return InputManager.FormatKeybindString(inputManager.controls.Player.SecondaryAction.controls[0].name);
            case RebindButton.InputBindings.PrimaryInteract:
                return InputManager.FormatKeybindString(inputManager.controls.Player.PrimaryInteract.controls[0].name);
            case RebindButton.InputBindings.SecondaryInteract:
                return InputManager.FormatKeybindString(inputManager.controls.Player.SecondaryInteract.controls[0].name);
            case RebindButton.InputBindings.ScrollAction:
                return InputManager.FormatKeybindString(inputManager.controls.Player.ScrollAction.controls[0].name);
            default:
                throw new Exception("No input binding selected for RemapInput.");
        }
    }
}
