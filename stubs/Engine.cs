// Stand-in for the Unity engine (not the engine): the frame loop, coroutines, time, input and the
// other static services that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>The host's handle on the engine: the scene's objects and the frame step.</summary>
public static class Engine {
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> destroyed = new();
    private static readonly List<(MonoBehaviour owner, IEnumerator routine)> waiting = new();

    /// <summary>Steps one frame in Unity's order of events.</summary>
    public static void Step(float deltaTime) {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Time.timeSinceLevelLoad += deltaTime;
        // Start is the only setup call, made once at the top of a frame; unlike Unity, nothing
        // calls Awake or OnEnable, and a Start returning IEnumerator is not run as a coroutine.
        foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => !behaviour.started)) {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        // FixedUpdate runs exactly once per frame whatever deltaTime is, unlike Unity, which runs
        // it on a fixed step, zero or more times per frame.
        Send("FixedUpdate");
        foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
            body.transform.position += (Vector3)(body.velocity * deltaTime);
        }
        Resume(wait => wait is WaitForFixedUpdate);
        Send("Update");
        Resume(wait => wait == null || wait is WaitForSeconds seconds && seconds.until <= Time.time);
        Send("LateUpdate");
        Resume(wait => wait is WaitForEndOfFrame);
        Input.keysDown.Clear();
        foreach (GameObject obj in destroyed) {
            obj.transform.parent?.children.Remove(obj.transform);
            Remove(obj);
        }
        destroyed.Clear();
        if (SceneManager.pending != null) {
            objects.Clear();
            waiting.Clear();
            Time.timeSinceLevelLoad = 0;
            SceneManager.activeScene = SceneManager.pending;
            SceneManager.pending = null;
            SceneManager.builders[SceneManager.activeScene]();
        }
    }

    private static void Remove(GameObject obj) {
        objects.Remove(obj);
        waiting.RemoveAll(entry => entry.owner.gameObject == obj);
        foreach (Transform child in obj.transform.children) {
            Remove(child.gameObject);
        }
    }

    private static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.enabled).ToList();

    private static void Send(string message) {
        foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => behaviour.started)) {
            Call(behaviour, message);
        }
    }

    /// <summary>Calls a script's method by name, whatever its access, a base class's private one too.</summary>
    internal static object Call(MonoBehaviour target, string name, params object[] args) {
        for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
            MethodInfo method = type.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) {
                return method.Invoke(target, args);
            }
        }
        return null;
    }

    /// <summary>Runs a coroutine to its next yield, where it waits for its phase of a frame.</summary>
    internal static void Run(MonoBehaviour owner, IEnumerator routine) {
        if (routine.MoveNext()) {
            waiting.Add((owner, routine));
        }
    }

    private static void Resume(Func<object, bool> due) {
        foreach (var entry in waiting.Where(entry => due(entry.routine.Current)).ToList()) {
            waiting.Remove(entry);
            Run(entry.owner, entry.routine);
        }
    }
}

public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeSinceLevelLoad { get; internal set; }
}

/// <summary>Set by the host; a key is down for the next frame only.</summary>
public static class Input {
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<int> mouseButtons = new();
    public static readonly HashSet<KeyCode> keysDown = new();
    public static Vector3 mousePosition;

    /// <summary>
    /// The value is returned exactly as set, without the smoothing Unity applies to keyboard axes.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    public static bool GetMouseButton(int button) => mouseButtons.Contains(button);

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public enum KeyCode { Space = 32 }

public static class Screen {
    public static int width = 1920, height = 1080;
}

public static class PlayerPrefs {
    /// <summary>
    /// The values live only in memory, unlike Unity, which saves them between runs.
    /// </summary>
    private static readonly Dictionary<string, string> values = new();

    public static string GetString(string key, string defaultValue) => values.GetValueOrDefault(key, defaultValue);

    public static void SetString(string key, string value) => values[key] = value;

    public static void DeleteAll() => values.Clear();
}

public static class Application {
    public static bool quitRequested { get; private set; }

    public static void Quit() => quitRequested = true;
}

public class HideInInspector : Attribute { }

public class WaitForFixedUpdate { }

public class WaitForEndOfFrame { }

public class WaitForSeconds {
    internal readonly float until;

    public WaitForSeconds(float seconds) => until = Time.time + seconds;
}
