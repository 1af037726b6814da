using UnityEngine;

public class PlatformDependedEnablerIOS : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		#if UNITY_IPHONE || UNITY_WP8 || UNITY_METRO || UNITY_BLACKBERRY
			gameObject.SetActive(false);
		#else
		
		#endif
	}
}
