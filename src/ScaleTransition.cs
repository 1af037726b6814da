/*
 * Shows and hides the object by scaling it between originalScale, captured in Awake, and zero on
 * the axes marked in scaleAxis. Hide and Unhide only set the direction and reset transitionTimer.
 * UpdateTransition then scales the object each frame until the timer runs out. A finished hide
 * deactivates the object and sets IsHidden. The instant variants skip the timer.
 */
using UnityEngine;

public class ScaleTransition : MonoBehaviour,ITransitions {

    public Vector3 scaleAxis = Vector3.one;

    public float transitionDuration = 0.5f;

    public Vector3 originalScale;

    private bool hide;

    private bool isHidden;
    public bool IsHidden {get { return isHidden;}}

    private bool transitionFinished;
    

    private float transitionTimer;

    void Awake()
    {
        originalScale = transform.localScale;
    }

    void Update()
    {
        UpdateTransition();
    }

    public void InstantHide()
    {
        // Proceeds unless the object is already hidden with no unhide running. isHidden true with
        // hide false means an unhide has started but not finished.
        if (!isHidden || isHidden && !hide)
        {
            hide = true;
            transitionFinished = true;
            isHidden = true;
            gameObject.SetActive(false);
            transform.localScale = new Vector3(0.0001f, 0.0001f, transform.localScale.z);
        }
    }

    public void Hide()
    {
        if (!isHidden || isHidden && !hide)
        {
            hide = true;
            // The timer counts down from the full duration, so the ratio written to X and Y here
            // is 1.
            transitionTimer = transitionDuration;
            transitionFinished = false;
            transform.localScale = new Vector3(
                transitionTimer / transitionDuration,
                transitionTimer / transitionDuration, 
                transform.localScale.z);
        }
    }

    public void Hide(float transDuration)
    {
        // Unlike Hide(), this overload does nothing while isHidden is true, even during an unhide.
        // The new duration stays in effect for later transitions.
        if (!isHidden)
        {
            transitionDuration = transDuration;
            hide = true;
            transitionTimer = transitionDuration;
            transitionFinished = false;
            transform.localScale = new Vector3(
                transitionTimer / transitionDuration,
                transitionTimer / transitionDuration,
                transform.localScale.z);
        }
    }

    public void InstantUnhide()
    {
        // Proceeds unless the object is already shown with no hide running. isHidden false with
        // hide true means a hide is still in progress.
        if (isHidden || !isHidden && hide)
        {
            hide = false;
            isHidden = false;
            transitionFinished = true;
            transform.localScale = new Vector3(originalScale.x, originalScale.y, transform.localScale.z);
            gameObject.SetActive(true);
        }
    }

    public void Unhide()
    {
        if (isHidden || !isHidden && hide)
        {
			// Activates the object here because Update, which drives the transition, only runs on
			// an active object.
			transform.localScale = new Vector3(0.0001f, 0.0001f, transform.localScale.z);
            gameObject.SetActive(true);
            hide = false;
            transitionTimer = transitionDuration;
            transitionFinished = false;
        }

    }

    public void Unhide(float transDuration)
    {
		// Unlike Unhide(), this overload does no state check and always restarts the grow. The
		// timer equals the duration, so X and Y start at 0.
		gameObject.SetActive(true);
        transitionDuration = transDuration;
        hide = false;
        transitionTimer = transitionDuration;
        transitionFinished = false;
        transform.localScale = new Vector3(1 - (transitionTimer / transitionDuration), 1 - (transitionTimer / transitionDuration), transform.localScale.z);
    }

    void UpdateTransition()
    {
        if (!transitionFinished)
        {
            // Example: with a duration of 0.5, after 0.1 s the timer is 0.4 and the ratio is 0.8.
            // A hide then scales the marked axes to 80% of originalScale, and an unhide scales
            // them to 20%.
            if (transitionTimer > 0)
            {
                transitionTimer -= Time.deltaTime;

                Vector3 tempScale = originalScale;

                float scaleMod = (transitionTimer / transitionDuration);
                if (!hide)
                {
                    scaleMod = 1 - scaleMod;
                }


                if (scaleAxis.x > 0f)
                {
                    tempScale.x = originalScale.x * scaleMod;

                }
                if (scaleAxis.y > 0f)
                {
                    tempScale.y = originalScale.y * scaleMod;

                }
                if (scaleAxis.z > 0f)
                {
                    tempScale.z = originalScale.z * scaleMod;
                }

                transform.localScale = tempScale;
            }
            else
            {
                // The timer is spent. A hide lands the marked axes on zero and deactivates the
                // object; an unhide snaps back to originalScale.
                transitionFinished = true;

                Vector3 newScale = transform.localScale;

                if (hide)
                {
                    if (scaleAxis.x > 0f)
                    {
                        newScale.x = 0;
                    }
                    if (scaleAxis.y > 0f)
                    {
                        newScale.y = 0;
                    }
                    if (scaleAxis.z > 0f)
                    {
                        newScale.z = 0;
                    }

                    gameObject.SetActive(false);
                    gameObject.transform.localScale = newScale;


                    isHidden = true;
                }
                else
                {
                    gameObject.transform.localScale = originalScale;

                    isHidden = false;
                }
            }
        }
    }

}
