// Scene-building helpers of the host: objects, prefabs and blank placeholder art.
using System;
using UnityEngine;

public static class Build
{
    /// <summary>A scene object with the given components, under a parent, at (x, y).</summary>
    public static GameObject Obj(string name, GameObject parent, float x, float y, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    /// <summary>Marks an object built like the others as a prefab, an asset outside the scene.</summary>
    public static GameObject Prefab(GameObject go)
    {
        return Host.Asset(go);
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite(name);
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }

    public static Sprite[] Sprites(params string[] names)
    {
        return Array.ConvertAll(names, n => new Sprite(n));
    }

    public static AudioClip[] Clips(params string[] names)
    {
        return Array.ConvertAll(names, n => new AudioClip(n));
    }
}
