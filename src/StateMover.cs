/*
 * Slides a transform between named 2D positions, one state at a time, driven from Update.
 * ChangeMovementState takes the last blended position as the start, resets both timers and sets
 * isMoving. Update waits out the state's startDelay, then calls Move each frame until moveTime
 * reaches 1. Move then raises OnStateEnd and, when useNextMovement is set, switches to
 * nextMovementName, which chains moves. A PlaySound message is broadcast on the first Move frame
 * while soundPlayed is clear.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct MovementState
{
	public string name;
	public Vector2 targetPosition;
	[HideInInspector] public Vector2 currentPosition;
	public float movementSpeed;
	public float startDelay;
	public bool useNextMovement;
	public string nextMovementName;
	public bool playOnAwake;
}

public class StateMover : MonoBehaviour 
{
	public MovementState[] movementStates;
	public AudioClip shakeSound;
	MovementState currentState;

	Vector2 startPosition = Vector2.zero;
	
	internal bool isMoving = false;
	
	private float startTimer = 0f;
	
	private float moveTime = 0f;

	bool soundPlayed = false;
	
	private float minVolume = 0.2f;
	private float maxVolume = 0.6f;
	
	public Action<string> OnStateEnd = null;
	
	public bool debugg=false;
	
	// Use this for initialization
	void Awake () 
	{
		// Converting to Vector2 drops z; the first move starts from this local position.
		currentState.currentPosition = transform.localPosition;
		this.startPosition = transform.localPosition;
	}
	
	// Use this for initialization
	void Start () 
	{
		foreach(MovementState state in movementStates)
		{
			if(state.playOnAwake)
			{
				this.ChangeMovementState(state);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isMoving)
		{
			this.startTimer += Time.deltaTime;
			if(this.startTimer > currentState.startDelay)
			{
				this.Move();
			}
			else
			{
				// soundPlayed is cleared only on frames still inside the delay. A move whose delay
				// is shorter than one frame, and that follows an earlier move, therefore
				// broadcasts no sound.
				soundPlayed = false;
			}
		}
	}	
	
	void Move()
	{
		if(!soundPlayed)
		{
			if(shakeSound)
			{
				MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", shakeSound, UnityEngine.Random.Range(minVolume,maxVolume), UnityEngine.Random.Range(0.1f,1.0f));
			}
			soundPlayed = true;
		}
		
		if(debugg)
		{
			Debug.Log("Position "+transform.localPosition);
		}
		
		// moveTime grows by movementSpeed per second, and SmoothStep clamps and eases it. Speed 2
		// gives a half-second move, and at moveTime 0.25 the eased factor is 0.15625.
		this.currentState.currentPosition = Vector2.Lerp(this.startPosition, this.currentState.targetPosition, Mathf.SmoothStep(0f, 1f, this.moveTime += this.currentState.movementSpeed*Time.deltaTime));
		
		transform.localPosition = new Vector3(this.currentState.currentPosition.x, this.currentState.currentPosition.y, transform.localPosition.z);
			
		if(this.moveTime >= 1f)
		{			
			this.isMoving = false;
			if(OnStateEnd != null)
			{
				OnStateEnd(currentState.name);
			}
			if(currentState.useNextMovement)
			{
				this.ChangeMovementState(currentState.nextMovementName);
			}
		}
	}
	
	public void ChangeMovementState(string stateName)
	{
		foreach(MovementState state in movementStates)
		{	
			// The first matching entry wins, because a later duplicate hits the same-name guard; a
			// name with no match changes nothing.
			if(state.name == stateName)
			{
				this.ChangeMovementState(state);
			}
		}
	}
	
	public void ChangeMovementState(MovementState state)
	{
		// The name is compared even after the current state has finished, so replaying the same
		// state needs a switch to another state first.
		if(this.currentState.name == state.name)
			return;			
		
		this.startPosition = currentState.currentPosition;
		this.currentState = state;
		this.startTimer = 0f;
		this.moveTime = 0f;
		this.isMoving = true;
	}
	
	public void InstantChangeMovementState(string stateName)
	{
		foreach(MovementState state in movementStates)
		{
			if(state.name == stateName)
			{
				this.currentState = state;
				// isMoving is left as it was. If a move was running, its next Move after the new
				// delay lands on the target, ends at once and fires OnStateEnd and any chained
				// state. Every matching entry is applied, so the last duplicate wins.
				this.moveTime = 1;
				this.startTimer = 0;
				transform.localPosition = new Vector3(currentState.targetPosition.x, currentState.targetPosition.y, transform.localPosition.z);
				currentState.currentPosition = currentState.targetPosition;
			}
		}
	}
	
	public void SetVolume(float minVal, float maxVal)
	{
		minVolume = minVal;
		maxVolume = maxVal;
	}
}
