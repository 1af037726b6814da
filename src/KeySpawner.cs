/*
 * Keeps one key waiting at a spawn point while a lock object reports locked. The lock is the first
 * scene object with the same tag as the spawn prefab. Update calls SpawnKey when no key exists or
 * when the waiting key is being carried. SpawnKey starts the effects and sound and sets
 * isSpawning, which blocks further spawns. One second later SpawnKeyDelayed calls
 * EndSpawnAnimation, which creates the key, holds it still and records it as stationedKey.
 */
using UnityEngine;

public class KeySpawner : MonoBehaviour {
	private tk2dSpriteAnimator overlapAnimator;
	private tk2dSpriteAnimator colorAnimator;
	public GameObject spawnObject;
	public AudioClip spawningSound;
	public AudioClip spawnStartSound;
	
	ThrowableBehaviour stationedKey;
	ThrowableBehaviour currentKey;
	
	LockBehaviour lockBehaviour;
	
	bool isSpawning = false;
	Transform spawnPoint;
	GameObject spawnEffectRoot;
	ParticleSystem keySpawnEffectPE;
	
	AudioSource audioSource;
		
	// Use this for initialization
	void Start () {
		overlapAnimator = GetComponent<tk2dSpriteAnimator>();
		colorAnimator = transform.FindChild("ColorSprite").GetComponent<tk2dSpriteAnimator>();
		spawnPoint = transform.FindChild("KeySpawnPoint");
		spawnEffectRoot = transform.FindChild("KeySpawneffectRoot").gameObject;
		keySpawnEffectPE = transform.FindChild("KeySpawneffectRoot/KeySpawnPE").GetComponent<ParticleSystem>();
		
		// If no object has that tag, lockBehaviour stays null and Update never spawns.
		GameObject spawnedObject = GameObject.FindGameObjectWithTag(spawnObject.tag);
		if (spawnedObject != null)
			lockBehaviour = spawnedObject.GetComponent<LockBehaviour>();
	
		audioSource = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if (lockBehaviour != null){
			if (lockBehaviour.isLocked && !isSpawning){
				if (stationedKey == null){
					SpawnKey();
				}
				else {
					// When the waiting key is picked up, the key carried before it gets a damage
					// message. The picked-up key becomes currentKey and a replacement is spawned.
					if (stationedKey.state == ThrowableStates.CARRIED){
						if (currentKey != null){
							currentKey.SendMessage("ProcessDamage",
							                       new DamageData(this.gameObject,
							               		       		      Alliance.EVIL,
										                          1,
										                          0,
										                          DamageType.GENERAL));
						}
						
						currentKey = stationedKey;
						SpawnKey();
					}						
				}
			}
		}		
	}
	
	void SpawnKey(){
		isSpawning = true;
		
		spawnEffectRoot.SendMessage("ChangeScalingState", "ON");
		
		keySpawnEffectPE.Play();
		if (spawnStartSound)
			audioSource.PlayOneShot(spawnStartSound);
		
		// Invoke finds the method by its name, so renaming SpawnKeyDelayed silently stops the
		// spawn.
		Invoke ("SpawnKeyDelayed", 1f);	
	}
	
	void SpawnKeyDelayed(){
		EndSpawnAnimation(null, null);
		if (spawningSound)
			audioSource.PlayOneShot(spawningSound);
	}
	
	/// <summary>
	/// The parameters match a tk2d animation-completed handler, but here the method is called
	/// directly with nulls.
	/// </summary>
	void EndSpawnAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		isSpawning = false;
		overlapAnimator.AnimationCompleted = null;	
		
		GameObject spawnedObject = Instantiate(spawnObject);
		spawnedObject.transform.position = spawnPoint.position;
		spawnedObject.transform.rotation = transform.rotation;
		
		GameObject throwablesGO = GameObject.Find("Throwables");
		if (throwablesGO != null)
			spawnedObject.transform.parent = throwablesGO.transform;
		
		// The key is made kinematic so physics does not move it away from the spawn point while it
		// waits.
		spawnedObject.GetComponent<Rigidbody>().isKinematic = true;
		stationedKey = spawnedObject.GetComponent<ThrowableBehaviour>();
		
		overlapAnimator.Play("OverlapIdle");
		colorAnimator.Play("ColorIdle");
	}
}
