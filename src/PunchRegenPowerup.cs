/*
 * A punch powerup whose shots refill over time. Each fire spends one pooled bullet. While shots
 * are below MAX_SHOTS, a timer refills all of them after regenDelay seconds and reapplies the 1000
 * damage and force 10 boost to both strike boxes. At zero shots, the normal values saved on the
 * first AddPowerup return once the current strike ends. The component stays until the player dies.
 * CheckBullets keeps the effect's scale and the recharge particles in step with the shot count.
 * AddPowerup(int, bool) may run before Awake, which replays it if inVehicle was set.
 */
using UnityEngine;

public class PunchRegenPowerup : AbstractPunchPowerup {
	StrikeBox strikeBoxLeft;
	StrikeBox strikeBoxRight;
	
	int damageAmount;
	float strikeForceAmount;
	
	AstronautBehaviour astronaut;
	CharacterStrike characterStrike;
	
	GameObject powerupAnimation;
	/// <summary>
	/// Seconds below capacity before all shots refill at once.
	/// </summary>
	public float regenDelay = 20;
	protected ParticleSystem recharge;
	
	GameObjectPoolHandle bullets;
	private int MAX_SHOTS = 3;
	int shots = 3;
	int lastShots = 3;
	
	/// <summary>
	/// Firing does not reset this timer. Example with regenDelay 20: firing at 0s and again at 15s
	/// still refills everything just after 20s.
	/// </summary>
	public float regenTimer = 0;
	
	bool inVehicle = false;
	bool initialized = false;
	bool baseSaved = false;
	
	public AudioClip fireSound;
	AudioSource audioSource;
	
	public override int Shots {
		get { return shots; }
		set { shots = value; }
	}
	
	void Awake(){
		MessageSystem.AddListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		
		MessageSystem.AddListener<GameObject>("CharacterBoard", new Callback<GameObject>(CharacterBoard) );
		MessageSystem.AddListener<GameObject>("CharacterEject", new Callback<GameObject>(CharacterEject) );
		
		strikeBoxLeft = transform.FindChild("LeftStrikeBox").GetComponent<StrikeBox>();
		strikeBoxRight = transform.FindChild("RightStrikeBox").GetComponent<StrikeBox>();
		
		powerupAnimation = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/PowerupAnimation"));
		powerupAnimation.transform.eulerAngles = transform.eulerAngles;
		// The prefab's world position is read before parenting, then applied as the local offset
		// from the character.
		Vector3 animPos = powerupAnimation.transform.position;
		powerupAnimation.transform.parent = transform;
		powerupAnimation.transform.localPosition = Vector3.zero;
		powerupAnimation.transform.localPosition += animPos;
		
		// The particle system is the first child of the new prefab. The prefab's root is parented
		// to the character at its local origin, and EndPowerup destroys that root.
		recharge = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/FistRecharge")).transform.GetChild(0).GetComponent<ParticleSystem>();
		recharge.transform.parent.parent = transform;
		recharge.transform.parent.localPosition = Vector3.zero;
		recharge.transform.parent.localRotation = Quaternion.identity;
		
		bullets = GameObjectPool.SetUpPool(Resources.Load<GameObject>("Prefabs/Bullets/PunchBullet"));
		
		astronaut = GetComponent<AstronautBehaviour>();
		characterStrike = GetComponent<CharacterStrike>();
		audioSource = GetComponent<AudioSource>();
		
		initialized = true;
		
		if (inVehicle){
			AddPowerup(MAX_SHOTS, true);
			CharacterBoard(this.gameObject);
		}
	}
	
	void Update(){
		if (shots < MAX_SHOTS){
			regenTimer += Time.deltaTime;
			// On refill the timer resets and the boost is reapplied. CheckBullets then restores
			// the effect scale and stops the particles.
			if (regenTimer > regenDelay){
				regenTimer = 0;
				shots = MAX_SHOTS;
				
				strikeBoxLeft.damage = 1000;
				strikeBoxLeft.strikeForce = 10;
				
				strikeBoxRight.damage = 1000;
				strikeBoxRight.strikeForce = 10;
				CheckBullets();
			}
		}
		// This runs after the refill step, so a refill in the same frame keeps the boost.
		// Otherwise, at zero the normal values return once the current strike ends.
		if (shots <= 0 && !characterStrike.IsStriking){
			strikeBoxLeft.damage = damageAmount;
			strikeBoxLeft.strikeForce = strikeForceAmount;
			
			strikeBoxRight.damage = damageAmount;
			strikeBoxRight.strikeForce = strikeForceAmount;
		}
	}
	
	public override void Fire(float direction){
		// Firing with no shots does nothing. The powerup stays and waits for the refill.
		if (shots > 0){
			GameObject bullet = bullets.Generate();
			bullet.transform.position = transform.position;
			
			Vector3 astroVel = astronaut.GetComponent<CharacterMotor4>().RelativeVelocity;
			
			Vector3 velToAdd = Vector3.zero;
			// The bullet gets the astronaut's speed along transform.right only when the astronaut
			// moves toward the firing side on the world x axis.
			if (Vector3.Dot(new Vector3(direction, 0), astroVel) > 0){
				velToAdd = direction * transform.right * astroVel.magnitude;
			}
			if (direction > 0){		    	
			bullet.GetComponent<BulletBehaviour>().Fire(
		    				transform.right,
		    				transform.position,
		    				6,
		    				velToAdd, 
							astronaut.gameObject
						);
			    	bullet.GetComponent<tk2dSprite>().FlipY = false;
			    	}
			    	else {		    	
					bullet.GetComponent<BulletBehaviour>().Fire(
							-transform.right,
							transform.position,
							6,
							velToAdd, 
							astronaut.gameObject
						);
					bullet.GetComponent<tk2dSprite>().FlipY = true;
			    	}
			shots--;
			// After every shot, CheckBullets starts the recharge particles as soon as the count
			// drops below capacity.
			CheckBullets();
			
		}
	}
	
	public override void AddPowerup(ResourceData rdata){
		shots = MAX_SHOTS;
		
		// Saved once, so adding the powerup again while it is active keeps the normal damage.
		if (!baseSaved){
			damageAmount = strikeBoxLeft.damage;
			strikeForceAmount = strikeBoxLeft.strikeForce;
			baseSaved = true;
		}
		
		strikeBoxLeft.damage = 1000;
		strikeBoxLeft.strikeForce = 10;
		
		strikeBoxRight.damage = 1000;
		strikeBoxRight.strikeForce = 10;
		
		CheckBullets();
	}
	
	public override void AddPowerup(int maxShots, bool inVehicle){
		this.inVehicle = inVehicle;
		MAX_SHOTS = maxShots;
		shots = MAX_SHOTS;
		
		if (initialized){
			// The base values are saved only once, so repeated pickups do not record the boosted
			// 1000 as normal damage.
			if (!baseSaved){
				damageAmount = strikeBoxLeft.damage;
				strikeForceAmount = strikeBoxLeft.strikeForce;
				baseSaved = true;
			}
			
			strikeBoxLeft.damage = 1000;
			strikeBoxLeft.strikeForce = 10;
			
			strikeBoxRight.damage = 1000;
			strikeBoxRight.strikeForce = 10;
		}
		
		// Before Awake, recharge is still null, so CheckBullets skips its particle step.
		CheckBullets();
	}
	
	public void EndPowerup(DamageData dData){
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		
		MessageSystem.RemoveListener<GameObject>("CharacterBoard", new Callback<GameObject>(CharacterBoard) );
		MessageSystem.RemoveListener<GameObject>("CharacterEject", new Callback<GameObject>(CharacterEject) );
		
		strikeBoxLeft.damage = damageAmount;
		strikeBoxLeft.strikeForce = strikeForceAmount;
		
		strikeBoxRight.damage = damageAmount;
		strikeBoxRight.strikeForce = strikeForceAmount;
		
		powerupAnimation.GetComponent<PowerupEffectScaler>().EndEffect(true);
		// Destroying the prefab root also removes the particle child under it.
		Destroy(recharge.transform.parent.gameObject);
			
		Destroy (this);
	}
	
	void CharacterBoard(GameObject player){
		// Uses the stored reference rather than a lookup by name.
		powerupAnimation.gameObject.SetActive(false);
	}
	
	void CharacterEject(GameObject player){
		powerupAnimation.gameObject.SetActive(true);
	}
	
	void CheckBullets(){
		// Changes the effect's scale only when shots crosses zero. Example: going from 1 to 0
		// shrinks it from (0.9,0.8) to (0.5,0), and a refill to 3 grows it back. Going from 3 to 2
		// leaves it unchanged.
		if ((shots > 0) != (lastShots > 0)){
			if (shots <= 0){
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(new Vector3(0.9f, 0.8f, 1), new Vector3(0.5f, 0f, 1f));
			}
			else
			{
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(new Vector3(0.5f, 0f, 1), new Vector3(0.9f, 0.8f, 1f));
			}
			lastShots = shots;
		}
		// Particles play while below capacity and stop at full. The isPlaying check avoids
		// restarting a running system after each shot.
		if (recharge != null){
			if (shots < MAX_SHOTS){
				if (!recharge.isPlaying)
					recharge.Play();
			}
			else {
				 recharge.Stop();
			}
		}
	}
}
