/*
 * Shakes another object by proxy. ProxyShake records the target's resting local position and hands
 * the target a ShakeEffect built from these fields. A coroutine then offsets the target from that
 * anchor by its DeltaPosition on each frame.
 */
using UnityEngine;
using System.Collections;

public class ProxyShaker : MonoBehaviour
{
    public Shaker shakeTarget;
    public float maxIntensity;
    public float speedUp;
    public float constant;
    public float slowDown;

    Vector3 anchorPosition; 
    float startTime;

	public void ProxyShake () {
        if (shakeTarget != null)
        {
            anchorPosition = shakeTarget.transform.localPosition;

            shakeTarget.AddShakeEffect(new ShakeEffect(maxIntensity, speedUp, constant, slowDown));
            startTime = Time.timeSinceLevelLoad;
            StartCoroutine(shake());
        }
	}

    IEnumerator shake()
    {
        // Runs for the effect's full length, speedUp + constant + slowDown seconds, counted from
        // startTime, and then puts the target back at the anchor.
        while (Time.timeSinceLevelLoad - startTime < speedUp + constant + slowDown)
        {
            shakeTarget.transform.localPosition = anchorPosition;
            shakeTarget.transform.localPosition = anchorPosition + shakeTarget.DeltaPosition;
            yield return null;
        }

        shakeTarget.transform.localPosition = anchorPosition;
    }
}
