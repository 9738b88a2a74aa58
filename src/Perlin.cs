/*
 * Builds one shuffled table of 0 to 255 from a fixed seed, so every instance gives the same noise.
 * Noise finds the unit cube around the point and hashes its eight corners through that table. Grad
 * turns each corner's hash into a gradient dotted with the offset to that corner, and the eight
 * results are blended by Lerp with Fade weights.
 */
using System;

/// <summary>
/// Three-dimensional gradient noise in [-1, 1]: the same point always gives the same value.
/// </summary>
public class Perlin
{
    /// <summary>
    /// Holds the shuffle twice, so an index as large as p[B + 1] + Z, at most 511, stays in bounds
    /// without wrapping.
    /// </summary>
    private readonly int[] permutation = new int[512];

    public Perlin()
    {
        Random random = new Random(0);
        int[] p = new int[256];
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
        for (int i = 0; i < 512; i++)
        {
            permutation[i] = p[i & 255];
        }
    }

    public float Noise(float x, float y, float z)
    {
        // The & 255 makes the noise repeat every 256 units; x = -0.25 floors to -1, giving X = 255
        // and a fraction of 0.75.
        int X = (int)Math.Floor(x) & 255, Y = (int)Math.Floor(y) & 255, Z = (int)Math.Floor(z) & 255;
        x -= (float)Math.Floor(x);
        y -= (float)Math.Floor(y);
        z -= (float)Math.Floor(z);
        float u = Fade(x), v = Fade(y), w = Fade(z);
        int[] p = permutation;
        int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z, B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
        return Lerp(w,
            Lerp(v, Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)),
                    Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
            Lerp(v, Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)),
                    Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
    }

    private static float Fade(float t)
    {
        // This is 6t^5 - 15t^4 + 10t^3, whose slope and curvature are zero at both ends; t = 0.5
        // gives 0.5.
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    private static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    private static float Grad(int hash, float x, float y, float z)
    {
        // The hash's low four bits choose a sum of two of ±x, ±y and ±z; h = 5 gives -x + z.
        int h = hash & 15;
        float u = h < 8 ? x : y;
        float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
