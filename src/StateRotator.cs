/*
 * Turns a transform about z between named angles, one state at a time, driven from Update.
 * ChangeRotationState takes the last blended angle as the start, resets the timers and sets
 * isRotating. Update waits out startDelay and calls Rotate each frame until rotTime reaches 1.
 * Rotate then raises OnStateEnd and may chain to nextRotationName. Start applies startingStateName
 * when it is not empty.
 */
using UnityEngine;
using System;

	[System.Serializable]
public struct RotationState
{
	public string name;
	public float targetAngle;
	[HideInInspector] public float currentAngle;
	public float rotationSpeed;
	public float startDelay;
	public bool useNextRotation;
	public string nextRotationName;
	
	public float RealAngle
	{
		get
		{
			// Wraps by one turn only: -90 gives 270 and 450 gives 90, but -450 gives -90.
			float angle = this.targetAngle;
			if(angle < 0f)
			{
				angle += 360f;
			}
			if(angle >= 360f)
			{
				angle -= 360f;
			}
			return angle;
		}
	}
}

public class StateRotator : MonoBehaviour
{
	public RotationState[] rotationStates;
	RotationState currentState;
	
	internal bool isRotating = false;
	private float startAngle = 0;
	
	private float startTimer = 0;
	private float rotTime = 0;
	
	public Action<string> OnStateEnd = null;
	
	public bool debugg=false;
	
	public string startingStateName = "";
		
	void Start()
	{
		if(startingStateName.Length > 0)
		{
			foreach(RotationState state in rotationStates)
			{
				if(state.name == startingStateName)
				{
					this.ChangeRotationState(state);
				}
			}
		}
	}
	
	void Update()
	{
		if(isRotating)
		{
			this.startTimer += Time.deltaTime;
			if(this.startTimer > currentState.startDelay)
			{
				this.Rotate();
			}
		}
	}
	
	
	void Rotate()
	{
		if(debugg)
		{
			Debug.Log("angle"+transform.rotation.eulerAngles.z);
		}
		// rotTime grows by rotationSpeed per second, and the angles blend as plain numbers, not
		// the short way round: going from 350 to 10 turns back 340 degrees.
		this.currentState.currentAngle = Mathf.SmoothStep(this.startAngle, this.currentState.targetAngle, this.rotTime += this.currentState.rotationSpeed*Time.deltaTime);
		
		// Only z is set, so any x or y rotation is replaced by zero.
		transform.localRotation = Quaternion.Euler(0f,0f,currentState.currentAngle );
			
		if(this.rotTime >= 1f)
		{			
			this.isRotating = false;
			if(OnStateEnd != null)
			{
				OnStateEnd(currentState.name);
			}
			if(currentState.useNextRotation)
			{
				this.ChangeRotationState(currentState.nextRotationName);
			}
		}
	}
	
	public void ChangeRotationState(string stateName)
	{
		foreach(RotationState state in rotationStates)
		{	
			if(state.name == stateName)
			{
				this.ChangeRotationState(state);
			}
		}
	}
	
	public void ChangeRotationState(RotationState state)
	{
		if(this.currentState.name == state.name)
			return;			
		
		// currentAngle starts at 0, not at the transform's angle, so the first rotation always
		// begins from 0.
		this.startAngle = currentState.currentAngle;
		this.currentState = state;
		this.startTimer = 0f;
		this.rotTime = 0f;
		this.isRotating = true;
	}
	
	public void InstantChangeRotationState(string stateName)
	{
		if(this.currentState.name == stateName)
			return;
		
		foreach(RotationState state in rotationStates)
		{
			if(state.name == stateName)
			{
				this.currentState = state;
				this.rotTime = 0f;
				this.startTimer = 0f;
				// Jumps straight to the target and cancels any running turn. Every matching entry
				// is applied, so the last duplicate wins.
				this.isRotating = false;
				transform.localRotation = Quaternion.Euler(0f,0f,currentState.targetAngle);
				currentState.currentAngle = currentState.targetAngle;
			}
		}
	}
}
