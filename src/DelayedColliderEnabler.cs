/*
 * Turns on this object's Collider 0.3 seconds after each enable and turns it off on disable, so
 * every reactivation waits out the full delay again.
 */
using UnityEngine;

public class DelayedColliderEnabler : MonoBehaviour
{
    private bool isCounting;
    private float timer = 0;
    private float delay = .3f;

    private void OnEnable()
    {
        isCounting = true;
        timer = 0;
    }

    private void OnDisable()
    {
        GetComponent<Collider>().enabled = false;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer > delay && isCounting)
        {
            isCounting = false;
            timer = 0;
            GetComponent<Collider>().enabled = true;
        }
    }
}
