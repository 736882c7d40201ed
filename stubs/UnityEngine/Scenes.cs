// Stand-in for the Unity engine's scenes, PlayerPrefs, Resources and TextAsset: host-registered scene builders, files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement {
  public struct Scene {
    public string name { get; internal set; }
    public int buildIndex { get; internal set; }
    public GameObject[] GetRootGameObjects() => GameObject.scene().Where(g => g.transform.parent == null && !g.keep).ToArray();
  }

  public static class SceneManager {
    static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    static Scene active;
    static int pending = -1;

    internal static void reset() { scenes.Clear(); active = default; pending = -1; }
    // The host registers each scene's builder, in build-index order.
    public static void register(string name, Action build) => scenes.Add((name, build));
    public static Scene GetActiveScene() => active;
    /// <summary>
    /// An unknown name gives index -1, so nothing loads and nothing is reported, unlike Unity,
    /// which logs an error.
    /// </summary>
    public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));
    // Inside a frame the load happens at its end; outside one, at once.
    public static void LoadScene(int sceneBuildIndex) {
      pending = sceneBuildIndex;
      if (!Engine.inFrame) loadPending();
    }

    internal static void loadPending() {
      if (pending < 0) return;
      var i = pending; pending = -1;
      foreach (var g in active.GetRootGameObjects()) Engine.destroyNow(g);
      active = new Scene { name = scenes[i].name, buildIndex = i };
      scenes[i].build();
    }
  }
}

namespace UnityEngine {
  public static class PlayerPrefs {
    static Dictionary<string, string> values = new Dictionary<string, string>();
    static string file;

    // Loads from the file if it exists; every change is saved to it.
    public static void useFile(string path) {
      file = path;
      values = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
    }
    static void set(string key, string v) { values[key] = v; Save(); }
    public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values)); }
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetString(string key, string value) => set(key, value);
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
    public static void SetInt(string key, int value) => set(key, value.ToString());
    public static float GetFloat(string key, float defaultValue = 0) =>
      values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    public static void SetFloat(string key, float value) => set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
  }

  public class TextAsset : Object {
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
  }

  public static class Resources {
    // The folder Load reads from (the host names it).
    public static string folder = "Resources";
    public static T Load<T>(string path) where T : Object {
      // Every type except TextAsset gives null here, unlike Unity, which can load assets of any
      // type.
      if (typeof(T) != typeof(TextAsset)) return null;
      var f = new[] { ".json", ".txt" }.Select(e => Path.Combine(folder, path + e)).FirstOrDefault(File.Exists);
      return f == null ? null : (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
    }
  }
}
