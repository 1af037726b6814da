using UnityEngine;

public class CharacterMotor4 : MonoBehaviour {
	// The attached Rigidbody's velocity in the character's own axes.
	public Vector3 RelativeVelocity {
		get { return Quaternion.Inverse(transform.rotation) * GetComponent<Rigidbody>().velocity; }
	}
}
