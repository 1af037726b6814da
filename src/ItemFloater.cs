/*
 * Bobs an object around its starting local position, easing each axis with SmoothStep between
 * opposite offsets. The x axis runs 1.1 times faster than y, so the two drift out of step.
 */
using UnityEngine;

public class ItemFloater : MonoBehaviour {
	Vector3 origPos;
	
	public float floatSpeed = 1f;
	public float floatAmountY;
	public float floatAmountX;
	float beginY;
	float beginX;
	float fTimeY;
	float fTimeX;
	
	void OnDisable () {
		transform.localPosition = origPos;
	}
	
	// Use this for initialization
	void Start () {
		origPos = transform.localPosition;
		beginY = transform.localPosition.y;
		beginX = transform.localPosition.x; 
	}
	
	// Update is called once per frame
	void Update () {
		FloatHorizontal();
		FloatVertical();
		
		Vector3 pos = new Vector3 (Mathf.SmoothStep(beginX, origPos.x + floatAmountX, fTimeX), Mathf.SmoothStep(beginY, origPos.y + floatAmountY, fTimeY), transform.localPosition.z); 
		transform.localPosition = pos;
	}
	
	void FloatHorizontal () {
		fTimeX += floatSpeed * Time.deltaTime *1.1f;
		// Each sweep ends on its target, which becomes the next start while the offset flips: with
		// floatAmountX 0.2, starting from x 0, it goes 0 to 0.2, then 0.2 to -0.2, then back.
		if (fTimeX >= 1) {
			fTimeX = 0;
			beginX = origPos.x + floatAmountX;
			floatAmountX *= -1;
		}
			
	}
	void FloatVertical () {
		fTimeY += floatSpeed * Time.deltaTime;
		if (fTimeY >= 1) {
			fTimeY = 0;
			beginY = origPos.y + floatAmountY;
			floatAmountY *= -1;
		}
	}
}
