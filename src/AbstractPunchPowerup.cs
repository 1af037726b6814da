/*
 * Firing, powerup setup and a shot count, as virtual no-ops for punch powerup subclasses to
 * override.
 */
using UnityEngine;

public abstract class AbstractPunchPowerup : MonoBehaviour {

	public virtual void Fire (float direction) {}
	public virtual void AddPowerup (ResourceData rData) {}
	public virtual void AddPowerup (int maxShots, bool inVehicle) {}

	public virtual int Shots {get;set;}
}
