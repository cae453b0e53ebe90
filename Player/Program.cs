// The start: does what the engine's player does at launch and no more. It registers a builder for each scene that the
// scripts load, loads the first scene, then steps frames. Each line on standard input is the set of keys held during
// the next frame (e.g. "Space", "Mouse0 Return", empty for none); a line "@Object Method [argument]" instead sends that
// message to the named active object before the next frame, as the engine sends animation events, triggers and
// collisions. After the input, or without any, it steps the given number of frames. The game's own log lines and each
// scene load are printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MenuScene";
        int frames = args.Length > 1 ? int.Parse(args[1]) : 120;

        Scenes.Register();
        SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("[Player] scene loaded: " + s.name);
        SceneManager.LoadScene(scene);
        if (Engine.ActiveScene == "" && !Scenes.Known(scene)) return 1;

        if (Console.IsInputRedirected)
        {
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.StartsWith("@")) { Send(line.Substring(1)); continue; }
                Input.SetKeys(Keys(line));
                Engine.Step();
            }
            Input.SetKeys(new KeyCode[0]);
        }
        Engine.Step(frames);
        Application.Quit();
        Console.WriteLine("[Player] quit after frame " + Time.frameCount + " in scene " + Engine.ActiveScene);
        return 0;
    }

    // "@Object Method [argument]": the message an animation event, trigger or collision would send.
    static void Send(string line)
    {
        var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        var target = words.Length > 1 ? GameObject.Find(words[0]) : null;
        if (target == null) { Console.Error.WriteLine("[Player] no active object for: @" + line); return; }
        target.SendMessage(words[1], words.Length > 2 ? words[2] : null, SendMessageOptions.DontRequireReceiver);
    }

    static IEnumerable<KeyCode> Keys(string line)
    {
        foreach (var word in line.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            KeyCode key;
            if (Enum.TryParse(word, true, out key)) yield return key;
            else Console.Error.WriteLine("[Player] unknown key: " + word);
        }
    }
}
