// Test host: a fresh engine with the Player's scene builders, a save file of its own, and frame stepping.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHost : IDisposable
{
    public readonly string SaveFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");

    public GameHost()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = SaveFile;
        Scenes.Register();
    }

    public void Load(string scene, int frames = 5)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(frames);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (File.Exists(SaveFile)) File.Delete(SaveFile);
    }
}
