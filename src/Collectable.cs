using System;
using System.Collections;
using UnityEngine;

// A part the player picks up, holds in front of them as a preview, turns, places on a surface or
// drops. A placed part rides on the rigidbody of the surface under it.
[RequireComponent(typeof(WindObject))]
public class Collectable : MonoBehaviour, ICollectable
{
    public Renderer[] renderers;
    public float placeSpeed = 4;
    public bool disableWhenNotHeld;
    [HideInInspector] public bool heldByPlayer;
    [HideInInspector] public Transform player;
    public Action<Rigidbody> OnRigidbodyChanged;

    protected PlayerInteract playerInteract;
    protected WindObject windObject;
    protected Vector3 previewPosition;
    protected Quaternion manualRotation = Quaternion.identity;
    protected IEnumerator placeCoroutine;
    protected Rigidbody rigidbody;

    const float obstructionMargin = 0.05f;
    Collider[] colliders;
    BoxCollider box;
    Material[][] defaultMaterials;
    Collectable volatileSurface;
    Vector3 surfaceNormal = Vector3.up;

    // Setting it passes the body on to the parts placed on this one.
    public Rigidbody Rigidbody
    {
        get { return rigidbody; }
        set
        {
            rigidbody = value;
            OnRigidbodyChanged?.Invoke(value);
        }
    }

    // How far the pivot sits above the surface: the collider box's extent along the surface
    // normal at the current rotation.
    protected virtual float YHalfExtent
    {
        get
        {
            if (!box)
                return 0;
            Quaternion r = transform.rotation;
            Vector3 h = box.size * 0.5f;
            return Mathf.Abs(Vector3.Dot(r * Vector3.right, surfaceNormal)) * h.x + Mathf.Abs(Vector3.Dot(r * Vector3.up, surfaceNormal)) * h.y
                + Mathf.Abs(Vector3.Dot(r * Vector3.forward, surfaceNormal)) * h.z - Vector3.Dot(r * box.center, surfaceNormal);
        }
    }

    protected virtual void Awake()
    {
        windObject = GetComponent<WindObject>();
        if (renderers == null || renderers.Length == 0)
            renderers = GetComponentsInChildren<Renderer>();
        defaultMaterials = new Material[renderers.Length][];
        for (int i = 0; i < renderers.Length; i++)
            defaultMaterials[i] = renderers[i].sharedMaterials;
        colliders = GetComponentsInChildren<Collider>();
        box = GetComponent<BoxCollider>();
        rigidbody = GetComponent<Rigidbody>();
        if (disableWhenNotHeld)
            enabled = false;
        ProceduralIslands.cleanupList.Add(gameObject);
    }

    void OnDestroy()
    {
        UnsubscribeToVolatileRigidbody();
    }

    protected virtual void FixedUpdate() { }

    protected virtual void Update()
    {
        if (!heldByPlayer)
            return;

        if (playerInteract.rotating)
        {
            Vector2 delta = playerInteract.input.MouseDelta * playerInteract.playerLook.lookSensitivity;
            manualRotation = Quaternion.Euler(-delta.y, delta.x, 0) * manualRotation;
        }

        bool hit = playerInteract.RaycastFromCamera(out RaycastHit hitInfo);
        Quaternion rotation;
        if (hit)
        {
            rotation = PlaceOn(hitInfo, out previewPosition);
        }
        else
        {
            surfaceNormal = Vector3.up;
            rotation = player.rotation * manualRotation;
            previewPosition = playerInteract.cameraTransform.position + playerInteract.cameraTransform.forward * PlayerInteract.interactDistance;
        }
        transform.position = previewPosition;
        transform.rotation = rotation;

        bool obstructed = !hit || Obstructed(previewPosition, rotation);
        playerInteract.SetPreviewColor(Color.Lerp(playerInteract.previewMaterialColor, obstructed ? playerInteract.previewColorObstructed : playerInteract.previewColorClear,
            playerInteract.previewColorLerpSpeed * Time.deltaTime));
    }

    // Where the part goes for a crosshair hit: upright on the surface, facing the way the player
    // does, turned by hand. Turns the part already, since YHalfExtent reads its rotation.
    Quaternion PlaceOn(RaycastHit hit, out Vector3 position)
    {
        surfaceNormal = hit.normal;
        Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal) * player.rotation * manualRotation;
        transform.rotation = rotation;
        position = hit.point + hit.normal * YHalfExtent;
        return rotation;
    }

    public virtual bool Collect(Transform player, PlayerInteract playerInteract)
    {
        StopPlaceCoroutine();
        windObject.enabled = false;
        this.player = player;
        this.playerInteract = playerInteract;
        heldByPlayer = true;

        if (disableWhenNotHeld)
            enabled = true;

        manualRotation = Quaternion.identity;
        playerInteract.input.SecondaryInteractPressed += OnRotationBegin;
        playerInteract.input.SecondaryInteractReleased += OnRotationEnd;
        playerInteract.input.DropPressed += Drop;

        transform.SetParent(FloatingWorldOrigin.origin);
        EnableColliders(false);
        SetRendererMaterials(playerInteract.previewMaterialClear);

        UnsubscribeToVolatileRigidbody();
        if (TryGetComponent(out Rigidbody own))
            Destroy(own);
        // The parts placed on this one fall free.
        Rigidbody = null;

        OnCollect();
        return true;
    }

    public virtual bool Place()
    {
        if (!playerInteract.RaycastFromCamera(out RaycastHit hit))
            return false;

        Quaternion rotation = PlaceOn(hit, out Vector3 position);
        if (Obstructed(position, rotation))
            return false;

        Transform surface = hit.collider.transform;
        SubscribeToVolatileRigidbody(surface);
        placeCoroutine = PlacePart(surface.InverseTransformPoint(position), Quaternion.Inverse(surface.rotation) * rotation, surface, hit.rigidbody, false);
        StartCoroutine(placeCoroutine);

        heldByPlayer = false;
        Disable();
        SetRendererMaterialsToDefault();
        return true;
    }

    public virtual void Drop()
    {
        LetGo();
        UnsubscribeToVolatileRigidbody();

        placeCoroutine = PlacePart(transform.localPosition, transform.localRotation, FloatingWorldOrigin.origin, null, true);
        StartCoroutine(placeCoroutine);
    }

    // Ends the hold where the part is. Drop then eases it down; GrapplingHook calls it alone, since
    // Tether's Drop refuses an end past the rope's length.
    public void LetGo()
    {
        playerInteract.currentCollectable = null;
        heldByPlayer = false;
        Disable();
        EnableColliders(true);
        SetRendererMaterialsToDefault();
        playerInteract = null;
    }

    // Eases the part into place under its new parent, then gives it the surface's rigidbody or,
    // when dropped, one of its own.
    IEnumerator PlacePart(Vector3 targetPosition, Quaternion targetRotation, Transform parent, Rigidbody surfaceRigidbody, bool ownRigidbody)
    {
        EnableColliders(true);
        transform.SetParent(parent);
        OnPlace();

        Vector3 startPosition = transform.localPosition;
        Quaternion startRotation = transform.localRotation;
        float startScale = transform.localScale.x;

        float time = 0;
        while (time < 1)
        {
            time = Mathf.Min(1, time + Time.deltaTime * placeSpeed);
            float delta = Pigeon.EaseFunctions.EaseOutQuintic(time);

            transform.localPosition = Vector3.LerpUnclamped(startPosition, targetPosition, delta);
            transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, 1, delta);
            transform.localRotation = Quaternion.LerpUnclamped(startRotation, targetRotation, delta);
            yield return null;
        }

        if (ownRigidbody)
        {
            Rigidbody = gameObject.AddComponent<Rigidbody>();
            SetRigidbodyValues();
        }
        else
            Rigidbody = surfaceRigidbody;

        placeCoroutine = null;
    }

    protected void StopPlaceCoroutine()
    {
        if (placeCoroutine != null)
            StopCoroutine(placeCoroutine);
        placeCoroutine = null;
    }

    // Called when the part this one is placed on changes its rigidbody; without one, this part
    // falls free with a rigidbody of its own.
    public virtual void OnConnectedRigidbodyChanged(Rigidbody newRigidbody)
    {
        if (newRigidbody)
        {
            Rigidbody = newRigidbody;
            return;
        }

        StopPlaceCoroutine();
        transform.SetParent(FloatingWorldOrigin.origin);
        OnPlace();
        UnsubscribeToVolatileRigidbody();
        Rigidbody = gameObject.AddComponent<Rigidbody>();
        SetRigidbodyValues();
    }

    public virtual void SetRigidbodyValues()
    {
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        windObject.enabled = true;
    }

    // Follows the rigidbody of the part that the surface belongs to, if it is one.
    protected void SubscribeToVolatileRigidbody(Transform surface)
    {
        UnsubscribeToVolatileRigidbody();
        for (Transform t = surface; t != null; t = t.parent)
        {
            if (t.TryGetComponent(out Collectable part))
            {
                if (part == this)
                    return;
                volatileSurface = part;
                part.OnRigidbodyChanged += OnConnectedRigidbodyChanged;
                return;
            }
        }
    }

    protected void UnsubscribeToVolatileRigidbody()
    {
        if (volatileSurface)
            volatileSurface.OnRigidbodyChanged -= OnConnectedRigidbodyChanged;
        volatileSurface = null;
    }

    protected void EnableColliders(bool enable)
    {
        foreach (Collider collider in colliders)
            collider.enabled = enable;
    }

    // Keeps each renderer's slot count, so the two outline slots that PlayerInteract removes when
    // the crosshair leaves the part are still there.
    protected void SetRendererMaterials(Material material)
    {
        foreach (Renderer renderer in renderers)
        {
            Material[] materials = new Material[renderer.sharedMaterials.Length];
            Array.Fill(materials, material);
            renderer.sharedMaterials = materials;
        }
    }

    protected void SetRendererMaterialsToDefault()
    {
        for (int i = 0; i < renderers.Length; i++)
            renderers[i].sharedMaterials = defaultMaterials[i];
    }

    // Whether the collider box, with the part's pivot at position, would overlap anything. The box
    // is shrunk a little and lifted off the surface it rests on, so that surface does not count.
    protected bool Obstructed(Vector3 position, Quaternion rotation)
    {
        if (!box)
            return false;
        Vector3 center = position + rotation * box.center + surfaceNormal * obstructionMargin;
        return Physics.CheckBox(center, box.size * 0.5f - Vector3.one * obstructionMargin, rotation, PlayerInteract.raycastLayerMask);
    }

    // Ends what Collect began: the input events and the rotation.
    protected void Disable()
    {
        if (playerInteract != null)
        {
            OnRotationEnd();
            playerInteract.input.SecondaryInteractPressed -= OnRotationBegin;
            playerInteract.input.SecondaryInteractReleased -= OnRotationEnd;
            playerInteract.input.DropPressed -= Drop;
        }

        if (disableWhenNotHeld)
            enabled = false;
    }

    protected virtual void OnPlace() { }

    public virtual void OnCollect() { }

    protected void OnRotationBegin()
    {
        if (playerInteract.rotating)
            return;
        playerInteract.rotating = true;
        playerInteract.rotationArrows.gameObject.SetActive(true);
        playerInteract.playerLook.RotationLockRequests++;
    }

    protected void OnRotationEnd()
    {
        if (!playerInteract.rotating)
            return;
        playerInteract.rotating = false;
        playerInteract.playerLook.RotationLockRequests--;
    }
}
