using System;

/// <summary>
/// Two-dimensional simplex noise in [-1, 1], the same for the same input.
/// </summary>
public static class SimplexNoise
{
    // Skewing factors for two dimensions: (sqrt(3) - 1) / 2 and (3 - sqrt(3)) / 6.
    private const float F2 = 0.366025404f;
    private const float G2 = 0.211324865f;

    private static readonly int[] gradients = { 1, 1, -1, 1, 1, -1, -1, -1, 1, 0, -1, 0, 0, 1, 0, -1 };

    private static readonly int[] perm = BuildPermutation();

    private static int[] BuildPermutation()
    {
        int[] p = new int[512];
        Random random = new Random(0);
        for (int i = 0; i < 256; i++)
        {
            p[i] = i;
        }
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int swap = p[i];
            p[i] = p[j];
            p[j] = swap;
        }
        for (int i = 256; i < 512; i++)
        {
            p[i] = p[i - 256];
        }
        return p;
    }

    public static float Noise(float x, float y)
    {
        // Finds the simplex cell, then adds the three corners' contributions.
        float s = (x + y) * F2;
        int i = (int)Math.Floor(x + s);
        int j = (int)Math.Floor(y + s);
        float t = (i + j) * G2;
        float x0 = x - (i - t);
        float y0 = y - (j - t);
        int i1 = x0 > y0 ? 1 : 0;
        int j1 = 1 - i1;
        int ii = i & 255;
        int jj = j & 255;

        float n = Corner(perm[ii + perm[jj]], x0, y0)
                + Corner(perm[ii + i1 + perm[jj + j1]], x0 - i1 + G2, y0 - j1 + G2)
                + Corner(perm[ii + 1 + perm[jj + 1]], x0 - 1 + 2 * G2, y0 - 1 + 2 * G2);

        return Math.Max(-1f, Math.Min(1f, 70f * n));
    }

    private static float Corner(int hash, float x, float y)
    {
        float t = 0.5f - x * x - y * y;
        if (t < 0)
        {
            return 0;
        }
        int g = (hash & 7) * 2;
        t *= t;
        return t * t * (gradients[g] * x + gradients[g + 1] * y);
    }

    /// <summary>
    /// Noise in [-1, 1] that repeats every dx in x and every dy in y: four samples one period apart
    /// are blended by where the point lies in its period. xyOffset moves the samples elsewhere in
    /// the noise field.
    /// </summary>
    public static float SeamlessNoise(float x, float y, float dx, float dy, float xyOffset)
    {
        float s = x - (float)Math.Floor(x / dx) * dx;
        float t = y - (float)Math.Floor(y / dy) * dy;
        float u = s / dx;
        float v = t / dy;

        return Noise(s + xyOffset, t + xyOffset) * (1 - u) * (1 - v)
             + Noise(s - dx + xyOffset, t + xyOffset) * u * (1 - v)
             + Noise(s + xyOffset, t - dy + xyOffset) * (1 - u) * v
             + Noise(s - dx + xyOffset, t - dy + xyOffset) * u * v;
    }
}
