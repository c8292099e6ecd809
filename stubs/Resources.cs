// Stand-in for the Unity engine (UnityEngine): Resources, JsonUtility, ScriptableObject, TextAsset, Sprite,
// AudioClip, PlayerPrefs, Application, Debug, AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
}

public class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

public sealed class Sprite : Object { internal Sprite() { } }
public sealed class AudioClip : Object { internal AudioClip() { } }

public static class Resources
{
    internal static readonly Dictionary<(string, Type), Object> cache = new();
    static readonly string[] images = { ".png", ".jpg", ".jpeg", ".bmp", ".tga", ".psd", ".gif" };

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

    static Object Load(string path, Type type)
    {
        if (cache.TryGetValue((path, type), out var o) && o) return o;
        o = Find(path, type);
        if (o) cache[(path, type)] = o;
        return o;
    }

    static Object Find(string path, Type type)
    {
        if (Engine.prefabs.TryGetValue(path, out var build))
        {
            if (!Engine.builtPrefabs.TryGetValue(path, out var go) || !go)
            {
                Engine.prefabDepth++;
                try { go = build(); }
                finally { Engine.prefabDepth--; }
                Engine.builtPrefabs[path] = go;
            }
            if (type.IsInstanceOfType(go)) return go;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        }
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
        if (!Directory.Exists(dir)) return null;
        string file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                               .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        if (file == null) return null;
        string ext = Path.GetExtension(file).ToLowerInvariant();
        Object r;
        // A ScriptableObject is built here from a .json file by JsonUtility. Unity loads such
        // assets from their own serialized asset data.
        if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
        {
            r = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), r);
        }
        else if (ext is ".json" or ".txt" or ".csv" or ".bytes") r = new TextAsset(File.ReadAllText(file));
        else if (type == typeof(Sprite) || type == typeof(Object) && images.Contains(ext)) r = new Sprite();
        else r = new AudioClip();
        r.name = name;
        return type.IsInstanceOfType(r) ? r : null;
    }
}

public static class JsonUtility
{
    public static T FromJson<T>(string json)
    {
        object o = Activator.CreateInstance(typeof(T), true);
        FromJsonOverwrite(json, o);
        return (T)o;
    }
    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        Fill(objectToOverwrite, doc.RootElement);
    }
    static void Fill(object o, JsonElement e)
    {
        if (e.ValueKind != JsonValueKind.Object) return;
        foreach (var f in Engine.Fields(o.GetType()))
            if (!typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(object) && e.TryGetProperty(f.Name, out var v))
                f.SetValue(o, Read(v, f.FieldType));
    }
    static object Read(JsonElement e, Type t)
    {
        if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
        if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
        if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
        if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
        if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
        if (t.IsArray)
        {
            var items = e.EnumerateArray().Select(x => Read(x, t.GetElementType())).ToArray();
            var a = Array.CreateInstance(t.GetElementType(), items.Length);
            Array.Copy(items, a, items.Length);
            return a;
        }
        if (typeof(IList).IsAssignableFrom(t))
        {
            var l = (IList)Activator.CreateInstance(t);
            foreach (var x in e.EnumerateArray()) l.Add(Read(x, t.GetGenericArguments()[0]));
            return l;
        }
        var o = Activator.CreateInstance(t, true);
        Fill(o, e);
        return o;
    }
}

public static class PlayerPrefs
{
    internal sealed class Store
    {
        public Dictionary<string, int> ints { get; set; } = new();
        public Dictionary<string, string> strings { get; set; } = new();
    }
    static Store store;
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
    static Store S => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
    internal static void Unload() => store = null;

    public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.strings.ContainsKey(key);
    public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetInt(string key, int value) { S.strings.Remove(key); S.ints[key] = value; }
    public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetString(string key, string value) { S.ints.Remove(key); S.strings[key] = value; }
    public static void DeleteAll() { S.ints.Clear(); S.strings.Clear(); }
    /// <summary>
    /// Prefs persist here only in PlayerPrefs.json under persistentDataPath, written when Save is
    /// called. Unity keeps them in platform storage such as the registry or a plist.
    /// </summary>
    public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
}

public static class Application
{
    public static string persistentDataPath
    {
        get { string p = StandIn.persistentDataPath; Directory.CreateDirectory(p); return p; }
    }
    [Obsolete("bundleIdentifier has been renamed to identifier")]
    public static string bundleIdentifier
    {
        get
        {
            string f = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "ProjectSettings.json");
            if (!File.Exists(f)) return "";
            using var doc = JsonDocument.Parse(File.ReadAllText(f));
            return doc.RootElement.TryGetProperty("bundleIdentifier", out var v) ? v.GetString() : "";
        }
    }
    /// <summary>
    /// The URL is only printed to the console, where Unity opens it with the system's handler.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    [Obsolete("Application.CaptureScreenshot is obsolete. Use ScreenCapture.CaptureScreenshot instead")]
    public static void CaptureScreenshot(string filename, int superSize)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
        // The same embedded bytes are written whatever the scene or superSize. Unity captures the
        // rendered frame at the end of the frame.
        File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
    }
}

public static class Debug
{
    public static bool isDebugBuild => StandIn.developmentBuild;
    public static void Log(object message) => Console.WriteLine(Text(message));
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
    public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
    /// <summary>
    /// Nothing is drawn here, unlike Unity, which draws the line in the Scene view for the
    /// duration.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    static string Text(object m) => m == null ? "Null" : Convert.ToString(m, CultureInfo.InvariantCulture);
}

public class AssetBundle : Object
{
    string[] scenePaths;

    public static AssetBundleCreateRequest LoadFromFileAsync(string path)
    {
        var request = new AssetBundleCreateRequest();
        Engine.loads.Add((Engine.frame + 1, request, () =>
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return; }
            var b = new AssetBundle { name = Path.GetFileName(path) };
            // The file is read as plain text with one scene path per non-blank line, unlike Unity,
            // which opens a binary bundle archive.
            b.scenePaths = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            Engine.bundles.Add(b);
            request.assetBundle = b;
        }));
        return request;
    }
    public string[] GetAllScenePaths() => (string[])scenePaths.Clone();
    /// <summary>
    /// unloadAllLoadedObjects is ignored here. In Unity, true also destroys the objects loaded from
    /// the bundle.
    /// </summary>
    public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; Engine.bundles.Remove(this); }
}

public class AssetBundleCreateRequest : AsyncOperation
{
    public AssetBundle assetBundle { get; internal set; }
}
