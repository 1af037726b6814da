/*
 * Raises the shared static oxygen maximum while a powerup lasts and restores it when the player
 * dies. Awake saves the old values, and then AddPowerUp overwrites the static. On PlayerDeath the
 * component drops its listeners, puts the saved values back, clears the HUD boost text and removes
 * itself.
 */
using UnityEngine;

public class AirBoosterBehaviour : MonoBehaviour {
	AstronautBehaviour 	astronaut;
	float				oldOxygenConsuption;
	float				oldOxygenMax;
	float				boostedOxygen;
	GameManager			gameManager;
	
	void Awake () {
		MessageSystem.AddListener<DamageData>("PlayerDeath", EndPowerup);
		MessageSystem.AddListener<GameObject>("CharacterBoard", CharacterBoard);
		MessageSystem.AddListener<GameObject>("CharacterEject", CharacterEject);
		
		astronaut = GetComponent<AstronautBehaviour>();
		oldOxygenConsuption = astronaut.oxygenConsumption;
		
		// This must be read before AddPowerUp runs, or the boosted value would be saved as the one
		// to restore.
		oldOxygenMax = AstronautBehaviour.MAX_OXYGEN;
	}
	
	public void AddPowerUp (float oxygen, GameManager gm) {
		gameManager = gm;
		boostedOxygen = oxygen;
		AstronautBehaviour.MAX_OXYGEN = boostedOxygen;
	}
	
	public void EndPowerup (DamageData dData) {
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", EndPowerup);
		MessageSystem.RemoveListener<GameObject>("CharacterBoard", CharacterBoard);
		MessageSystem.RemoveListener<GameObject>("CharacterEject", CharacterEject);
		
		astronaut.oxygenConsumption = oldOxygenConsuption;
		AstronautBehaviour.MAX_OXYGEN = oldOxygenMax;
		
		// gameManager comes only from AddPowerUp, so that call must happen before a PlayerDeath
		// message arrives.
		gameManager.hudBehaviour.oxygenBoostText.text = string.Empty;
		
		Destroy(this);
	}
	
	void CharacterBoard (GameObject player) {}
	void CharacterEject (GameObject player) {}
	
	
}
