/*
 * Marks whether something is locked. It starts locked.
 */
using UnityEngine;

public class LockBehaviour : MonoBehaviour {
	public bool isLocked = true;
}
