// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes load through builders a host registers
// with StandIn.RegisterScene.
using System;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name { get; internal set; }
    public string path { get; internal set; }
}

public enum LoadSceneMode { Single, Additive }

public static class SceneManager
{
    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    public static AsyncOperation LoadSceneAsync(string sceneName)
    {
        if (!Engine.scenes.TryGetValue(sceneName, out var build))
        {
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded.");
            return null;
        }
        var op = new AsyncOperation();
        Engine.loads.Add((Engine.frame + 2, op, () => Engine.LoadScene(sceneName, build)));
        return op;
    }
    public static Scene GetActiveScene() => Engine.activeScene;

    internal static void Loaded(Scene scene)
    {
        if (sceneLoaded == null) return;
        foreach (Action<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
            try { d(scene, LoadSceneMode.Single); }
            catch (Exception e) { Console.WriteLine(e); }
    }
    /// <summary>
    /// Clear is not part of Unity's SceneManager; here it drops every sceneLoaded handler at once.
    /// </summary>
    internal static void Clear() => sceneLoaded = null;
}
