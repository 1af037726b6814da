using UnityEngine;

public class PlatformDependedDestroyerIOSNot : MonoBehaviour {
	
	void Awake () {
		#if UNITY_IPHONE || UNITY_WP8 || UNITY_METRO || UNITY_BLACKBERRY
		    Destroy(gameObject);
		#else

		#endif
	}
}
