/*
 * Plain holder pairing an orb object with an angle value.
 */
using UnityEngine;

public class OrbData {
	public GameObject orb;
	public float angle;
}
