// Stand-in for the Unity engine (objects, components, scripts, maths, time, settings, camera, physics,
// input, audio), written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Base of all scene objects; a destroyed object compares equal to null.</summary>
public class Object
{
    public string name;
    internal bool destroyed, kept;

    public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject gameObject)
        {
            Host.scene.Remove(gameObject);
            gameObject.components.ForEach(component => component.destroyed = true);
        }
    }

    public static void DontDestroyOnLoad(Object target) => target.kept = true;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Instantiate(original, null);
        copy.transform.position = position;
        return copy;
    }

    // No hierarchy is kept, so the parent is not used.
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var copy = new GameObject(original.name);
        copy.components.Clear();
        foreach (Component component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        return copy;
    }
}

/// <summary>A named object in the scene holding components, one of them a Transform.</summary>
public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public bool activeSelf = true;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Host.scene.Add(this);
    }

    public Transform transform => GetComponent<Transform>();

    public static GameObject Find(string name) => Host.scene.FirstOrDefault(g => g.activeSelf && g.name == name);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        // A RectTransform takes the plain Transform's place, as on a UI object.
        components.RemoveAll(other => component is Transform && other is Transform);
        components.Add(component);
        return component;
    }

    public void SetActive(bool value) => activeSelf = value;

    public void SendMessage(string methodName, object value) => components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call(methodName, value));
}

/// <summary>A part of a GameObject.</summary>
public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

/// <summary>A component that can be switched off.</summary>
public class Behaviour : Component
{
    public bool enabled = true;
}

/// <summary>A script: Host calls its Start and Update by name and runs its coroutines in game time.</summary>
public class MonoBehaviour : Behaviour
{
    internal bool started;

    public static void print(object message) => Console.Error.WriteLine(message);

    public void StartCoroutine(IEnumerator routine) => Host.Step(this, routine);

    public void Invoke(string methodName, float time) => StartCoroutine(Delay(methodName, time));

    IEnumerator Delay(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Call(methodName);
    }

    internal void Call(string methodName, params object[] arguments) =>
        GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arguments);
}

/// <summary>Where an object is; with no hierarchy its local position is its position.</summary>
public class Transform : Component
{
    public Vector3 position;

    public Vector3 localPosition { get => position; set => position = value; }
}

/// <summary>The Transform of a UI object.</summary>
public class RectTransform : Transform
{
}

/// <summary>A UI canvas over the whole screen.</summary>
public class Canvas : Behaviour
{
}

/// <summary>An orthographic camera: orthographicSize units from its centre to the screen's top.</summary>
public class Camera : Behaviour
{
    public float orthographicSize = 5;

    public static Camera main => Host.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        float pixelsPerUnit = Screen.height / 2f / orthographicSize;
        return new Vector3(Screen.width / 2f + (position.x - transform.position.x) * pixelsPerUnit,
            Screen.height / 2f + (position.y - transform.position.y) * pixelsPerUnit, 0);
    }
}

/// <summary>Screen-to-canvas conversion.</summary>
public static class RectTransformUtility
{
    // The rectangle is taken as the full-screen canvas.
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        localPoint = new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
        return true;
    }
}

/// <summary>A point or direction in the world.</summary>
public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;

    public static Vector3 left => new Vector3(-1, 0, 0);

    public static Vector3 right => new Vector3(1, 0, 0);

    public void Set(float x, float y, float z) => this = new Vector3(x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

/// <summary>A point on the screen or a canvas.</summary>
public struct Vector2(float x, float y)
{
    public float x = x, y = y;

    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
}

/// <summary>A rotation; the stand-in keeps none.</summary>
public struct Quaternion
{
    public static readonly Quaternion identity;
}

/// <summary>A coroutine's wait, in game time.</summary>
public class WaitForSeconds(float seconds)
{
    internal readonly float seconds = seconds;
}

/// <summary>Marks a private field that the scene sets.</summary>
public class SerializeField : Attribute
{
}

/// <summary>Names a component the script needs; the scene adds it.</summary>
public class RequireComponent : Attribute
{
    public RequireComponent(Type type)
    {
    }
}

/// <summary>Game time, moved by Host each frame.</summary>
public static class Time
{
    public static float time, deltaTime, timeScale = 1;
}

/// <summary>Random numbers; the int range leaves out its top value.</summary>
public static class Random
{
    static readonly System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

/// <summary>The device the game runs on.</summary>
public enum RuntimePlatform
{
    Android,
    IPhonePlayer
}

/// <summary>The running game; a link it opens is printed.</summary>
public static class Application
{
    public static RuntimePlatform platform;

    public static void OpenURL(string url) => Console.WriteLine("Opened " + url);
}

/// <summary>The screen in pixels, a phone held upright.</summary>
public static class Screen
{
    public static int width = 1080, height = 1920;
}

/// <summary>Saved settings, kept in memory while the program runs.</summary>
public static class PlayerPrefs
{
    internal static readonly Dictionary<string, object> saved = new();

    static T Get<T>(string key, T defaultValue) => saved.TryGetValue(key, out object value) ? (T)value : defaultValue;

    public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);

    public static void SetFloat(string key, float value) => saved[key] = value;

    public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);

    public static void SetInt(string key, int value) => saved[key] = value;

    public static bool HasKey(string key) => saved.ContainsKey(key);
}

/// <summary>A body of mass 1 that falls and moves by its velocity unless kinematic; there are no colliders.</summary>
public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic, useGravity = true;

    public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;

    internal void Step()
    {
        if (isKinematic)
        {
            return;
        }
        if (useGravity)
        {
            velocity.y -= 9.81f * Time.deltaTime;
        }
        transform.position += velocity * Time.deltaTime;
    }
}

/// <summary>A hit, passed to OnCollisionEnter.</summary>
public class Collision
{
}

/// <summary>The state of a finger on the screen.</summary>
public enum TouchPhase
{
    Began,
    Stationary
}

/// <summary>A finger on the screen, in pixels.</summary>
public struct Touch
{
    public Vector2 position, rawPosition;
    public TouchPhase phase;
}

/// <summary>The device's touches and accelerometer.</summary>
public static class Input
{
    public static Touch[] touches = new Touch[0];

    public static Vector3 acceleration { get; set; }

    public static int touchCount => touches.Length;

    public static Touch GetTouch(int index) => touches[index];
}

/// <summary>A named sound.</summary>
public class AudioClip : Object
{
}

/// <summary>Plays a clip at a volume.</summary>
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;

    public void Play() => Console.WriteLine($"Sound: {clip.name} at volume {volume}");
}
