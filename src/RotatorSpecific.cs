/*
 * Turns the object steadily about its local Y axis while easing its Z angle back and forth between
 * zStart and zEnd.
 */
using UnityEngine;

public class RotatorSpecific : MonoBehaviour
{

    public float yRotationSpeed;
    public float zLerpSpeed = 0.0f;
    public float zStart;
    public float zEnd;
    float zLerp;

    void FixedUpdate()
    {
        Vector3 rot = transform.localRotation.eulerAngles;

        rot.y += yRotationSpeed * Time.deltaTime;

        rot.z = Mathf.SmoothStep(zStart, zEnd, zLerp += zLerpSpeed * Time.deltaTime);

        // The direction flips whenever zLerp leaves 0..1, so the Z angle bounces between the two
        // ends.
        if (zLerp >= 1.0f)
        {
            zLerpSpeed *= -1.0f;
        }
        else if (zLerp <= 0.0f)
        {
            zLerpSpeed *= -1.0f;
        }

        transform.localRotation = Quaternion.Euler(rot);
    }
}
