/*
 * Re-raises this object's trigger-exit callbacks as an event. Without subscribers, nothing
 * happens.
 */
using UnityEngine;

public class TriggerSensorExit : MonoBehaviour {
	public event System.Action<Collider> OnTriggerExitEvent;
	
	void OnTriggerExit (Collider col) {
		if (OnTriggerExitEvent != null)
			OnTriggerExitEvent(col);
	}
}
