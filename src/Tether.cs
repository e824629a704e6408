/*
 * One end of a rope joining two Tether collectables. The host end owns the VertletRope, sets it up
 * in Awake, keeps both ends within rope.maxLength with opposing forces each physics step,
 * simulates the rope, and redraws it in LateUpdate. While held, the player's rigidbody stands in
 * for this tether's body, and Update draws an on-screen line labelled with the distance to the
 * other end. Collect, Place and Drop refuse moves that would leave the ends too far apart. Placing
 * runs PlacePart, which animates into position, then assigns a rigidbody and recomputes
 * connectedToDifferentObjects, a flag that the non-host end writes onto the host.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tether : Collectable
{

    /// <summary>
    /// Read only on the host. When both ends share one rigidbody, no constraint force is applied.
    /// Awake forces it to true.
    /// </summary>
    public bool connectedToDifferentObjects = true;

    public Tether connectedTether;

    public bool hostTether;
    public VertletRope rope;
    /// <summary>
    /// Local height of the drawn rope's attachment point. Physics uses the plain transform
    /// positions.
    /// </summary>
    public float ropeAttachPosition = 0.125f;

    public float mass;


    protected override float YHalfExtent => 0;


    protected override void Awake()
    {
        base.Awake();
        if (hostTether)
        {
            // Only the host sets up the rope, at its full maximum length.
            rope.Setup(rope.maxLength);
        }
        connectedToDifferentObjects = true;
    }

    /// <summary>
    /// A null rigidbody means the body this tether rode on is gone, so it detaches under the
    /// floating origin with a rigidbody of its own.
    /// </summary>
    public override void OnConnectedRigidbodyChanged(Rigidbody newRigidbody)
    {
        if (newRigidbody)
            Rigidbody = newRigidbody;
        else
        {
            StopPlaceCoroutine();
            transform.SetParent(FloatingWorldOrigin.origin);
            UnsubscribeToVolatileRigidbody();
            Rigidbody = gameObject.AddComponent<Rigidbody>();
            SetRigidbodyValues();
        }

        AreTetherRigidbodiesDifferent();
    }

    /// <summary>
    /// The comparison is symmetric, but the result is always stored on the host, because only the
    /// host's FixedUpdate reads it.
    /// </summary>
    private void AreTetherRigidbodiesDifferent()
    {
        if (hostTether)
            connectedToDifferentObjects = Rigidbody != connectedTether.Rigidbody;
        else
            connectedTether.connectedToDifferentObjects = Rigidbody != connectedTether.Rigidbody;
    }


    public override void SetRigidbodyValues()
    {
        Rigidbody.mass = mass;
        Rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        base.SetRigidbodyValues();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (hostTether)
        {
            if (connectedToDifferentObjects)
            {
                Vector3 velOffset = Rigidbody ? Rigidbody.velocity * Time.fixedDeltaTime : Vector3.zero;

                // Positions are taken relative to the floating origin, the same space the rope
                // uses. A held end uses the player's position.
                Vector3 playerPos = (heldByPlayer ? player.position : transform.position) - FloatingWorldOrigin.origin.position;
                Vector3 predictedPlayerPos = playerPos + velOffset;
                Vector3 connectedTetherPos = (connectedTether.heldByPlayer ? connectedTether.player.position : connectedTether.transform.position) - FloatingWorldOrigin.origin.position;

                if (Vector3.Distance(predictedPlayerPos, connectedTetherPos) > rope.maxLength)
                {
                    // The velocity change that would bring the predicted gap back to exactly
                    // maxLength. With maxLength 5 and the ends predicted 6 apart along x, it is -1
                    // / fixedDeltaTime on x.
                    Vector3 delta = ((predictedPlayerPos - connectedTetherPos).normalized * rope.maxLength + connectedTetherPos - playerPos - velOffset) / Time.fixedDeltaTime;

                    // Each end is pushed with the other end's mass times delta, in opposite
                    // directions, with 1 used for a missing body. The forces are applied at the
                    // end positions, so they can also turn the bodies.
                    if (Rigidbody)
                        Rigidbody.AddForceAtPosition((connectedTether.Rigidbody ? connectedTether.Rigidbody.mass : 1f) * delta, playerPos + FloatingWorldOrigin.origin.position);
                    if (connectedTether.Rigidbody)
                        connectedTether.Rigidbody.AddForceAtPosition((Rigidbody ? -Rigidbody.mass : -1f) * delta, connectedTetherPos + FloatingWorldOrigin.origin.position);
                }
            }

            // These endpoints drive the simulation. LateUpdate then replaces them with the raised
            // attachment points for drawing.
            rope.startPosition = (heldByPlayer ? player.position : transform.position) - FloatingWorldOrigin.origin.position;
            rope.endPosition = (connectedTether.heldByPlayer ? connectedTether.player.position : connectedTether.transform.position) - FloatingWorldOrigin.origin.position;
            rope.Simulate();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (heldByPlayer)
        {
            // Lays a UI line from the would-be placement point to the other end: its width is the
            // screen distance, its centre the midpoint, and its angle taken from atan2.
            Vector2 posOnScreen = playerInteract.playerLook.camera.WorldToScreenPoint(previewPosition);
            Vector2 posOnScreen2 = playerInteract.playerLook.camera.WorldToScreenPoint(connectedTether.transform.position);

            playerInteract.lineRect.rectTransform.sizeDelta = new Vector2((posOnScreen2 - posOnScreen).magnitude, playerInteract.lineRect.rectTransform.sizeDelta.y);
            playerInteract.lineRect.rectTransform.anchoredPosition = (posOnScreen2 + posOnScreen) * 0.5f;

            Vector3 direction = new Vector3(0, 0, Mathf.Atan2(posOnScreen2.y - posOnScreen.y, posOnScreen2.x - posOnScreen.x) * Mathf.Rad2Deg);
            playerInteract.lineRect.transform.localEulerAngles = direction;

            // Past ±90° the label would read upside down, so it is turned by 180°. For example,
            // 135° becomes -45°. It is then shifted by its own size rotated to that angle, which
            // keeps it beside the same end of the line.
            if (direction.z > 90 || direction.z < -90)
            {
                direction.z -= 180;

                float cosD = Mathf.Cos(direction.z * Mathf.Deg2Rad);
                float sinD = Mathf.Sin(direction.z * Mathf.Deg2Rad);

                Vector2 bounds = playerInteract.lineRightText.rectTransform.sizeDelta;
                posOnScreen -= new Vector2(cosD * bounds.x - sinD * bounds.y, sinD * bounds.x + cosD * bounds.y);

            }

            playerInteract.lineRightText.rectTransform.localEulerAngles = direction;
            playerInteract.lineRightText.rectTransform.anchoredPosition = posOnScreen;

            float dist = Vector3.Distance(previewPosition, connectedTether.transform.position);
            // The distance to one decimal place, so 3.24 becomes 3.2.
            playerInteract.lineRightText.text = "<b>" + dist.ToString("0.0") + "</b>m";

            // Turns red past the same maxLength that Place refuses beyond.
            if (dist > rope.maxLength)
            {
                playerInteract.lineRightText.color = playerInteract.uiColorRed;
            }
            else
            {
                playerInteract.lineRightText.color = playerInteract.uiColorWhite;
            }
        }
    }

    void LateUpdate()
    {
        if (hostTether)
        {
            rope.startPosition = (heldByPlayer ? player.position : transform.TransformPoint(new Vector3(0, ropeAttachPosition, 0))) - FloatingWorldOrigin.origin.position;
            rope.endPosition = (connectedTether.heldByPlayer ? connectedTether.player.position : connectedTether.transform.TransformPoint(new Vector3(0, ropeAttachPosition, 0))) - FloatingWorldOrigin.origin.position;
            rope.DrawRope();
        }
    }

    /// <summary>
    /// Grabbing fails when the player is beyond maxLength from the other end. Otherwise the tether
    /// is parented to the floating origin, its colliders are turned off, and the player's rigidbody
    /// replaces its own.
    /// </summary>
    public override bool Collect(Transform player, PlayerInteract playerInteract)
    {
        if (Vector3.Distance(player.position, connectedTether.transform.position) > rope.maxLength)
        {
            print("Too Far");
            if (transform.parent == player) //if it's already being held then that means this is the player's second attempt to grab it and they want to drop it
            {
                StopPlaceCoroutine();
                transform.SetParent(FloatingWorldOrigin.origin);
                UnsubscribeToVolatileRigidbody();
                Rigidbody = gameObject.AddComponent<Rigidbody>();
                SetRigidbodyValues();
            }

            return false;
        }

        StopPlaceCoroutine();
        windObject.enabled = false;
        this.playerInteract = playerInteract;
        heldByPlayer = true;

        if (disableWhenNotHeld)
            enabled = true;

        manualRotation = Quaternion.identity;

        if (playerInteract != null)
        {
            playerInteract.input.SecondaryInteractPressed += OnRotationBegin;
            playerInteract.input.SecondaryInteractReleased += OnRotationEnd;
            playerInteract.input.DropPressed += Drop;
        }

        transform.SetParent(FloatingWorldOrigin.origin);

        this.player = player;

        EnableColliders(false);
        SetRendererMaterials(playerInteract.previewMaterialClear);

        UnsubscribeToVolatileRigidbody();
        // Only a rigidbody that is this object's own component is destroyed, never one borrowed
        // from a surface or the player.
        if (rigidbody == GetComponent<Rigidbody>())
            Destroy(rigidbody);

        // Listeners are told the old body is gone before the player's body is assigned.
        OnRigidbodyChanged?.Invoke(null);
        rigidbody = playerInteract.playerMovement.Rigidbody;

        AreTetherRigidbodiesDifferent();

        playerInteract.lineRect.gameObject.SetActive(true);
        playerInteract.lineRightText.gameObject.SetActive(true);




        OnCollect();

        return true;
    }

    public override bool Place()
    {
        if (playerInteract.RaycastFromCamera(out RaycastHit raycastHit))
        {
            Transform hit = raycastHit.collider.transform;

            Vector3 localPos = hit.InverseTransformPoint(raycastHit.point);
            Vector3 globalPos = raycastHit.point;

            // Turns the player's facing so its up axis matches the surface normal, expressed in
            // the hit object's local space.
            Quaternion localRotation = Quaternion.Inverse(hit.rotation) * (Quaternion.FromToRotation(hit.up, raycastHit.normal) * hit.rotation * player.rotation);

            if (Vector3.Distance(globalPos, connectedTether.transform.position) > rope.maxLength)
                return false;

            if (Obstructed(globalPos, hit.rotation * localRotation))
            {
                return false;
            }


            SubscribeToVolatileRigidbody(hit);
            // No body is attached while the placement animation runs. PlacePart assigns one when
            // it finishes.
            Rigidbody = null;

            // raycastHit.rigidbody may be null, and PlacePart then leaves Rigidbody null.
            placeCoroutine = PlacePart(localPos, localRotation, hit, raycastHit.rigidbody);
            StartCoroutine(placeCoroutine);

            heldByPlayer = false;
            Disable();
            SetRendererMaterialsToDefault();

            playerInteract.lineRect.gameObject.SetActive(false);
            playerInteract.lineRightText.gameObject.SetActive(false);

            return true;
        }
        return false;

    }



    /// <summary>
    /// Animates local position, uniform scale toward 1, and rotation over 1 / placeSpeed seconds
    /// with EaseOutQuintic. time is clamped so the last frame lands exactly on target, and the
    /// surface's rigidbody is adopted at the end.
    /// </summary>
    protected IEnumerator PlacePart(Vector3 targetPosition, Quaternion targetRotation, Transform parent, Rigidbody hitRigidbody)
    {
        EnableColliders(true);

        if (TryGetComponent(out Rigidbody currentRigidbody))
            Destroy(currentRigidbody);

        transform.SetParent(parent);
        OnPlace();

        Vector3 startPosition = transform.localPosition;
        float startScale = transform.localScale.x;
        Quaternion startRotation = transform.localRotation;

        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * placeSpeed;

            if (time > 1) { time = 1; }

            float delta = Pigeon.EaseFunctions.EaseOutQuintic(time);

            transform.localPosition = Vector3.LerpUnclamped(startPosition, targetPosition, delta);
            transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, 1, delta);
            transform.localRotation = Quaternion.LerpUnclamped(startRotation, targetRotation, delta);
            yield return null;
        }

        Rigidbody = hitRigidbody;

        AreTetherRigidbodiesDifferent();

        placeCoroutine = null;
    }
    /// <summary>
    /// Same animation for Drop, but it ends by giving the tether a new rigidbody of its own. When
    /// the tether is already under the origin, start and target match and only the scale moves.
    /// </summary>
    protected IEnumerator PlacePart(Vector3 targetPosition, Quaternion targetRotation, Transform parent)
    {
        EnableColliders(true);
        transform.SetParent(parent);
        OnPlace();

        Vector3 startPosition = transform.localPosition;
        float startScale = transform.localScale.x;
        Quaternion startRotation = transform.localRotation;

        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * placeSpeed;

            if (time > 1) { time = 1; }

            float delta = Pigeon.EaseFunctions.EaseOutQuintic(time);

            transform.localPosition = Vector3.LerpUnclamped(startPosition, targetPosition, delta);
            transform.localScale = Vector3.one * Mathf.LerpUnclamped(startScale, 1, delta);
            transform.localRotation = Quaternion.LerpUnclamped(startRotation, targetRotation, delta);
            yield return null;
        }

        Rigidbody = gameObject.AddComponent<Rigidbody>();
        SetRigidbodyValues();
        AreTetherRigidbodiesDifferent();

        placeCoroutine = null;
    }

    public override void Drop()
    {
        // Dropping allows one unit of slack beyond maxLength, and refuses obstructed spots.
        if (Vector3.Distance(transform.position, connectedTether.transform.position) > rope.maxLength + 1 || Obstructed(transform.position, transform.rotation))
        {
            return;
        }

        playerInteract.currentCollectable = null;
        heldByPlayer = false;
        Disable();
        SetRendererMaterialsToDefault();


        UnsubscribeToVolatileRigidbody();


        placeCoroutine = PlacePart(transform.localPosition, transform.localRotation, FloatingWorldOrigin.origin);
        StartCoroutine(placeCoroutine);

        playerInteract.lineRect.gameObject.SetActive(false);
        playerInteract.lineRightText.gameObject.SetActive(false);
        // Cleared last, because the lines above still need it.
        playerInteract = null;
    }



}
