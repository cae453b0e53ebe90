// The start: does what the engine's player does at launch and no more. It registers a builder for each scene that the
// scripts load, loads the first scene, then steps frames. Each line on standard input is the set of keys held during
// the next frame (e.g. "Space", "Mouse0 Return", empty for none; "960,300 Mouse0" also puts the pointer there); a line "@Object Method [argument]" instead sends that
// message to the named active object before the next frame, as the engine sends animation events, triggers and
// collisions (a UI event, such as OnPointerClick or OnDrag, goes as the event system delivers it); a line "?Object member" prints that value of the object's scripts, as the editor's inspector shows it. After the input, or without any, it steps the given number of frames. The game's own log lines and each
// scene load are printed.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MenuScene";
        int frames = args.Length > 1 ? int.Parse(args[1]) : 120;
        // A third argument seeds the engine's random numbers, so a run with the same input repeats itself.
        if (args.Length > 2) UnityEngine.Random.InitState(int.Parse(args[2]));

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
                if (line.StartsWith("?")) { Show(line.Substring(1)); continue; }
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
        if (UIEvent(target, words[1])) return;
        target.SendMessage(words[1], words.Length > 2 ? words[2] : null, SendMessageOptions.DontRequireReceiver);
    }

    // A UI event (a method of an event system handler: pointer, drag, submit...) goes, as the event system delivers it,
    // to the object's active, enabled components that handle it (a selectable only while interactable), with the
    // event's data at the pointer; false for a method of no handler.
    static bool UIEvent(GameObject target, string method)
    {
        Type handler = Array.Find(typeof(IEventSystemHandler).Assembly.GetTypes(),
            t => t.IsInterface && typeof(IEventSystemHandler).IsAssignableFrom(t) && t.GetMethod(method) != null);
        if (handler == null) return false;
        var call = handler.GetMethod(method);
        foreach (var c in target.GetComponents<Component>())
        {
            if (!handler.IsInstanceOfType(c) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
            if (c is UnityEngine.UI.Selectable s && !s.IsInteractable()) continue;
            var data = call.GetParameters()[0].ParameterType == typeof(PointerEventData)
                ? new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressPosition = Input.mousePosition, clickCount = 1 }
                : new BaseEventData(EventSystem.current);
            try { call.Invoke(c, new object[] { data }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }   // logged, as the event system does
        }
        return true;
    }

    // "?Object member": prints a field or property of the first script on the named object that has it, as the
    // editor's inspector would show it.
    static void Show(string line)
    {
        var words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        var target = words.Length > 1 ? GameObject.Find(words[0]) : null;
        if (target == null) { Console.WriteLine("[Player] no active object for: ?" + line); return; }
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        foreach (var c in target.GetComponents<Component>())
        {
            var f = c.GetType().GetField(words[1], all);
            var p = f == null ? c.GetType().GetProperty(words[1], all) : null;
            if (f == null && p == null) continue;
            Console.WriteLine("[Player] " + words[0] + "." + words[1] + " = " + (f != null ? f.GetValue(c) : p.GetValue(c)));
            return;
        }
        Console.WriteLine("[Player] " + words[0] + " has no " + words[1]);
    }

    // Key names; a word "x,y" puts the mouse (the pointer) at that screen position, so "960,300 Mouse0" held over a
    // few frames while y grows is a swipe up.
    static IEnumerable<KeyCode> Keys(string line)
    {
        foreach (var word in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            KeyCode key;
            var xy = word.Split(',');
            float x, y;
            if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y)) Input.SetMousePosition(new Vector3(x, y, 0f));
            else if (Enum.TryParse(word, true, out key)) yield return key;
            else Console.Error.WriteLine("[Player] unknown key: " + word);
        }
    }
}
