// Stand-in for Unity's scene loading: the host registers each scene's builder under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static Dictionary<string, Action> builders = new Dictionary<string, Action>();

    // The old objects go, the builder runs, then Awake on all.
    public static void LoadScene(string name)
    {
        foreach (GameObject o in GameObject.all.ToArray())
            o.destroy();
        builders[name]();
        Engine.each<MonoBehaviour>(b => Engine.call(b, "Awake"));
    }
}
