/*
 * Scales a transform on masked axes between named values, using the same state flow as the
 * rotators. ChangeScalingState starts from the last blended scale. Update waits out startDelay and
 * then calls Scale each frame. A finished state raises OnStateEnd and may chain to
 * nextScalingName. Awake starts startingState when startOnAwake is set.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct ScalingState3D
{
	public string name;
	public float targetScale;
	/// <summary>
	/// Positive components are driven; zero or negative ones keep the transform's current scale on
	/// that axis.
	/// </summary>
	public Vector3 axis;
	[HideInInspector] public float currentScale;
	public float scalingSpeed;
	public float startDelay;
	public bool useNextScaling;
	public string nextScalingName;
}

public class StateScaler3D : MonoBehaviour
{
	public string startingState;
	public bool startOnAwake;
	public ScalingState3D[] scalingStates;
	ScalingState3D currentState;
	
	internal bool isScaling = false;
	private float startTimer = 0;
	
	private float scaleTime = 0;
	
	public Action<string> OnStateEnd = null;
	
	public bool debugg=false;
	
	/// <summary>
	/// Serves as both the initial scale value and the start of each transition. ChangeScalingState
	/// overwrites it with the last blended scale, so the inspector value matters only until the
	/// first change.
	/// </summary>
	public float startScale = 1f;
		
	void Awake()
	{
		currentState.currentScale = startScale;
		// The first transition starts from startScale, not from the transform's actual scale.
		if(startOnAwake && startingState != string.Empty)
		{	
			currentState.currentScale = startScale;
			this.ChangeScalingState(startingState);	
		}
	}
		
	
	void Start()
	{
		
	}
	
	void Update()
	{
		if(isScaling)
		{
			this.startTimer += Time.deltaTime;
			if(this.startTimer > currentState.startDelay)
			{
				this.Scale();
			}
		}
	}
	
	
	void Scale()
	{
		if(debugg)
		{
			Debug.Log("scale "+transform.localScale);
		}
		// Example: with startScale 1, targetScale 2 and speed 4, the scale finishes in a quarter
		// second and passes 1.5 at halfway.
		this.currentState.currentScale = Mathf.SmoothStep(this.startScale, this.currentState.targetScale, this.scaleTime += this.currentState.scalingSpeed*Time.deltaTime);
		
		this.ApplyScaling(currentState.currentScale);
		
		if(this.scaleTime >= 1f)
		{			
			this.isScaling = false;
			if(OnStateEnd != null)
			{
				OnStateEnd(currentState.name);
			}
			if(currentState.useNextScaling)
			{
				this.ChangeScalingState(currentState.nextScalingName);
			}
		}
	}
	
	public void ChangeScalingState(string stateName)
	{
		foreach(ScalingState3D state in scalingStates)
		{	
			if(state.name == stateName)
			{
				this.ChangeScalingState(state);
			}
		}
	}
	
	public void ChangeScalingState(ScalingState3D state)
	{
		if(this.currentState.name == state.name)
			return;			
		
		this.startScale = currentState.currentScale;
		this.currentState = state;
		this.startTimer = 0f;
		this.scaleTime = 0f;
		this.isScaling = true;
	}
	
	public void InstantChangeScalingState(string stateName)
	{
		if(this.currentState.name == stateName)
			return;
		
		foreach(ScalingState3D state in scalingStates)
		{
			if(state.name == stateName)
			{
				this.currentState = state;
				this.scaleTime = 0f;
				this.startTimer = 0f;
				this.isScaling = false;
				ApplyScaling(currentState.targetScale);
				// Keeps the next transition starting from the value just jumped to.
				currentState.currentScale = currentState.targetScale;
			}
		}
	}
	
	void ApplyScaling(float value)
	{
		Vector3 v3 = transform.localScale;
		v3.x = this.currentState.axis.x > 0f ? value : v3.x;
		v3.y = this.currentState.axis.y > 0f ? value : v3.y;
		v3.z = this.currentState.axis.z > 0f ? value : v3.z;
		transform.localScale = v3;
	}
}
