/*
 * Re-raises this object's trigger enter and exit callbacks as events. It does nothing while an
 * event has no subscribers.
 */
using UnityEngine;

public class TargetSensor : MonoBehaviour {
	public event System.Action<Collider> OnTriggerEnterEvent;
	public event System.Action<Collider> OnTargetLeftRadiusEvent;
	
	void OnTriggerEnter (Collider col) {
		if (OnTriggerEnterEvent != null)
			OnTriggerEnterEvent(col);
	}
	
	void OnTriggerExit (Collider col) {
		if (OnTargetLeftRadiusEvent != null)
			OnTargetLeftRadiusEvent(col);
	}
}
