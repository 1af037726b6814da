/*
 * A barrel that arms once it has been seen in the THROWN state. After that it explodes on its next
 * collision or damaging strike, spawning a pooled explosion at its pose and destroying itself.
 */
using UnityEngine;

public class ExplodingBarrelBehaviour : MonoBehaviour {
	GameObjectPoolHandle 	explosion;
	ThrowableBehaviour 		throwableHandle;
	bool					isArmed;
	
	// Use this for initialization
	void Start () {
		explosion = GameObjectPool.SetUpPool("Prefabs/Effects/BarrelExplosion");
		throwableHandle = GetComponent<ThrowableBehaviour>();
	}
	
	// Update is called once per frame
	void Update () {
		if (throwableHandle != null) {
			if(throwableHandle.state == ThrowableStates.THROWN) {
				// This is never cleared, so the barrel stays armed after landing.
				isArmed = true;
			}
		}
	}
	
	void OnCollisionEnter () {
		if(isArmed)
			Explode();
	}
	
	void StrikeOccurred (DamageResult hit) {
		if (hit.didDamage && isArmed)
			Explode();
	}
	
	void Explode () {
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep",gameObject);
		
		GameObject e = explosion.Generate();
		e.transform.position = transform.position;
		e.transform.rotation = transform.rotation;
		
		MessageSystem.Broadcast("BarrelExplosion");
		
		Destroy(gameObject);
	}
}
