/*
 * A pickup that broadcasts TakePlotnium on its first trigger contact and then deactivates itself.
 * Its renderer hides when the briefing starts and shows again when the player is released.
 */
using UnityEngine;

public class PlotniumBehaviour : MonoBehaviour {
	
	bool isTrigged = false;
	
	void Awake(){
		MessageSystem.AddListener("GameStateBriefingEnter", new Callback(GameStateBriefingEnter));
		MessageSystem.AddListener("PlayerReleased", new Callback(OnPlayerRelease));
	}
	
	/// <summary>
	/// ReSet only clears the flag; it does not reactivate the object.
	/// </summary>
	public void ReSet(){
		isTrigged = false;
	}
	
	void OnTriggerEnter(Collider col) {
		if (!isTrigged){
			isTrigged = true;
			MessageSystem.Broadcast("TakePlotnium");			
			gameObject.SetActive(false);
		}
	}
	
	void GameStateBriefingEnter(){
		GetComponent<Renderer>().enabled = false;
	}
	
	void OnPlayerRelease(){
		GetComponent<Renderer>().enabled = true;
	}
}
