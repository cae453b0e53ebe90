// Test host: a fresh engine with the Player's scene builders, a save file of its own, and frame stepping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ByNameOrderer", "Game.Tests")]

// The game keeps static state across scenes (as it does in one run of the player), so the test classes run one after
// another in a fixed order.
public sealed class ByNameOrderer : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
    }
}

public sealed class GameHost : IDisposable
{
    public readonly string SaveFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");

    public GameHost()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);   // the same random choices in every run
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
