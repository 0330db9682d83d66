// Stand-in for scene loading: a scene is the code that creates its objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static readonly List<Action> scenes = new();
    public static List<GameObject> objects = new();

    public static void LoadScene(int index)
    {
        objects = new();
        scenes[index]();
        Engine.Broadcast("Awake");
    }
}
