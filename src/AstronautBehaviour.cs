using UnityEngine;

public class AstronautBehaviour : MonoBehaviour {
	public static float MAX_OXYGEN = 100;
	public float oxygenConsumption = 1;
	public System.Action<ResourceTypes> onAstronautGotItem;
	
	// Receives "TakeItem" sent upwards from the player's collider by collectables and chargers.
	void TakeItem (ResourceData rData) {
		if (onAstronautGotItem != null)
			onAstronautGotItem(rData.resource);
		
		if (rData.requireReply)
			rData.origin.SendMessage("ItemReply");
	}
}
