/*
 * Turns integer tile coordinates into a pressure value between 0 and 1 using layered Perlin noise.
 * Building a TiledPressure seeds and randomly adjusts its parameter set once, and Get then uses
 * those values on every call.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Keplerth
{
    [Serializable]
    public class TiledPressureParampter : ICloneable
    {
        public float Octaves;
        public float Scale;
        public float Persistance;
        public float Lacunarity;

        public float Max;
        public float Min;

        public int OffSet;

        public object Clone()
        {
            return new TiledPressureParampter()
            {
                Octaves = this.Octaves,
                Scale = this.Scale,
                Persistance = this.Persistance,
                Lacunarity = this.Lacunarity,
                Max = this.Max,
                Min = this.Min,
            };
        }

        /// <summary>
        /// Multiplies the current field values, so repeated calls compound the random adjustment.
        /// The world state's version decides whether the seed is passed as an int or a string, and
        /// which adjustment and offset ranges apply.
        /// </summary>
        public void RandomParams(int seed)
        {
            if(WorldStates.CurrentState().GetVersion()>7)
            {
                Utility.SetRandom(seed);
            }
            else
            {
                Utility.SetRandom(seed + "");
            }
            Octaves *= 1;
            if (WorldStates.CurrentState().GetVersion() <= 4)
            {
                Scale *= Utility.Range(0.9f, 1.1f);
                Persistance *= Utility.Range(0.8f, 1.2f);
                Lacunarity *= Utility.Range(0.8f, 1.2f);
                Max *= Utility.Range(0.9f, 1.1f);
                Min *= Utility.Range(0.9f, 1.1f);
                OffSet = Utility.Range(100000, 1000000);
            }
            else
            {
                Scale *= Utility.Range(0.9f, 1.1f);
                Persistance *= Utility.Range(0.8f, 1.2f);
                Lacunarity *= 1;
                Max *= 1;
                Min *= 1;
                OffSet = Utility.Range(100000, 300000);
            }
        }

    }
    public class TiledPressure
    {
        public TiledPressureParampter Parampter;
        /// <summary>
        /// Keeps and changes the caller's object in place, so sharing one instance between
        /// constructors adjusts it more than once.
        /// </summary>
        public TiledPressure(TiledPressureParampter parampter, int seed)
        {
            Parampter = parampter;
            Parampter.RandomParams(seed);
        }

        public float Get(int x, int y)
        { 
            float amplitude = 1f;
            float freq = 1f;
            float noiseHeight = 0;

            // Octaves is a float, so 2.5 runs three passes.
            for (int i = 0; i < Parampter.Octaves; i++)
            {
                float xValue = x / Parampter.Scale * freq;
                float yValue = y / Parampter.Scale * freq;

                // Noise in 0..1 is mapped to -1..1, and the seeded offset moves the sample point.
                float perlinValue = Mathf.PerlinNoise(xValue + Parampter.OffSet, yValue + Parampter.OffSet) * 2 - 1;
                noiseHeight += perlinValue * amplitude;

                amplitude *= Parampter.Persistance;
                freq *= Parampter.Lacunarity;
            }
            // InverseLerp clamps, so a sum of 0 with Min -1 and Max 1 gives 0.5.
            return Mathf.InverseLerp(Parampter.Min, Parampter.Max, noiseHeight);
        }
    }
}
