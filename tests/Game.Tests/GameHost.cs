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

    /// <summary>The menu loaded, then a stage chosen as the menu's play and the map set it: the map's stage flow, the
    /// saved progress at that stage with its saved goal code, and the stage played.</summary>
    public GameStage EnterFromMap(string stageId, string savedCode = "000")
    {
        Load("MenuScene");
        SceneMenuMgr.Instance.testMap = true;
        SceneMenuMgr.Instance.ProgressPrototype = true;
        int stageIdx = StageDataMgr.Instance.LstGameStage.FindIndex(s => s.Stage.StageID == stageId);
        var stage = StageDataMgr.Instance.LstGameStage[stageIdx];
        StageDataMgr.Instance.WorldProgression = stageIdx;
        stage.StageGoalDigitCode = savedCode;
        stage.GetStar = savedCode.Count(c => c == '1');
        StageDataMgr.Instance.NowStageID = stage.Stage.StageID;
        StageDataMgr.Instance.CurrentStageString = stage.Stage.StageNumber;
        StageDataMgr.Instance.CurrentPlayStage = stage;
        return stage;
    }

    /// <summary>A tap on what stands at a world position, as a finger does it: down on its screen point and sliding a
    /// few pixels over it (the counters take a slide over the enemy) for two frames, lifted on the next.</summary>
    public static void TapOn(Vector3 world)
    {
        Vector2 at = Camera.main.WorldToScreenPoint(world);
        Input.SetTouches(new Touch { fingerId = 5, position = at - new Vector2(5f, 0f), phase = TouchPhase.Began });
        Engine.Step();
        Input.SetTouches(new Touch { fingerId = 5, position = at + new Vector2(5f, 0f), phase = TouchPhase.Moved });
        Engine.Step();
        Input.SetTouches();
    }

    /// <summary>A finger on the screen, as Lean Touch reads it: down at the first point, moved through the others on the
    /// frames after, lifted at the last; then <paramref name="after"/> frames more.</summary>
    public static void Finger(int after, params Vector2[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i == points.Length - 1 ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch { fingerId = 0, position = points[i], phase = phase });
            Engine.Step();
        }
        Input.SetTouches();
        Engine.Step(after);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (File.Exists(SaveFile)) File.Delete(SaveFile);
    }
}
