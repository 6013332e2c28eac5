// Stand-in for the Unity engine (not the engine): objects, components and the scene's hierarchy,
// with the copying and lookups that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
    /// <summary>
    /// Copies the object with its children: each component new (private fields start fresh),
    /// public fields copied, references into the original pointed at the copy's parts.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent) {
        var copies = new Dictionary<Object, Object>();
        GameObject copy = Copy(original, parent, copies);
        foreach (KeyValuePair<Object, Object> pair in copies.Where(pair => pair.Key is Component)) {
            foreach (FieldInfo field in pair.Key.GetType().GetFields()) {
                object value = field.GetValue(pair.Key);
                field.SetValue(pair.Value, value is Object part && copies.ContainsKey(part) ? copies[part] : value);
            }
        }
        copy.transform.localPosition = original.transform.position;
        return copy;
    }

    private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
        var copy = new GameObject(original.name, parent) { tag = original.tag };
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        foreach (Component component in original.components.Where(component => !(component is Transform))) {
            copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
        }
        foreach (Transform child in original.transform.children) {
            Copy(child.gameObject, copy.transform, copies);
        }
        return copy;
    }

    public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.SelectMany(obj => obj.components).OfType<T>().ToArray();
}

public class GameObject : Object {
    public string name;
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    /// <summary>A new object is in the scene, unless it is a prefab or a prefab's child.</summary>
    public GameObject(string name, Transform parent = null, bool prefab = false) {
        this.name = name;
        transform = AddComponent<Transform>();
        transform.parent = parent;
        if (parent == null ? !prefab : Engine.objects.Contains(parent.gameObject)) {
            Engine.objects.Add(this);
        }
    }

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component component) {
        // Unity's serializer leaves no public string null.
        foreach (FieldInfo field in component.GetType().GetFields()) {
            if (field.FieldType == typeof(string) && field.GetValue(component) == null) {
                field.SetValue(component, "");
            }
        }
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Engine.objects.Find(obj => obj.name == name);

    /// <summary>Calls the named method on each script of the object; the host delivers contacts so.</summary>
    public void SendMessage(string methodName, object value) {
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
            Engine.Call(behaviour, methodName, value);
        }
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

    public T GetComponentInParent<T>() where T : class =>
        GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component {
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Vector3 eulerAngles;
    internal readonly List<Transform> children = new();
    private Transform parentTransform;

    /// <summary>Positions add up along the hierarchy; rotation and scale are not passed on.</summary>
    public Vector3 position {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public Transform parent {
        get => parentTransform;
        set {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public void Rotate(Vector3 eulers) => eulerAngles += eulers;
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

    public void StartCoroutine(string methodName) => Engine.Run(this, (IEnumerator)Engine.Call(this, methodName));
}
