/*
 * Uses the same state flow as the z-only rotator, but each state carries an axis mask. The blended
 * angle is written only into the Euler components whose mask value is positive. No state starts on
 * its own; nothing turns until ChangeRotationState or InstantChangeRotationState is called. A
 * finished state raises OnStateEnd and may chain to nextRotationName.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct RotationState3D
{
	public string name;
	public float targetAngle;
	/// <summary>
	/// Only the sign matters: a positive component is driven, while zero or negative is left alone.
	/// For example, (0,1,1) puts the same angle on y and z.
	/// </summary>
	public Vector3 axis;
	[HideInInspector] public float currentAngle;
	public float rotationSpeed;
	public float startDelay;
	public bool useNextRotation;
	public string nextRotationName;
	
	public float RealAngle
	{
		get
		{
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

public class StateRotator3D : MonoBehaviour
{
	public RotationState3D[] rotationStates;
	RotationState3D currentState;
	
	internal bool isRotating = false;
	private float startAngle = 0;
	
	private float startTimer = 0;
	private float rotTime = 0;
	
	public Action<string> OnStateEnd = null;
	
	public bool debugg=false;
		
	void Start()
	{
		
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
		// rotTime grows by rotationSpeed per second: speed 0.5 turns from 0 to 90 in two seconds
		// and passes 45 at one second.
		this.currentState.currentAngle = Mathf.SmoothStep(this.startAngle, this.currentState.targetAngle, this.rotTime += this.currentState.rotationSpeed*Time.deltaTime);
		
		this.ApplyRotation(currentState.currentAngle);
		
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
		foreach(RotationState3D state in rotationStates)
		{	
			if(state.name == stateName)
			{
				this.ChangeRotationState(state);
			}
		}
	}
	
	public void ChangeRotationState(RotationState3D state)
	{
		if(this.currentState.name == state.name)
			return;			
		
		// The default currentAngle is 0, so the first rotation starts from 0 whatever the object's
		// angle.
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
		
		foreach(RotationState3D state in rotationStates)
		{
			if(state.name == stateName)
			{
				this.currentState = state;
				this.rotTime = 0f;
				this.startTimer = 0f;
				this.isRotating = false;
				// currentState is assigned before this call because ApplyRotation reads the new
				// state's axis.
				this.ApplyRotation(currentState.targetAngle);
				currentState.currentAngle = currentState.targetAngle;
			}
		}
	}
	
	void ApplyRotation(float angle)
	{
		// Reads the current Euler angles so that components outside the mask keep their values;
		// Unity reports them in the range 0 to 360.
		Vector3 v3 = transform.localRotation.eulerAngles;
		v3.x = this.currentState.axis.x > 0f ? angle : v3.x;
		v3.y = this.currentState.axis.y > 0f ? angle : v3.y;
		v3.z = this.currentState.axis.z > 0f ? angle : v3.z;
		transform.localRotation = Quaternion.Euler(v3);
	}
}
