/*
 * Slides the object's local position between the position it had at Awake and hidePosition,
 * keeping its z. Hide and Unhide snap to the starting end and arm a countdown that Update turns
 * into a linear move each frame. The Instant variants jump straight to the end and clear any move
 * in progress. When an animated move ends, isHidden is set and OnHidden or OnUnHidden fires, while
 * hide records the direction of the latest request.
 */
using UnityEngine;
using System;

public class MoveTransition : MonoBehaviour, ITransitions
{
	public bool startHidden = false;

	public event Action OnHidden;
	public event Action OnUnHidden;
	
	private bool isHidden = false;
	public bool IsHidden
	{
		get{return isHidden;}
	}

	public float transitionDuration = 0.5f;
	private float transitionTimer = 0;

	public Vector2 hidePosition = Vector2.zero;
	private Vector2 unhidePosition = Vector2.zero;

	private bool hide = true;
	public bool HidingProcessOn
	{
		get{return hide;}
	}
	
	private bool transitionFinished = true;

	void Awake()
	{
		if(GetComponent<tk2dCameraAnchor>() != null){
			GetComponent<tk2dCameraAnchor>().enabled = false;
		}

		// Captured once, so the shown position is wherever the object sits at Awake; it must run
		// before InstantHide moves the object.
		unhidePosition = transform.localPosition;

		if(startHidden)
		{
			InstantHide();
		}
	}

	void Update()
	{
		UpdateTransition();
	}
	
	public void InstantHide()
	{
		// Also stops an unhide in progress.
		if(!isHidden || !hide)
		{
			hide = true;
			isHidden = true;
			transitionFinished = true;

			transform.localPosition = new Vector3(hidePosition.x, hidePosition.y, transform.localPosition.z);
		}
	}
	
	public void Hide()
	{
		if(isHidden == false || 
		   (isHidden == true && hide == false)){
			hide= true;

			// Restarts from the shown end even if a move was halfway, so a reversed move jumps
			// rather than turning back.
			transitionTimer = transitionDuration;
			transitionFinished = false;

			transform.localPosition = new Vector3(unhidePosition.x, unhidePosition.y, transform.localPosition.z);
		}
	}

	public void Hide(float transDuration)
	{
		if(!isHidden){
			// Overwrites transitionDuration, so later calls of Hide() and Unhide() keep this
			// length; unlike Hide(), the guard only checks isHidden.
			transitionDuration = transDuration;
			hide = true;

			transitionTimer = transitionDuration;
			transitionFinished = false;
			
			transform.localPosition = new Vector3(unhidePosition.x, unhidePosition.y, transform.localPosition.z);
		}
	}
	
	public void InstantUnhide()
	{
		// Also stops a hide in progress.
		if(isHidden == true || hide == true){
			hide = false;
			isHidden = false;
			transitionFinished = true;
			
			transform.localPosition = new Vector3(unhidePosition.x, unhidePosition.y, transform.localPosition.z);
		}
	}

	public void Unhide()
	{
		if((isHidden == true)||
		   (isHidden == false && hide == true)){
			hide = false;

			transitionTimer = transitionDuration;
			transitionFinished = false;
			
			transform.localPosition = new Vector3(hidePosition.x, hidePosition.y, transform.localPosition.z);
		}
	}

	public void Unhide(float transDuration)
	{
			transitionDuration = transDuration;
			hide = false;
			
			transitionTimer = transitionDuration;
			transitionFinished = false;
			
			transform.localPosition = new Vector3(hidePosition.x, hidePosition.y, transform.localPosition.z);
	}
	
	private void UpdateTransition()
	{
		if(transitionFinished == false)
		{
			if(transitionTimer > 0)
			{
				transitionTimer-=Time.deltaTime; 
				if(hide){
					// Progress runs 0 to 1 as the timer falls: with a 0.5 s duration and 0.4 s
					// left, the point is 20% along. A last step that drives the timer below zero
					// gives more than 1, which Lerp clamps.
					Vector2 v = Vector2.Lerp(unhidePosition, hidePosition, 1 - transitionTimer / transitionDuration);
					transform.localPosition = new Vector3( v.x, v.y, transform.localPosition.z);
				}else{
					Vector2 v = Vector2.Lerp(hidePosition, unhidePosition, 1 - transitionTimer / transitionDuration);
					transform.localPosition = new Vector3( v.x, v.y, transform.localPosition.z);
				}
			}else{
				// Events fire only here, so the Instant methods never raise them.
				transitionFinished = true;	
				if(hide)
				{
					transform.localPosition = new Vector3(hidePosition.x, hidePosition.y, transform.localPosition.z);
					isHidden = true;
					if(OnHidden != null){
						OnHidden();
					}
				}else{
					transform.localPosition = new Vector3(unhidePosition.x, unhidePosition.y, transform.localPosition.z);
					isHidden = false;
					if(OnUnHidden != null){
						OnUnHidden();
					}
				}
			}
		}
	}
}
