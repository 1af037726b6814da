/*
 * Holds the HUD text meshes for the oxygen and plotnium boost readouts.
 */
using UnityEngine;

public class HUDBehaviour : MonoBehaviour {
	public tk2dTextMesh oxygenBoostText;
	public tk2dTextMesh plotniumBoostText;
}
