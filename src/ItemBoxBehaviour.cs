/*
 * A breakable crate whose hidden contents are created in Start and revealed when a Player-tagged
 * collider damages its HurtBox child. Breaking it swaps the sprite and turns off the HurtBox. It
 * also scatters pooled explosion and debris pieces and broadcasts BoxOpened with the contents
 * name.
 */
using UnityEngine;

public class ItemBoxBehaviour : MonoBehaviour {
	tk2dSprite sprite;
	public GameObjectType contentType;
	public string contentsName;
	GameObject contents;
	GameObjectPoolHandle explosionPool;
	GameObjectPoolHandle junkPool1;
	GameObjectPoolHandle junkPool2;
	
	void Start () {
		sprite = GetComponent<tk2dSprite>();
		transform.FindChild("HurtBox").GetComponent<HurtBox>().hurtEvent += ProcessDamage;
		
		switch (contentType) {
		case GameObjectType.ITEM:
			contents = Object.Instantiate(Resources.Load("Prefabs/Items/" + contentsName)) as GameObject;
			break;
		case GameObjectType.THROWABLE:
			contents = Object.Instantiate(Resources.Load("Prefabs/Throwables/" + contentsName)) as GameObject;
			break;
		// Any other type leaves the box empty, but breaking it still runs the effects and the
		// broadcast.
		default:
			contents = null;
			break;
		}
		
		if (contents != null) {
			contents.transform.parent = transform.parent;
			// Contents share the box's parent and its x and y but keep their own z, and stay
			// inactive until the box breaks.
			contents.transform.position = new Vector3(transform.position.x, transform.position.y, contents.transform.position.z);
			contents.transform.rotation = transform.rotation;
			contents.SetActive(false);
		}
		
		explosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/CrateExplosion");
		junkPool1 = GameObjectPool.SetUpPool("Prefabs/Effects/ItemBoxCorner");
		junkPool2 = GameObjectPool.SetUpPool("Prefabs/Effects/Piston");
	}
	
	void ProcessDamage	(DamageData dData) {
		if (dData.col.gameObject.tag == "Player") {
			if (contents != null)
				contents.SetActive(true);
			
			sprite.SetSprite("item crate broken");
			transform.FindChild("HurtBox").gameObject.SetActive(false);
			
			GameObject o = explosionPool.Generate();
			o.transform.position = transform.position;
			
			o = junkPool1.Generate();
			// Two corner pieces start 0.25 to either side and fly up and outward at 3, the second
			// mirrored by a negative x scale; two pistons leave the centre at 2.
			o.transform.position = transform.position - transform.right * 0.25f;
			o.transform.rotation = transform.rotation;
			o.GetComponent<Rigidbody>().velocity += transform.up * 3f - transform.right * 3f;
			
			o = junkPool1.Generate();
			o.transform.localScale = new Vector3(-1,1,1);
			o.transform.position = transform.position + transform.right * 0.25f;
			o.transform.rotation = transform.rotation;
			o.GetComponent<Rigidbody>().velocity += transform.up * 3f + transform.right * 3f;
			
			GameObject p = junkPool2.Generate();
			p.transform.position = transform.position;
			p.transform.rotation = transform.rotation;
			p.GetComponent<Rigidbody>().velocity += transform.up * 2f - transform.right * 2f;
			
			p = junkPool2.Generate();
			p.transform.position = transform.position;
			p.transform.rotation = transform.rotation;
			p.GetComponent<Rigidbody>().velocity += transform.up * 2f + transform.right * 2f;
			
			MessageSystem.Broadcast<string>("BoxOpened", contentsName); 
		}
	}
}
