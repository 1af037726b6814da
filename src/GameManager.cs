/*
 * Holds scene-wide references: the HUD, the asteroid, the briefing materials and the bomb slot
 * parent, plus the bombs-armed flag and the player data.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public HUDBehaviour hudBehaviour;
	public bool areAllBombsArmed;
	public AsteroidBehaviour asteroidBehaviour;
	public Material briefingForegroundMaterial;
	public Material briefingBackgroundMaterial;
	public PlayerData playerData = new PlayerData();
	public GameObject bombslotParent;
}
