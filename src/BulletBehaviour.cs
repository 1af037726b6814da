/*
 * Places a bullet and sets its rigidbody velocity to direction times speed plus addedVelocity,
 * recording the owner.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour {
	GameObject owner;
	
	public void Fire (Vector3 direction, Vector3 position, float speed, Vector3 addedVelocity, GameObject owner) {
		this.owner = owner;
		transform.position = position;
		GetComponent<Rigidbody>().velocity = direction * speed + addedVelocity;
	}
}
