// Stand-in for the Perlin, FractalNoise and PerlinNoise Unity scripts, which can't be had: real
// gradient noise, and a hybrid multifractal built on it.
using System;

public class Perlin
{
    readonly int[] perm = new int[512];

    /// <summary>The permutation comes from UnityEngine.Random, so a seeded world repeats.</summary>
    public Perlin() : this(UnityEngine.Random.Range(0, int.MaxValue)) { }
    public Perlin(int seed)
    {
        var rng = new System.Random(seed);
        int[] p = new int[256];
        for (int i = 0; i < 256; i++) p[i] = i;
        for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); int t = p[i]; p[i] = p[j]; p[j] = t; }
        for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
    }

    static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
    static float Lerp(float t, float a, float b) { return a + t * (b - a); }
    static float Grad(int hash, float x, float y)
    {
        switch (hash & 7)
        {
            case 0: return x + y; case 1: return -x + y; case 2: return x - y; case 3: return -x - y;
            case 4: return x; case 5: return -x; case 6: return y; default: return -y;
        }
    }

    /// <summary>2D gradient noise, about -1..1, zero on whole coordinates.</summary>
    public float Noise(float x, float y)
    {
        int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
        x -= (float)Math.Floor(x); y -= (float)Math.Floor(y);
        float u = Fade(x), v = Fade(y);
        int a = perm[xi] + yi, b = perm[xi + 1] + yi;
        return Lerp(v, Lerp(u, Grad(perm[a], x, y), Grad(perm[b], x - 1, y)),
                       Lerp(u, Grad(perm[a + 1], x, y - 1), Grad(perm[b + 1], x - 1, y - 1)));
    }
}

public class PerlinNoise : Perlin
{
    public PerlinNoise(int seed) : base(seed) { }
}

public class FractalNoise
{
    readonly Perlin noise;
    readonly float lacunarity, octaves;
    readonly float[] exponents;

    /// <param name="h">fractal increment: how fast finer octaves fade</param>
    /// <param name="lacunarity">frequency step between octaves</param>
    public FractalNoise(float h, float lacunarity, float octaves, Perlin noise)
    {
        this.lacunarity = lacunarity; this.octaves = octaves; this.noise = noise;
        exponents = new float[(int)octaves + 1];
        float frequency = 1f;
        for (int i = 0; i < exponents.Length; i++) { exponents[i] = (float)Math.Pow(frequency, -h); frequency *= lacunarity; }
    }

    /// <summary>Musgrave's hybrid multifractal: each octave is weighted by the ones before it,
    /// so smooth lowlands and rough peaks come out of one sum.</summary>
    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (noise.Noise(x, y) + offset) * exponents[0];
        float weight = result;
        x *= lacunarity; y *= lacunarity;
        int i;
        for (i = 1; i < (int)octaves; i++)
        {
            if (weight > 1f) weight = 1f;
            float signal = (noise.Noise(x, y) + offset) * exponents[i];
            result += weight * signal;
            weight *= signal;
            x *= lacunarity; y *= lacunarity;
        }
        float remainder = octaves - (int)octaves;
        if (remainder != 0f) result += remainder * noise.Noise(x, y) * exponents[i];
        return result;
    }
}
