using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vo
{
    public static class VoHelp
    {
        /// <summary>A random element that passes the predicate, or null when none does.</summary>
        public static T PickRandom<T>(IList<T> list, Func<T, bool> predicate) where T : class
        {
            List<T> valid = list.Where(predicate).ToList();
            return valid.Count == 0 ? null : valid[UnityEngine.Random.Range(0, valid.Count)];
        }

        public static T PickRandomFromArray<T>(T[] array)
        {
            return array[UnityEngine.Random.Range(0, array.Length)];
        }
    }

    public static class VoHelp2D
    {
        /// <summary>The vector of that length at that angle, in degrees from the x axis.</summary>
        public static Vector2 GetVector(float angle, float length)
        {
            return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * length;
        }
    }
}
