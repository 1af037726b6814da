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
        Quaternion q = transform.localRotation;
        Vector3 rot = q.eulerAngles;
        float y = rot.y;

        y += yRotationSpeed * Time.deltaTime;
        rot.y = y;

        rot.z = Mathf.SmoothStep(zStart, zEnd, zLerp += zLerpSpeed * Time.deltaTime);

        if (zLerp >= 1.0f)
        {
            zLerpSpeed *= -1.0f; ;
        }
        else if (zLerp <= 0.0f)
        {
            zLerpSpeed *= -1.0f;
        }

        q = Quaternion.Euler(rot);

        transform.localRotation = q;
    }
}
