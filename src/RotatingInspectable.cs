/*
 * An AirshipPart that, while inspected, turns a camera focus point with mouse motion and swings a
 * horizontal and a vertical rotator after it. BeginInteract focuses PlayerLook on cameraFocus,
 * adds an interaction lock and hides the crosshair. Update then calls RotateGun each frame until
 * EndInteract undoes those steps. ResetRotation eases the rotators back to rest in a coroutine,
 * and BeginInteract stops that coroutine if it is still running.
 */
using UnityEngine;
using System.Collections;

public class RotatingInspectable : AirshipPart, IInspectable
{
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, which fills in default
    /// prompt texts and line counts.
    /// </summary>
    void Reset()
    {
        interactionTextLeft = "Pick Up\nMount";
        interactionTextRight = " <i>0<#A37DE7>1</color>2</i>\n E";
        interactionTextLeftCollected = "Place\nRotate\nMove\nCrosshair";
        interactionTextRightCollected = " <i>0<#A37DE7>1</color>2</i>\n R + <i>012</i>\n <i>01<#A37DE7>2</color></i>";
        interactionTextLines = 2;
        interactionTextLinesCollected = 3;
    }

    protected PlayerInteract focusedPlayerInteract;
    [Space(20)]
    public Transform cameraFocus;
    protected bool inspecting;

    public Transform horizontalRotator;
    public Transform verticalRotator;

    [Space(20)]
    public float rotateSpeed = 5;
    public float sensitivityMultiplier = 1;

    public float minYAngle = -65;
    public float maxYAngle = 50;
    public bool constrainYAngle = true;
    Vector3 defaultRotation;

    /// <summary>
    /// The focus position in verticalRotator's local space, so RotateGun can keep the focus riding
    /// on the rotator.
    /// </summary>
    Vector3 defaultPosition;


    public float minXAngle = -100;
    public float maxXAngle = 100;

    /// <summary>
    /// Accumulated yaw and pitch offsets in degrees, added to defaultRotation.
    /// </summary>
    float x = 0;
    float y = 0;

    protected override void Awake()
    {
        base.Awake();

        defaultRotation = cameraFocus.localEulerAngles;
        defaultPosition = verticalRotator.InverseTransformPoint(cameraFocus.position);
    }

    public virtual void BeginInteract(PlayerInteract playerInteract)
    {
        // Stops a running reset so it does not fight RotateGun over the rotators.
        if (resetRotationCoroutine != null)
        {
            StopCoroutine(resetRotationCoroutine);
            resetRotationCoroutine = null;
        }

        focusedPlayerInteract = playerInteract;
        playerInteract.playerLook.FocusOnObject(cameraFocus);
        focusedPlayerInteract.InteractionLockRequests++;
        playerInteract.crosshair.gameObject.SetActive(false);

        inspecting = true;
    }

    /// <summary>
    /// Uses the stored focusedPlayerInteract rather than the argument.
    /// </summary>
    public virtual void EndInteract(PlayerInteract playerInteract)
    {
        inspecting = false;
        focusedPlayerInteract.crosshair.gameObject.SetActive(true);
        focusedPlayerInteract.playerLook.EndFocusOnObject();
        focusedPlayerInteract.InteractionLockRequests--;
    }

    protected override void Update()
    {
        base.Update();

        if (inspecting)
            RotateGun();
    }

    protected virtual void RotateGun()
    {
        x += PlayerLook.ClampAngle(focusedPlayerInteract.playerLook.input.MouseDelta.x * focusedPlayerInteract.playerLook.lookSensitivity * sensitivityMultiplier);
        // Subtracting makes upward mouse motion lower the pitch angle, which in Unity tilts the
        // view up.
        y -= PlayerLook.ClampAngle(focusedPlayerInteract.playerLook.input.MouseDelta.y * focusedPlayerInteract.playerLook.lookSensitivity * sensitivityMultiplier);

        // Pitch is always clamped. Yaw is clamped only when constrainYAngle is set, for example to
        // -100..100.
        if (y > maxYAngle) { y = maxYAngle; }
        else if (y < minYAngle) { y = minYAngle; }

        if (constrainYAngle)
        {
            if (x > maxXAngle) { x = maxXAngle; }
            else if (x < minXAngle) { x = minXAngle; }
        }

        // The focus takes the exact target rotation, while the rotators below lag behind it. With
        // rotateSpeed 5 at 0.02 s per frame, they close 10% of the gap each frame.
        cameraFocus.localRotation = Quaternion.Euler(defaultRotation.x + y, defaultRotation.y + x, 0f);

        horizontalRotator.rotation = Quaternion.Lerp(horizontalRotator.rotation, transform.rotation * Quaternion.Euler(0, cameraFocus.localEulerAngles.y, 0), rotateSpeed * Time.deltaTime);
        verticalRotator.localRotation = Quaternion.Lerp(verticalRotator.localRotation, Quaternion.Euler(cameraFocus.localEulerAngles.x, 0, 0), rotateSpeed * Time.deltaTime);

        // Moves the focus with the vertical rotator so the camera stays at the same offset from
        // it.
        cameraFocus.position = verticalRotator.TransformPoint(defaultPosition);
    }

    /// <summary>
    /// Non-null only while a reset is running.
    /// </summary>
    IEnumerator resetRotationCoroutine;
    const float resetRotateSpeed = 2;

    public void ResetRotation()
    {
        resetRotationCoroutine = ResetRotationCoroutine();
        StartCoroutine(resetRotationCoroutine);
    }

    IEnumerator ResetRotationCoroutine()
    {
        // Zeroing the offsets snaps the focus back to its default pose. The rotators then ease
        // from their captured rotations with EaseOutCubic, taking 1 / resetRotateSpeed = 0.5 s.
        x = 0;
        y = 0;

        Quaternion horizontalRotation = horizontalRotator.rotation;
        Quaternion verticalRotation = verticalRotator.localRotation;

        cameraFocus.localRotation = Quaternion.Euler(defaultRotation.x + y, defaultRotation.y + x, 0f);
        cameraFocus.position = verticalRotator.TransformPoint(defaultPosition);

        float time = 0;
        while (time < 1)
        {
            time += resetRotateSpeed * Time.deltaTime;
            horizontalRotator.rotation = Quaternion.Lerp(horizontalRotation, transform.rotation * Quaternion.Euler(0, cameraFocus.localEulerAngles.y, 0), Pigeon.EaseFunctions.EaseOutCubic(time));
            verticalRotator.localRotation = Quaternion.Lerp(verticalRotation, Quaternion.Euler(cameraFocus.localEulerAngles.x, 0, 0), Pigeon.EaseFunctions.EaseOutCubic(time));

            yield return null;
        }

        resetRotationCoroutine = null;
    }
}
