/*
 * Tracks a throwable's state, starting at IDLE, and calls onCarry on each change into CARRIED.
 * Setting CARRIED again while already carried does not call it.
 */
using UnityEngine;

public class ThrowableBehaviour : MonoBehaviour {
	ThrowableStates throwState = ThrowableStates.IDLE;
	public System.Action onCarry;
	
	// Becoming CARRIED from another state raises onCarry.
	public ThrowableStates state {
		get { return throwState; }
		set {
			ThrowableStates oldState = throwState;
			throwState = value;
			if (value == ThrowableStates.CARRIED && oldState != ThrowableStates.CARRIED && onCarry != null)
				onCarry();
		}
	}
}
