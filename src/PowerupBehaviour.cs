/*
 * A timed boost to the character's punches. Each AddPowerup stacks rdata.amount onto the damage
 * and strike force of both strike boxes, enlarges the attached effect sprite and restarts the
 * timer. The boost ends when delay seconds pass without another AddPowerup, or when the player
 * dies. Ending subtracts the whole bonus, removes the listeners, destroys the effect and removes
 * the component. Boarding hides the effect and ejecting shows it again.
 */
using UnityEngine;

public class PowerupBehaviour : MonoBehaviour {
	
	StrikeBox strikeBoxLeft, strikeBoxRight;
	int damageAmount;
	float strikeForceAmount;
	public float delay = 10;
	float currentTime = 0;
	GameObject powerupAnimation;
	AudioSource audioSource;
	
	public AudioClip activateSound;
	public AudioClip deactivateSound;

	/// <summary>
	/// This is the total bonus currently added to each box, not the box's full damage.
	/// </summary>
	public int DamageAmount {
		get {
			return damageAmount;
		}
	}
	
	public float StrikeForceAmount {
		get {
			return strikeForceAmount;
		}
	}

	// Use this for initialization
	void Awake () {
		MessageSystem.AddListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		
		MessageSystem.AddListener<GameObject>("CharacterBoard", new Callback<GameObject>(CharacterBoard) );
		MessageSystem.AddListener<GameObject>("CharacterEject", new Callback<GameObject>(CharacterEject) );
		
		strikeBoxLeft = transform.FindChild("LeftStrikeBox").GetComponent<StrikeBox>();
		strikeBoxRight = transform.FindChild("RightStrikeBox").GetComponent<StrikeBox>();
		
		powerupAnimation = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/PowerupAnimation"));
		powerupAnimation.transform.eulerAngles = transform.eulerAngles;
		// The prefab's own position becomes an offset from the character. Setting parent
		// afterwards keeps that world position.
		powerupAnimation.transform.position += transform.position;
		powerupAnimation.transform.parent =  transform;
		
		audioSource = GetComponent<AudioSource>();
	}
	
	void Update(){
		currentTime += Time.deltaTime;
		// The check is strict, so with delay 10 the boost ends on the first frame after more than
		// 10 seconds have built up.
		if (currentTime > delay) {
			EndPowerup(new DamageData());
		}
	}
	
	/// <summary>
	/// The old bonus is taken off before the new total is added, so each box carries exactly one
	/// copy. Example: bonus 2 and amount 3 subtracts 2, makes the bonus 5, then adds 5, leaving
	/// each box at base+5.
	/// </summary>
	public void AddPowerup(ResourceData rdata){
		strikeBoxLeft.damage -= damageAmount;
		strikeBoxLeft.strikeForce -= strikeForceAmount;
		
		strikeBoxRight.damage -= damageAmount;
		strikeBoxRight.strikeForce -= strikeForceAmount;
		
		damageAmount += rdata.amount;
		strikeForceAmount += rdata.amount;
		
		strikeBoxLeft.damage += damageAmount;
		strikeBoxLeft.strikeForce += strikeForceAmount;
		
		strikeBoxRight.damage += damageAmount;
		strikeBoxRight.strikeForce += strikeForceAmount;
		
		currentTime = 0;
		
		// Each stack makes the effect sprite 0.2 larger in x and y.
		powerupAnimation.GetComponent<tk2dSprite>().scale += new Vector3(0.2f, 0.2f, 0);
		
		if (audioSource && activateSound)
			audioSource.PlayOneShot(activateSound);
	}
	
	public void EndPowerup(DamageData dData){
		// This subtracts only what AddPowerup added, so changes from elsewhere to the boxes
		// survive.
		strikeBoxLeft.damage -= damageAmount;
		strikeBoxLeft.strikeForce -= strikeForceAmount;
		
		strikeBoxRight.damage -= damageAmount;
		strikeBoxRight.strikeForce -= strikeForceAmount;
		
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", new Callback<DamageData>(EndPowerup) );
		Destroy(powerupAnimation);
		
		if (audioSource && deactivateSound)
			audioSource.PlayOneShot(deactivateSound);
		
		MessageSystem.RemoveListener<GameObject>("CharacterBoard", new Callback<GameObject>(CharacterBoard) );
		MessageSystem.RemoveListener<GameObject>("CharacterEject", new Callback<GameObject>(CharacterEject) );
		Destroy (this);
	}
	
	void CharacterBoard(GameObject player){
		// The effect is found by its clone's default name, so renaming the instance breaks this
		// lookup.
		transform.FindChild("PowerupAnimation(Clone)").gameObject.SetActive(false);
	}
	
	void CharacterEject(GameObject player){
		transform.FindChild("PowerupAnimation(Clone)").gameObject.SetActive(true);
	}

}
