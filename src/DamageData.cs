/*
 * Describes one hit: its source object, side, amount, force and type. The constructor always
 * leaves the collider field null.
 */
using UnityEngine;

public struct DamageData {
	public GameObject origin;
	public Alliance alliance;
	public int damage;
	public float force;
	public DamageType type;
	public Collider col;
	
	public DamageData (GameObject origin, Alliance alliance, int damage, float force, DamageType type) {
		this.origin = origin;
		this.alliance = alliance;
		this.damage = damage;
		this.force = force;
		this.type = type;
		this.col = null;
	}
}
