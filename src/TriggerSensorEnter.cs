/*
 * Re-raises this object's trigger-enter callbacks as an event. Without subscribers, nothing
 * happens.
 */
using UnityEngine;

public class TriggerSensorEnter : MonoBehaviour {
	public event System.Action<Collider> OnTriggerEnterEvent;
	
	void OnTriggerEnter (Collider col) {
		if (OnTriggerEnterEvent != null)
			OnTriggerEnterEvent(col);
	}
}
