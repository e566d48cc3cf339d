// Stand-in for the ad SDK's initializer: loading ends at its Start, which tells every listener;
// a listener added after that, while it is in the scene, is told at once. cloudAdsId is set in
// the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GBNHZinit : MonoBehaviour
{
    public string cloudAdsId;

    static GBNHZinit loaded;
    static readonly List<Action<bool>> listeners = new List<Action<bool>>();

    public static void AddOnLoadListener(Action<bool> listener)
    {
        listeners.Add(listener);
        if (loaded) listener(true);
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
        listeners.Remove(listener);
    }

    void Start()
    {
        loaded = this;
        foreach (Action<bool> listener in listeners.ToArray())
            listener(true);
    }
}
