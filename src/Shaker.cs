using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sums its running shake effects into a random offset each frame; finished effects are dropped.
/// </summary>
public class Shaker : MonoBehaviour
{
    private List<ShakeEffect> effects = new List<ShakeEffect>();

    private Vector3 deltaPosition;

    /// <summary>
    /// Its length is the sum of the running effects' intensities, zero when none runs.
    /// </summary>
    public Vector3 DeltaPosition
    {
        get
        {
            return deltaPosition;
        }
    }

    public void AddShakeEffect(ShakeEffect effect)
    {
        effects.Add(effect);
    }

    void Update()
    {
        float intensity = 0;
        foreach (ShakeEffect effect in effects)
        {
            intensity += effect.Advance(Time.deltaTime);
        }
        effects.RemoveAll(effect => effect.IsDone);

        float angle = Random.Range(0f, 2 * Mathf.PI);
        deltaPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * intensity;
    }
}
