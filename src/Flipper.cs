using UnityEngine;

public class Flipper : MonoBehaviour
{
	public bool flipOnAwake;

	void Awake() {
		if(flipOnAwake) {
			Flip();
		}
	}

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{

	}

	void OnEnable() {
		if(flipOnAwake)
			Flip();
	}

	void Flip() {
		Vector3 scale = transform.localScale;
		// Int Range gives -1 or 0, and Sign(0) is 1, so x mirrors half the time.
		scale.x *= Mathf.Sign(Random.Range(-1,1));
		transform.localScale = scale;
	}
}
