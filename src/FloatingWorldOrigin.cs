using System.Collections.Generic;
using UnityEngine;

// On the world root. When the player gets far from world zero the root moves back by that much, so every local position
// under it stays as it is.
public class FloatingWorldOrigin : MonoBehaviour
{
    public static Transform origin;
    public static List<Transform> players = new List<Transform>();
    public static List<PlayerInteract> playerInteracts = new List<PlayerInteract>();

    public float shiftDistance = 1000;

    void Awake()
    {
        origin = transform;
        players.Clear();
        playerInteracts.Clear();
        foreach (PlayerInteract playerInteract in FindObjectsOfType<PlayerInteract>())
        {
            playerInteracts.Add(playerInteract);
            players.Add(playerInteract.transform);
        }
    }

    void LateUpdate()
    {
        if (players.Count > 0 && players[0].position.magnitude > shiftDistance)
        {
            origin.position -= players[0].position;
        }
    }
}
