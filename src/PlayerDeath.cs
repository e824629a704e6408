/*
 * Detects when the player falls below a height limit and runs the death and respawn flow through
 * the player's PlayerInteract. InitiateDeath raises the interaction, rotation and zoom lock
 * counts, freezes the body and shows the death canvas. Either respawn method, called from
 * elsewhere, undoes this and hides the canvas. The dead flag keeps Update from triggering death
 * again until a respawn clears it.
 */
using Pigeon.Movement;
using UnityEngine;

public class PlayerDeath : MonoBehaviour
{
	public Transform player;

	PlayerInteract playerInteract;
	public float deathHeight;

	bool dead;

	public GameObject deathCanvas;
	public GameObject respawnStationButton;

	public Vector3 startRespawnPoint;

	public GameObject partSpawner;

	private void Awake()
	{
		playerInteract = player.GetComponent<PlayerInteract>();
	}

	void Update()
    {
		// Height is taken relative to the floating origin, so the limit holds as the world shifts.
		// For example, with the origin at y -100 and deathHeight -50, a player at y -160 gives
		// -60, which triggers death.
		if(!dead && player.position.y - FloatingWorldOrigin.origin.position.y < deathHeight)
		{
			InitiateDeath();
		}
	}

	public void InitiateDeath()
	{
		dead = true;
		playerInteract.InteractionLockRequests++;
		playerInteract.playerLook.RotationLockRequests++;
		playerInteract.playerLook.ZoomLockRequests++;
		playerInteract.playerMovement.Rigidbody.isKinematic = true;
		if(playerInteract.GetComponent<GrapplingHook>())
		{
			playerInteract.GetComponent<GrapplingHook>().BreakTether();
		}
		if(playerInteract.currentCollectable != null) 
		{
			playerInteract.currentCollectable.Drop();
		}
		deathCanvas.SetActive(true);
		(deathCanvas.transform as RectTransform).anchoredPosition = new Vector2(0, playerInteract.ScreenBottom);
		playerInteract.EnableCursor(playerInteract.playerCanvas);

		// The button is shown only when a respawn station is set, using Unity's object-to-bool
		// conversion.
		respawnStationButton.SetActive(playerInteract.respawnStation);
		for (int i = 0; i < player.childCount; i++)
		{
			if (player.GetChild(i).TryGetComponent(out Tether tether))
			{
				tether.OnConnectedRigidbodyChanged(null);
			}
		}
	}

	public void RespawnAtRespawnStation()
	{
		playerInteract.InteractionLockRequests--;
		playerInteract.playerLook.RotationLockRequests--;
		playerInteract.playerLook.ZoomLockRequests--;
		playerInteract.playerMovement.Rigidbody.isKinematic = false;
		playerInteract.playerMovement.Rigidbody.velocity = Vector3.down;
		// The station's local respawn point is turned into world space, then the origin's position
		// is subtracted so it is relative to the floating origin.
		player.localPosition = playerInteract.respawnStation.transform.TransformPoint(playerInteract.respawnStation.respawnPoint) - FloatingWorldOrigin.origin.position;
		dead = false;
		deathCanvas.SetActive(false);
		playerInteract.DisableCursor();
		// Forcing the counts to zero after the decrement also clears locks held by any other code.
		playerInteract.InteractionLockRequests = 0;
		playerInteract.playerLook.RotationLockRequests = 0;
		playerInteract.playerLook.ZoomLockRequests = 0;
	}

	public void RespawnAtStart()
	{
		playerInteract.InteractionLockRequests--;
		playerInteract.playerLook.RotationLockRequests--;
		playerInteract.playerLook.ZoomLockRequests--;
		playerInteract.playerMovement.Rigidbody.isKinematic = false;
		player.localPosition = startRespawnPoint;
		dead = false;
		deathCanvas.SetActive(false);
		playerInteract.DisableCursor();

		playerInteract.InteractionLockRequests = 0;
		playerInteract.playerLook.RotationLockRequests = 0;
		playerInteract.playerLook.ZoomLockRequests = 0;
		// A part spawner is created under the origin, 5 units above the start point.
		Instantiate(partSpawner, FloatingWorldOrigin.origin).transform.localPosition = startRespawnPoint + Vector3.up * 5;
	}
}
