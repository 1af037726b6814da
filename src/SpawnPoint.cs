/*
 * Holds a position and two flags for one spawn point, for other code to read.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public Vector2 position;
    public bool useNormal = false;
    public bool spawnInSpace = false;
}
