// Drives the game through the Player's boot scene, with the same input the Player takes.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    [ModuleInitializer]
    internal static void SetSaveFolder() =>
        Environment.SetEnvironmentVariable("SAVE_DIR", Path.Combine(Path.GetTempPath(), "musicgame-tests-" + Environment.ProcessId));

    /// <summary>Boots the scene from the game's own reset of progress.</summary>
    public static void Boot(bool tutorialCompleted = true)
    {
        PlayerPrefs.SetInt("TutorialCompleted", tutorialCompleted ? 1 : -1);
        // The store controller is kept in statics: without this a new boot's PurchaseManager thinks it is
        // initialised and the store answers the old, destroyed one.
        foreach (var f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(PurchaseManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityPurchasing.ResetForTests();
        Host.Boot();
        global::Global.Get().resetGameProgresses();
        Analytics.Events.Clear();
        AudioSource.Started.Clear();
        Application.OpenedURLs.Clear();
    }

    public static void Do(params string[] lines) { foreach (var l in lines) Host.Execute(l); }

    public static bool Sent(string analyticsEvent) => Analytics.Events.Any(e => e.Name == analyticsEvent);

    public static string TextOf(string name) =>
        UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>().First(t => t.name == name).text;

    public static void NoErrors() => Assert.Empty(Engine.Errors);
}
