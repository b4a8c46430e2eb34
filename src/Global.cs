/*
 * Keeps one persistent, game-wide object that owns the parsed game content and the current
 * selection. Get finds or instantiates the instance and runs Init once; Init loads the master
 * JSON, replaces concerts that name their own file, creates the progress manager and selects the
 * first concert and instrument. The launch methods set currentConcert or currentInstrument and
 * then ask SceneLoader for a container. Level, sound and progress queries read that selection, so
 * a concert and instrument must be chosen before they run.
 */
using System;
using System.Collections.Generic;
using Entity;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Global : MonoBehaviour {


    public AnalyticsManager am;
    public bool isDebug;

    /// <summary>
    /// Current selection, set by Init and the launch methods and read by the level and sound
    /// lookups.
    /// </summary>
    [HideInInspector] public Concert currentConcert;
    [HideInInspector] public Instruments currentInstrument;

    [HideInInspector]public UnityEngine.Color currentGameBkgColor;

    public AudioPlayer audioPlayer;


    public GameDataManager gameDataManager;

    [HideInInspector]public CombinedInputManager inputManager;

	/// <summary>
	/// Cached singleton, set and initialised only in Get.
	/// </summary>
	static    Global			m_Instance	= null;

    /// <summary>
    /// Set by setCurrentInstrumentCompleted before each result is recorded.
    /// </summary>
    public bool shouldShowConcertGratification = true;
    bool GAME_PAUSED;


    private static OneSignal.NotificationOpened cm;


    // == nuovi metodi - parsing json data
    [HideInInspector]public Root Body { get; set; }

    void Start()
    {
        // Ensures the singleton exists and Init has run before the calls below.
        Get();

        LocalNotificationManager.getInstance().checkForLocalNotification();

        // Registers OneSignal push handling, with HandleNotificationOpened as the callback for
        // opened notifications.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
                     .HandleNotificationOpened(HandleNotificationOpened)
                     .EndInit();

        // Reports an app-launch event with the bundle identifier and platform.
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_APP_LAUNCH,
                                                      new Dictionary<string, object> { { AnalyticsConstants.K_APP_IDENTIFIER, Application.bundleIdentifier.ToString() }, { AnalyticsConstants.K_PLATFORM, Application.platform.ToString() } });
        // Written only on the first launch; later launches leave the existing value.
        if (!PlayerPrefs.HasKey("isFirstAppLaunch"))
            PlayerPrefs.SetInt("isFirstAppLaunch", 1);

    }

    void Awake() {

        // Keeps this object alive across scene loads, so the shared state survives.
        DontDestroyOnLoad(this.transform.gameObject);
    }

	public static Global     Get()
	{
		// Init runs only on the call that first fills m_Instance; later calls return the cached
		// object.
		if (m_Instance == null)
		{  
            m_Instance = (Global)FindObjectOfType(typeof(Global));


            if (m_Instance == null)
			{

				// With no Global in the scene, one is created from the Resources prefab
				// Prefabs/Global.
				GameObject gameObject = Instantiate(Resources.Load ("Prefabs/Global") as GameObject);
				m_Instance = gameObject.GetComponent<Global >();
			} 
			m_Instance.Init();
		}
		return m_Instance;
	}


    // inits all the parts
	public void      Init()
	{	
        Debug.Log("Initing GLOBAL");
        // parsing dati dal json

        try
        {
            // A missing or malformed master file is only logged, which leaves Body unset.
            TextAsset jsonFile = (TextAsset)Resources.Load("JsonData/00-master");
            string jsonString = jsonFile.text;
            // parsing in oggetti model
            this.Body = JsonMapper.ToObject<Root>(jsonString);
        }
        catch (SystemException e)
        {
            Debug.Log(e.Message);
        }

        try
        {
            // per ogni concerto recuperare i json file e fare override
            for (int i = 0; i < this.Body.Concerts.Count; i++)
            {
                Concert concert = this.Body.Concerts[i];
                if(concert.JsonFilename != null && concert.JsonFilename.Length > 0) {
                    TextAsset jsonFile = (TextAsset)Resources.Load("JsonData/" + concert.JsonFilename);
                    string jsonString = jsonFile.text;
                    // parsing in oggetti model
                    concert = JsonMapper.ToObject<Concert>(jsonString);
                    this.Body.Concerts[i] = concert;
                }
            }
        }
        catch (SystemException e)
        {
            Debug.Log(e.Message);
        }

            inputManager = this.GetComponent<CombinedInputManager>();
            // Progress data is prepared from the final concert list, after the overrides.
            gameDataManager= GameDataManager.Get(Body.Concerts);
            InitCurrentConcert();
    }


    public void InitCurrentConcert()
    {
        // Requires at least one concert that has at least one instrument.
        currentConcert = Body.Concerts[0];
        currentInstrument = currentConcert.ListOfInstruments[0];
    }


    // loads more general model with
    public T loadJsonData<T>(string filepath) {
        Debug.Log("Parsing json data: " + filepath);

        // Paths are relative to Resources/JsonData and given without extension.
        TextAsset   jsonFile =      (TextAsset)Resources.Load("JsonData/" + filepath);
        string      jsonString =    jsonFile.text;

        return JsonMapper.ToObject<T>(jsonString);
    }

    public bool hasLevel(int levelIndex)
    {
        if(levelIndex < this.currentInstrument.Levels.Count)
        {
            return true;
        }
        return false;
    }

    public Entity.InstrumentLevel loadLevelAtIndex(int levelIndex) {

        Entity.InstrumentLevel result = null;

        // Out-of-range indexes, and levels with no file names, return null.
        if(levelIndex < this.currentInstrument.Levels.Count) {

            InstrumentLevel level = this.currentInstrument.Levels[levelIndex];

            if(level.JsonFilenames.Count == 1) {
                // get the one it
                result = this.loadJsonData<InstrumentLevel>(level.JsonFilenames[0]);
            } else if(level.JsonFilenames.Count > 1) {
                // teoricamente da mergiare in caso di piu filenames
                List<InstrumentLevel> levels = new List<InstrumentLevel>();

                foreach (string filename in level.JsonFilenames)
                {
                    levels.Add (this.loadJsonData<InstrumentLevel>(filename));    
                }

                // mergia
                result = levels[0];
                result.Score = TimelineHelper.MergeScores(levels);
            }
        }

        return result;
    }


    public Entity.SoundItem retrieveSoundItem(string itemId) {

        // Linear search of the current instrument's sounds; the first matching Id wins, and the
        // result is null when none matches.
        foreach (SoundItem item in currentInstrument.SoundsDictionary) {
            if (item.Id == itemId) {
                return item;
            }
        }

        return null;

    }

    // start session methods
    public void launchConcertWithId(int concertId) {

        // find index of concert with X id
        int index = getIndexForConcertWithId(concertId);

        // An unknown id maps to index 0, so it falls back to the first concert; currentInstrument
        // is left unchanged here.
        if (index > 0 && index < Body.Concerts.Count) {
            currentConcert = Body.Concerts[index];
        } else {
            currentConcert = Body.Concerts[0];
        }
        SceneLoader.Get().launchContainer("InstrumentSelection");
    }

    public int getIndexForConcertWithId(int concertId) {
        List<Concert> concerts = Global.Get().Body.Concerts;
        bool found = false;
        int index = 0;

        // Stops at the first match and returns 0 when nothing matches, the same value as a match
        // at index 0.
        for (int i = 0; i < concerts.Count && !found; i++) {
            if (concerts[i].ConcertId == concertId) {
                found = true;
                index = i;
            }
        }

        return index;
    }

    public int getIndexForInstrumentWithId(int instrumentId) {
        List<Instruments> instruments = currentConcert.ListOfInstruments;
        bool found = false;
        int index = 0;

        // Same search, within currentConcert's instruments.
        for (int i = 0; i < instruments.Count && !found; i++) {
            if (instruments[i].InstrumentId == instrumentId) {
                found = true;
                index = i;
            }
        }

        return index;
    }

    public void launchFirstLevelForInstrument(int instrumentId) {

        int index = getIndexForInstrumentWithId(instrumentId);

        // Unknown ids fall back to the first instrument; no level is chosen here.
        if (index > 0 && index < this.currentConcert.ListOfInstruments.Count) {
            this.currentInstrument = this.currentConcert.ListOfInstruments[index];
        } else {
            this.currentInstrument = this.currentConcert.ListOfInstruments[0];
        }

        SceneLoader.Get().launchContainer("GameScene");
    }

    #region Game progress handling methods

    public void playConcert(int concertId) {
        // Does nothing unless every instrument of that concert is completed; otherwise plays the
        // concert with its first instrument.
        if(Global.Get().getConcertCompleted(concertId)) {
            Concert concert = Body.Concerts[getIndexForConcertWithId(concertId)];
            currentConcert = concert;
            currentInstrument = currentConcert.ListOfInstruments[0];

            SceneLoader.Get().launchContainer("ConcertPerformance");    
        }

        
    }

    public void setCurrentInstrumentCompleted(int finalScore) {
        // Checked before the result is recorded: once the concert was already complete the
        // gratification is not shown again, while every earlier run, including the one that
        // completes it, sets the flag to true.
        if(getCurrentConcertCompleted()) {
            shouldShowConcertGratification = false;
        } else {
            shouldShowConcertGratification = true;
        }

        this.gameDataManager.instrumentCompletedWithFinalScore(this.currentConcert,this.currentInstrument,finalScore);
    }

    public bool getCurrentConcertCompleted() {
        bool result = true;

        foreach (Instruments instr in currentConcert.ListOfInstruments) {
            // &= keeps querying every instrument; an empty instrument list counts as completed.
            result &= this.gameDataManager.GetCompletedStatusForInstrument(currentConcert,instr);
        }

        return result;
    }

    public bool getAtLeastOneConcertCompleted() {

        foreach (Concert concert in Body.Concerts) {
            if (getConcertCompleted(concert.ConcertId)) {
                return true;
            }
        }
        return false;
    }

    public bool getConcertCompleted(int concertId) {
        bool result = true;

        // An unknown id reads the first concert's status, because the index falls back to 0.
        Concert concert = Body.Concerts[getIndexForConcertWithId(concertId)];

        foreach (Instruments instr in concert.ListOfInstruments) {
            result &= this.gameDataManager.GetCompletedStatusForInstrument(concert, instr);
        }

        return result;
    }

    public void resetGameProgresses() {
        // Hands the concert list to gameDataManager.InitWithEntity, the same list Init passes to
        // GameDataManager.Get.
        this.gameDataManager.InitWithEntity(Body.Concerts);
    }

    #endregion

    #region Metodi per la gestione di interruzioni di sessione e notifiche

    public void setGamePause(bool pause) {

        GAME_PAUSED = pause;
        if (GAME_PAUSED) {
            // A time scale of 0 stops scaled time; audio is paused separately through audioPlayer.
            Time.timeScale = 0;

            this.audioPlayer.togglePauseAudio(true);
        } else {
            Time.timeScale = 1;
            this.audioPlayer.togglePauseAudio(false);
        }
    }

    public bool getGamePause() {
        return GAME_PAUSED;
    }
    #endregion

    public void LaunchTutorialGameSession( int concertId, int instrumentId ) {

        // -1 marks the tutorial as pending, so ShouldPerformTutorial returns true until
        // TutorialCompleted stores 1.
        PlayerPrefs.SetInt("TutorialCompleted", -1);

        currentConcert = Body.Concerts[getIndexForConcertWithId(concertId)];
        launchFirstLevelForInstrument(instrumentId);
    }

    public bool ShouldPerformTutorial() {
        // A missing key or any negative value means the tutorial still has to run.
        if (!PlayerPrefs.HasKey("TutorialCompleted") || PlayerPrefs.GetInt("TutorialCompleted") < 0) {
            return true;
        }
        return false;
    }

    public void TutorialCompleted() {
        PlayerPrefs.SetInt("TutorialCompleted", 1);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_TUTORIAL_COMPLETED, null);
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
    }
}
