/*
 * Hands out a resource in timed ticks to a Player-tagged object in its charge zone. The charger
 * works only while its throwable state is IDLE and charge remains. Entering the activate zone
 * switches it on, and entering the charge zone picks the target. Each Update runs the timer and
 * re-derives the trigger, animation and timer state. Each tick sends TakeItem up the target's
 * hierarchy. The stock drops in ItemReply, either at once or, when requireReply is set, only when
 * something invokes it.
 */
using UnityEngine;

public class ChargerBehaviour : MonoBehaviour {
	public ResourceTypes 	resourceType;
	tk2dSpriteAnimator		animator;
	public bool				isInfiniteAmount;
	public int				chargeAmount = 1;
	public float			chargeTick = 1;
	public int				chargeTickAmount = 1;
	GameObject				chargeTarget;
	bool					isCharging;
	bool					isActivated;
	ResourceData			rData;
	public bool				requireReply;
	ThrowableBehaviour		throwable;
	
	internal GameObject		chargeTrigger;
	internal GameObject		activateTrigger;
	EventTimer				timer;
	AudioSource 			audioSource;
	
	
	public AudioClip		activateSound;
	public AudioClip		deactivateSound;
	public AudioClip		breakSound;
	public AudioClip		chargeSound;
	
	
	// Use this for initialization
	void Start () {
		timer = new EventTimer(chargeTick, DoCharge);
		
		chargeTrigger = transform.FindChild("ChargeTrigger").gameObject;
		chargeTrigger.GetComponent<TargetSensor>().OnTriggerEnterEvent += ChargerTriggerEnter;
		chargeTrigger.GetComponent<TargetSensor>().OnTargetLeftRadiusEvent += ChargerTriggerExit;
		
		activateTrigger = transform.FindChild("ActivateTrigger").gameObject;
		activateTrigger.GetComponent<TriggerSensorEnter>().OnTriggerEnterEvent += ActivateTriggerEnter;
		activateTrigger.GetComponent<TriggerSensorExit>().OnTriggerExitEvent += ActivateTriggerExit;
		
		throwable = GetComponent<ThrowableBehaviour>();
		// This is built once, so each TakeItem carries chargeTickAmount, and editing the public
		// fields after Start does not change it.
		rData = new ResourceData(gameObject, resourceType, chargeTickAmount, requireReply);
		
		animator = GetComponent<tk2dSpriteAnimator>();
		
		// Keeps the charger's own collider and its two trigger children from colliding with one
		// another.
		Physics.IgnoreCollision(GetComponent<Collider>(), chargeTrigger.GetComponent<Collider>());
		Physics.IgnoreCollision(GetComponent<Collider>(), activateTrigger.GetComponent<Collider>());
		Physics.IgnoreCollision(activateTrigger.GetComponent<Collider>(), chargeTrigger.GetComponent<Collider>());
		
		// A charger set to zero or less starts with one unit; otherwise CheckThrowState would
		// never enable its activate zone.
		if (chargeAmount <= 0) chargeAmount = 1;
		
		audioSource = GetComponent<AudioSource>();
		audioSource.clip = chargeSound;
	}
	
	
	// Update is called once per frame
	void Update () {
		timer.Update();
		
		CheckThrowState();
	}
	void DoCharge () {
		if (chargeTarget != null) {
			// A target that has been deactivated is dropped, which stops the timer on the next
			// CheckThrowState.
			if (chargeTarget.activeSelf) {
				// The stock is checked before sending, so a tick can overshoot: with 5 units and
				// chargeTickAmount 2 it sends at 5, 3 and 1, leaving -1.
				if (isInfiniteAmount || chargeAmount > 0)  {
					chargeTarget.SendMessageUpwards("TakeItem", rData, SendMessageOptions.DontRequireReceiver);
					if (!rData.requireReply) {
						ItemReply();
					}
					 
				}
				timer.delay = chargeTick;
			}else chargeTarget = null;
		}
	}
	
	void ItemReply () {
		if (!isInfiniteAmount)
			chargeAmount -= chargeTickAmount;
		
		if(!audioSource.isPlaying && chargeSound)
			audioSource.Play();
			
	}
	
	void CheckThrowState () {
		// Any state but IDLE, or an empty stock, shuts everything down, and the deactivate sound
		// plays only if the charger was active. Infinite chargers pass the stock test because
		// their count is never decremented below the one that Start guarantees.
		if (throwable.state == ThrowableStates.IDLE && chargeAmount > 0) {
			activateTrigger.SetActive(true);
		}
			
		else {
			if (deactivateSound && isActivated) {
				audioSource.Stop();
				audioSource.PlayOneShot(deactivateSound);
			}
			isActivated = false;
			activateTrigger.SetActive(false);
			timer.Stop();
			isCharging = false;
			chargeTrigger.SetActive(false);
		}
		
		if (isActivated) {
			chargeTrigger.SetActive(true);
			animator.Play("Active");
		}
			
		if (!isActivated) {
			chargeTrigger.SetActive(false);
			
			animator.Play("Deactive");
		}
			
			
		// The timer runs only while a target is held; both tests run every frame, so a lost target
		// stops it at once.
		if (isCharging && chargeTarget != null)
			timer.Start();
		if(!isCharging || chargeTarget == null)
			timer.Stop();
		
	}
	
	void ActivateTriggerEnter (Collider col) {
		if(throwable.state == ThrowableStates.IDLE) {
			isActivated = true;
			if (activateSound)
				audioSource.PlayOneShot(activateSound);
		}
	}
	void ActivateTriggerExit (Collider col) {
		// Any collider leaving switches the charger off, whatever its tag.
		isActivated = false;
	}
	
	void ChargerTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Player") {
			chargeTarget = col.gameObject;
			isCharging = true;
			// A short first delay makes the first charge come soon after entry; DoCharge sets the
			// delay back to chargeTick after each tick.
			timer.delay = 0.1f;
		}
	}
	
	void ChargerTriggerExit (Collider col) {
		if (col.gameObject.tag == "Player") {
			isCharging = false;
			chargeTarget = null;
			
			if(audioSource.isPlaying)
				audioSource.Stop();
		}
	}
}
