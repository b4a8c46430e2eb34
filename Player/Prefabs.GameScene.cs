// The GameScene prefabs: the level container (GameManager with its timeline and score keeping,
// the levels board, skip button, pause overlay, countdown, tutorial overlay), the flying note,
// the Spine animation holder and the gratification panel.
using System.Collections.Generic;
using Scripts.Core.Tools.UIShapes;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    static partial void RegisterGameScene()
    {
        Engine.RegisterPrefab("Prefabs/Containers/GameSceneContainer", GameSceneContainer);
        Engine.RegisterPrefab("Prefabs/Note", () => Img("Note", null, 0, 0, 50, 50).gameObject.AddComponent<Note_Behaviour>().gameObject);
        Engine.RegisterPrefab("Prefabs/SpineAnimation", () => Obj("SpineAnimation", null, 0, 0, 200, 200).AddComponent<SpineAnimation_Behaviour>().gameObject);
        Engine.RegisterPrefab("Prefabs/GratificationsPanel", GratificationsPanel);
    }

    static GameObject GameSceneContainer()
    {
        var go = Obj("GameSceneContainer", null, 0, 0, 2048, 1536);
        var gm = Obj("GameManager", go.transform).AddComponent<GameManager>();
        go.AddComponent<GameSceneContainer_Behaviour>().manager = gm;
        gm.BackgroundColor = FullScreen("BackgroundColor", go.transform);
        gm.BackgroundImage = FullScreen("BackgroundImage", go.transform);
        gm.GameArea = (RectTransform)Obj("GameArea", go.transform, 0, 0, 2048, 1536).transform;
        gm.supportImages = new List<GameObject>();
        gm.instrumentAnimations = new List<SpineAnimation_Behaviour>();

        // The timeline strip: notes start at x 600 and reach the perfect point (the playing zone's
        // centre, at 100) in T_zero (1 s), then leave at -600. With 50-wide notes a note stays in
        // the zone (240/170/100 wide by difficulty) for about 19, 14 and 6 frames of 0.02 s.
        gm.PlayingArea = Img("PlayingArea", gm.GameArea, 0, 350, 1400, 200);
        var timeline = gm.GetComponent<TimeLineManager>();
        timeline.timelineRegion = (RectTransform)gm.PlayingArea.transform;
        timeline.startRegion = (RectTransform)Obj("StartRegion", timeline.timelineRegion, 600, 0, 100, 200).transform;
        timeline.playingRegion = (RectTransform)Img("PlayingRegion", timeline.timelineRegion, 100, 0, 240, 200).transform;
        timeline.endRegion = (RectTransform)Obj("EndRegion", timeline.timelineRegion, -600, 0, 100, 200).transform;
        timeline.noteRect = (RectTransform)((GameObject)Resources.Load("Prefabs/Note")).transform;
        Image Hidden(Image i) { i.gameObject.SetActive(false); return i; }
        gm.TutorialOverlays = new List<Image> { Hidden(FullScreen("TutorialOverlay", gm.GameArea)) };
        gm.TutorialOverlays[0].color = new Color(1, 1, 1, 0.7f);

        // One note per level, lit when it is passed; the board is centred for the level count.
        var board = Obj("LevelsBoard", go.transform, -920, 0, 120, 700).AddComponent<LevelsBoardManager>();
        board.y_positions = new List<int> { 0, 240, 160, 80, 0 };
        board.note_1 = Hidden(Img("Note1", board.transform, 0, -240, 100, 100));
        board.note_1_ON = Hidden(Img("Note1_ON", board.transform, 0, -240, 100, 100, false));
        board.wire_1 = Hidden(Img("Wire1", board.transform, 0, -160, 10, 60));
        board.note_2 = Hidden(Img("Note2", board.transform, 0, -80, 100, 100));
        board.note_2_ON = Hidden(Img("Note2_ON", board.transform, 0, -80, 100, 100, false));
        board.wire_2 = Hidden(Img("Wire2", board.transform, 0, 0, 10, 60));
        board.note_3 = Hidden(Img("Note3", board.transform, 0, 80, 100, 100));
        board.note_3_ON = Hidden(Img("Note3_ON", board.transform, 0, 80, 100, 100, false));
        board.wire_3 = Hidden(Img("Wire3", board.transform, 0, 160, 10, 60));
        board.note_4 = Hidden(Img("Note4", board.transform, 0, 240, 100, 100));
        board.note_4_ON = Hidden(Img("Note4_ON", board.transform, 0, 240, 100, 100, false));
        gm.levelBoardManager = board;

        // The score board waits off screen at x 1200 and slides in to 920 when a round starts.
        gm.ScoreBoard = Img("ScoreBoard", go.transform, 1200, 0, 200, 700);
        var score = gm.GetComponent<ScoreKeepingManager>();
        score.scoreBar = Obj("ScoreBar", gm.ScoreBoard.transform, 0, -280, 104, 20).AddComponent<ScoreBar_Behaviour>();
        score.scoreBar.barGraphics = score.scoreBar.gameObject.AddComponent<UIRoundRect>();
        score.PositiveFeedbackImage = Hidden(Img("PositiveFeedback", gm.ScoreBoard.transform, 0, 380, 150, 150, false));
        score.NegativeFeedbackImage = Hidden(Img("NegativeFeedback", gm.ScoreBoard.transform, 0, 380, 150, 150, false));

        gm.UserMessage = Txt("UserMessage", go.transform, "", 0, 0);
        gm.UserMessage.enabled = false;
        gm.skipDemoButton = Btn("SkipButton", go.transform, gm, "skipButtonPressed");
        gm.skipDemoButton.transform.localPosition = new Vector3(880, 650, 0);
        Txt("Text", gm.skipDemoButton.transform, "Skip");

        gm.PauseOverlay = FullScreen("PauseOverlay", go.transform).gameObject;
        Txt("PauseTitle", gm.PauseOverlay.transform, "Pause", 0, 300).gameObject.AddComponent<LocalizedText>().Key = "pause";
        string[] pauseButtons = { "ResumeButton", "togglePauseGame", "RestartButton", "RestartGame", "HomeButton", "HomeScene", "BackButton", "PrevScene" };
        for (int i = 0; i < pauseButtons.Length; i += 2)
            Btn(pauseButtons[i], gm.PauseOverlay.transform, gm, pauseButtons[i + 1]).transform.localPosition = new Vector3(-450 + i * 150, 0, 0);
        gm.PauseOverlay.SetActive(false);

        gm.CountDownOverlay = FullScreen("CountDownOverlay", go.transform).gameObject.AddComponent<Countdown_Behaviour>();
        gm.CountDownOverlay.CountdownText = Txt("CountdownText", gm.CountDownOverlay.transform, "3");
        gm.CountDownOverlay.gameObject.SetActive(false);
        return go;
    }

    static GameObject GratificationsPanel()
    {
        var panel = FullScreen("GratificationsPanel", null);
        panel.color = Color.clear;
        var g = panel.gameObject.AddComponent<GratificationsManager>();
        g.InstrumentGratificationsBox = (RectTransform)Img("InstrumentBox", panel.transform, 0, 0, 900, 700).transform;
        g.scoreLabel = Txt("ScoreLabel", g.InstrumentGratificationsBox, "", 0, 200);
        g.stars = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            g.stars.Add(Img("Star" + (i + 1), g.InstrumentGratificationsBox, -200 + i * 200, 50, 150, 150));
            g.stars[i].sprite = Resources.Load<Sprite>("Graphics/UI/star_full");
        }
        g.yellowColor = Color.yellow;
        g.messageLabel = Txt("MessageLabel", g.InstrumentGratificationsBox, "", 0, -100);
        g.messages = new List<string> { "gratification_1", "gratification_2", "gratification_3" };
        g.repeatButton = Btn("RepeatButton", g.InstrumentGratificationsBox, g, "playAgain");
        g.repeatButton.transform.localPosition = new Vector3(-200, -250, 0);
        g.nextButton = Btn("NextButton", g.InstrumentGratificationsBox, g, "next");
        g.nextButton.transform.localPosition = new Vector3(200, -250, 0);
        g.ConcertGratificationsBox = (RectTransform)Img("ConcertBox", panel.transform, 0, 0, 900, 700).transform;
        Txt("ConcertMessage", g.ConcertGratificationsBox, "", 0, 100).gameObject.AddComponent<LocalizedText>().Key = "concert_completed";
        g.playButton = Btn("PlayConcertButton", g.ConcertGratificationsBox, g, "playConcert");
        g.playButton.transform.localPosition = new Vector3(0, -250, 0);
        g.ConcertGratificationsBox.gameObject.SetActive(false);
        return panel.gameObject;
    }
}
