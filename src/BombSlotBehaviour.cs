using UnityEngine;

public class BombSlotBehaviour : MonoBehaviour {
	public bool Armed { get; set; }
	
	// After delay, its TransformerManager plays "Wobble".
	public void WobleMarker (float delay) {
		Invoke("Wobble", delay);
	}
	
	void Wobble () {
		GetComponent<TransformerManager>().PlayTransform("Wobble");
	}
}
