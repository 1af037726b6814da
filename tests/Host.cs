using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the host's part for each test: an empty scene, no listeners, and objects built as a scene
/// or prefab would hold them.
/// </summary>
public abstract class Host
{
    protected Host()
    {
        Engine.Reset();
        MessageSystem.CleanUp();
        GameObjectPool.CleanUp();
    }

    protected static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Builds an inactive object, adds it as a prefab at path, then activates it so its copies start active.</summary>
    protected static GameObject Prefab(string path, Action<GameObject> build = null)
    {
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        go.SetActive(false);
        build?.Invoke(go);
        Resources.Add(path, go);
        go.SetActive(true);
        return go;
    }

    /// <summary>Records every broadcast of a name with these argument types.</summary>
    protected static List<string> Heard(string name)
    {
        List<string> heard = new List<string>();
        MessageSystem.AddListener(name, () => heard.Add(name));
        return heard;
    }

    protected static List<T> Heard<T>(string name)
    {
        List<T> heard = new List<T>();
        MessageSystem.AddListener<T>(name, heard.Add);
        return heard;
    }
}
