/*
 * Static geometry helpers for circles, arcs and right triangles, mostly taking angles in degrees,
 * plus a weighted random index pick.
 */
using UnityEngine;
using System;

public static class SpecialMath
{
    public static float SolvePeripheralSpeed(float radius, float angularSpeed)
    {
        // Converts degrees per second into distance per second along the rim. Example: radius 1 at
        // 360°/s gives 2π.
        return Mathf.PI * (2 * radius) * (angularSpeed / 360);
    }

    public static float SolveAngularSpeedFromPeripheral(float radius, float peripheralSpeed)
    {
        return peripheralSpeed * 360 / (Mathf.PI * (2 * radius));
    }

    /// <summary>
    /// Unlike the other helpers, angle here is in radians; z is zero.
    /// </summary>
    internal static Vector3 SolveVector(float length, float angle)
    {
        float xaxis = (Mathf.Cos(angle) * length);
        float yaxis = (Mathf.Sin(angle) * length);

        return new Vector3(xaxis, yaxis);
    }

    internal static float SolveCircumference(float radius)
    {
        return (Mathf.PI * 2) * radius;
    }

    public static float SolveArc(float angleDeg, float radius)
    {
        return (angleDeg * Mathf.PI * radius) / 180;
    }

    public static float SolveAngleFromArc(float arcLength, float radius)
    {
        return ((arcLength * 180) / (Mathf.PI * radius));
    }

    public static float SolveAdjacent(float angle, float hypotenuse)
    {
        return (Mathf.Cos(Mathf.Deg2Rad * angle) * hypotenuse);
    }

    public static float SolveOpposite(float angle, float hypotenuse)
    {
        return (Mathf.Sin(Mathf.Deg2Rad * angle) * hypotenuse);
    }

    public static int WeightedRandom(float[] probabilities)
    {
        float sum = 0;

        foreach (float prob in probabilities)
        {
            sum += prob;
        }

        // Example: weights {1, 3} give a sum of 4. A roll of 2.5 is not below 1, drops to 1.5,
        // which is below 3, so the result is 1. Zero weights are never chosen. -1 comes back when
        // nothing matches, as with an empty array or a roll equal to the full sum.
        float percentile = UnityEngine.Random.Range(0f, sum);

        for (int i = 0; i < probabilities.Length; i++)
        {
            if (percentile < probabilities[i])
            {
                return i;
            }
            else
            {
                percentile -= probabilities[i];
            }
        }

        return -1;
    }
}
