/*
 * Wraps SimplexNoise into fractal sums: looping 1D samples built from SeamlessNoise with x on both
 * axes, and plain 2D octave sums with a ridged variant. Each result is clamped to -1..1 (or 0..1
 * for the ridged one) before it is returned.
 */
using UnityEngine;

public static class NoiseHelper
{
    public static float SampleLooping1DSimplex(float x, float sampleLength, float lacunarity, float gain, float amplitude, int octaves, float xyOffset)
    {
        return SimplexNoise.SeamlessNoise(x, x, sampleLength, sampleLength, xyOffset);
    }

    /// <summary>
    /// Samples a section from a 2D simplex and strings them nicely together to get a nice loop on a 1D simplex plane.
    /// </summary>
    public static float SampleLooping1DSimplex(float x, float sampleLength, float persistence, int octaves, float xyOffset)
    {
        float noise = 0;
        float frequency = 1;
        float amplitude = 1;
        float tot = 0;//Used for normalizing result to -1.0 - 1.0
        for (int i = 0; i < octaves; i++)
        {
            // Each octave doubles frequency and scales both x and the loop length by it; with
            // persistence 0.5 and three octaves the weights are 1, 0.5 and 0.25.
            noise += (amplitude * SimplexNoise.SeamlessNoise(x * frequency, x * frequency, sampleLength * frequency, sampleLength * frequency, xyOffset));
            tot += amplitude;
            amplitude *= persistence;
            frequency *= 2;
        }

        // Dividing by the weight total (1.75 in that example) makes the result a weighted mean;
        // with octaves of zero or less tot stays 0 and the division yields NaN.
        noise /= tot;

        noise = Mathf.Clamp(noise, -1f, 1f);
        return noise;
    }

    public static float SampleLooping1DSimplex(float x, float sampleLength, float sampleSecondPass, float persistence, int octaves, float xyOffset)
    {
        float noise = 0;
        float frequency = 1;
        float amplitude = 1;
        float tot = 0;//Used for normalizing result to -1.0 - 1.0
        float localSampleLength = sampleLength;
        for (int i = 0; i < octaves; i++)
        {
            noise += (amplitude * SimplexNoise.SeamlessNoise(x * frequency, x * frequency, localSampleLength * frequency, localSampleLength * frequency, xyOffset));
            tot += amplitude;
            amplitude *= persistence;
            frequency *= 2;
            // From the second octave on, the base length is sampleLength plus sampleSecondPass,
            // still multiplied by the octave frequency.
            localSampleLength = sampleLength + sampleSecondPass;
        }

        noise /= tot;

        noise = Mathf.Clamp(noise, -1f, 1f);
        return noise;
    }

    public static float SampleLooping1DSimplexSmoothed(float x, float sampleLength, float xyOffset)
    {
        // Weights add to 1.25 and only the first coordinate is shifted by ±1 and ±2, so the sum
        // can leave -1..1 and is clamped.
        float noise = 0.5f * SimplexNoise.SeamlessNoise(x, x, sampleLength, sampleLength, xyOffset) +
                0.25f * SimplexNoise.SeamlessNoise(x - 1, x, sampleLength, sampleLength, xyOffset) +
                0.125f * SimplexNoise.SeamlessNoise(x - 2, x, sampleLength, sampleLength, xyOffset) +
                0.25f * SimplexNoise.SeamlessNoise(x + 1, x, sampleLength, sampleLength, xyOffset) +
                0.125f * SimplexNoise.SeamlessNoise(x + 2, x, sampleLength, sampleLength, xyOffset);

        noise = Mathf.Clamp(noise, -1f, 1f);
        return noise;
    }

    public static float Sample2DSimplex(float x, float y, float lacunarity, float gain, float amplitude, float octaves)
    {
        float f = 0.0f;
        // octaves is a float, so a count like 2.5 still runs three passes; the sum is not
        // normalized, only clamped.
        for (int i = 0; i < octaves; i++)
        {
            f += amplitude * SimplexNoise.Noise(x, y);
            amplitude *= gain;
            x *= lacunarity;
            y *= lacunarity;
        }

        f = Mathf.Clamp(f, -1f, 1f);
        return f;
    }

    public static float Sample2DRidgedSimplex(float x, float y, int octaves)
    {
        // Scaling by 3 then taking 1 minus the clamped magnitude makes a ridge: raw 0 gives 1, raw
        // 0.1 gives 0.7, and any magnitude of 1/3 or more gives 0.
        float s = 3.0f * Sample2DSimplex(x, y, 1.97f, 0.65f, 1.0f, octaves);
        s = Mathf.Abs(s);
        s = Mathf.Clamp(s, 0f, 1f);
        s = 1.0f - s;
        return s;
    }
}
