/*
 * While the player lives, each PlayerReleased message asks for the timer to pause for pauseTime.
 * On death it unsubscribes, cancels the pause and removes itself.
 */
using UnityEngine;

public class ExtraTimeBehaviour : MonoBehaviour {
	public float	pauseTime = 10;
	
	void Awake () {
		MessageSystem.AddListener<DamageData>("PlayerDeath", OnPlayerDeath);
		MessageSystem.AddListener("PlayerReleased", OnRelease);
		
	}
	
	public void AddPowerUp (float pauseTime) {
		this.pauseTime = pauseTime;
	}
	
	void OnPlayerDeath (DamageData dData) {
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", OnPlayerDeath);
		MessageSystem.RemoveListener("PlayerReleased", OnRelease);
		MessageSystem.Broadcast("StopPauseTimerFor");
		Destroy(this);
	}
	
	void OnRelease () {
		MessageSystem.Broadcast<float>("PauseTimerFor", pauseTime);
	}
}
