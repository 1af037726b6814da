/*
 * Grows or shrinks a sliced sprite's height from startSizeY to endSizeY over animationDuration
 * seconds. An optional tab sprite is kept at a height derived from the current size.
 * StartAnimation resets the size and arms the timer, and Update advances it until UpdateAnimation
 * reports the end, then fires OnAnimationDone once. FinishAnimation jumps straight to the end size
 * without the callback.
 */
using UnityEngine;
using System;

public class SlicedSpriteAnimator : MonoBehaviour
{
    public tk2dSlicedSprite slicedSprite;

    public float animationDuration = 1;
    public float startSizeY;
    public float endSizeY;
    public GameObject tabSprite;

    public Vector2 tabOffset;

    public Action OnAnimationDone;

    private float timer;
    private bool running;

    void Start()
    {
    }

    void Update()
    {
        if (running)
        {
            if (!UpdateAnimation())
            {
                running = false;

                if (OnAnimationDone != null)
                {
                    OnAnimationDone();
                }
            }
        }
    }

    public void StartAnimation()
    {
        ResetSprite();
        timer = 0;
        running = true;
    }

    public void StopAnimation()
    {
        running = false;
    }

    public void ResetSprite()
    {
        Vector2 size = slicedSprite.dimensions;
        size.y = startSizeY;
        slicedSprite.dimensions = size;

        UpdateTabPosition();
    }

    public void FinishAnimation()
    {
        Vector2 size = slicedSprite.dimensions;
        size.y = endSizeY;
        slicedSprite.dimensions = size;

        UpdateTabPosition();

        timer = 0;
        running = false;
    }

    bool UpdateAnimation()
    {
        if (timer < animationDuration)
        {
            timer += Time.deltaTime;
        }

        if (timer < animationDuration)
        {
            // Uses only the upper half of SmoothStep, rescaled to 0..1, so the change starts fast
            // and eases in at the end. Example: halfway through, SmoothStep(0.75) is 0.84375,
            // which gives 0.6875 of the size change.
            float newSize = startSizeY + ((endSizeY - startSizeY) * ((Mathf.SmoothStep(0, 1, 0.5f + (timer / animationDuration) * 0.5f) - 0.5f) / 0.5f));
            Vector2 size = slicedSprite.dimensions;
            size.y = newSize;
            slicedSprite.dimensions = size;

            UpdateTabPosition();
        }
        else
        {
            //finished
            Vector2 size = slicedSprite.dimensions;
            size.y = endSizeY;
            slicedSprite.dimensions = size;

            UpdateTabPosition();

            return false;
        }

        return true;
    }

    void UpdateTabPosition()
    {
        if (tabSprite != null)
        {
            Vector3 pos = tabSprite.transform.localPosition;
            // Sets Y to half the rendered height (texel size × dimension × scale), plus
            // tabOffset.y.
            pos.y = slicedSprite.CurrentSprite.texelSize.y * slicedSprite.dimensions.y * slicedSprite.scale.y * 0.5f + tabOffset.y;
            tabSprite.transform.localPosition = pos;
        }
    }
}
