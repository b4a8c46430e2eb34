// The Player: starts the game as the Unity player starts its first scene, runs frames of a fixed
// length and takes typed input (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const float FrameLength = 0.02f;

    public static void Main()
    {
        Boot();
        Run(Console.In);
    }

    /// <summary>Registers the prefabs and builds the boot scene (a fresh one each call).</summary>
    public static void Boot()
    {
        Engine.ClearScene();
        Prefabs.Register();
        Prefabs.BuildBootScene();
    }

    public static void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null) Execute(line);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0, n = (int)Math.Round(seconds / FrameLength); i < n; i++) Engine.RunFrame(FrameLength);
    }

    /// <summary>Carries out one typed line; an unknown or failed one prints why and the game goes on.</summary>
    public static void Execute(string line)
    {
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Engine.Print("> " + line.Trim());
        try
        {
            switch (w[0])
            {
                case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return;
                case "key":
                    var key = Enum.Parse<KeyCode>(w[1], true);
                    Input.PressKey(key);
                    Engine.RunFrame(0);
                    Input.ReleaseKey(key);
                    Engine.RunFrame(0);
                    return;
                case "click": Act(w, g => g.GetComponent<Button>()?.Click() ?? false); return;
                case "tap": Act(w, g => EventSystem.Send(g, EventTriggerType.PointerDown, new PointerEventData())); return;
                case "drag": Act(w, g => EventSystem.Drag(g, float.Parse(w[2], CultureInfo.InvariantCulture))); return;
                case "type": Act(w, g => { var f = g.GetComponent<InputField>(); if (f != null) f.text = w.Length > 2 ? w[2] : ""; return f != null; }); return;
                case "answer":
                    if (!MobileNativeRateUs.Answer(Enum.Parse<MNDialogResult>(w[1], true))) Engine.Print("No dialog is open");
                    Engine.RunFrame(0);
                    return;
                case "show": Show(); return;
                default: Engine.Print("Unknown command: " + w[0]); return;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Engine.Print("Bad input: " + e.Message);
        }
    }

    static void Act(string[] w, Func<GameObject, bool> action)
    {
        // A name to click or tap may hold spaces (the carousel's "0 - ConcertButton-1"): it is the rest of the line.
        string name = w[0] == "click" || w[0] == "tap" ? string.Join(' ', w.Skip(1)) : w[1];
        var targets = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToList();
        if (!targets.Any(action)) Engine.Print("Nothing to " + w[0] + " named " + name);
        Engine.RunFrame(0);
    }

    static void Show()
    {
        var loader = SceneLoader.Get();
        Engine.Print("Container: " + (loader != null && loader.currentContainer != null ? loader.currentContainer.name : "(none)"));
        foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
            if (t.enabled) Engine.Print("  " + t.name + ": " + t.text);
    }
}
