/*
 * Animates local scale from one vector to another over duration seconds after StartEffect.
 * EndEffect stops it and can also destroy the object.
 */
using UnityEngine;

public class PowerupEffectScaler : MonoBehaviour {
	public float duration = 0.25f;
	Vector3 from;
	Vector3 to;
	float timer;
	bool isScaling;
	
	// Update is called once per frame
	void Update () {
		if (isScaling) {
			timer += Time.deltaTime;
			// Lerp clamps t, so overshooting duration still ends exactly at to.
			transform.localScale = Vector3.Lerp(from, to, timer / duration);
			isScaling = timer < duration;
		}
	}
	
	public void StartEffect (Vector3 from, Vector3 to) {
		this.from = from;
		this.to = to;
		timer = 0;
		isScaling = true;
		transform.localScale = from;
	}
	
	public void EndEffect (bool destroy) {
		isScaling = false;
		if (destroy)
			Destroy(gameObject);
	}
}
