/*
 * Spins the object by rotationSpeed degrees per second on each axis. It uses
 * Rigidbody.MoveRotation when a Rigidbody exists, and otherwise rotates the transform directly.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

    private Rigidbody rig;

    public Vector3 rotationSpeed = Vector3.zero;

    void Awake()
    {
        rig = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        Quaternion deltaRotation = Quaternion.Euler(rotationSpeed * Time.fixedDeltaTime);

        if (rig != null)
        { 
            rig.MoveRotation(rig.rotation * deltaRotation);
        }
        else
        {
            transform.rotation *= deltaRotation;
        }
    }
	
}
