/*
 * Carries the damage amount and the force of a strike.
 */
using UnityEngine;

public class StrikeBox : MonoBehaviour {
	public int damage;
	public float strikeForce;
}
