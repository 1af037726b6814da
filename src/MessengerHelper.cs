/*
 * Survives scene loads and runs MessageSystem.CleanUp each time this component is disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnDisable()
	{
		MessageSystem.CleanUp();
		Debug.Log("Message system clean up");
	}
}
