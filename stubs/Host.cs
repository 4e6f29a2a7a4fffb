// Stand-in for the Unity player's loop: the host's scene (a prefab is taken out of Host.scene) and its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>The scene's objects and the frame loop.</summary>
public static class Host
{
    public static readonly List<GameObject> scene = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> waiting = new();
    static Action build;

    /// <summary>Starts as a new install: nothing saved, time at zero.</summary>
    public static void Launch(Action buildScene)
    {
        build = buildScene;
        PlayerPrefs.saved.Clear();
        Time.time = 0;
        Time.timeScale = 1;
        Input.touches = new Touch[0];
        Input.acceleration = default;
        Load();
        Frame(0);
    }

    internal static void Load()
    {
        scene.Where(g => !g.kept).ToList().ForEach(Object.Destroy);
        build();
    }

    /// <summary>Start for new scripts, Update, due coroutines, physics; touches are then held.</summary>
    public static void Frame(float seconds)
    {
        List<GameObject> objects = scene.Where(g => g.activeSelf).ToList();
        List<MonoBehaviour> behaviours = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b != null))
        {
            behaviour.started = true;
            behaviour.Call("Start");
        }
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        foreach (MonoBehaviour behaviour in behaviours.Where(b => b != null))
        {
            behaviour.Call("Update");
        }
        foreach (var wait in waiting.Where(w => Time.time >= w.at).ToList())
        {
            waiting.Remove(wait);
            if (wait.owner != null)
            {
                Step(wait.owner, wait.routine);
            }
        }
        foreach (GameObject gameObject in objects.Where(g => g != null))
        {
            gameObject.GetComponent<Rigidbody>()?.Step();
        }
        for (int i = 0; i < Input.touches.Length; i++)
        {
            Input.touches[i].phase = TouchPhase.Stationary;
        }
    }

    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            waiting.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }
}
