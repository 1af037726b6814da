/*
 * Shows the sibling charger's remaining stock on five child bars named Bar1 to Bar5, polling each
 * frame and redrawing only when the stock changes.
 */
using UnityEngine;

public class HealthChargerBehaviour : MonoBehaviour {
	ChargerBehaviour		chargerBehaviour;
	int						amount;
	GameObject[]			bars = new GameObject[5];
	// Use this for initialization
	void Start () {
		for (int i=0; i < bars.Length; i++) {
			bars[i] = transform.FindChild("Bar" + (i+1)).gameObject;
		}
		chargerBehaviour = GetComponent<ChargerBehaviour>();
		amount = chargerBehaviour.chargeAmount;
	}
	
	// Update is called once per frame
	void Update () {
		if (amount != chargerBehaviour.chargeAmount) {
			amount = chargerBehaviour.chargeAmount;
			// Lights the first amount bars: 3 shows Bar1 to Bar3, while zero or less hides them
			// all.
			int h = amount;
			foreach (GameObject o in bars) {
				if (h>0) {
					o.SetActive(true);
					h--;
				}else {
					o.SetActive(false);
				}
			}
		}
	}
}
