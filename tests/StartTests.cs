/*
 * Tests boot-time behaviour: loading data and progress, scheduling reminder notifications, showing
 * the title and starting from the keyboard, the wall animation callbacks, a concert replaced by
 * its own file, and progress read back from disk.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsDataSchedulesRemindersAndShowsTheTitle()
    {
        Game.Boot();
        Game.Do("wait 3");

        Assert.Equal(3, global::Global.Get().Body.Concerts.Count);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameData.json")));
        // Each reminder delay is twice the one before: 864000, then 1728000, then 3456000 seconds.
        Assert.Equal(new[] { 864000, 1728000, 3456000 }, UM_NotificationController.Scheduled.Select(n => n.Seconds));
        Assert.Equal(3, UM_NotificationController.Scheduled.Select(n => n.Message).Distinct().Count());
        Assert.True(Game.Sent("APP_LAUNCH"));
        Assert.Equal(1, PlayerPrefs.GetInt("isFirstAppLaunch"));
        var title = Object.FindObjectOfType<FirstViewManager>();
        Assert.True(title.TitleImage.enabled);
        Assert.Equal(Vector3.one, title.TitleImage.transform.localScale);
        Assert.True(title.startButton.gameObject.activeInHierarchy);
        Assert.Same(title.startButton.gameObject, EventSystem.current.currentSelectedGameObject);

        Game.Do("key Space", "wait 2");
        Assert.Equal("ConcertSelectionContainer(Clone)", SceneLoader.Get().currentContainer.name);

        int closed = 0, opened = 0;   // a newer wall call replaces the earlier one's callback
        SceneLoader.Get().WallAnimation.WallClose(() => closed++);
        SceneLoader.Get().WallAnimation.WallOpen(() => opened++);
        Game.Do("wait 1");
        Assert.Equal((0, 1), (closed, opened));
        Game.NoErrors();
    }

    [Fact]
    public void ConcertWithItsOwnFileReplacesItsMasterEntry()
    {
        Game.Boot();
        var concert = global::Global.Get().Body.Concerts[1];
        // This name and instrument list come from the concert's own file, not from the master
        // list.
        Assert.Equal("Night Lights", concert.ConcertName);
        Assert.NotEmpty(concert.ListOfInstruments);
    }

    [Fact]
    public void ProgressIsReadFromAnExistingFileInsteadOfReset()
    {
        Game.Boot();
        var global = global::Global.Get();
        var concert = global.Body.Concerts[0];
        global.gameDataManager.instrumentCompletedWithFinalScore(concert, concert.ListOfInstruments[0], 75);

        // Clearing the private singleton field makes Get build a new manager, and that manager has
        // to read the saved file.
        typeof(GameDataManager).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var reloaded = GameDataManager.Get(global.Body.Concerts);

        Assert.Equal(75, reloaded.getScore(concert, concert.ListOfInstruments[0]));
        // The reloaded instance goes back into Global so later code uses the live manager.
        global.gameDataManager = reloaded;
    }
}
