using UnityEngine;

public class PlatformDependedDestroyerIOS : MonoBehaviour
{

	void Awake ()
	{
		#if UNITY_IPHONE || UNITY_WP8 || UNITY_METRO || UNITY_BLACKBERRY
		#else
			DestroyImmediate(gameObject);
		#endif
	}
}
