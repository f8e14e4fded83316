using System.Collections.Generic;
using UnityEngine;

namespace CalviNor
{
    public static class Calculation
    {
        /// <summary>
        /// The direction from one point to another, from -PI to PI; 0 points right, PI/2 up.
        /// </summary>
        public static float AngleInRadians(Vector3 from, Vector3 to)
        {
            return Mathf.Atan2(to.y - from.y, to.x - from.x);
        }

        public static float AngleToRadians(float angle)
        {
            return angle * Mathf.Deg2Rad;
        }

        public static float Clamp(float value, float min, float max)
        {
            return Mathf.Clamp(value, min, max);
        }

        /// <summary>
        /// The id of one entry, each drawn with its share of the summed Probability; -1 when no entry
        /// has a Probability above 0.
        /// </summary>
        public static int GetRandomIdInSet<T>(List<T> set) where T : IProbability
        {
            return GetIdAt(set, Random.value);
        }

        /// <summary>
        /// The same draw, decided by the seed alone, so a seed always gives the same id.
        /// </summary>
        public static int GetRandomIdInSet<T>(List<T> set, int seed) where T : IProbability
        {
            return GetIdAt(set, new System.Random(seed).NextDouble());
        }

        /// <summary>
        /// One object, each drawn with its share of the summed weights; default when no weight is
        /// above 0.
        /// </summary>
        public static T GetRandomObjectInSet<T>(List<T> set, List<float> weights)
        {
            int index = GetIndexAt(weights, Random.value);
            return index < 0 ? default(T) : set[index];
        }

        private static int GetIdAt<T>(List<T> set, double roll) where T : IProbability
        {
            int index = GetIndexAt(set.ConvertAll(entry => entry.Probability), roll);
            return index < 0 ? -1 : set[index].Id;
        }

        /// <summary>
        /// Walks the weights until the roll, from 0 to 1 of their sum, falls in one.
        /// </summary>
        private static int GetIndexAt(List<float> weights, double roll)
        {
            double total = 0;
            foreach (float weight in weights)
            {
                if (weight > 0) total += weight;
            }
            double point = roll * total;
            int last = -1;
            for (int i = 0; i < weights.Count; i++)
            {
                if (weights[i] <= 0) continue;
                last = i;
                point -= weights[i];
                if (point < 0) return i;
            }
            return last;
        }
    }
}
