/*
 * Activates enableTarget enableDelay seconds after this component is enabled, or at once through
 * InstantEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayedEnabler : MonoBehaviour {

    public GameObject enableTarget;
    public float enableDelay;

    private Coroutine coroutine;

    void OnEnable()
    {
        coroutine = StartCoroutine(Enable());
    }

    void OnDisable()
    {
        // Stopping the stored coroutine cancels a pending activation if the component is disabled
        // before the delay ends.
        StopCoroutine(coroutine);
    }

    public void InstantEnable()
    {
        if (enableTarget != null)
        {
            enableTarget.SetActive(true);
        }
    }

    private IEnumerator Enable()
    {
        yield return new WaitForSeconds(enableDelay);

        if (enableTarget != null)
        {
            enableTarget.SetActive(true);
        }
    }

}
