/*
 * Fades a tk2dTextMesh's color between two colors for a TransformerManager state, with the same
 * flow as the sprite fade. Init clamps speed and may start at once, and Play runs ColorChange on
 * the owner. The coroutine waits beginDelay, blends per frame, waits endDelay, raises OnDone,
 * clears currentRoutine and plays nextState.
 */
using UnityEngine;
using System.Collections;

/*========================================================================
 	Text Transformer
========================================================================*/
[System.Serializable]
public class TextColorTransformer : BaseTransformer 
{
	/*========================================================================
	 	Public Properties
	========================================================================*/
	[SerializeField]
	public tk2dTextMesh targetText;

	[SerializeField]
	public float speed;
	
	[SerializeField]
	public Color startColor = Color.white;

	[SerializeField]
	public Color targetColor = Color.white;	
	/*========================================================================
	 	Methods
	========================================================================*/
	void OnEnable()
	{
		// Tag read through Type; PlayTransform matches on stateName instead.
		this.type = TransformerTypes.TEXT;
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
		// A second Play while the fade runs is ignored until currentRoutine is cleared by
		// completion or by Stop.
		if (this.currentRoutine == null)
		{
			// start our active coroutine
			this.currentRoutine = this.owner.StartCoroutine(this.ColorChange());
		}
	}
	
	public override void Stop()
	{
		if (this.currentRoutine != null)
		{
			// Stopping ends the run without OnDone or nextState and leaves the text at its partial
			// color.
			this.owner.StopCoroutine(this.currentRoutine);
			this.currentRoutine = null;
		}
	}
	
	IEnumerator ColorChange()
	{
		// do we need to wait before we start moving?
		if (this.beginDelay > 0)
			yield return new WaitForSeconds(this.beginDelay);
		
		// lerp our value
		float amount = this.speed == 0 ? 1 : 0;
		// With speed zero, amount starts at 1, so the loop is skipped and the color is never
		// written.
		while (amount < 1)
		{
			// Example: speed 4 finishes in a quarter second, and Color.Lerp clamps the last
			// frame's overshoot to targetColor.
			amount += this.speed * Time.deltaTime;
			
			this.targetText.color = Color.Lerp(this.startColor, this.targetColor, amount); 
			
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
}
