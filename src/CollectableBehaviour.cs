/*
 * A pickup that offers its resource to whatever enters its trigger, then grows, fades and hides
 * itself. TakeItem goes up the entering collider's hierarchy. ItemReply is called at once unless
 * requireCallBack is set; it latches isTrigged and starts the Scale and then Vanish coroutines.
 */
using UnityEngine;
using System.Collections;

public class CollectableBehaviour : MonoBehaviour {
	bool 			isTrigged;
	public ResourceTypes item;
	public int		amount;
	ResourceData 	rData;
	ItemFloater		floater;
	tk2dSprite		spriteChild;
	public bool		requireCallBack;
	
	public float 	scaleSpeed = 15.0f;
	public float	vanishSpeed = 3.0f;
	public float	tragetScale = 4.0f;
	
	public AudioClip	soundCollected;
	
	// Use this for initialization
	void Start () {
	
		rData = new ResourceData(gameObject, item, amount, requireCallBack);
		
		floater = transform.FindChild("SpriteRoot").GetComponent<ItemFloater>();
		spriteChild = floater.transform.FindChild("ItemSprite").GetComponent<tk2dSprite>();
	}
	
	public void ReSet () {
		isTrigged = false;
	}
	
	void OnTriggerEnter (Collider col) {
		// Until ItemReply latches the flag, every entry resends TakeItem; ReSet clears the flag so
		// the item can be collected again.
		if (!isTrigged) {
			col.SendMessageUpwards("TakeItem", rData, SendMessageOptions.DontRequireReceiver);
			
			if (!requireCallBack)
				ItemReply();
		}
	}
	
	public void ReTrigger (Collider col) {
		OnTriggerEnter(col);
	}
	
	
	void ItemReply () {
		isTrigged = true;
		// Disabling the floater makes its OnDisable snap the sprite root back to its start
		// position.
		floater.enabled = false;
		StartCoroutine(Scale (spriteChild)); 
		if (soundCollected) {
			MessageSystem.Broadcast<AudioClip, Vector3, float>("PlaySoundFrom", soundCollected, transform.localPosition, 0.6f + Random.Range(0,0.8f));
		}
	}
	
	IEnumerator Scale (tk2dSprite sprite) {
		Vector3 scale = sprite.transform.parent.localScale;
		sprite.transform.parent.position = new Vector3(sprite.transform.parent.position.x, sprite.transform.parent.position.y, -10f);
		// Grows x and y by scaleSpeed per second; going from scale 1 to 4 at a speed of 15 takes
		// 0.2 seconds.
		while (scale.x < tragetScale) {
			sprite.transform.parent.localScale = new Vector3(scale.x += scaleSpeed * Time.deltaTime, scale.y += scaleSpeed * Time.deltaTime);
			yield return null;
		}
		
		StartCoroutine(Vanish(sprite));
	}
	
	IEnumerator Vanish (tk2dSprite sprite) {
		Color c = sprite.color;
		
		while (c.a > 0) {
			c.a -= vanishSpeed * Time.deltaTime;
			
			sprite.color = c;
			yield return null;
		}
		
		gameObject.SetActive(false);
	}
	
}
