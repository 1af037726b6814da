/*
 * Checks the distance between target and center every frame and treats the target as in range
 * while that distance lies in a band around checkDistance. Each switch between in and out toggles
 * activatedObject and calls onTargetEnteredRange or onTargetExitedRange. The first measurement,
 * and the first one after either property is set, applies whichever state holds even without a
 * change. Nothing happens while target or center is null.
 */
using UnityEngine;
using System;

public class DistanceActivator : MonoBehaviour
{
    public Transform target;
    public Transform center;

    public GameObject activatedObject;

    [SerializeField]
    private float checkDistance;
    [SerializeField]
    private float checkTreshold;

    public float CheckDistance
    {
        set
        {
            checkDistance = value;
            _checkDistanceSqr = checkDistance * checkDistance;
            isFirstTime = true;
        }
        get
        {
            return checkDistance;
        }
    }
    public float CheckTreshold
    {
        set
        {
            checkTreshold = value;
            // Example: distance 10 and threshold 2 give 144 − 100 = 44.
            _checkTresholdSqr = (checkDistance + checkTreshold) * (checkDistance + checkTreshold) - _checkDistanceSqr;
            isFirstTime = true;
        }
        get
        {
            return checkTreshold;
        }
    }

    private float _checkDistanceSqr;
    private float _checkTresholdSqr;

    private bool isInRange;
    private bool isFirstTime = true;

    public Action onTargetEnteredRange;
    public Action onTargetExitedRange;

    void Start()
    {
        _checkDistanceSqr = checkDistance * checkDistance;
        _checkTresholdSqr = (checkDistance + checkTreshold) * (checkDistance + checkTreshold) - _checkDistanceSqr;
        MeasureDistance();
    }

    void Update()
    {
        MeasureDistance();
    }

    private void MeasureDistance()
    {
        if (target != null && center != null)
        {
            float distance = (target.position - center.position).sqrMagnitude;
            // Squared lengths avoid a square root. With 100 and 44, squared distances from 56 to
            // 144 count as in range, which is about 7.48 to 12 units.
            distance = Mathf.Abs(distance - _checkDistanceSqr);

            if (distance <= _checkTresholdSqr)
            {
                // isFirstTime forces the state to be applied even when isInRange already matches
                // it.
                if (!isInRange || isFirstTime)
                {
                    isFirstTime = false;
                    isInRange = true;

                    if (activatedObject != null)
                    {
                        activatedObject.SetActive(true);
                    }

                    if (onTargetEnteredRange != null)
                    {
                        onTargetEnteredRange();
                    }
                }
            }
            else if (isInRange || isFirstTime)
            {
                isFirstTime = false;
                isInRange = false;

                if (activatedObject != null)
                {
                    activatedObject.SetActive(false);
                }

                if (onTargetExitedRange != null)
                {
                    onTargetExitedRange();
                }                
            }
        }
    }
}
