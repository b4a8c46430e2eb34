/*
 * Runs one instrument's rhythm game, from building its sound objects through playing each level to
 * the final gratifications panel. Init registers this component's methods as TimeLineManager
 * delegates, builds an animation, key image and optional touch button for every sound item, then
 * starts level 0. Each level runs through a chain of coroutines, each handed to the timeline as
 * the next step: launchTutorial (listen demo), then countDownForGameSession (play), then
 * gameSessionFinished, which moves to the next level or repeats the current one. Taps reach
 * ScoreKeepingManager through handleNotePlayed, and missed notes through handleNoteDestroyed.
 * Pause and the tutorial both stop the game by setting Time.timeScale and the Global pause flag,
 * and each path must restore both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Entity;
using Color = UnityEngine.Color;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Init fetches both managers with GetComponent, so they must sit on the same GameObject as this
/// component.
/// </summary>
[RequireComponent(typeof(TimeLineManager))]
[RequireComponent(typeof(ScoreKeepingManager))]
public class GameManager: MonoBehaviour
{
    //*** references ***
    public  InstrumentLevel     thisLevelEntity;
    /// <summary>
    /// Index of the level being played. gameSessionFinished advances it only after a passed level.
    /// Once Global.hasLevel rejects it, the gratifications panel is shown instead.
    /// </summary>
    int                         thisLevelIndex = 0;
    public  Image               BackgroundColor;
    public  Image               BackgroundImage;
    public  RectTransform       GameArea;
    public LevelsBoardManager   levelBoardManager;
    public List<GameObject>     supportImages;
    public List<SpineAnimation_Behaviour> instrumentAnimations;
    /// <summary>
    /// The three maps are keyed by SoundItem.Id and filled in placeInstrumentsAnimations. Only
    /// sounds with a Button get an entry in instrumentButtonsMap.
    /// </summary>
    public Dictionary<string,SpineAnimation_Behaviour> instrumentAnimationsMap;
    public Dictionary<string, Image> instrumentKeyImageMap;
    public Dictionary<string, Button> instrumentButtonsMap;
    public Image                ScoreBoard;
    public Text                 UserMessage;

    public Button               skipDemoButton; 
    public GameObject           PauseOverlay;
    public Countdown_Behaviour  CountDownOverlay;

    public List<Image>          TutorialOverlays;
    public Image                TutorialHand;
    public Image                PlayingArea;

    //*  tools  *
    TimeLineManager             timelineManager;
    ScoreKeepingManager         scoreKeepingManager;
    /// <summary>
    /// Attempts at the current level. It starts at 1, gains 1 per failed session and returns to 1
    /// after a pass, where it is sent with the passed-level analytics.
    /// </summary>
    int                         level_repetitions = 1;
    /// <summary>
    /// Set after a session ends, so taps still sound and animate through playNote. handleNotePlayed
    /// scores only in isPlayMode, so these taps are not scored.
    /// </summary>
    bool                        isFreeToPlayMode = false;
    bool                        _isPlayMode;
    /// <summary>
    /// Set when Global asks for the tutorial at the start of a play phase and cleared only after a
    /// passed level. While it is set, playNote plays clips immediately rather than on time.
    /// </summary>
    bool                        TUTORIAL_MODE = false;
    /// <summary>
    /// Gates the touch-button listener. It turns false when tutorial mode starts and true while a
    /// note is highlighted. DeactivateTutorial turns it false again, so in tutorial mode only the
    /// tap on the highlighted note counts.
    /// </summary>
    bool                        _tutorialEnabledPlay = true;
    /// <summary>
    /// True between ActivateTutorialForNote and DeactivateTutorial; DeactivateTutorial does nothing
    /// while it is false.
    /// </summary>
    bool                        tutorialIsActive = false;

    bool                        _isDemoMode;
    
    /// <summary>
    /// KeyCodes of sounds that have a touch button. Update only simulates presses for these.
    /// </summary>
    List<KeyCode>               listeningKeyCodes = new List<KeyCode>();
	
	
    //*
    bool                        isPlayMode
    {
        get { return _isPlayMode; }
        // Entering play mode also ends free play and switches the skip button to its image without
        // the label. In that state skipButtonPressed treats a press as pause.
        set { 
            Debug.Log("isPlayMode: "+value);
            _isPlayMode = value;
            if(_isPlayMode){
                isFreeToPlayMode = false;
                skipDemoButton.GetComponent<Image>().enabled = true;
                skipDemoButton.transform.Find("Text").gameObject.SetActive(false);
            }else{
                skipDemoButton.GetComponent<Image>().enabled = false;
            }
        }
    }
    bool                        isDemoMode
    {
        get { return _isDemoMode; }
        // In demo mode the button shows its "Text" label and hides its image. skipButtonPressed
        // reads this flag to choose between skipping and pausing.
        set { 
            Debug.Log("isDemoMode: "+value);
            _isDemoMode = value;
            if(_isDemoMode){
                isFreeToPlayMode = false;
                skipDemoButton.transform.Find("Text").gameObject.SetActive(true);
                skipDemoButton.GetComponent<Image>().enabled = false;
            }else{
                skipDemoButton.transform.Find("Text").gameObject.SetActive(false);
            }
        }
    }

	

	
	
    /////////////////////////////
    //////////* INIT *///////////

    void Start()
    {
    }
    /// <summary>
    /// Start is empty, so the scene only runs after Init is called. The delegates must be assigned
    /// before startGameSessionForCurrentLevel prepares the timeline.
    /// </summary>
    public void Init()
    {
        //  set pause and mute to false
        Global.Get().setGamePause(false);
        Global.Get().audioPlayer.stopAll();
        
        // The SKIP key is applied through a LocalizedText added to the button's "Text" child.
        skipDemoButton.transform.Find("Text").gameObject.AddComponent<LocalizedText>().Key = "SKIP";
        
        //  assign custom functions to timelineManager
        scoreKeepingManager = GetComponent<ScoreKeepingManager>();
        timelineManager = GetComponent<TimeLineManager>();
        // From here on, timeline events for notes, intro and background audio, and destroyed notes
        // run the methods of this component.
        timelineManager.PlayNoteDelegate                = playNote;
        timelineManager.PlayIntroAudioDelegate          = playIntroAudio;
        timelineManager.PlayBackgroundAudioDelegate     = playBackgroundAudio;
        timelineManager.OnNoteBeingDestroyedDelegate    = handleNoteDestroyed;


        //  set background of instrument's game
        if(Global.Get().currentInstrument.BackgroundImage != null){
            this.BackgroundImage.sprite =  Global.Get().currentInstrument.BackgroundImage.Image("Graphics/");
        }
        
        // Sizes the levels board to the number of levels the current instrument has.
        levelBoardManager.nLevels = Global.Get().currentInstrument.Levels.Count;

        // White counts as no custom colour, so the colour layer is hidden instead of painted
        // white.
        if(Global.Get().currentGameBkgColor != Color.white){
            this.BackgroundColor.color = Global.Get().currentGameBkgColor;
        }else{
            this.BackgroundColor.enabled = false;
        }

        //  add eventual support images to scene, behind everything
        addSupportImages(Global.Get().currentInstrument.SupportImages,GameArea);
        
        //  create animations and placeholders for musical notes
        placeInstrumentsAnimations();

        // Restart from the first level with one attempt, leaving demo mode, before the first
        // session starts.
        thisLevelIndex = 0;
        isDemoMode = false;
        level_repetitions = 1;
        startGameSessionForCurrentLevel();
        
    }
    /// <summary>
    /// Instantiates each sprite under parent and keeps it in supportImages. A null or empty list
    /// adds nothing.
    /// </summary>
    void addSupportImages(List<Entity.Sprite> imagesToAdd, Transform parent)
    {
        if(imagesToAdd != null && imagesToAdd.Count > 0)
        {
            foreach (Entity.Sprite thisSupportImage in imagesToAdd)
            {
                GameObject supportImage = thisSupportImage.FullObject(parent,string.Empty,"Graphics/");
                supportImages.Add(supportImage);
            }
        }
    }
	/// <summary>
	/// Rebuilds every per-sound object. Old animations are destroyed and the maps emptied, then
	/// each sound item gets an animation, a tinted key image and, if it has a Button, a touch
	/// button with a pointer-down listener. Dictionary.Add throws if two sound items share an Id.
	/// </summary>
	void placeInstrumentsAnimations(){

        if(instrumentAnimations != null)
        {
            //  clear eventual old animations
            foreach (SpineAnimation_Behaviour thisAnimationBehaviour in instrumentAnimations)
            {
                Destroy(thisAnimationBehaviour.gameObject);
            }
            instrumentAnimations.Clear();
        }else{
            instrumentAnimations = new List<SpineAnimation_Behaviour>();
        }
        // The three maps are always created together, so a null check on one covers all of them.
        if(instrumentAnimationsMap != null){
            instrumentAnimationsMap.Clear();
            instrumentKeyImageMap.Clear();
            instrumentButtonsMap.Clear();
        }else{
            instrumentAnimationsMap = new Dictionary<string,SpineAnimation_Behaviour>();
            instrumentKeyImageMap = new Dictionary<string, Image>();
            instrumentButtonsMap = new Dictionary<string, Button>();
        }
		
        foreach (SoundItem thisSoundItem in Global.Get().currentInstrument.SoundsDictionary)
        {
            // Each sound item gets its own instance of the SpineAnimation prefab, named after the
            // item's Id.
            GameObject thisAnimationObject = Instantiate(Resources.Load("Prefabs/SpineAnimation")) as GameObject;
            thisAnimationObject.GetComponent<SpineAnimation_Behaviour>().entity = thisSoundItem.Animation;
            thisAnimationObject.GetComponent<SpineAnimation_Behaviour>().Init("animation_"+thisSoundItem.Id,GameArea.transform,"Animations");
            instrumentAnimations.Add(thisAnimationObject.GetComponent<SpineAnimation_Behaviour>());
            instrumentAnimationsMap.Add(thisSoundItem.Id,thisAnimationObject.GetComponent<SpineAnimation_Behaviour>());

            GameObject thisKeyImageObject = thisSoundItem.GameSprite.FullObject(GameArea.transform,"button_"+thisSoundItem.Id,"Graphics/");
            // The key image takes the colour TimelineHelper returns for the sound's KeyId.
            thisKeyImageObject.GetComponent<Image>().color = TimelineHelper.getColorForKeyId(thisSoundItem.KeyId);
            instrumentKeyImageMap.Add(thisSoundItem.Id,thisKeyImageObject.GetComponent<Image>());
            
            if( thisSoundItem.Button != null)
            {
                //  need to store it in a temporary variable, otherwise it gets overwritten by the for cycle
                SoundItem thisButtonSoundItem = thisSoundItem; 

                GameObject buttonObject = thisSoundItem.Button.FullObject(GameArea.transform,"touchButton_"+thisSoundItem.Id,"Graphics/");

                // A Button is added so the object can be stored in instrumentButtonsMap. Taps
                // themselves go through the EventTrigger below.
                buttonObject.AddComponent<Button>();

                instrumentButtonsMap.Add(thisSoundItem.Id,buttonObject.GetComponent<Button>());
                // Registers the sound's key so Update can turn a pad or keyboard press into the
                // same pointer-down event.
                listeningKeyCodes.Add(thisSoundItem.KeyCode());

                //  touch events (mobile)
                EventTrigger trigger = buttonObject.AddComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                // On a tap, the timeline rates how close the tap was for this KeyId. The rating is
                // scored first, then the note is played. playNote runs DeactivateTutorial, which
                // clears _tutorialEnabledPlay, so the order matters.
                entry.callback.AddListener((data) => {
                    if(_tutorialEnabledPlay){
                        float precision = timelineManager.playedNoteWithKeyCode(thisButtonSoundItem.KeyId);
                        handleNotePlayed(thisButtonSoundItem,precision);
                        playNote(thisButtonSoundItem,false,precision);
                    }
                });
                trigger.triggers.Add(entry);
            }
        }
        
    }
    /// <summary>
    /// Hides the scoreboard, then either prepares the current level or, when no level is left, ends
    /// the instrument.
    /// </summary>
    public void startGameSessionForCurrentLevel()
    {
        Debug.Log("startGameSessionForCurrentLevel");
        hideScoreBoard();
        if(Global.Get().hasLevel(thisLevelIndex))
        {
            thisLevelEntity = Global.Get().loadLevelAtIndex(thisLevelIndex);

            // The level is prepared along with the concert's intro and background tracks.
            // launchTutorial is handed over as the coroutine to run next.
            timelineManager.PrepareTimeLine(thisLevelEntity,Global.Get().currentConcert.IntroAudio,Global.Get().currentConcert.BackgroundTrack,launchTutorial);

            // The score is sized to the level's Score count.
            scoreKeepingManager.InitScore(thisLevelEntity.Score.Count);
            
        }else{
            //  no more levels for this instrument, show something and quit
            StartCoroutine(showGratifications());
            // The instrument result is recorded at once, while the panel only appears after the
            // coroutine's 2-second wait.
            Global.Get().setCurrentInstrumentCompleted(scoreKeepingManager.getInstrumentScore());
        }
    }
    /// <summary>
    /// Demo phase: shows LISTEN, waits 1 s, then runs the timeline in demo mode with
    /// countDownForGameSession as its follow-up. isDemoMode is set only after the launch, so the
    /// SKIP label appears when the demo starts.
    /// </summary>
    public IEnumerator launchTutorial()
    {
        isPlayMode = false;
        isFreeToPlayMode = false;

        StartCoroutine(showUserMessage("LISTEN"));
        yield return new WaitForSeconds(1f);

        timelineManager.LaunchGameTimeline(true, countDownForGameSession);
        isDemoMode = true;
    }
    /// <summary>
    /// Countdown and play phase: it waits 1 s, stops the demo audio, shows GO! and waits 2 s more.
    /// Then it slides in the scoreboard, enables scoring, sets up the tutorial if needed, and runs
    /// the real timeline.
    /// </summary>
    public IEnumerator countDownForGameSession(){
        isDemoMode = false;
        isFreeToPlayMode = false;
        yield return new WaitForSeconds(1f);
        Global.Get().audioPlayer.stopAll();
        StartCoroutine(showUserMessage("GO!"));
        yield return new WaitForSeconds(2f);
        showScoreBoard();
        isPlayMode = true;
        
        //  launch tutorial if needed: TUTORIAL_MODE
        if(Global.Get().ShouldPerformTutorial())
        {
            // The timeline gets ActivateTutorialForNote as its tutorial callback. Taps stay
            // blocked until that callback highlights a note.
            TUTORIAL_MODE = true;
            AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_TUTORIAL_LAUNCHED,null);
            timelineManager.OnTutorialBeingRequiredDelegate = ActivateTutorialForNote;
            _tutorialEnabledPlay = false;
        }

        
        // Runs the timeline in play mode, with gameSessionFinished as the step that follows it.
        timelineManager.LaunchGameTimeline(false, gameSessionFinished);
    }
    /// <summary>
    /// Ends a session: scoring stops, free play starts, and after 1 s the audio is stopped and
    /// reset. The level is then judged as passed or failed.
    /// </summary>
    public IEnumerator gameSessionFinished(){
        Debug.Log("gameSessionFinished");
        isPlayMode = false;
        isFreeToPlayMode = true;
        yield return new WaitForSeconds(1f);
        Global.Get().audioPlayer.stopAll();

        //  reset audio player
        Global.Get().audioPlayer.ResetAvailableAudioSources();
        
        //  calculate score and substitute image
        if(scoreKeepingManager.getLevelSuccess())
        {
            Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.GAME_SUCCESS);
            StartCoroutine(showUserMessage("GREAT!"));
            // Marks this level index as completed on the levels board.
            levelBoardManager.setCompletedLevel(thisLevelIndex);

            //  check if the tutorial needs to be completed
            if(TUTORIAL_MODE){
                // The tutorial counts as done only after a passed level. On a failed level
                // tutorial mode stays on for the retry.
                TUTORIAL_MODE = false;
                Global.Get().TutorialCompleted();
                timelineManager.OnTutorialBeingRequiredDelegate = null;
                _tutorialEnabledPlay = true;
            }

            //  track analytics
            Concert thisConcertEntity       = Global.Get().currentConcert;
            Instruments thisInstrumentEntity     = Global.Get().currentInstrument;
            AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PASSED_LEVEL,new Dictionary<string,object>{
                {AnalyticsConstants.K_TRACK_ID,thisConcertEntity.ConcertId},
                {AnalyticsConstants.K_INSTRUMENT_ID,thisInstrumentEntity.InstrumentId},
                {AnalyticsConstants.K_INSTRUMENT_STARS,Global.Get().gameDataManager.getNumberOfStars(thisConcertEntity,thisInstrumentEntity).ToString()},
                {AnalyticsConstants.K_LEVEL,thisLevelIndex},
                {AnalyticsConstants.K_LEVEL_REPETITION,level_repetitions}
            });

            //  prepare next round
            thisLevelIndex++;
            // On a pass the index moves on, so the next session loads the next level. On a failure
            // it stays, and only the repetition count grows.
            level_repetitions = 1;
            
        }else{
            Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.GAME_FAILED);
            StartCoroutine(showUserMessage("TRY AGAIN!"));
            level_repetitions++;
        }
        // Waits 3 s while the result message shows, then starts the next or repeated level. After
        // the last level that start shows the gratifications instead.
        yield return new WaitForSeconds(3f);
        startGameSessionForCurrentLevel();
    }

	// Update is called once per frame
	void Update () {
        //  a pad button or keyboard key of the instrument acts as the tap on its touch button
        foreach(SoundItem soundItem in Global.Get().currentInstrument.SoundsDictionary)
            if(listeningKeyCodes.Contains(soundItem.KeyCode()) && CombinedInputManager.isGameButtonDown(soundItem.KeyId))
                instrumentButtonsMap[soundItem.Id].GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
    }
    
    
    public void playIntroAudio(AudioClip introClip, float delay)
    {
        // Intro and background tracks go through the same playOnTimeClip call; they differ only in
        // the last argument, 1 for the intro and 0.2 for the background.
        Global.Get().audioPlayer.playOnTimeClip(introClip,delay,1f);
    }
	
    public void playBackgroundAudio(AudioClip backgroundClip, float delay)
    {
        Global.Get().audioPlayer.playOnTimeClip(backgroundClip,delay,0.2f);
    }
    
    /*---  NOTES/SOUNDS  ---*/
    public void playNote(SoundItem soundItem, bool forcePlaying = false, float precision = 0f){
        // Plays sound and animation in play mode, in free play, or when the caller forces it. In
        // demo mode without force it does nothing.
        if(isPlayMode || isFreeToPlayMode || forcePlaying){
            // Any note that plays ends an active tutorial highlight.
            DeactivateTutorial(soundItem);
            // A rated tap with precision above 0, outside tutorial mode, is played on time. A tap
            // rated 0, or any tap in tutorial mode, plays the clip at once.
            if(precision > 0f && !TUTORIAL_MODE){
                Global.Get().audioPlayer.playOnTimeAudioClip(soundItem.SoundFile.Clip());
            }else{
                Global.Get().audioPlayer.playAudioClip(soundItem.SoundFile.Clip());
            }
            instrumentAnimationsMap[soundItem.Id].startMainAnimation(false);

            Transform keyObject = instrumentKeyImageMap[soundItem.Id].transform;
            // Stops any running tweens on the key, including the tutorial pulse, before the
            // bounce: up to 1.3× in 0.2 s, then back to 1× in 0.1 s.
            keyObject.DOPause();
            Sequence keyObjSequence = DOTween.Sequence()
                                .Append(keyObject.DOScale(1.3f,.2f).SetEase(Ease.InOutExpo))
                                .Append(keyObject.DOScale(1f,.1f).SetEase(Ease.InOutElastic));
        }
    }
    /// <summary>
    /// Adds the tap's precision to the score, but only during play mode. Taps in demo mode or free
    /// play are ignored here.
    /// </summary>
    void handleNotePlayed(SoundItem soundItem, float precision)
    {
        if(isPlayMode){
            Debug.Log("Played note "+soundItem.Id+" with precision "+precision);
            //  calculate score
            scoreKeepingManager.userPlayedNoteWithPrecision(precision);
        }
    }
    /// <summary>
    /// The timeline reports each note it destroys, and every such report counts as a miss, whatever
    /// the mode.
    /// </summary>
    public void handleNoteDestroyed(SoundItem soundItem){
        scoreKeepingManager.userMissedNote();
    }
    
    /*---  LARGE MESSAGES  ---*/
    IEnumerator showUserMessage(string message)
    {
        // The message key is set on a LocalizedText attached to UserMessage before the text is
        // shown.
        LocalizedText lt = UserMessage.gameObject.AddComponent<LocalizedText>();
        lt.Key = message;
        UserMessage.enabled = true;
        // Each message shows for 2 s. If messages overlap, the first one to finish hides the text.
        yield return new WaitForSeconds(2f);
        UserMessage.enabled = false;
    }
    
    /*---  SCORE BOARD  ---*/
    void showScoreBoard()
    {
        // Slides the scoreboard to x = 920 over 1 s and shows both feedback images only when the
        // slide ends. hideScoreBoard hides them at once and slides the board back to 1200.
        ScoreBoard.GetComponent<RectTransform>().DOLocalMoveX(920f,1f).OnComplete(
            delegate{
                scoreKeepingManager.PositiveFeedbackImage.gameObject.SetActive(true);
                scoreKeepingManager.NegativeFeedbackImage.gameObject.SetActive(true);
            });
    }
    void hideScoreBoard()
    {
        scoreKeepingManager.NegativeFeedbackImage.gameObject.SetActive(false);
        scoreKeepingManager.PositiveFeedbackImage.gameObject.SetActive(false);
        ScoreBoard.GetComponent<RectTransform>().DOLocalMoveX(1200f,1f);
    }
    
    /*---  GRATIFICATIONS PANEL  ---*/
    IEnumerator showGratifications()
    {
        // A 2-second pause first, so the last result message can finish.
        yield return new WaitForSeconds(2f);
        GameObject gratificationsPanel     = Instantiate(Resources.Load("Prefabs/GratificationsPanel")) as GameObject;
        gratificationsPanel.transform.SetParent(GameArea.transform);
        gratificationsPanel.transform.localPosition     = Vector3.zero;
        // The panel starts at the centre of GameArea at zero scale, so the scale tween below grows
        // it into view.
        gratificationsPanel.transform.localScale        = Vector3.zero;

        // Shows the instrument score against ScoreKeepingManager.TargetScore, cast to int.
        gratificationsPanel.GetComponent<GratificationsManager>().initWithScore(scoreKeepingManager.getInstrumentScore(),(int)ScoreKeepingManager.TargetScore);

        // Grows to full size in 0.5 s, then fades the panel image to black at 40% alpha in 0.2 s.
        gratificationsPanel.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.InOutElastic,5f,2f).OnComplete(delegate{
            Color newPanelColor = Color.black;
            newPanelColor.a = 0.4f;
            gratificationsPanel.GetComponent<Image>().DOColor(newPanelColor,0.2f).SetEase(Ease.InOutElastic,5f,2f);
        });
    }
    
    /*---  BUTTONS  ---*/
    public void skipButtonPressed()
    {
        // The same button skips during the demo and pauses at all other times.
        if(isDemoMode){
            skipDemo();
        }else{
            togglePauseGame();
        }
    }
    /// <summary>
    /// Ends the demo early: it stops audio, plays a click, and leaves demo mode. StopAllCoroutines
    /// cancels this component's pending coroutines, such as a running showUserMessage, before the
    /// timeline skips its demo sequence.
    /// </summary>
    public void skipDemo()
    {
        Global.Get().audioPlayer.stopAll();
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
        Debug.Log("Skip DEMO");
        isDemoMode = false;
        StopAllCoroutines();
        timelineManager.skipDemoSequence();
        //  track analytics
        Concert thisConcertEntity       = Global.Get().currentConcert;
        Instruments thisInstrumentEntity     = Global.Get().currentInstrument;
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_SKIPPED_SAMPLE,new Dictionary<string,object>{
            {AnalyticsConstants.K_TRACK_ID,thisConcertEntity.ConcertId},
            {AnalyticsConstants.K_INSTRUMENT_ID,thisInstrumentEntity.InstrumentId},
            {AnalyticsConstants.K_INSTRUMENT_STARS,Global.Get().gameDataManager.getNumberOfStars(thisConcertEntity,thisInstrumentEntity).ToString()},
            {AnalyticsConstants.K_LEVEL,thisLevelIndex}
        });
    }
    /// <summary>
    /// Stops this component's coroutines and clears the Global pause flag, so neither outlives the
    /// scene.
    /// </summary>
    void OnDestroy()
    {
        //  stop callbacks from TimeManager: they should refer to the current level
        StopAllCoroutines();
        Global.Get().setGamePause(false);
    }
    /// <summary>
    /// Pausing freezes time and shows the overlay. Resuming is not immediate: it hides the overlay
    /// and runs the countdown, and only enterAfterPause restores time and clears the pause flag.
    /// </summary>
    public void togglePauseGame()
    {
        if(Global.Get().getGamePause())
        {
            //  unpause
            PauseOverlay.SetActive(false);
            CountDownOverlay.gameObject.SetActive(true);
            CountDownOverlay.launchCountdown(enterAfterPause);
        }else{
            //  pause
            Time.timeScale = 0.0f;
            PauseOverlay.SetActive(true);
            Global.Get().setGamePause(true);
            //  track analytics
            Concert thisConcertEntity       = Global.Get().currentConcert;
            Instruments thisInstrumentEntity     = Global.Get().currentInstrument;
            AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PAUSED_GAME,new Dictionary<string,object>{
                {AnalyticsConstants.K_TRACK_ID,thisConcertEntity.ConcertId},
                {AnalyticsConstants.K_INSTRUMENT_ID,thisInstrumentEntity.InstrumentId},
                {AnalyticsConstants.K_INSTRUMENT_STARS,Global.Get().gameDataManager.getNumberOfStars(thisConcertEntity,thisInstrumentEntity).ToString()},
                {AnalyticsConstants.K_LEVEL,thisLevelIndex}
            });
        }
    }
    /// <summary>
    /// Run by the countdown when it ends; it completes the resume that togglePauseGame started.
    /// </summary>
    public void enterAfterPause(){
        Time.timeScale = 1.0f;
        Global.Get().setGamePause(false);
        CountDownOverlay.gameObject.SetActive(false);
    }
    /// <summary>
    /// Time.timeScale is global, so it is reset to 1 before loading another scene, or the next
    /// scene would start frozen.
    /// </summary>
    public void HomeScene()
    {
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
        Time.timeScale = 1.0f;
        Global.Get().setGamePause(false);
        SceneLoader.Get().launchContainer("ConcertSelection");
    }
    /// <summary>
    /// Stops audio and scoring, records the restart, and prepares the current level again.
    /// togglePauseGame then resumes through the countdown if Global reports the game paused, or
    /// pauses it otherwise.
    /// </summary>
    public void RestartGame()
    {
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
        Global.Get().audioPlayer.stopAll();
        
        isPlayMode = false;
        isFreeToPlayMode = false;
        //  track analytics
        Concert thisConcertEntity       = Global.Get().currentConcert;
        Instruments thisInstrumentEntity     = Global.Get().currentInstrument;
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_RESTART_PLAYING,new Dictionary<string,object>{
            {AnalyticsConstants.K_TRACK_ID,thisConcertEntity.ConcertId},
            {AnalyticsConstants.K_INSTRUMENT_ID,thisInstrumentEntity.InstrumentId},
            {AnalyticsConstants.K_INSTRUMENT_STARS,Global.Get().gameDataManager.getNumberOfStars(thisConcertEntity,thisInstrumentEntity).ToString()},
            {AnalyticsConstants.K_LEVEL,thisLevelIndex}
        });
        startGameSessionForCurrentLevel();
        togglePauseGame();
    }
    /// <summary>
    /// Records the exit, then restores time and the pause flag before loading the instrument
    /// selection.
    /// </summary>
    public void PrevScene()
    {
        //  track analytics
        Concert thisConcertEntity       = Global.Get().currentConcert;
        Instruments thisInstrumentEntity     = Global.Get().currentInstrument;
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_EXIT_PLAYING,new Dictionary<string,object>{
            {AnalyticsConstants.K_TRACK_ID,thisConcertEntity.ConcertId},
            {AnalyticsConstants.K_INSTRUMENT_ID,thisInstrumentEntity.InstrumentId},
            {AnalyticsConstants.K_INSTRUMENT_STARS,Global.Get().gameDataManager.getNumberOfStars(thisConcertEntity,thisInstrumentEntity).ToString()},
            {AnalyticsConstants.K_LEVEL,thisLevelIndex}
        });
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
        Time.timeScale = 1.0f;
        Global.Get().setGamePause(false);
        SceneLoader.Get().launchContainer("InstrumentSelection");
    }

    /*----  TUTORIAL MANAGEMENT  ----*/
    //  (when tutorial is required, show user messages and add a white layer covering the sequence);
    public void ActivateTutorialForNote(GameObject notesContainer){
        //  show overlays
        foreach(Image thisOverlay in TutorialOverlays){
            // Raises each overlay to the top of its parent. The playing area, the notes container
            // and each note's key, animation and button are raised after them, so they draw above
            // the overlays.
            thisOverlay.gameObject.SetActive(true);
            thisOverlay.transform.SetAsLastSibling();
        }
        PlayingArea.transform.SetAsLastSibling();
        notesContainer.transform.SetAsLastSibling();

        Note_Behaviour[] notes = notesContainer.GetComponentsInChildren<Note_Behaviour>();
        foreach(Note_Behaviour thisNote in notes){
            // Every sound has a key image and an animation; a sound with no Button has no entry in
            // instrumentButtonsMap, so it gets no raised button and no hand.
            instrumentKeyImageMap[thisNote.soundItem.Id].transform.SetAsLastSibling();
            instrumentAnimationsMap[thisNote.soundItem.Id].transform.SetAsLastSibling();
            if(instrumentButtonsMap.ContainsKey(thisNote.soundItem.Id))
                instrumentButtonsMap[thisNote.soundItem.Id].transform.SetAsLastSibling();

            //  make the note pulse like a heartbeat:
            thisNote.GetComponent<RectTransform>().DOScale(Vector3.one*1.3f,0.6f).
            SetLoops(-1,LoopType.Yoyo).
            SetUpdate(UpdateType.Normal,true); //  ignores paused timer

            // The note and its key image pulse between 1× and 1.3× every 0.6 s. Because they
            // ignore Time.timeScale, they keep moving while the game is frozen below.
            instrumentKeyImageMap[thisNote.soundItem.Id].GetComponent<RectTransform>().DOScale(Vector3.one*1.3f,0.6f).
            SetLoops(-1,LoopType.Yoyo).
            SetUpdate(UpdateType.Normal,true); //  ignores paused timer

            //  add hand over the key and make it float
            if(TutorialHand == null)
            {
                // The hand is created once, on first need, if none was assigned. raycastTarget is
                // false so it never catches the tap meant for the button under it.
                GameObject tutorialHandObj = new GameObject();
                TutorialHand = tutorialHandObj.AddComponent<UnityEngine.UI.Image>();
                TutorialHand.sprite = Resources.Load<UnityEngine.Sprite>("Graphics/Tutorial/hand_tutorial");
                TutorialHand.preserveAspect = true;
                TutorialHand.GetComponent<RectTransform>().sizeDelta = Vector2.one*300f;
                TutorialHand.raycastTarget = false;
            }
            if(!instrumentButtonsMap.ContainsKey(thisNote.soundItem.Id))
                continue;
            // The hand is reparented for each note with a button, so with several notes it ends up
            // on the last one.
            TutorialHand.transform.SetParent(instrumentButtonsMap[thisNote.soundItem.Id].transform);
            TutorialHand.GetComponent<RectTransform>().localScale = Vector3.one;
            TutorialHand.GetComponent<RectTransform>().localPosition = new Vector3(140f,-110f);
            TutorialHand.enabled = true;
            // The hand bobs between y = -110 and -130 every 0.3 s, also ignoring the frozen time
            // scale.
            TutorialHand.GetComponent<RectTransform>().DOLocalMoveY(-130f,0.3f).
            SetLoops(-1,LoopType.Yoyo).
            SetUpdate(UpdateType.Normal,true); //  ignores paused timer
        }


        //  pause taps on note buttons by stopping the timer:
        Time.timeScale = 0.0f;
        // Time stops, so the timeline waits for the highlighted tap. _tutorialEnabledPlay turns
        // true so the touch listener accepts that tap.
        Global.Get().setGamePause(true);
        tutorialIsActive = true;
        _tutorialEnabledPlay = true;
    }
    /// <summary>
    /// Undoes ActivateTutorialForNote when a note plays. It hides the overlays and the hand,
    /// restores time and the pause flag, and stops the pulse on the tapped sound's key image.
    /// </summary>
    public void DeactivateTutorial(SoundItem soundItem){
        if(tutorialIsActive){
            //  hide overlays
            foreach(Image thisOverlay in TutorialOverlays){
                thisOverlay.gameObject.SetActive(false);
            }

            //  pause the hand
            TutorialHand.GetComponent<RectTransform>().DOPause();
            TutorialHand.enabled = false;

            // Puts the playing area first among its siblings, drawn behind the rest, as it was
            // before the tutorial raised it.
            PlayingArea.transform.SetAsFirstSibling();
            // the other transformations are done in ActivateTutorialForNote
            
            Time.timeScale = 1.0f;
            Global.Get().setGamePause(false);

            instrumentKeyImageMap[soundItem.Id].transform.DOPause();
            tutorialIsActive = false;
            // Taps are blocked again until the next ActivateTutorialForNote highlights another
            // note.
            _tutorialEnabledPlay = false;
        }
    }
}
