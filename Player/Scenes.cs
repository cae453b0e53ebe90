// The scenes of the game as the engine's player would load them. Each builder (a method marked [Scene], one partial
// file per part of the game) creates that scene's root objects: the scripts that the code finds through
// FindObjectOfType or their Instance, with the values their serialized fields get from the scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class SceneAttribute : Attribute
{
    public readonly string Name;
    public SceneAttribute(string name) { Name = name; }
}

/// <summary>A method building a prefab that the scripts load with Resources.Load (the asset at that path).</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class PrefabAttribute : Attribute
{
    public readonly string Path;
    public PrefabAttribute(string path) { Path = path; }
}

public static partial class Scenes
{
    static Dictionary<string, Action> builders;

    static Dictionary<string, Action> Builders
    {
        get
        {
            if (builders != null) return builders;
            builders = new Dictionary<string, Action>();
            foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                foreach (SceneAttribute a in m.GetCustomAttributes(typeof(SceneAttribute), false))
                    builders[a.Name] = (Action)Delegate.CreateDelegate(typeof(Action), m);
            return builders;
        }
    }

    public static void Register()
    {
        foreach (var scene in Builders) Engine.RegisterScene(scene.Key, scene.Value);
        // The prefabs the game loads from Resources, registered before the first scene wakes anything that loads them.
        foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            foreach (PrefabAttribute a in m.GetCustomAttributes(typeof(PrefabAttribute), false))
                Resources.RegisterPrefab(a.Path, (Func<GameObject>)Delegate.CreateDelegate(typeof(Func<GameObject>), m));
    }

    public static bool Known(string name) { return Builders.ContainsKey(name); }

    /// <summary>A root object of the scene holding one script, named after it.</summary>
    public static T Root<T>() where T : Component { return Root<T>(typeof(T).Name); }
    public static T Root<T>(string name) where T : Component { return Engine.CreateSceneObject<T>(name); }

    /// <summary>A further script on a scene object.</summary>
    public static T Add<T>(GameObject go) where T : Component { return Engine.AddSceneComponent<T>(go); }

    // Every scene has the boot object (a later copy destroys itself, GlobalManager.Awake) with the pad's controller and
    // its driver (GamepadController takes the driver on its own object), the scene-wide timer that the delay calls run
    // on, and the animator ids. The builders lay the scene out from the game's tables (its stage buttons, the stage a
    // directly started scene plays), as its scene file holds them; in the first scene they are read as the boot
    // object's Awake reads them, before the scene wakes.
    static void Boot()
    {
        var boot = Root<GlobalManager>();
        if (GlobalManager.Instance == null) typeof(GlobalManager).GetMethod("Initial", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boot, null);
        Add<XBoxControllerInputDriver>(boot.gameObject);
        Add<GamepadController>(boot.gameObject);
        Root<Timer>();
        Root<HashIDs>();   // the animator parameter ids every script reads
    }
}
