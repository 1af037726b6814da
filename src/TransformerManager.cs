/*
 * Runs a list of transformer objects that animate the manager's own transform or a tk2d color.
 * Awake binds each transformer to the manager through Init, which may start it, and PlayTransform
 * starts every transformer whose stateName matches. Each transformer is a ScriptableObject, so its
 * per-frame coroutine runs on the manager. The coroutine waits beginDelay, moves a progress value
 * from 0 to 1 at speed per second, waits endDelay, raises OnDone, clears currentRoutine and plays
 * nextState, which chains states. Stop halts a run early, skipping OnDone and nextState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tag stored by each subclass's OnEnable and exposed through Type; PlayTransform picks
/// transformers by stateName, not by this tag.
/// </summary>
public enum TransformerTypes
{
	MOVER,
	RELATIVE_MOVER,
	ROTATION,
	COLOR,
	TEXT
}

/*========================================================================
 	Transformer Manager
========================================================================*/
public class TransformerManager : MonoBehaviour
{
	/// <summary>
	/// Order matters: Awake initializes entries in list order, so playOnAwake transformers start in
	/// that order, and PlayTransform plays matches in the same order.
	/// </summary>
	[SerializeField]
	public List<BaseTransformer> transformers = new List<BaseTransformer>();

	/// <summary>
	/// Binds every transformer to this manager before any of them can play, and Init also starts
	/// the playOnAwake ones. A transformer instance holds a single owner and a single
	/// currentRoutine, so an instance listed under two managers stays bound to whichever manager
	/// initialized it last.
	/// </summary>
	void Awake()
	{
		foreach (BaseTransformer transformer in this.transformers)
			transformer.Init(this);
	}

	/// <summary>
	/// Plays every transformer of that state name; their coroutines run on this manager.
	/// </summary>
	public void PlayTransform(string stateName)
	{
		foreach (BaseTransformer transformer in this.transformers)
		{
			// Matching is exact, case-sensitive string equality, and a name with no match does
			// nothing. In the shown Play overrides, a matching transformer that is still running
			// ignores the call.
			if (transformer.stateName == stateName)
				transformer.Play();
		}
	}
}

/*========================================================================
 	Base Transformer
========================================================================*/
[System.Serializable]
public class BaseTransformer : ScriptableObject
{
	/// <summary>
	/// Group key: every transformer sharing it starts together when that state is played, so a move
	/// and a rotation with the same name run side by side.
	/// </summary>
	[SerializeField]
	public string stateName;
	
	/// <summary>
	/// The MonoBehaviour whose transform the movers and rotators animate, and on which every
	/// coroutine runs. Init or SetOwner must set it before Play.
	/// </summary>
	[SerializeField]
	protected TransformerManager owner;

	/// <summary>
	/// Written in each subclass's OnEnable, which Unity calls when the object is created or loaded,
	/// so any serialized value is replaced.
	/// </summary>
	[SerializeField]
	protected TransformerTypes type;
	public TransformerTypes Type { get { return this.type; } }
	
	/*========================================================================
	 	Public Properties
	========================================================================*/	
	[SerializeField]
	public bool playOnAwake;
	
	/// <summary>
	/// Played on the owner after this transformer finishes. An empty value ends the chain, and
	/// naming this transformer's own stateName loops it, because currentRoutine is cleared first.
	/// </summary>
	[SerializeField]
	public string nextState;

	/// <summary>
	/// Seconds waited before progress starts; zero or a negative value skips the wait.
	/// </summary>
	[SerializeField]
	public float beginDelay;

	/// <summary>
	/// Seconds waited after the last blend frame, before OnDone and nextState.
	/// </summary>
	[SerializeField]
	public float endDelay;
	/// <summary>
	/// Raised once per completed run, after endDelay and before nextState starts; Stop ends a run
	/// without raising it.
	/// </summary>
	public System.Action OnDone;
	
	/*========================================================================
	 	Protected Properties
	========================================================================*/
	protected Coroutine currentRoutine;
	
	
	/*========================================================================
	 	Methods
	========================================================================*/
	public void SetOwner(TransformerManager owner)
	{
		// Only rebinds the owner; unlike Init, it neither clamps speed nor honors playOnAwake.
		this.owner = owner;
	}
	
	/// <summary>
	/// Subclasses call this first so that owner is set before their own Play can run.
	/// </summary>
	public virtual void Init(TransformerManager owner)
	{
		this.owner = owner;
	}
	
	/// <summary>
	/// The base version does nothing. Subclasses start their coroutine here and guard on
	/// currentRoutine, so a second Play while running is ignored.
	/// </summary>
	public virtual void Play()
	{
	}
	
	/// <summary>
	/// Subclasses stop the coroutine on the owner and null currentRoutine so that a later Play can
	/// start again.
	/// </summary>
	public virtual void Stop()
	{
	}
}

/*========================================================================
 	Move Transformer
========================================================================*/
[System.Serializable]
public class MoveTransformer : BaseTransformer 
{
	/*========================================================================
	 	Enums
	========================================================================*/
	public enum MoveLerpType
	{
		/// <summary>
		/// LERP moves at a constant rate; SMOOTHSTEP eases in and out over the same duration.
		/// </summary>
		LERP,
		SMOOTHSTEP
	};

	/*========================================================================
	 	Public Properties
	========================================================================*/
	[SerializeField]
	public Vector3 startPosition;

	/// <summary>
	/// Both ends are absolute, so the object snaps to near startPosition on the first frame
	/// wherever it was.
	/// </summary>
	[SerializeField]
	public Vector3 targetPosition;
	
	[SerializeField]
	public float speed;

	[SerializeField]
	public MoveLerpType lerpType;
	
	/// <summary>
	/// Read only when Play starts; it decides between position and localPosition for the whole run.
	/// </summary>
	[SerializeField]
	public bool useWorldCordinates;

	/*========================================================================
	 	Methods
	========================================================================*/	
	void OnEnable()
	{
		this.type = TransformerTypes.MOVER;
	}
	
	public override void Init(TransformerManager owner)
	{
		base.Init(owner);
		// Negative speed becomes zero, which skips the blend instead of never finishing.
		this.speed = Mathf.Max(this.speed,0);

		if (this.playOnAwake)
			this.Play();
	}
	
	public override void Play()
	{
		if (this.currentRoutine == null)
		{
			if (useWorldCordinates)
				this.currentRoutine = this.owner.StartCoroutine(this.MoveWorld());
			else
				this.currentRoutine = this.owner.StartCoroutine(this.MoveLocal());
		}
	}
	
	public override void Stop()
	{
		if (this.currentRoutine != null)
		{
			this.owner.StopCoroutine(this.currentRoutine);
			this.currentRoutine = null;
		}
	}
	
	IEnumerator MoveLocal()
	{
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
		
		// lerp our value
		float amount = this.speed == 0 ? 1 : 0;
		// With speed zero, amount starts at 1, so no position is written; only the delays, OnDone
		// and nextState run.
		while (amount < 1)
		{
			// Example: speed 0.5 from (0,0,0) to (10,0,0) reaches amount 0.25 after half a second,
			// giving x 2.5 with LERP and 1.5625 with SMOOTHSTEP.
			amount += this.speed * Time.deltaTime;
			switch (this.lerpType)
			{
				case MoveLerpType.LERP:
					// Vector3.Lerp clamps amount, so the overshooting last frame lands exactly on
					// targetPosition.
					this.owner.transform.localPosition = this.Lerp(this.startPosition, this.targetPosition, amount); 
					break;
				case MoveLerpType.SMOOTHSTEP:
					this.owner.transform.localPosition = this.SmoothStep(this.startPosition, this.targetPosition, amount);
					break;
			}
			
			yield return null;
		}
		
		// wait if needed
		if (this.endDelay > 0)
			yield return new WaitForSeconds(this.endDelay);

		// notify any subscribers
		if (this.OnDone != null)
			this.OnDone();
		
		// Done
		this.currentRoutine = null;
		
		// do we have a transform to start next?
		if (!string.IsNullOrEmpty(this.nextState))
			this.owner.PlayTransform(this.nextState);
	}
	
	IEnumerator MoveWorld()
	{
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
		
		// lerp our value
		float amount = this.speed == 0 ? 1 : 0;
		while (amount < 1)
		{
			amount += this.speed * Time.deltaTime;
			switch (this.lerpType)
			{
				case MoveLerpType.LERP:
					// position is in world space, so a moving parent does not shift the path.
					this.owner.transform.position = this.Lerp(this.startPosition, this.targetPosition, amount); 
					break;
				case MoveLerpType.SMOOTHSTEP:
					this.owner.transform.position = this.SmoothStep(this.startPosition, this.targetPosition, amount);
					break;
			}
			
			yield return null;
		}
		
		// wait if needed
		if (this.endDelay > 0)
			yield return new WaitForSeconds(this.endDelay);

		// notify any subscribers
		if (this.OnDone != null)
			this.OnDone();
		
		// Done
		this.currentRoutine = null;
		
		// do we have a transform to start next?
		if (!string.IsNullOrEmpty(this.nextState))
			this.owner.PlayTransform(this.nextState);
	}
	
	Vector3 Lerp(Vector3 start, Vector3 target, float amount)
	{
		return Vector3.Lerp(start, target, amount);
	}
	
	Vector3 SmoothStep(Vector3 start, Vector3 target, float amount)
	{
		// Eases each axis separately; Mathf.SmoothStep clamps amount, so the result never passes
		// target.
		return new Vector3(Mathf.SmoothStep(start.x, target.x, amount), Mathf.SmoothStep(start.y, target.y, amount), Mathf.SmoothStep(start.z, target.z, amount));
	}
}



/*========================================================================
 	Relative Move Transformer
 	
========================================================================*/
[System.Serializable]
public class RelativeMoveTransformer : BaseTransformer 
{
	/*========================================================================
	 	Enums
	========================================================================*/
	public enum MoveLerpType
	{
		LERP,
		SMOOTHSTEP
	};

	/*========================================================================
	 	Public Properties
	========================================================================*/
	[SerializeField]
	public Vector3 moveAmount;
	
	
	[SerializeField]
	public float speed;

	[SerializeField]
	public MoveLerpType lerpType;
	
	[SerializeField]
	public bool useWorldCordinates;
	
	/*========================================================================
	 	Private Properties
	========================================================================*/
	Vector3 originalPosition;

	/*========================================================================
	 	Methods
	========================================================================*/	
	void OnEnable()
	{
		this.type = TransformerTypes.RELATIVE_MOVER;
	}
	
	public override void Init(TransformerManager owner)
	{
		base.Init(owner);
		this.speed = Mathf.Max(this.speed,0);

		if (this.playOnAwake)
			this.Play();
	}
	
	public override void Play()
	{
		if (this.currentRoutine == null)
		{
			if (useWorldCordinates)
				this.currentRoutine = this.owner.StartCoroutine(this.MoveWorld());
			else
				this.currentRoutine = this.owner.StartCoroutine(this.MoveLocal());
		}
	}
	
	public override void Stop()
	{
		if (this.currentRoutine != null)
		{
			this.owner.StopCoroutine(this.currentRoutine);
			this.currentRoutine = null;
		}
	}
	
	IEnumerator MoveLocal()
	{
		// The origin is read before beginDelay, so anything that moves the object during the delay
		// is overwritten on the first blend frame.
		originalPosition = owner.transform.localPosition;
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
		
		// lerp our value
		float amount = this.speed == 0 ? 1 : 0;
		while (amount < 1)
		{
			amount += this.speed * Time.deltaTime;
			switch (this.lerpType)
			{
				case MoveLerpType.LERP:
					// Example: from (2,1,0) with moveAmount (0,3,0), a run ends at (2,4,0). Played
					// again, it goes on to (2,7,0), because each run re-reads its origin.
					this.owner.transform.localPosition = originalPosition + this.Lerp(Vector3.zero, this.moveAmount, amount); 
					break;
				case MoveLerpType.SMOOTHSTEP:
					this.owner.transform.localPosition = originalPosition + this.SmoothStep(Vector3.zero, this.moveAmount, amount);
					break;
			}
			
			yield return null;
		}
		
		// wait if needed
		if (this.endDelay > 0)
			yield return new WaitForSeconds(this.endDelay);

		// notify any subscribers
		if (this.OnDone != null)
			this.OnDone();
		
		// Done
		this.currentRoutine = null;
		
		// do we have a transform to start next?
		if (!string.IsNullOrEmpty(this.nextState))
			this.owner.PlayTransform(this.nextState);
	}
	
	IEnumerator MoveWorld()
	{
		// Same as the local version, but the origin and every write use world position.
		originalPosition = owner.transform.position;
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
		
		// lerp our value
		float amount = this.speed == 0 ? 1 : 0;
		while (amount < 1)
		{
			amount += this.speed * Time.deltaTime;
			switch (this.lerpType)
			{
				case MoveLerpType.LERP:
					this.owner.transform.position = originalPosition + this.Lerp(Vector3.zero, this.moveAmount, amount); 
					break;
				case MoveLerpType.SMOOTHSTEP:
					this.owner.transform.position = originalPosition + this.SmoothStep(Vector3.zero, this.moveAmount, amount);
					break;
			}
			
			yield return null;
		}
		
		// wait if needed
		if (this.endDelay > 0)
			yield return new WaitForSeconds(this.endDelay);

		// notify any subscribers
		if (this.OnDone != null)
			this.OnDone();
		
		// Done
		this.currentRoutine = null;
		
		// do we have a transform to start next?
		if (!string.IsNullOrEmpty(this.nextState))
			this.owner.PlayTransform(this.nextState);
	}
	
	Vector3 Lerp(Vector3 start, Vector3 target, float amount)
	{
		return Vector3.Lerp(start, target, amount);
	}
	
	Vector3 SmoothStep(Vector3 start, Vector3 target, float amount)
	{
		return new Vector3(Mathf.SmoothStep(start.x, target.x, amount), Mathf.SmoothStep(start.y, target.y, amount), Mathf.SmoothStep(start.z, target.z, amount));
	}
}

/*========================================================================
 	Rotation Transformer
========================================================================*/
[System.Serializable]
public class RotationTransformer : BaseTransformer 
{
	/*========================================================================
	 	Enums
	========================================================================*/
	public enum LerpType
	{
		LERP,
		SMOOTHSTEP
	};
	
	/// <summary>
	/// NATURAL blends the raw numbers; SHORTEST uses Mathf.LerpAngle to go the short way round.
	/// </summary>
	public enum RotationType
	{
		NATURAL,
		SHORTEST
	};
	
	/// <summary>
	/// ABSOLUTE goes from startAngle to targetAngle; RELATIVE adds targetAngle as an offset to the
	/// rotation held when the run starts.
	/// </summary>
	public enum AngleType
	{
		ABSOLUTE,
		RELATIVE
	};


	/*========================================================================
	 	Public Properties
	========================================================================*/
	[SerializeField]
	public Vector3 startAngle;

	[SerializeField]
	public Vector3 targetAngle;
	
	/// <summary>
	/// Per-axis speed in progress per second; an axis with zero speed is not driven at all.
	/// </summary>
	[SerializeField]
	public Vector3 speed;

	[SerializeField]
	public LerpType lerpType;
	
	[SerializeField]
	public RotationType rotationType;
	
	[SerializeField]
	public AngleType angleType;
	
	/*========================================================================
	 	Private Properties
	========================================================================*/
	Vector3 originalRotation;

	/*========================================================================
	 	Methods
	========================================================================*/	
	void OnEnable()
	{
		this.type = TransformerTypes.ROTATION;
	}
	
	public override void Init(TransformerManager owner)
	{
		base.Init(owner);
		// Each axis is clamped separately, so a negative component turns that axis off.
		this.speed.x = Mathf.Max(this.speed.x,0);
		this.speed.y = Mathf.Max(this.speed.y,0);
		this.speed.z = Mathf.Max(this.speed.z,0);
		
		if (this.playOnAwake)
			this.Play();
	}
	
	public override void Play()
	{
		if (this.currentRoutine == null)
		{
			// start our active coroutine
			if(angleType == AngleType.ABSOLUTE)
				this.currentRoutine = this.owner.StartCoroutine(this.Rotate());
			// Two separate checks; AngleType has two values, so exactly one coroutine starts.
			if(angleType == AngleType.RELATIVE)
				this.currentRoutine = this.owner.StartCoroutine(this.RotateRelative());
		}
	}
	
	public override void Stop()
	{
		if (this.currentRoutine != null)
		{
			this.owner.StopCoroutine(this.currentRoutine);
			this.currentRoutine = null;
		}
	}
			
	IEnumerator Rotate()
	{
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
						
		// Each axis keeps its own progress, and an axis with zero speed starts at 1 so it never
		// holds the loop open.
		Vector3 amount = new Vector3(speed.x == 0 ? 1 : 0, speed.y == 0 ? 1 : 0, speed.z == 0 ? 1 : 0);
		
		// The loop runs until the slowest driven axis finishes; faster axes stay on their targets
		// because the blends clamp.
		while (amount.x < 1 || amount.y < 1 || amount.z < 1)
		{
			amount.x += speed.x * Time.deltaTime;
			amount.y += speed.y * Time.deltaTime;
			amount.z += speed.z * Time.deltaTime;
			
			// World Euler angles are read each frame, so axes with zero speed keep their current
			// values.
			Vector3 rot = owner.transform.eulerAngles;
			
			switch(this.rotationType)
			{
				case RotationType.NATURAL:
					// Example: z from 0 to 270 passes 135 at halfway.
					if(speed.x > 0) rot.x = Mathf.Lerp(startAngle.x, targetAngle.x, Lerp(amount.x));
					if(speed.y > 0) rot.y = Mathf.Lerp(startAngle.y, targetAngle.y, Lerp(amount.y));
					if(speed.z > 0) rot.z = Mathf.Lerp(startAngle.z, targetAngle.z, Lerp(amount.z));
					break;	
				case RotationType.SHORTEST:
					// LerpAngle from 0 to 270 goes the -90 way, passing -45 at halfway and ending
					// at -90, the same orientation as 270.
					if(speed.x > 0) rot.x = Mathf.LerpAngle(startAngle.x, targetAngle.x, Lerp(amount.x));
					if(speed.y > 0) rot.y = Mathf.LerpAngle(startAngle.y, targetAngle.y, Lerp(amount.y));
					if(speed.z > 0) rot.z = Mathf.LerpAngle(startAngle.z, targetAngle.z, Lerp(amount.z));
					break;
			}
			
			owner.transform.eulerAngles = rot;
			
			yield return null;
		}

		// wait if needed
		if (this.endDelay > 0)
			yield return new WaitForSeconds(this.endDelay);
		
		// notify any subscribers
		if (this.OnDone != null)
			this.OnDone();
		
		// Done
		this.currentRoutine = null;
		
		// do we have a transform to start next?
		if (!string.IsNullOrEmpty(this.nextState))
			this.owner.PlayTransform(this.nextState);
	}
	
	IEnumerator RotateRelative()
	{
		// The origin is captured before beginDelay, as in the relative mover.
		originalRotation = owner.transform.eulerAngles;
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
			
		Vector3 amount = new Vector3(speed.x == 0 ? 1 : 0, speed.y == 0 ? 1 : 0, speed.z == 0 ? 1 : 0);
		
		while (amount.x < 1 || amount.y < 1 || amount.z < 1)
		{
			amount.x += speed.x * Time.deltaTime;
			amount.y += speed.y * Time.deltaTime;
			amount.z += speed.z * Time.deltaTime;
			
			Vector3 rot = owner.transform.eulerAngles;
			
			switch(this.rotationType)
			{
				case RotationType.NATURAL:
					// Adds the blended offset to the starting rotation: an offset of 90 from 30
					// ends at 120.
					if(speed.x > 0) rot.x = originalRotation.x + Mathf.Lerp(0, targetAngle.x, Lerp(amount.x));
					if(speed.y > 0) rot.y = originalRotation.y + Mathf.Lerp(0, targetAngle.y, Lerp(amount.y));
					if(speed.z > 0) rot.z = originalRotation.z + Mathf.Lerp(0, targetAngle.z, Lerp(amount.z));
					break;	
				case RotationType.SHORTEST:
					// With SHORTEST, an offset of 270 ends at the original angle minus 90.
					if(speed.x > 0) rot.x = originalRotation.x + Mathf.LerpAngle(0, targetAngle.x, Lerp(amount.x));
					if(speed.y > 0) rot.y = originalRotation.y + Mathf.LerpAngle(0, targetAngle.y, Lerp(amount.y));
					if(speed.z > 0) rot.z = originalRotation.z + Mathf.LerpAngle(0, targetAngle.z, Lerp(amount.z));
					break;
			}
			
			owner.transform.eulerAngles = rot;
			
			yield return null;
		}

		// wait if needed
		if (this.endDelay > 0)
			yield return new WaitForSeconds(this.endDelay);
		
		// notify any subscribers
		if (this.OnDone != null)
			this.OnDone();
		
		// Done
		this.currentRoutine = null;
		
		// do we have a transform to start next?
		if (!string.IsNullOrEmpty(this.nextState))
			this.owner.PlayTransform(this.nextState);
	}
	
	/// <summary>
	/// Maps raw progress to the blend factor. Both branches clamp to the range 0 to 1. At 0.25,
	/// LERP gives 0.25 and SMOOTHSTEP gives 0.15625; both give 0.5 at 0.5.
	/// </summary>
	float Lerp(float amount)
	{
		float val = 0.0f;
		switch (this.lerpType)
		{
			case LerpType.LERP:
				val = Mathf.Lerp(0, 1, amount); 
				break;
			case LerpType.SMOOTHSTEP:
				val = Mathf.SmoothStep(0, 1, amount);
				break;
		}
		
		return val;
	}
}
