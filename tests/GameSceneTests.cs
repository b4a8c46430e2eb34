// A level round in the GameScene: demo, skip, taps in and out of the playing zone, the score,
// pass and fail, the instrument's end with its gratification panel, and the first-run tutorial.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Exercises one level round of the GameScene end to end, through Game's boot and scripted input.
/// Open boots with the tutorial marked completed and sets the difficulty before launching the
/// level. It then returns the scene's GameManager two seconds into the demo, and Play adds a skip
/// and waits until the first chord sits at its perfect point. Most tests then drive taps, keys and
/// waits, read back started clips, logged notes, the score and UI state, and end by asserting that
/// the engine logged no errors. Two tests call ScoreKeepingManager and GameDataManager directly to
/// pin the arithmetic behind scores and stars.
/// </summary>
public class GameSceneTests
{
    // Opens concert 1's instrument from the title, in its first level's demo.
    static GameManager Open(int instrument, GameDataManager.Difficulty_Level difficulty = GameDataManager.Difficulty_Level.DIFFICULTY_EASY)
    {
        Game.Boot();
        // The difficulty is set before the launch, so the level that loads is built with it.
        global::Global.Get().gameDataManager.setDifficultyLevel(difficulty);
        Game.Do("wait 0.02");
        global::Global.Get().launchFirstLevelForInstrument(instrument);
        Game.Do("wait 2");
        return Object.FindObjectOfType<GameManager>();
    }

    // Skips the demo: the round starts 3 s later and its first chord is at the perfect point 2.1 s
    // after that; the next chords follow one second apart.
    static GameManager Play(int instrument)
    {
        var gm = Open(instrument);
        // The 5.1 s wait is 3 s to the round's start plus 2.1 s to the first chord's perfect
        // point, so the caller's next input lands on that chord.
        Game.Do("click SkipButton", "wait 5.1");
        return gm;
    }

    static float Score(GameManager gm) => gm.GetComponent<ScoreKeepingManager>().scoreBar.currentScore;

    /// <summary>
    /// Engine.Output holds every logged line; this keeps the last n note reports, in logged order,
    /// each of the form "Played note X with precision P".
    /// </summary>
    static string[] Played(int n) => Engine.Output.Where(l => l.StartsWith("Played note")).TakeLast(n).ToArray();

    [Fact]
    public void RoundPassedByTapsAndKeysInTheZoneLightsTheLevelAndLoadsTheMergedNextLevel()
    {
        var gm = Play(2);
        Assert.Equal(920, gm.ScoreBoard.transform.localPosition.x);
        // Inputs come one second apart to match the chord spacing, mixing taps and keys; the final
        // 3.5 s lets the round end and its result show.
        Game.Do("tap touchButton_C4", "wait 1", "key S", "wait 1", "tap touchButton_G4", "wait 1", "key F", "wait 3.5");

        // The clips follow chord order whether the input was a tap or a key, so keys A, S, D and F
        // sound the same notes as the four touch buttons.
        Assert.Equal(new[] { "note_a", "note_s", "note_d", "note_f" }, AudioSource.Started.Where(s => s.StartsWith("note")).TakeLast(4));
        Assert.Equal(100, Score(gm));
        // A full score of 100 gives the bar a height of 565.
        Assert.Equal(565, gm.GetComponent<ScoreKeepingManager>().scoreBar.GetComponent<RectTransform>().sizeDelta.y);
        Assert.True(gm.levelBoardManager.note_1_ON.enabled);
        Assert.Equal("Great!", Game.TextOf("UserMessage"));
        Assert.True(Game.Sent("SKIPPED_SAMPLE"));
        Assert.True(Game.Sent("PASSED_LEVEL"));

        // Two seconds after the pass, the next level is loaded into the same GameManager. Its
        // score has G4 and C5 both at time 2, so notes that share a start time stay grouped in one
        // chord.
        Game.Do("wait 2");
        Assert.Equal("c1-i2-l2", gm.thisLevelEntity.Id);
        Assert.Equal(new[] { "C4@0", "E4@1", "G4@2", "C5@2" }, gm.thisLevelEntity.Score.Select(n => n.Id + "@" + n.StartTime));
        Game.NoErrors();
    }

    [Fact]
    public void DemoFliesChordsGroupedByStartTimeHiddenAndSoundsThemAtThePerfectPoint()
    {
        var gm = Open(1);   // Drums: C3 at 0, D3 at 1, C3 and E3 at 2

        // The demo builds one Container_ child per start time, with one Note_ child per note, so
        // the two notes at time 2 share the third container. Every image in them is disabled,
        // which keeps the demo hidden.
        var chords = gm.PlayingArea.transform.Cast<Transform>().Where(t => t.name.StartsWith("Container_")).ToList();
        Assert.Equal(new[] { "Note_C3", "Note_D3", "Note_C3+Note_E3" }, chords.Select(c => string.Join("+", c.Cast<Transform>().Select(n => n.name))));
        Assert.All(chords.SelectMany(c => c.GetComponentsInChildren<Image>()), i => Assert.False(i.enabled));

        Game.Do("wait 5");
        // Five seconds of demo sound all four notes in score order, with the last chord's two
        // notes one after the other.
        Assert.Equal(new[] { "note_a", "note_s", "note_a", "note_d" }, AudioSource.Started.Where(s => s.StartsWith("note")));
        Game.NoErrors();
    }

    [Fact]
    public void PrecisionIsOneOnlyWhileTheNoteIsInTheZone()
    {
        var gm = Open(2, GameDataManager.Difficulty_Level.DIFFICULTY_HARD);
        // The first chord is perfect at 5.1 s and the next at 6.1 s. The taps come at 4.9 s (0.2
        // early), 5.1 s (exact) and 6.3 s (0.2 late), so on hard the zone is narrower than 0.2 s
        // either side.
        Game.Do("click SkipButton", "wait 4.9", "tap touchButton_C4", "wait 0.2", "tap touchButton_C4", "wait 1.2", "tap touchButton_E4");

        // The hard zone is 100 wide; PanelsTests checks the widths of all three difficulties.
        Assert.Equal(100, gm.GetComponent<TimeLineManager>().playingRegion.sizeDelta.x);
        Assert.Equal(new[] { "Played note C4 with precision 0", "Played note C4 with precision 1", "Played note E4 with precision 0" }, Played(3));
        Assert.Equal(0, Score(gm));
        Game.NoErrors();
    }

    [Fact]
    public void ScoreKeepingAddsAHitTakesHalfForAWrongTapAndAveragesPassedLevels()
    {
        var score = Open(2).GetComponent<ScoreKeepingManager>();

        // With four notes each hit is worth 25, and a wrong tap takes half of that, 12.5. Three
        // hits and a wrong tap give 75 − 12.5 = 62.5, which passes.
        score.InitScore(4);
        for (int i = 0; i < 3; i++) score.userPlayedNoteWithPrecision(1);
        score.userPlayedNoteWithPrecision(0);
        Assert.Equal(62.5f, score.scoreBar.currentScore);
        Assert.True(score.getLevelSuccess());
        // Four hits and a wrong tap give 100 − 12.5 = 87.5, still a pass.
        score.InitScore(4);
        for (int i = 0; i < 4; i++) score.userPlayedNoteWithPrecision(1);
        score.userPlayedNoteWithPrecision(0);
        Assert.True(score.getLevelSuccess());
        // A single hit, 25, fails, and a failed level is left out of the instrument's average.
        score.InitScore(4);
        score.userPlayedNoteWithPrecision(1);
        Assert.False(score.getLevelSuccess());

        Assert.Equal(74, score.getInstrumentScore());   // (62 + 87) / 2, rounded down
    }

    [Fact]
    public void FailedRoundSaysTryAgainAndRepeatsItsLevel()
    {
        var gm = Play(2);
        // With no input every chord is missed and the round fails.
        Game.Do("wait 5.5");

        Assert.Equal("Try again!", Game.TextOf("UserMessage"));
        Assert.Contains("game_failed", AudioSource.Started);
        Assert.False(gm.levelBoardManager.note_1_ON.enabled);
        Assert.False(Game.Sent("PASSED_LEVEL"));
        // Counting the parses before and after the 3 s wait isolates one extra load of the same
        // level, so a failed round reloads its level rather than advancing.
        int loads = Engine.Output.Count(l => l == "Parsing json data: Levels/c1-xylo-1");
        Game.Do("wait 3");
        Assert.Equal(loads + 1, Engine.Output.Count(l => l == "Parsing json data: Levels/c1-xylo-1"));
        Assert.Equal("c1-i2-l1", gm.thisLevelEntity.Id);
        Game.NoErrors();
    }

    [Fact]
    public void InstrumentEndShowsThePanelWithScoreStarsAndMessageAndSavesTheBestScore()
    {
        Play(1);
        Game.Do("tap touchButton_C3", "wait 1", "tap touchButton_D3", "wait 1", "tap touchButton_C3", "wait 8");   // E3 missed: 75

        var panel = Object.FindObjectOfType<GratificationsManager>();
        Assert.Equal(Vector3.one, panel.transform.localScale);
        // 75 earns two of three stars, in line with the thresholds at 60, 70 and 90 that the next
        // test checks.
        Assert.Equal("75%", panel.scoreLabel.text);
        Assert.Equal(new[] { Color.yellow, Color.yellow, Color.white }, panel.stars.Select(s => s.color));
        Assert.Equal("Very good!", panel.messageLabel.text);
        Assert.Contains("instrument_grat", AudioSource.Started);
        var global = global::Global.Get();
        // The best score is kept in memory and also written to GameData.json. The saved array has
        // one slot per difficulty, easy first.
        Assert.Equal(75, global.gameDataManager.getScore(global.currentConcert, global.currentInstrument));
        Assert.Contains("\"InstrumentId\":1,\"Score\":[75,0,0]", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.json")));
        Game.NoErrors();
    }

    [Fact]
    public void StarsFollowTheThresholdsAndOnlyABetterScoreIsKeptPerDifficulty()
    {
        Game.Boot();
        var data = global::Global.Get().gameDataManager;
        var concert = global::Global.Get().Body.Concerts[0];
        var xylophone = concert.ListOfInstruments[1];

        // Each pair of scores checks both sides of a threshold: below 60 gives none, 60 gives one,
        // 70 gives two and 90 gives three.
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3 }, new[] { 0, 59, 60, 69, 70, 89, 90 }.Select(data.getNumberOfStars));
        // On easy, 80 and then 70 keeps 80. On hard, 50 fills its own slot, and getScore answers
        // for the current difficulty.
        data.instrumentCompletedWithFinalScore(concert, xylophone, 80);
        data.instrumentCompletedWithFinalScore(concert, xylophone, 70);
        data.setDifficultyLevel(GameDataManager.Difficulty_Level.DIFFICULTY_HARD);
        data.instrumentCompletedWithFinalScore(concert, xylophone, 50);

        Assert.Equal(50, data.getScore(concert, xylophone));
        Assert.Contains("\"InstrumentId\":2,\"Score\":[80,0,50]", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.json")));
    }

    [Fact]
    public void TutorialStopsTimeAtEachNoteUntilItsTapAndIsSavedWhenPassed()
    {
        Game.Boot(tutorialCompleted: false);
        Game.Do("wait 20");   // title, then concert 1 instrument 2: demo, GO!, the first note held at 16.6 s
        var gm = Object.FindObjectOfType<GameManager>();

        // Time stands still at the first guided note, with its overlay shown and the hand placed
        // on the button to tap.
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.TutorialOverlays[0].gameObject.activeSelf);
        Assert.Equal("touchButton_C4", gm.TutorialHand.transform.parent.name);
        Game.Do("tap touchButton_C4", "tap touchButton_E4");   // the second tap comes between guided notes
        // The C4 tap resumes time and scores one note of four, 25; the score staying at 25 shows
        // the stray E4 tap took nothing away.
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.TutorialOverlays[0].gameObject.activeSelf);
        Assert.Equal(25, Score(gm));

        // Passing sends the tutorial event and turns the preference to 1, replacing the −1 that
        // Boot wrote.
        Game.Do("wait 1.5", "tap touchButton_E4", "wait 1.5", "tap touchButton_G4", "wait 1.5", "tap touchButton_C5", "wait 3");
        Assert.Equal(new[] { "C4", "E4", "G4", "C5" }, Played(4).Select(l => l.Split(' ')[2]));
        Assert.True(Game.Sent("TUTORIAL_COMPLETED"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
        Game.NoErrors();

        Host.Boot();   // the next start shows the normal title
        Game.Do("wait 4");
        Assert.True(Object.FindObjectOfType<FirstViewManager>().startButton.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TutorialOnASoundWithNoTouchButtonStillStopsTimeUntilATap()
    {
        Game.Boot(tutorialCompleted: false);
        // With C4's button cleared, the first guided note has no button for the hand, yet the
        // tutorial still pauses and a tap on another button resumes it.
        global::Global.Get().Body.Concerts[0].ListOfInstruments[1].SoundsDictionary.Single(s => s.Id == "C4").Button = null;
        Game.Do("wait 20");   // the first guided note is C4

        Assert.Equal(0, Time.timeScale);
        Assert.True(Object.FindObjectOfType<GameManager>().TutorialOverlays[0].gameObject.activeSelf);
        Game.Do("tap touchButton_E4");
        Assert.Equal(1, Time.timeScale);
        Game.NoErrors();
    }
}
