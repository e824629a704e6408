/*
 * Items a player can pick up, place and drop again.
 */
using UnityEngine;

public interface ICollectable
{
    bool Collect(Transform player, PlayerInteract playerInteract);
    bool Place();
    void Drop();
}
