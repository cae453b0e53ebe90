// The scenes of the game as the engine's player would load them: each builder creates that scene's root objects (the
// scripts that the code finds through FindObjectOfType or their Instance), with the values their serialized fields get.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    static readonly Dictionary<string, string[]> roots = new Dictionary<string, string[]>
    {
        { "MenuScene", new[] { "GlobalManager" } },
    };

    public static void Register()
    {
        foreach (var scene in roots) Engine.RegisterScene(scene.Key, () => Build(scene.Value));
    }

    public static bool Known(string name) { return roots.ContainsKey(name); }

    // One root object per script of the scene, named after it.
    static void Build(string[] scripts)
    {
        foreach (var name in scripts)
        {
            var type = typeof(Scenes).Assembly.GetType(name) ?? Type.GetType(name + ", Game");
            if (type == null) Debug.LogError("[Player] script not in the build: " + name);
            else Engine.AddSceneComponent(new GameObject(name), type);
        }
    }
}
