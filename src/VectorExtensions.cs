/*
 * Vector helpers that keep some parts of a vector, plus a random list pick.
 */
using UnityEngine;
using System.Collections.Generic;

public static class VectorExtensions
{
    /// <summary>
    /// Keeps x and z, taking y from yFrom; with Vector3.zero the vector lies flat.
    /// </summary>
    public static Vector3 XZ(this Vector3 v, Vector3 yFrom)
    {
        return new Vector3(v.x, yFrom.y, v.z);
    }

    public static Vector3 Y(this Vector3 v)
    {
        return new Vector3(0, v.y, 0);
    }

    /// <summary>
    /// Drops x only.
    /// </summary>
    public static Vector3 YZ(this Vector3 v)
    {
        return new Vector3(0, v.y, v.z);
    }

    public static T RandomItem<T>(this List<T> list)
    {
        // An empty list gives the default, e.g. null for objects.
        if (list.Count == 0)
        {
            return default(T);
        }
        // The upper bound is exclusive for ints, so every index is reachable.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
