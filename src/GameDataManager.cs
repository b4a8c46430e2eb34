/*
 * Keeps the player's progress in GameData.json under Application.persistentDataPath, using LitJson
 * for reading and writing. Get loads that file once, or on first run builds empty progress from
 * the concert list and writes it. Each instrument keeps three best scores indexed by difficulty
 * level. Stars come from the score at the current difficulty, and star totals decide which locked
 * concerts join unlockedTracks. Every change rewrites the whole file through Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Entity;
using UnityEngine;

public class GameDataManager {
	public GameData GameData;

  /// <summary>
  /// The enum's integer values 0, 1 and 2 are used directly as indexes into each instrument's Score
  /// list.
  /// </summary>
  public enum Difficulty_Level {
    DIFFICULTY_EASY,
    DIFFICULTY_MEDIUM,
    DIFFICULTY_HARD
  }

  private static GameDataManager m_Instance = null; // Singleton instance state

  private static string fileName = Application.persistentDataPath + "/GameData.json";

	/// <summary>
	/// concerts is read only when no instance exists yet and no save file is found. Later calls
	/// return the cached instance and ignore the argument.
	/// </summary>
	public static GameDataManager Get (List<Concert> concerts) {
		if(m_Instance == null) {
			if(File.Exists(fileName)) {
				m_Instance = new GameDataManager();
				string jsonString = File.ReadAllText(fileName);
				m_Instance.GameData = JsonMapper.ToObject<GameData>(jsonString);
			}
			else{
				m_Instance = new GameDataManager();
        m_Instance.InitWithEntity(concerts);
      }
		}
    return m_Instance;
	}

	/// <summary>
	/// Builds progress in the same concert and instrument order as the entities. The lookups below
	/// depend on that order, because they index saved instruments by their position in
	/// ListOfInstruments.
	/// </summary>
	public void InitWithEntity (List<Concert> concerts) {
		GameData = new GameData();
		GameData.Concerts = new List<ConcertProgresses>();
		foreach(Concert concert in concerts){
			ConcertProgresses concertProgress = new ConcertProgresses();
			concertProgress.ConcertId = concert.ConcertId;
			concertProgress.Instruments = new List<InstrumentProgresses>();
			foreach(Instruments instrument in concert.ListOfInstruments) {
				InstrumentProgresses instrumentProgress = new InstrumentProgresses();
				instrumentProgress.InstrumentId = instrument.InstrumentId;
				instrumentProgress.Score = new List<int>();
				for(int i = 0; i < 3; i++) {
					instrumentProgress.Score.Add(0);
				}
				concertProgress.Instruments.Add(instrumentProgress);
			}
			GameData.Concerts.Add(concertProgress);
		}
		GameData.difficultyLevel = (int)Difficulty_Level.DIFFICULTY_EASY;
		GameData.unlockedTracks = new List<int>();
		Save();
	}

	/// <summary>
	/// Keeps the best score per difficulty and writes to disk only on improvement. At difficulty 1
	/// with 65 stored, a final score of 80 replaces it and saves; a score of 50 changes nothing.
	/// </summary>
	public void instrumentCompletedWithFinalScore (Concert concert, Instruments instrument, int finalScore) {
		bool foundConcert = false;

		for (int i = 0; i < GameData.Concerts.Count && !foundConcert; i++) {
			ConcertProgresses c = GameData.Concerts [i];
			if (c.ConcertId == concert.ConcertId) {
				//concert is in data
				foundConcert = true;
				
				bool foundInstrument = false;
				for (int j = 0; j < concert.ListOfInstruments.Count && !foundInstrument; j++) {
					Instruments inst = concert.ListOfInstruments [j];
					if (inst.InstrumentId == instrument.InstrumentId) {
						//instrument is in data
						foundInstrument = true;

						// j is the instrument's position in the concert entity, used as an index
						// into the saved Instruments list, so the two lists must stay in the same
						// order.
						if (finalScore > GameData.Concerts[i].Instruments [j].Score[getDifficultyLevel()]) {
							GameData.Concerts[i].Instruments [j].Score[getDifficultyLevel()] = finalScore;
							Save ();
						}
					}
				}
			}
		}
	}
	
	public bool GetCompletedStatusForInstrument (Concert concert, Instruments instrument) {
		return getScore (concert, instrument) > 0;
	}

	/// <summary>
	/// Returns 0 when the concert or instrument is not found, so missing progress reads as not
	/// played.
	/// </summary>
	public int getScore (Concert concert, Instruments instrument) {
		int theScore = 0;
		bool found = false;

		for (int i = 0; i < GameData.Concerts.Count && !found; i++) {
			ConcertProgresses c = GameData.Concerts [i];
			if (c.ConcertId == concert.ConcertId) {
				//concert is in data
				found = true;

				bool foundInstrument = false;
				for (int j = 0; j < concert.ListOfInstruments.Count && !foundInstrument; j++) {
					Instruments inst = concert.ListOfInstruments [j];
					if (inst.InstrumentId == instrument.InstrumentId) {
						//instrument is in data
						foundInstrument = true;
						theScore = GameData.Concerts [i].Instruments [j].Score[getDifficultyLevel()];
					}
				}
			}
		}

		return theScore;
	}

	public int getNumberOfStars (Concert concert, Instruments instrument) {
		return getNumberOfStars (getScore (concert, instrument));
	}

	/// <summary>
	/// Sums stars at the current difficulty, giving at most three times the instrument count.
	/// </summary>
	public int getNumberOfStarsForConcert (Concert concert) {
		int stars = 0;
		foreach (Instruments instrument in concert.ListOfInstruments) {
			stars += getNumberOfStars (getScore (concert, instrument));
		}
		return stars;
	}

	/// <summary>
	/// Thresholds give 90 or more three stars, 70 to 89 two stars, 60 to 69 one star, and below 60
	/// none. For example, 75 gives 2.
	/// </summary>
	public int getNumberOfStars (int score) {
		int stars = 0;
    int treStelle = 90;
    int dueStelle = 70;
    int unaStella = 60;

		if (score >= treStelle) {
			stars = 3;
		}else if (score >= dueStelle) {
			stars = 2;
		}else if (score >= unaStella) {
			stars = 1;
		}
		
		stars = Math.Max(0, stars);
		return stars;
	}

  public int getDifficultyLevel () {
    return GameData.difficultyLevel;
  }

  public void setDifficultyLevel (Difficulty_Level level) {
    GameData.difficultyLevel = (int)level;
    Save ();
  }

  /// <summary>
  /// Walks every saved concert and instrument, counting only scores at the current difficulty, so
  /// the total changes when the difficulty does.
  /// </summary>
  public int getTotalNumberOfStars () {
    int stars = 0;
		//calculate stars
		for (int i = 0; i < GameData.Concerts.Count; i++) {
			for (int j = 0; j < GameData.Concerts [i].Instruments.Count; j++) {
				stars += getNumberOfStars(GameData.Concerts [i].Instruments [j].Score[getDifficultyLevel()]);
			}
		}
    return stars;
  }

	/// <summary>
	/// Adds every locked concert whose star requirement is met to unlockedTracks and sends an
	/// analytics event for each. It returns the last such id in concert order, or -1. Unlocks stay
	/// recorded after a difficulty change lowers the star total. The file is saved even when
	/// nothing changed.
	/// </summary>
	public int checkForConcertsToUnlock () {

		List<Concert> concerts = Global.Get().Body.Concerts;
		int concertUnlocked = -1;
		foreach (Concert concert in concerts) {
			if(concert.starsToUnlock > 0 && !isConcertUnlocked(concert.ConcertId)) {
				int totalStars = getTotalNumberOfStars();
				if (totalStars >= concert.starsToUnlock) {
					concertUnlocked = concert.ConcertId;
          AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_UNLOCKED_BONUS_TRACK, new Dictionary<string, object>(){
            {AnalyticsConstants.K_OVERALL_STARS, totalStars}
          });
					GameData.unlockedTracks.Add(concert.ConcertId);
				}
			}
		}
		Save();
		return concertUnlocked;
	}

	/// <summary>
	/// Concerts with no star requirement are always unlocked, and an id not in the concert list
	/// also returns true.
	/// </summary>
	public bool isConcertUnlocked (int concertId) {
		bool unlocked = true;
		List<Concert> concerts = Global.Get().Body.Concerts;
		bool found = false;
		for (int i = 0; i < concerts.Count && !found; i++) {
			if (concerts [i].ConcertId == concertId) {
				//concerto trovato
				found = true;
				if (concerts [i].starsToUnlock > 0 && GameData.unlockedTracks.IndexOf(concertId) < 0) {
					unlocked = false;
				}
			}
		}
		return unlocked;
	}

	/// <summary>
	/// File.CreateText truncates any existing file, so each save replaces the previous progress
	/// completely.
	/// </summary>
	public void Save () {
		Debug.Log("Saving game data on file at path "+fileName);
		string jsonString = JsonMapper.ToJson(GameData);
		StreamWriter writer = File.CreateText(fileName);
		writer.WriteLine(jsonString);
		writer.Close();
	}
}
