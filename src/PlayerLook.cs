/*
 * Each frame, mouse delta turns the parent about its vertical axis and tilts this transform, and
 * scroll changes the field of view, each skipped while its lock count is above zero. While a focus
 * target is set, the camera copies that target's world pose instead. EndFocusOnObject restores the
 * local pose saved when focusing began.
 */
using UnityEngine;

// On the camera object, a child of the player: the mouse turns the player (yaw) and the camera (pitch), the scroll zooms.
public class PlayerLook : MonoBehaviour
{
    public Camera camera;
    public InputManager input;

    public float fov = 60;
    public float minFov = 20;
    public float maxFov = 100;
    public float lookSensitivity = 0.5f;
    public float zoomSensitivity = 1;
    public float minPitch = -85;
    public float maxPitch = 85;

    float pitch;
    Transform focus;
    Vector3 ownPosition;
    Quaternion ownRotation;

    int _rotationLockRequests;
    // Lock counts, clamped at zero as PlayerInteract.InteractionLockRequests.
    public int RotationLockRequests
    {
        get
        {
            return _rotationLockRequests;
        }
        set
        {
            _rotationLockRequests = value < 0 ? 0 : value;
        }
    }

    int _zoomLockRequests;
    public int ZoomLockRequests
    {
        get
        {
            return _zoomLockRequests;
        }
        set
        {
            _zoomLockRequests = value < 0 ? 0 : value;
        }
    }

    void Awake()
    {
        pitch = transform.localEulerAngles.x;
        // localEulerAngles reports 0..360, so 350 becomes -10 and falls inside the -85..85 clamp
        // range.
        if (pitch > 180)
        {
            pitch -= 360;
        }
    }

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void FocusOnObject(Transform target)
    {
        // The pose is saved only when nothing is focused yet, so switching targets still returns
        // to the pose from before the first focus.
        if (!focus)
        {
            ownPosition = transform.localPosition;
            ownRotation = transform.localRotation;
        }
        focus = target;
    }

    public void EndFocusOnObject()
    {
        focus = null;
        transform.localPosition = ownPosition;
        transform.localRotation = ownRotation;
    }

    // Wraps an angle into -360..360.
    public static float ClampAngle(float angle)
    {
        return angle % 360;
    }

    void Update()
    {
        if (focus)
        {
            transform.position = focus.position;
            transform.rotation = focus.rotation;
            return;
        }

        if (RotationLockRequests == 0)
        {
            Vector2 delta = input.MouseDelta * lookSensitivity;
            transform.parent.localRotation *= Quaternion.Euler(0, delta.x, 0);
            // Subtracting delta.y makes moving the mouse up look up: a delta.y of 4 at sensitivity
            // 0.5 lowers pitch by 2 degrees.
            pitch = Mathf.Clamp(pitch - delta.y, minPitch, maxPitch);
            transform.localRotation = Quaternion.Euler(pitch, 0, 0);
        }

        if (ZoomLockRequests == 0)
        {
            fov = Mathf.Clamp(fov - input.Scroll * zoomSensitivity, minFov, maxFov);
        }
        // Set every frame, even while zoom is locked.
        camera.fieldOfView = fov;
    }
}
