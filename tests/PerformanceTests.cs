// Pausing, resuming, restarting and leaving a round; the gratification panel's choices; the
// concert performance, ending on its own or skipped.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers pausing, restarting and leaving a round, the gratification panel's buttons and the
/// concert performance, through the same boot and scripted input. G is shorthand for the Global
/// instance, and Container for the name of the container SceneLoader currently shows, which tests
/// compare with the picker and performance container names. Open is GameSceneTests.Open without
/// setting a difficulty. PlayDrums runs a full drums round on keys that ends on the panel, and
/// FirstChordX reads the first chord's x to tell whether chords move.
/// </summary>
public class PerformanceTests
{
    static global::Global G => global::Global.Get();
    static string Container => SceneLoader.Get().currentContainer.name;

    // Opens concert 1's instrument in its first level's demo (see GameSceneTests).
    static GameManager Open(int instrument)
    {
        Game.Boot();
        Game.Do("wait 0.02");
        G.launchFirstLevelForInstrument(instrument);
        Game.Do("wait 2");
        return Object.FindObjectOfType<GameManager>();
    }

    // Skips the drums' demo and plays its three chords in the zone; the panel shows at the end.
    static void PlayDrums() =>
        Game.Do("click SkipButton", "wait 5.1", "key A", "wait 1", "key S", "wait 1", "key A", "key D", "wait 8");

    static float FirstChordX(GameManager gm) => gm.PlayingArea.transform.Find("Container_0").localPosition.x;

    [Fact]
    public void PauseStopsTimeAndSoundsAndResumesAfterTheUnscaledCountdown()
    {
        var gm = Open(2);
        Game.Do("click SkipButton", "wait 4.5");   // the first chord has flown for 0.4 s, the intro plays
        var intro = G.audioPlayer.GetComponentsInChildren<AudioSource>().Single(s => s.isPlaying && s.clip.name == "intro");
        float x = FirstChordX(gm);

        // Once the round runs, SkipButton pauses it; the unchanged x shows the chords stopped
        // along with time.
        Game.Do("click SkipButton", "wait 1");
        Assert.True(gm.PauseOverlay.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(intro.isPlaying);
        Assert.True(Game.Sent("PAUSED_GAME"));
        Assert.Equal(x, FirstChordX(gm));

        Game.Do("click SkipButton");
        Assert.False(gm.PauseOverlay.activeSelf);
        // Select is lazy, so the waits and reads run only when ToArray enumerates on the next
        // line, 0.5, 1.5 and 2.5 s after the resume click, while time scale stays 0.
        var counted = new[] { 0.5f, 1, 1 }.Select(s => { Game.Do("wait " + s); return Game.TextOf("CountdownText"); });
        Assert.Equal(new[] { "2", "1", "GO!" }, counted.ToArray());
        Assert.Equal((0f, x), (Time.timeScale, FirstChordX(gm)));

        Game.Do("wait 1.2");
        Assert.False(gm.CountDownOverlay.gameObject.activeSelf);
        // After 1.2 s more the overlay is gone, and time and intro run again, with the chord moved
        // left.
        Assert.True(Time.timeScale == 1 && intro.isPlaying && FirstChordX(gm) < x);

        // Home from the pause leads to the concert picker and clears the pause and time scale.
        Game.Do("click SkipButton", "click HomeButton", "wait 2");
        Assert.Equal("ConcertSelectionContainer(Clone)", Container);
        Assert.True(Time.timeScale == 1 && !G.getGamePause());
        Game.NoErrors();
    }

    [Fact]
    public void RestartStartsTheLevelOverAfterTheCountdownAndBackLeavesForThePicker()
    {
        var gm = Open(2);
        // Restart removes the flying chords and starts the countdown at 3.
        Game.Do("click SkipButton", "wait 4.5", "click SkipButton", "click RestartButton");
        Assert.True(Game.Sent("RESTART_PLAYING"));
        Assert.Null(gm.PlayingArea.transform.Find("Container_0"));
        Assert.Equal("3", Game.TextOf("CountdownText"));

        Game.Do("wait 3.4");
        Assert.Equal(0, Time.timeScale);
        Game.Do("wait 1.2");   // time runs again; one second later the demo flies its first chord, hidden
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.PlayingArea.transform.Find("Container_0").GetComponentInChildren<UnityEngine.UI.Image>().enabled);

        // Back from a second pause leads to the instrument picker.
        Game.Do("click SkipButton", "wait 3.5", "click SkipButton", "click BackButton", "wait 2");
        Assert.True(Game.Sent("EXIT_PLAYING"));
        Assert.Equal("InstrumentSelectionContainer(Clone)", Container);
        Assert.True(Time.timeScale == 1 && !G.getGamePause());
        Game.NoErrors();
    }

    [Fact]
    public void NextGoesToThePickerWhileTheConcertIsIncompleteAndPlayAgainRepeatsTheInstrument()
    {
        Open(1);
        PlayDrums();
        Game.Do("click RepeatButton", "wait 2.5");
        Assert.Equal(("GameSceneContainer(Clone)", 1), (Container, G.currentInstrument.InstrumentId));
        Assert.Equal("c1-i1-l1", Object.FindObjectOfType<GameManager>().thisLevelEntity.Id);

        // While the concert is incomplete, Next leads to the instrument picker and the track is
        // not passed.
        PlayDrums();
        Game.Do("click NextButton", "wait 2.5");
        Assert.Equal("InstrumentSelectionContainer(Clone)", Container);
        Assert.False(Game.Sent("PASSED_TRACK"));
        Game.NoErrors();
    }

    [Fact]
    public void CompletingTheConcertShowsItsBoxWhosePlayButtonRunsThePerformanceBackToTheCarousel()
    {
        Open(1);
        var concert = G.Body.Concerts[0];
        // Completing instrument index 1 first lets the drums round complete the concert, so Next
        // sends PASSED_TRACK.
        G.gameDataManager.instrumentCompletedWithFinalScore(concert, concert.ListOfInstruments[1], 80);
        PlayDrums();
        Game.Do("click NextButton", "wait 1");
        Assert.True(Game.Sent("PASSED_TRACK"));
        Assert.Equal("concert_grat", AudioSource.Started.Last());
        Game.Do("click PlayConcertButton", "wait 1.6");
        Assert.True(Game.Sent("LISTENED_FINAL_CONCERT"));

        var pm = Object.FindObjectOfType<ConcertPerformanceManager>();
        Assert.Equal(concert.ConcertPerformanceBackgroundImage.Color.thisColor(), pm.BackgroundColor.color);
        Assert.Equal("blank", pm.BackgroundImage.sprite.name);
        Assert.Equal(new[] { "blank", "musician", "musician" }, pm.AnimationsArea.Cast<Transform>().Select(t => t.name));
        var tracks = pm.AnimationsArea.GetComponentsInChildren<SkeletonGraphic>().Select(s => s.AnimationState);
        Game.Do("wait 2");
        Assert.Equal("intro", AudioSource.Started.Last());
        Game.Do("wait 2");
        Assert.Equal("performance", AudioSource.Started.Last());
        // During the performance each animation runs below normal speed, and at game_success all
        // of them stop at 0.
        Assert.All(tracks, t => Assert.InRange(t.GetCurrent(0).TimeScale, 0.5f, 0.999f));
        Game.Do("wait 4");
        Assert.Equal("game_success", AudioSource.Started.Last());
        Assert.All(tracks, t => Assert.Equal(0, t.GetCurrent(0).TimeScale));
        Assert.False(Game.Sent("SKIPPED_FINAL_CONCERT"));

        // Left alone, the performance returns to the concert picker without the skip event.
        Game.Do("wait 7");
        Assert.False(Game.Sent("SKIPPED_FINAL_CONCERT"));
        Assert.Equal("ConcertSelectionContainer(Clone)", Container);
        Game.NoErrors();
    }

    [Fact]
    public void PickersPlayKeyOpensACompletedConcertsPerformanceAndPLeavesAtOnce()
    {
        Game.Boot();
        foreach (var i in G.Body.Concerts[0].ListOfInstruments) G.gameDataManager.instrumentCompletedWithFinalScore(G.Body.Concerts[0], i, 50);   // completed, no stars: concert 1 stays focused
        Game.Do("wait 4", "click StartButton", "wait 3", "click 0 - ConcertButton-1", "wait 2", "key P", "wait 1.6");
        Assert.Equal("ConcertPerformanceContainer(Clone)", Container);

        // P skips the performance 2.5 s after it shows, so the performance clip never starts and
        // the picker returns.
        Game.Do("wait 2.5", "key P");
        Assert.True(Game.Sent("SKIPPED_FINAL_CONCERT"));
        Game.Do("wait 10");
        Assert.Equal("ConcertSelectionContainer(Clone)", Container);
        Assert.DoesNotContain("performance", AudioSource.Started);
        Game.NoErrors();
    }
}
