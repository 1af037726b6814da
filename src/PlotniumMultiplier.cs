/*
 * A temporary astronaut powerup. Each plotnium pickup has a chance of one in cap to broadcast
 * AddPlotnium again and place a pooled extra-plotnium object at the astronaut. AddPowerUp must set
 * cap and the game manager. Player death ends the effect, clears the HUD boost text and removes
 * the component.
 */
using UnityEngine;

public class PlotniumMultiplier : MonoBehaviour {
	AstronautBehaviour astronaut;
	float cap;
	GameObjectPoolHandle extraPlotniumPool;
	GameManager gameManager;
	
	void Awake(){
		MessageSystem.AddListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		
		astronaut = GetComponent<AstronautBehaviour>();
		astronaut.onAstronautGotItem += GotItem;
		
		extraPlotniumPool = GameObjectPool.SetUpPool("Prefabs/Items/ExtraPlotnium");
	}
	
	void GotItem(ResourceTypes rType){
		if(rType == ResourceTypes.PLOTNIUM){
			// Random.value lies in [0,1], so with cap 4 the bonus fires on about one pickup in
			// four. Until AddPowerUp runs, cap is 0, 1f/cap is infinity and every pickup matches.
			if( Random.value <= (1f/cap) ){
				MessageSystem.Broadcast("AddPlotnium");
				GameObject plotnium = extraPlotniumPool.Generate();
				plotnium.transform.position = transform.position;
				plotnium.transform.rotation = transform.rotation;
			}
		}
	}
	
	public void AddPowerUp(int newCap, GameManager gm){
		gameManager = gm;
		cap = newCap;
	}
	
	public void EndPowerup(DamageData dData){
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		astronaut.onAstronautGotItem -= GotItem;
		gameManager.hudBehaviour.plotniumBoostText.text = string.Empty;
		Destroy(this);
	}
}
