/*
 * Lets the player pick up, place, inspect and use objects by casting a ray through a movable
 * crosshair. It also drives the hover outline, the sliding info panel and the rotation arrows.
 * Input events queue a raycast request with a callback, and FixedUpdate runs it and hands back the
 * result before doing a continuous hover raycast. Update moves the crosshair and keeps the info
 * panel inside the camera's viewport rectangle. InteractionLockRequests is a shared counter that
 * other code raises to block interaction. currentCollectable and currentInspectable hold what is
 * being carried or inspected.
 */
using Pigeon.Movement;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class PlayerInteract : MonoBehaviour
{
	#region Variables
	[HideInInspector] public PlayerMovement playerMovement;
	public PlayerLook playerLook;
	[HideInInspector] public Transform cameraTransform;
	[HideInInspector] public InputManager input;
	/// <summary>
	/// Range is counted beyond the gap between body and camera; see RaycastFromCamera.
	/// </summary>
	public static float interactDistance = 10;
	public const int raycastLayerMask = -5;

	/// <summary>
	/// Scales mouse delta into crosshair pixels, on top of the look sensitivity.
	/// </summary>
	public static float crosshairSensitivity = 25;
	public static float crosshairMoveSpeed = 20;

	public ICollectable currentCollectable;
	public IInspectable currentInspectable;

	/// <summary>
	/// Each overload keeps one pending callback, so a second request before the next FixedUpdate
	/// replaces the first.
	/// </summary>
	Action<bool, RaycastHit> raycastHitCallback;
	Action<bool, Transform> raycastTransformCallback;
	bool raycastHitRequested;
	bool raycastTransformRequested;

	public Action onInspect;

	public RectTransform crosshair;

	bool customRaycastPosition;
	[HideInInspector] public bool lockCrosshairPosition;

	/// <summary>
	/// Refreshed every FixedUpdate from the body's local position; the result is added to every ray
	/// origin.
	/// </summary>
	Vector3 previousPlayerPosition;
	Vector3 playerVelocity;

	public Material previewMaterialClear;
	public float previewColorLerpSpeed;
	[ColorUsage(true, true)]
	public Color previewColorClear;
	[ColorUsage(true, true)]
	public Color previewColorObstructed;
	[HideInInspector] public Color previewMaterialColor;

	public Color uiColorWhite;
	public Color uiColorRed;

	public Transform rotationArrows;
	public Renderer horizontalArrow;
	public Renderer verticalArrow;
	[HideInInspector] public bool rotating;
	public float arrowScaleSpeed;

	/// <summary>
	/// While a part is focused, its renderers carry the mask and fill outline materials as their
	/// last two entries.
	/// </summary>
	Collectable focusedAirshipPart;
	public Material outlineMaskMaterial;
	public Material outlineFillMaterial;
	IInteractInfo currentInteractInfo;
	#endregion

	#region Interaction Info
	bool interactInfoActive;

	[Space(20)]
	public Pigeon.RectOutline interactionInfoTitleOutline;
	public TextMeshProUGUI interactionTitleText;
	public Pigeon.RectOutline interactionInfoDetailOutline;
	public TextMeshProUGUI interactionTextLeft;
	public TextMeshProUGUI interactionTextRight;

	[Space(10)]
	public float interactInfoSpeed;
	public float interactTitleWidth;
	public float interactDetailWidth;
	float interactOutlineThickness;
	/// <summary>
	/// Target height of the detail panel: 90 for one line plus 65 for each extra line.
	/// </summary>
	float interactInfoHeight;
	public Vector2 interactionInfoOffset;
	public float interactionInfoRotateAmount;
	public AnimationCurve interactionInfoScaleCurve;
	#endregion

	[HideInInspector] public RespawnStation respawnStation;

	[Space(20)]
	public Graphic lineRect;
	public TextMeshProUGUI lineRightText;

	public Canvas cursorCanvas;
	public UICursor cursor;
	public Canvas playerCanvas;

	int _interactionLockRequests;
	/// <summary>
	/// The setter clamps at zero, so extra decrements never leave the count negative.
	/// </summary>
	public int InteractionLockRequests 
	{
		get
		{
			return _interactionLockRequests;
		}
		set 
		{
			_interactionLockRequests = value;
			if(_interactionLockRequests < 0) 
			{
				_interactionLockRequests = 0;
			}
		}
	}

	private void Awake()
	{
		playerMovement = GetComponent<PlayerMovement>();
		cameraTransform = playerLook.transform;
		input = GetComponent<InputManager>();

		// The designer-set thickness becomes the target the title outline grows to, and starting
		// at zero lets it animate in.
		interactOutlineThickness = interactionInfoTitleOutline.thickness;
		interactionInfoTitleOutline.thickness = 0;
	}

	// Subscribe to input events.
	public void OnEnable()
	{
		input.PrimaryActionPressed += RequestRaycastForCollectables;
		input.PrimaryInteractPressed += RequestRaycastForInteractables;
		// Holding the secondary action locks camera rotation, so the mouse moves the crosshair
		// instead (see SetCrosshair).
		input.SecondaryActionPressed += LockCrosshair;
		input.SecondaryActionReleased += UnlockCrosshair;
	}

	// Unsubscribe from input events.
	public void OnDisable()
	{
		input.PrimaryActionPressed -= RequestRaycastForCollectables;
		input.PrimaryInteractPressed -= RequestRaycastForInteractables;
		input.SecondaryActionPressed -= LockCrosshair;
		input.SecondaryActionReleased -= UnlockCrosshair;
	}

	public void EnableCursor(Canvas canvas) 
	{
		cursorCanvas.gameObject.SetActive(true);
		cursor.Setup(canvas);
		(cursor.transform as RectTransform).anchoredPosition = ScreenCenter;
	}

	public void DisableCursor() 
	{
		cursorCanvas.gameObject.SetActive(false);
	}

	void LockCrosshair() 
	{
		playerLook.RotationLockRequests++;
	}

	void UnlockCrosshair() 
	{
		playerLook.RotationLockRequests--;
	}

	public Color SetPreviewColor(Color color) 
	{
		previewMaterialColor = color;
		// Returns the color so a caller can set and use it in one expression.
		previewMaterialClear.SetColor("BaseColor", color);
		return color;
	}

	public float ScreenHeight 
	{ 
		get 
		{ 
			return Screen.height * 0.5f; 
		} 
	}

	private void Update()
	{
		SetCrosshair();

		if(interactInfoActive) 
		{
			Vector2 position = (crosshair.anchoredPosition + interactionInfoOffset);
			// Panel positions are measured from the viewport bottom, so the bottom offset is
			// removed.
			position.y -= ScreenBottom;

			// Anchors are pinned to the bottom edge of the camera's viewport rect so the panel
			// follows that viewport.
			interactionInfoTitleOutline.rectTransform.anchorMin = new(interactionInfoTitleOutline.rectTransform.anchorMin.x, playerLook.camera.rect.y);
			interactionInfoTitleOutline.rectTransform.anchorMax = new(interactionInfoTitleOutline.rectTransform.anchorMax.x, playerLook.camera.rect.y);
			interactionInfoDetailOutline.rectTransform.anchorMin = new(interactionInfoDetailOutline.rectTransform.anchorMin.x, playerLook.camera.rect.y);
			interactionInfoDetailOutline.rectTransform.anchorMax = new(interactionInfoDetailOutline.rectTransform.anchorMax.x, playerLook.camera.rect.y);

			// If the panel would run past the right edge of the viewport, it flips to the left of
			// the crosshair.
			if(position.x + interactionInfoTitleOutline.rectTransform.rect.width - ScreenRight > 0) 
			{
				position -= new Vector2(interactionInfoTitleOutline.rectTransform.rect.width, 0);
			}
			// If the title would pass the top, it drops by its own height. Otherwise, if the
			// detail panel would pass the bottom, it rises by the detail height.
			if(position.y + interactionInfoTitleOutline.rectTransform.rect.height + interactionInfoOffset.y - ScreenTop + ScreenBottom > 0) 
			{
				position -= new Vector2(0, interactionInfoTitleOutline.rectTransform.rect.height);
			}
			else if(position.y - interactionInfoDetailOutline.rectTransform.rect.height - interactionInfoOffset.y < 0)
			{
				position += new Vector2(0, interactionInfoDetailOutline.rectTransform.rect.height);
			}

			interactionInfoTitleOutline.rectTransform.anchoredPosition = position;
			// The detail panel sits below the title, lower by twice the offset's y.
			position.y -= interactionInfoOffset.y * 2;
			interactionInfoDetailOutline.rectTransform.anchoredPosition = position;
		}

		if(rotating) 
		{
			rotationArrows.localScale = Vector3.one * Mathf.Lerp(rotationArrows.localScale.x, 1, arrowScaleSpeed * Time.deltaTime);
		}
		else 
		{
			// When shrinking below 0.02, the scale snaps to zero and the arrows are hidden. Later
			// frames skip this because the scale is no longer positive.
			if(rotationArrows.localScale.x > 0) 
			{
				if(rotationArrows.localScale.x < 0.02f) 
				{
					rotationArrows.localScale = Vector3.zero;
					rotationArrows.gameObject.SetActive(false);
				}
				rotationArrows.localScale = Vector3.one * Mathf.Lerp(rotationArrows.localScale.x, 0, arrowScaleSpeed * Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// These properties turn the camera's normalized viewport rect into pixels. For example, rect
	/// (0.5, 0, 0.5, 1) on 1920x1080 gives left 960, right 1920, bottom 0, top 1080 and center
	/// (1440, 540).
	/// </summary>
	public Vector2 ScreenCenter 
	{
		get 
		{
			return new Vector2(Screen.width, Screen.height) * playerLook.camera.rect.center;
		}
	}
	public float ScreenBottom 
	{
		get 
		{
			return Screen.height * playerLook.camera.rect.y;
		}
	}
	public float ScreenTop 
	{
		get 
		{
			return Screen.height * playerLook.camera.rect.yMax;
		}
	}
	public float ScreenLeft 
	{
		get 
		{
			return Screen.width * playerLook.camera.rect.x;
		}
	}
	public float ScreenRight 
	{
		get 
		{
			return Screen.width * playerLook.camera.rect.xMax;
		}
	}

	private void SetCrosshair() 
	{
		// The crosshair moves freely only while the secondary action is held and no interaction
		// lock is active.
		if(input.SecondaryAction && InteractionLockRequests == 0) 
		{
			if(!lockCrosshairPosition)
			{
				// For example, a delta of (2,0) with lookSensitivity 0.1 and sensitivity 25 moves
				// the crosshair 5 px right, before clamping to the viewport.
				Vector2 crosshairPosition = crosshair.anchoredPosition + input.MouseDelta * playerLook.lookSensitivity * crosshairSensitivity;
				if(crosshairPosition.x < ScreenLeft) 
				{
					crosshairPosition.x = ScreenLeft;
				}
				else if(crosshairPosition.x > ScreenRight) 
				{
					crosshairPosition.x = ScreenRight;
				}
				if(crosshairPosition.y < ScreenBottom) 
				{
					crosshairPosition.y = ScreenBottom;
				}
				else if(crosshairPosition.y > ScreenTop) 
				{
					crosshairPosition.y = ScreenTop;
				}
				crosshair.anchoredPosition = crosshairPosition;
				customRaycastPosition = true;
			}
		}
		else
		{
			// Otherwise the crosshair eases back to center, and the ray keeps using its position
			// until it snaps there once its local position is within 0.1.
			if(crosshair.anchoredPosition != ScreenCenter) 
			{
				if(crosshair.localPosition.magnitude > 0.1f)
				{
					crosshair.anchoredPosition = Vector2.Lerp(crosshair.anchoredPosition, ScreenCenter, crosshairMoveSpeed * Time.deltaTime);
					customRaycastPosition = true;
				}
				else 
				{
					crosshair.anchoredPosition = ScreenCenter;
					customRaycastPosition = false;
				}
			}
			else 
			{
				customRaycastPosition = false;
			}
		}
	}

	private void RequestRaycastForCollectables() 
	{
		// While holding a collectable, the primary action tries to place it, and only a successful
		// Place clears it and the info reference.
		if(currentCollectable != null) 
		{
			if(InteractionLockRequests > 0) return;
			if(currentCollectable.Place())
			{
				currentInteractInfo = null;
				currentCollectable = null;
			}
		}
		else 
		{
			RequestRaycast(RaycastForCollectables);
		}
	}

	private void RaycastForCollectables(bool hit, Transform hitTransform) 
	{
		if(hit && hitTransform.TryGetComponent(out ICollectable collectable)) 
		{
			// Collect can refuse, in which case nothing becomes held.
			if(!collectable.Collect(transform, this)) 
			{
				return;
			}
			currentCollectable = collectable;
			if(collectable is IInteractInfo interactInfo)
			{
				interactInfoActive = true;
				interactionInfoTitleOutline.gameObject.SetActive(true);
				interactionInfoDetailOutline.gameObject.SetActive(true);
 				interactionTextLeft.text = interactInfo.GetTextLeft();
				interactionTextRight.text = interactInfo.GetTextRight();
				// For example, 3 lines gives 90 + 2*65 = 220.
				interactInfoHeight = 90 + (interactInfo.GetTextLines() - 1) * 65;
			}
		}
	}

	private void RequestRaycastForInteractables() 
	{
		if(currentInspectable != null) 
		{
			// Ending an inspection is refused while more than one lock is held.
			if(InteractionLockRequests > 1) return;
			currentInspectable.EndInteract(this);
			currentInspectable = null;
		}
		else 
		{
			RequestRaycast(RaycastForInteractables);
		}
	}

	private void RaycastForInteractables(bool hit, Transform hitTransform) 
	{
		if(hit)
		{
			if(hitTransform.TryGetComponent(out IInspectable inspectable)) 
			{
				// An inspectable already held by any player in the shared list, this one included,
				// is left alone.
				for (int i = 0; i < FloatingWorldOrigin.playerInteracts.Count; i++)
				{
					if(FloatingWorldOrigin.playerInteracts[i].currentInspectable == inspectable) 
					{
						return;
					}
				}
				currentInspectable = inspectable;
				// onInspect fires before BeginInteract runs.
				onInspect?.Invoke();
				currentInspectable.BeginInteract(this);
				return;
			}
			else if(hitTransform.TryGetComponent(out IInteractable interactable)) 
			{
				interactable.Interact(this);
			}
		}
	}

	public void RequestRaycast(Action<bool, Transform> callback) 
	{
		// When locked, the callback receives a miss at once instead of waiting for the physics
		// step.
		if(InteractionLockRequests > 0) 
		{
			callback.Invoke(false, null);
			return;
		}
		this.raycastTransformCallback = callback;
		this.raycastTransformRequested = true;
	}

	public void RequestRaycast(Action<bool, RaycastHit> callback) 
	{
		if(InteractionLockRequests > 0) 
		{
			callback.Invoke(false, new());
			return;
		}
		this.raycastHitCallback = callback;
		this.raycastHitRequested = true;
	}

	private void FixedUpdate()
	{
		playerVelocity = (playerMovement.transform.localPosition - previousPlayerPosition) * Time.fixedDeltaTime;
		previousPlayerPosition = playerMovement.transform.localPosition;
		
		// Each flag is cleared before its callback runs, so a callback that requests another
		// raycast keeps that request for the next step.
		if(raycastTransformRequested) 
		{
			raycastTransformRequested = false;
			raycastTransformCallback.Invoke(RaycastFromCamera(out Transform hitTransform), hitTransform);
		}
		if(raycastHitRequested) 
		{
			raycastHitRequested = false;
			raycastHitCallback.Invoke(RaycastFromCamera(out RaycastHit hit), hit);
		}

		ContinuousRaycast();
	}

	private void ContinuousRaycast() 
	{
		RaycastFromCamera(out Transform hitTransform);
		// When focus moves to another part, the old part's renderers lose their last two materials
		// and the new part gets mask and fill appended. This depends on nothing else editing those
		// material lists while a part is focused.
		if(hitTransform && hitTransform.TryGetComponent(out Collectable collectable))
		{
			if(collectable != focusedAirshipPart) 
			{
				if(focusedAirshipPart) 
				{
					for (int i = 0; i < focusedAirshipPart.renderers.Length; i++)
					{
						List<Material> materials = focusedAirshipPart.renderers[i].sharedMaterials.ToList();
						materials.RemoveAt(materials.Count - 1);
						materials.RemoveAt(materials.Count - 1);
						focusedAirshipPart.renderers[i].materials = materials.ToArray();
					}
				}
				focusedAirshipPart = collectable;

				for (int i = 0; i < focusedAirshipPart.renderers.Length; i++)
				{
					List<Material> materials = focusedAirshipPart.renderers[i].sharedMaterials.ToList();
					materials.Add(outlineMaskMaterial);
					materials.Add(outlineFillMaterial);
					focusedAirshipPart.renderers[i].materials = materials.ToArray();
				}
			}
		}
		else if(focusedAirshipPart) 
		{
			for (int i = 0; i < focusedAirshipPart.renderers.Length; i++)
			{
				List<Material> materials = focusedAirshipPart.renderers[i].sharedMaterials.ToList();
				materials.RemoveAt(materials.Count - 1);
				materials.RemoveAt(materials.Count - 1);
				focusedAirshipPart.renderers[i].materials = materials.ToArray();
			}
			focusedAirshipPart = null;
		}

		IInteractInfo interactInfo = null;
		// Hover info shows only when nothing is carried or inspected. A new target refills the
		// texts, while the same target keeps growing the panels toward full size.
		if(hitTransform && currentCollectable == null && currentInspectable == null && hitTransform.TryGetComponent(out interactInfo))
		{
			if(interactInfo != currentInteractInfo) 
			{
				interactInfoActive = true;
				interactionInfoTitleOutline.gameObject.SetActive(true);
				interactionInfoDetailOutline.gameObject.SetActive(true);

				currentInteractInfo = interactInfo;
				interactionTitleText.text = currentInteractInfo.GetTitleText();
				interactionTextLeft.text = currentInteractInfo.GetTextLeft();
				interactionTextRight.text = currentInteractInfo.GetTextRight();
				interactInfoHeight = 90 + (currentInteractInfo.GetTextLines() - 1) * 65;
			}
			else 
			{
				interactionInfoTitleOutline.rectTransform.sizeDelta = Vector2.Lerp(interactionInfoTitleOutline.rectTransform.sizeDelta, new Vector2(interactTitleWidth, 90), interactInfoSpeed * Time.deltaTime);
				interactionInfoTitleOutline.thickness = Mathf.Lerp(interactionInfoTitleOutline.thickness, interactOutlineThickness, interactInfoSpeed * Time.deltaTime);

				interactionInfoDetailOutline.rectTransform.sizeDelta = Vector2.Lerp(interactionInfoDetailOutline.rectTransform.sizeDelta, new Vector2(interactDetailWidth, interactInfoHeight), interactInfoSpeed * Time.deltaTime);
				interactionInfoDetailOutline.thickness = interactionInfoTitleOutline.thickness;
			}
		}
		else if(currentCollectable == null && interactInfoActive && interactInfo == null) 
		{
			currentInteractInfo = null;
			// Widths lerp toward -1 rather than 0, so they eventually drop below zero and the
			// check below hides the panels.
			interactionInfoTitleOutline.rectTransform.sizeDelta = new Vector2(Mathf.Lerp(interactionInfoTitleOutline.rectTransform.rect.width, -1, interactInfoSpeed * Time.deltaTime), interactionInfoTitleOutline.rectTransform.rect.height);
			interactionInfoTitleOutline.thickness = Mathf.Lerp(interactionInfoTitleOutline.thickness, 1, interactInfoSpeed * Time.deltaTime);

			interactionInfoDetailOutline.rectTransform.sizeDelta = new Vector2(Mathf.Lerp(interactionInfoDetailOutline.rectTransform.rect.width, -1, interactInfoSpeed * Time.deltaTime), interactionInfoDetailOutline.rectTransform.rect.height);
			interactionInfoDetailOutline.thickness = interactionInfoTitleOutline.thickness;

			if(interactionInfoTitleOutline.rectTransform.sizeDelta.x < 0 && interactionInfoDetailOutline.rectTransform.sizeDelta.x < 0) 
			{
				interactInfoActive = false;
				interactionInfoTitleOutline.gameObject.SetActive(false);
				interactionInfoDetailOutline.gameObject.SetActive(false);
			}
		}
		else if(interactInfoActive && currentCollectable != null) 
		{
			// While carrying, the title collapses and the detail panel grows to show the
			// collectable's text.
			interactionInfoTitleOutline.rectTransform.sizeDelta = new Vector2(Mathf.Lerp(interactionInfoTitleOutline.rectTransform.rect.width, -1, interactInfoSpeed * Time.deltaTime), interactionInfoTitleOutline.rectTransform.rect.height);
			interactionInfoTitleOutline.thickness = Mathf.Lerp(interactionInfoTitleOutline.thickness, 0, interactInfoSpeed * Time.deltaTime);

			interactionInfoDetailOutline.rectTransform.sizeDelta = Vector2.Lerp(interactionInfoDetailOutline.rectTransform.sizeDelta, new Vector2(interactDetailWidth, interactInfoHeight), interactInfoSpeed * Time.deltaTime);
			interactionInfoDetailOutline.thickness = Mathf.Lerp(interactionInfoDetailOutline.thickness, interactOutlineThickness, interactInfoSpeed * Time.deltaTime);
		}
	}

	public bool RaycastFromCamera(out Transform hitTransform)
	{
		// Range adds the body-to-camera distance. For example, a camera 4 units from the body
		// gives 14 with the default 10.
		if(Physics.Raycast(CrosshairRay(), out RaycastHit hit,
								interactDistance + Vector3.Distance(playerMovement.transform.position, cameraTransform.position), raycastLayerMask))
		{
			hitTransform = hit.collider.transform;
			return true;
		}

		hitTransform = null;
		return false;
	}

	public bool RaycastFromCamera(out RaycastHit hit) 
	{
		return Physics.Raycast(CrosshairRay(), out hit,
							interactDistance + Vector3.Distance(playerMovement.transform.position, cameraTransform.position), raycastLayerMask);
	}

	private Ray CrosshairRay() 
	{
		Ray ray;
		if(customRaycastPosition) 
		{
			// With a custom crosshair, the ray goes through its screen point; otherwise it runs
			// straight along the camera's forward. Both are shifted by playerVelocity.
			ray = playerLook.camera.ScreenPointToRay(crosshair.position);
			ray.origin += playerVelocity;
		}
		else 
		{
			ray = new Ray(cameraTransform.position + playerVelocity, cameraTransform.forward);
		}
		return ray;
	}
}
