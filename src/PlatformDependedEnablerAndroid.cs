using UnityEngine;

public class PlatformDependedEnablerAndroid : MonoBehaviour
{
	
	// Use this for initialization
	void Awake ()
	{
		gameObject.SetActive(true);
	}
}
