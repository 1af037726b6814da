/*
 * In each LateUpdate, while DoUpdate is true, rotates this object about Z so that its local up
 * points away from rotationTarget. rotationTarget defaults to the object named "Level".
 */
using UnityEngine;

public class KeepUpright : MonoBehaviour {
    public GameObject rotationTarget;

    private float angle;
    private bool doUpdate = true;
    public bool DoUpdate
    {
        set
        {
            doUpdate = value;
        }
    }
    public float Angle
    {
        get
        {
            return angle;
        }
    }
    // Use this for initialization
    void Start()
    {
        if (rotationTarget == null)
        {
            rotationTarget = GameObject.Find("Level");
        }

        UpdateAngle();
    }
    void Update()
    {

    }
    void LateUpdate()
    {
        if (doUpdate)
        {
            UpdateAngle();
        }
    }
    public void UpdateAngle()
    {
        if (rotationTarget != null)
        {
            Vector3 v3 = gameObject.transform.position - rotationTarget.transform.position;
            // Atan2 gives the direction's angle in degrees, and −90 turns local up onto it. An
            // object directly above the target gets 90 − 90 = 0, and one directly to its right
            // gets −90.
            angle = 180 / Mathf.PI * Mathf.Atan2(v3.y, v3.x) - 90f;
            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(new Vector3(0, 0, angle)));
            }
            else
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }
        }
    }
}
