/*
 * Forwards each received damage to hurtEvent. Without subscribers, the damage is dropped.
 */
using UnityEngine;

public class HurtBox : MonoBehaviour {
	public event System.Action<DamageData> hurtEvent;
	
	public void ProcessDamage (DamageData dData) {
		if (hurtEvent != null)
			hurtEvent(dData);
	}
}
