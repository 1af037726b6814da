/*
 * A punch powerup that fires pooled bullets. While shots remain, it sets both strike boxes to 1000
 * damage and strike force 10. The boxes' normal values are saved on the first AddPowerup. They are
 * restored when the last shot is fired or the player dies, and the component then removes itself.
 * AddPowerup(int, bool) may run before Awake. In that case it only records the shot count and
 * vehicle flag, and Awake replays it if inVehicle was set. Boarding hides the attached effect and
 * ejecting shows it.
 */
using UnityEngine;

public class PowerupProjectileBehaviour : AbstractPunchPowerup {
	StrikeBox strikeBoxLeft;
	StrikeBox strikeBoxRight;
	
	int damageAmount;
	float strikeForceAmount;
	
	AstronautBehaviour astronaut;
	CharacterStrike characterStrike;
	
	GameObject powerupAnimation;
	
	GameObjectPoolHandle bullets;
	/// <summary>
	/// AddPowerup(int, bool) overwrites this, so it holds the current capacity rather than a fixed
	/// value.
	/// </summary>
	private int MAX_SHOTS = 3;
	int shots = 3;
	int lastShots = 3;
	
	bool inVehicle = false;
	/// <summary>
	/// Set once Awake has found the strike boxes. Before that, AddPowerup(int, bool) must not touch
	/// them.
	/// </summary>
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
		powerupAnimation.transform.position += transform.position;
		
		powerupAnimation.transform.parent = transform;
		
		bullets = GameObjectPool.SetUpPool(Resources.Load<GameObject>("Prefabs/Bullets/PunchBullet"));
		
		astronaut = GetComponent<AstronautBehaviour>();
		characterStrike = GetComponent<CharacterStrike>();
		audioSource = GetComponent<AudioSource>();
		
		initialized = true;
		
		// Replays the vehicle setup with the capacity recorded before Awake, then hides the effect
		// as if boarding.
		if (inVehicle){
			AddPowerup(MAX_SHOTS, true);
			CharacterBoard(this.gameObject);
		}
	}
	
	void Update(){
		// With no shots left, the saved normal values are written back, but only after the current
		// strike ends.
		if (shots <= 0 && !characterStrike.IsStriking){
			strikeBoxLeft.damage = damageAmount;
			strikeBoxLeft.strikeForce = strikeForceAmount;
			
			strikeBoxRight.damage = damageAmount;
			strikeBoxRight.strikeForce = strikeForceAmount;
		}
	}
	
	public override void Fire(float direction){
		GameObject bullet = bullets.Generate();
		bullet.transform.position = transform.position;
		
		// The bullet gets extra speed only when the astronaut is moving toward the firing side.
		// Example: direction 1 and velocity (3,0,0) give dot 3 > 0, so velToAdd =
		// transform.right*3. With (-3,0,0), velToAdd stays zero.
		Vector3 astroVel = astronaut.GetComponent<CharacterMotor4>().RelativeVelocity;
		
		Vector3 velToAdd = Vector3.zero;
		if (Vector3.Dot(new Vector3(direction, 0), astroVel) > 0){
			// The test uses the world x axis, but the added speed runs along transform.right and
			// uses the full speed, including any vertical part.
			velToAdd = direction * transform.right * astroVel.magnitude;
		}
		// A positive direction fires along transform.right with an unflipped sprite. Any other
		// value fires along -transform.right with FlipY set.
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
		// Firing the last shot ends the powerup at once, which restores the saved values and
		// removes the component.
		shots--;
		if (shots <= 0)
			EndPowerup(new DamageData());
	}
	
	public override void AddPowerup(ResourceData rdata){
		// Refills to the current capacity, which is 3 unless AddPowerup(int, bool) changed it.
		shots = MAX_SHOTS;
		
		// Saved once, so adding the powerup again while it is active keeps the normal damage.
		if (!baseSaved){
			damageAmount = strikeBoxLeft.damage;
			strikeForceAmount = strikeBoxLeft.strikeForce;
			baseSaved = true;
		}
		
		// The boost overwrites the box values instead of adding to them, so repeated pickups do
		// not stack.
		strikeBoxLeft.damage = 1000;
		strikeBoxLeft.strikeForce = 10;
		
		strikeBoxRight.damage = 1000;
		strikeBoxRight.strikeForce = 10;
	}
	
	public override void AddPowerup(int maxShots, bool inVehicle){
		this.inVehicle = inVehicle;
		MAX_SHOTS = maxShots;
		shots = MAX_SHOTS;
		
		// Before Awake the strike boxes are not yet looked up, so only the count and flag are
		// stored here.
		if (initialized){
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
	}
	
	public void EndPowerup(DamageData dData){
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		
		MessageSystem.RemoveListener<GameObject>("CharacterBoard", new Callback<GameObject>(CharacterBoard) );
		MessageSystem.RemoveListener<GameObject>("CharacterEject", new Callback<GameObject>(CharacterEject) );
		
		// Writes back the values saved by AddPowerup. If nothing was saved, these fields still
		// hold their default of zero.
		strikeBoxLeft.damage = damageAmount;
		strikeBoxLeft.strikeForce = strikeForceAmount;
		
		strikeBoxRight.damage = damageAmount;
		strikeBoxRight.strikeForce = strikeForceAmount;
		
		// The effect object is handed to its scaler to end, instead of being destroyed here.
		powerupAnimation.GetComponent<PowerupEffectScaler>().EndEffect(true);
		
		
		Destroy (this);
	}
	
	void CharacterBoard(GameObject player){
		// Finds the effect by its clone's default name rather than through the powerupAnimation
		// field.
		transform.FindChild("PowerupAnimation(Clone)").gameObject.SetActive(false);
	}
	
	void CharacterEject(GameObject player){
		transform.FindChild("PowerupAnimation(Clone)").gameObject.SetActive(true);
	}
	
	void CheckBullets(){
		// Reacts only when shots crosses zero compared with lastShots. Emptying squashes the
		// effect's y scale from 1 to 0.1, and refilling restores it. lastShots changes only on
		// such a crossing.
		if ((shots > 0) != (lastShots > 0)){
			if (shots <= 0){
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(Vector3.one, new Vector3(1f, 0.1f, 1f));
			}
			else
			{
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(new Vector3(1f, 0.1f, 1f), Vector3.one);
			}
			lastShots = shots;
		}
	}
}
