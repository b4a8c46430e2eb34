/*
 * Runs a rhythm timeline in which chord containers scroll from startRegion through playingRegion
 * to endRegion, and key presses match notes while they are inside playingRegion. PrepareTimeLine
 * groups score items sharing a StartTime into chords; LaunchGameTimeline builds one container per
 * chord, times the intro and background audio through the outbound delegates, and starts a delayed
 * coroutine for each container. Each container then runs four tweens chained by OnComplete
 * callbacks (entry, first half of the region, second half, exit), and those callbacks maintain the
 * ontheFlyNotes and playableNotes lists that playedNoteWithKeyCode reads. Destroying the last
 * container, or skipDemoSequence, runs OnLastChordPlayedDelegate once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TimeLineManager : MonoBehaviour {

    public delegate void OnTutorialBeingRequired(GameObject NoteContainer);
    public OnTutorialBeingRequired OnTutorialBeingRequiredDelegate;

    public delegate IEnumerator OnLastChordPlayed();
    public OnLastChordPlayed OnLastChordPlayedDelegate;

    public delegate void PlayNote(Entity.SoundItem soundItem, bool forcePlay = false, float precision = 0);
    public PlayNote PlayNoteDelegate;

    public delegate void PlayIntroAudio(AudioClip clip, float delay);
    public PlayIntroAudio PlayIntroAudioDelegate;

    public delegate void PlayBackgroundAudio(AudioClip clip, float delay);
    public PlayBackgroundAudio PlayBackgroundAudioDelegate;

    public delegate void OnNoteBeingDestroyed(Entity.SoundItem soundItem);
    public OnNoteBeingDestroyed OnNoteBeingDestroyedDelegate;

    /// <summary>
    /// PrepareTimeLine starts a delegate of this type as a coroutine once the chords are built.
    /// </summary>
    public delegate IEnumerator OnTimelineReady();

    public RectTransform noteRect;
    public RectTransform timelineRegion, startRegion, playingRegion , endRegion;

    Entity.InstrumentLevel currentTimeline;
    Entity.Audio introAudio, backgroundTrack;
    List<Note_Behaviour> ontheFlyNotes, playableNotes, playedNotes;
    List<ChordContainer_Behaviour> containers;
    /* Chords extracted from the timeline file */
    List<List<Entity.ScoreItem>> chords;
    /// <summary>
    /// Guards skipDemoSequence against repeated calls; LaunchGameTimeline clears it again.
    /// </summary>
    bool skipped = false;

    /* Time in sec, represents the scrolling speed of notes through the timeline */
    public float T_zero = 1f;
    /// <summary>
    /// Added to every audio and chord delay in LaunchGameTimeline, so all of them shift together.
    /// </summary>
    public float safety_delay = 0.1f;

    /// <summary>
    /// Units per second that carry a note from startRegion to the centre of playingRegion in T_zero
    /// seconds; with start x 800, playing x 0 and T_zero 1, the speed is 800.
    /// </summary>
    public float reference_speed
    {
        get
        {
            return ( (this.startRegion.localPosition.x - this.playingRegion.localPosition.x)  / this.T_zero);
        }
    }



    /// <summary>
    /// Seconds to travel from startRegion to Destination_one at reference_speed; with region width
    /// 240 and note width 100, Destination_one is 70, so T_one is (800 - 70) / 800 = 0.9125.
    /// </summary>
    float T_one
    {
        get
        {
            /* Distance */
            float d = this.startRegion.localPosition.x - (this.playingRegion.localPosition.x + this.playingRegion.rect.width / 2 - this.noteRect.rect.width / 2);

            return d / this.reference_speed;            
        } 
    }

    /// <summary>
    /// Seconds to cross the span between Destination_one and Destination_two, which is region width
    /// minus note width; 240 - 100 = 140 gives 0.175, split into two tweens of half each.
    /// </summary>
    float T_two
    {
        get
        {
            /* Distance */
            float d = (this.playingRegion.localPosition.x + this.playingRegion.rect.width / 2 - this.noteRect.rect.width / 2) 
                - (this.playingRegion.localPosition.x - this.playingRegion.rect.width / 2 + this.noteRect.rect.width / 2);

            return d / this.reference_speed;
        }
    }

    /// <summary>
    /// Seconds from Destination_two to endRegion; with end x -800 and the numbers above this is
    /// (-70 + 800) / 800 = 0.9125.
    /// </summary>
    float T_three
    {
        get
        {
            /* Distance */
            float d =
                (this.playingRegion.localPosition.x - this.playingRegion.rect.width / 2 + this.noteRect.rect.width / 2) - this.endRegion.localPosition.x;

            return d / this.reference_speed;

        }
    }




    float Destination_one
    {
        get
        {
            // Note centre at which a note of noteRect width sits just inside one edge of
            // playingRegion, taking playingRegion's position as its centre.
            return this.playingRegion.localPosition.x + this.playingRegion.rect.width / 2 - this.noteRect.rect.width / 2; 
        }
    }

    float Destination_two
    {
        get
        {
            // Mirror of Destination_one at the other edge of playingRegion.
            return this.playingRegion.localPosition.x - this.playingRegion.rect.width / 2 + this.noteRect.rect.width / 2;
        }
    }

    float Destination_three
    {
        get
        {
            return this.endRegion.localPosition.x;
        }
    }

    float Destination_Perfect
    {
        get
        {
            // T_one plus half of T_two always adds up to T_zero, since both distances sum to
            // startRegion minus this point; 0.9125 + 0.0875 = 1.
            return this.playingRegion.localPosition.x;
        }
    }


    // Use this for initialization
    void Start ()
    {
        // Difficulty only narrows playingRegion: 240, 170 or 100 wide. The width feeds the
        // destinations and T_two, so a narrower region gives a shorter window in which notes are
        // playable. Any other value leaves the width as it is.
        switch (Global.Get().gameDataManager.getDifficultyLevel())
        {
            case (int)GameDataManager.Difficulty_Level.DIFFICULTY_EASY:
                this.playingRegion.sizeDelta = new Vector2(240, 0);
                break;
            case (int)GameDataManager.Difficulty_Level.DIFFICULTY_MEDIUM:
                this.playingRegion.sizeDelta = new Vector2(170, 0);
                break;
            case (int)GameDataManager.Difficulty_Level.DIFFICULTY_HARD:
                this.playingRegion.sizeDelta = new Vector2(100, 0);
                break;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}




    /// <summary>
    /// Lists are created on the first call and cleared on later ones; resetChords false keeps the
    /// parsed chords so LaunchGameTimeline can run again without PrepareTimeLine.
    /// </summary>
    void resetTimeline(bool resetChords = true)
    {
        // Stops pending chord schedules, and below the containers' moves with their callbacks,
        // before the objects they touch are destroyed.
        this.StopAllCoroutines();

        if(this.ontheFlyNotes != null)
        {
            foreach (Note_Behaviour note in this.ontheFlyNotes)
            {
                // Notes taken by playedNoteWithKeyCode remain in ontheFlyNotes, so they are
                // destroyed here even after being reparented to playingRegion.
                Destroy(note.gameObject);
            }

            this.ontheFlyNotes.Clear();
            this.playableNotes.Clear();
            this.playedNotes.Clear();
        }
        else
        {
            this.ontheFlyNotes = new List<Note_Behaviour>();
            this.playableNotes = new List<Note_Behaviour>();
            this.playedNotes = new List<Note_Behaviour>();
        }

        if (this.containers != null)
        {
            foreach (ChordContainer_Behaviour chord in this.containers)
            {
                // Containers already destroyed by containerIsBeingDestroyed stay in the list and
                // compare equal to null in Unity, so they are skipped.
                if (chord != null && chord.gameObject != null)
                {
                    // Tweens are killed first so their OnComplete callbacks never run on a
                    // destroyed container.
                    chord.transform.DOKill();
                    Destroy(chord.gameObject);
                }
            }

            this.containers.Clear();
        }
        else
        {
            this.containers = new List<ChordContainer_Behaviour>();
        }

        if (resetChords)
        {
            if (this.chords != null)
            {
                this.chords.Clear();
            }
            else
            {
                this.chords = new List<List<Entity.ScoreItem>>();
            }
        }
    }




    /* Should be launched by the screen when the user open the tutorial */
    public void PrepareTimeLine(Entity.InstrumentLevel timeline, Entity.Audio intro, Entity.Audio background, OnTimelineReady completionDelegate = null)
    {
        this.resetTimeline();

        this.currentTimeline = timeline;
        this.introAudio = intro;
        this.backgroundTrack = background;


        int i = 0;

        // Only neighbouring items with exactly equal StartTime are grouped, so Score has to be
        // ordered by time; start times 0, 0, 1, 2, 2 give the chords [0,0], [1], [2,2].
        while (i < this.currentTimeline.Score.Count)
        {
            Entity.ScoreItem currentItem = this.currentTimeline.Score[i];

            List<Entity.ScoreItem> chord = new List<Entity.ScoreItem>();
            chord.Add(currentItem);

            int j = i + 1;

            while (j < this.currentTimeline.Score.Count && this.currentTimeline.Score[j].StartTime == currentItem.StartTime)
            {
                chord.Add(this.currentTimeline.Score[j]);
                j++;
            }

            i = j;

            this.chords.Add(chord);
        }


        if (completionDelegate != null)
        {
            StartCoroutine(completionDelegate());
        }


    }



    /* Start to schedule all the chords contained in the timeline */
    public void LaunchGameTimeline(bool playSoundMode = false, OnLastChordPlayed completionDelegate = null)
    {
        /* Reset all previous delegates */
        this.OnLastChordPlayedDelegate = null;

        /* Add the new ones */
        this.OnLastChordPlayedDelegate = completionDelegate;

        /* Timing:
         * 
         * introAudio duration is per example 3.2 sec, one beat is equal to 1 sec, so Delay_x becomes 0 and Delay_y becomes (3.2 - 1) = 2.2
        */

        float audioDuration = this.introAudio.Clip().length;

        // Only one delay is non-zero: Delay_y delays chords and background for a long intro,
        // Delay_x delays the intro itself when it is shorter than T_zero, for example 0.6 seconds
        // of intro with T_zero 1 gives Delay_x 0.4.
        float Delay_x = 0, Delay_y = 0;

        if (audioDuration >= this.T_zero)
        {
            /* Intro track is longer or equal to T_zero, we use Delay_y */
            Delay_y = audioDuration - this.T_zero;
        }
        else
        {
            /* Intro track is shorter to T_zero, we use Delay_x */
            Delay_x = this.T_zero - audioDuration;

        }





        // Only the list is emptied here; container objects are destroyed in resetTimeline.
        if (this.containers != null)
        {
            this.containers.Clear();
        }
        else
        {
            this.containers = new List<ChordContainer_Behaviour>();
        }


        // One audio source is requested for every note across all chords.
        int numberOfAudioSourcesToCreate = 0, currentIndex = 0;

        foreach (List<Entity.ScoreItem> chord in this.chords)
        {

            if (chord.Count > 0)
            {
                float startTime = (float)chord[0].StartTime;

                // Every container starts at startRegion's position, 100 wide and as tall as
                // startRegion.
                GameObject timelineContainer = new GameObject();

                timelineContainer.transform.SetParent(this.timelineRegion.transform);
                timelineContainer.name = "Container_" + currentIndex;

                timelineContainer.AddComponent<RectTransform>().localPosition = this.startRegion.GetComponent<RectTransform>().localPosition;
                timelineContainer.GetComponent<RectTransform>().localScale = Vector3.one;
                timelineContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(100, this.startRegion.GetComponent<RectTransform>().rect.height);

                /* For each note to be played inside this scoreItem, create a Note object */
                int noteIndex = 0;

                foreach (Entity.ScoreItem noteToAdd in chord)
                {
                    GameObject note = Instantiate(Resources.Load("Prefabs/Note") as GameObject);
                    note.transform.SetParent(timelineContainer.transform);
                    note.name = "Note_" + noteToAdd.Id;

                    /* Generaly, business rules are limiting instrument with 2 notes playable per chord */
                    if (chord.Count == 1)
                    {
                        // A lone note sits centred; with two, each is pushed half its height plus
                        // 5 units above or below the centre.
                        note.GetComponent<RectTransform>().localPosition = new Vector3(0, 0);
                    }
                    else
                    {
                        if (noteIndex == 0)
                        {
                            note.GetComponent<RectTransform>().localPosition = new Vector3(0, note.GetComponent<RectTransform>().rect.height / 2 + 5);
                        }
                        else if (noteIndex == 1)
                        {
                            note.GetComponent<RectTransform>().localPosition = new Vector3(0, - note.GetComponent<RectTransform>().rect.height / 2 - 5);
                        }
                    }

                    note.GetComponent<RectTransform>().localScale = Vector3.one;
                    note.GetComponent<Note_Behaviour>().scoreItem = noteToAdd;
                    note.GetComponent<Note_Behaviour>().soundItem = Global.Get().retrieveSoundItem(noteToAdd.Id);

                    /* Callback to Note GameObject */
                    note.GetComponent<Note_Behaviour>().Init();

                    if (playSoundMode)
                    {
                        // In playSoundMode the notes move invisibly and playChordWithDelay plays
                        // them instead of the player.
                        note.GetComponent<UnityEngine.UI.Image>().enabled = false;
                    }

                    noteIndex++;
                    numberOfAudioSourcesToCreate++;
                }

                timelineContainer.AddComponent<ChordContainer_Behaviour>();
                // A container's start time is shifted by Delay_y, the same amount that holds back
                // the background track.
                timelineContainer.GetComponent<ChordContainer_Behaviour>().startTime = startTime + Delay_y;

                /* Is the container the last one to be played? */
                if (currentIndex == (this.chords.Count) - 1)
                {
                    // PrepareTimeLine never produces an empty chord, so currentIndex keeps pace
                    // with the chord index and the final container gets the flag.
                    timelineContainer.GetComponent<ChordContainer_Behaviour>().isLastChord = true;
                }

                containers.Add(timelineContainer.GetComponent<ChordContainer_Behaviour>());

                currentIndex++;
            }
            else
            {
                /* Same numbers of index between containers and chords can not be preserved as some chords may be empty */
            }

        }


        /* Prepare the audioPlayer */
        Global.Get().audioPlayer.PrepareAudioSources(numberOfAudioSourcesToCreate);

        /* Do the refered audio events */
        this.PlayIntroAudioDelegate(this.introAudio.Clip(), Delay_x + safety_delay);
        // Background starts exactly when the intro ends: a 3.2-second intro with T_zero 1 and
        // safety 0.1 plays from 0.1 to 3.3, and the background starts at 2.2 + 1 + 0.1 = 3.3. A
        // chord with StartTime s reaches the perfect point T_zero after its scheduled start, that
        // is s seconds into the background.
        this.PlayBackgroundAudioDelegate(this.backgroundTrack.Clip(), Delay_y + T_zero + safety_delay);

        /* Schedule all the notes. First chord happen at the first beat */
        foreach (ChordContainer_Behaviour container in this.containers)
        {
            StartCoroutine(scheduleChordWithDelay(container.gameObject, container.startTime + safety_delay, playSoundMode));
        }

        this.skipped = false;
    }



    /// <summary>
    /// After the delay, it starts the entry tween towards Destination_one and registers the notes
    /// as flying.
    /// </summary>
    IEnumerator scheduleChordWithDelay(GameObject notesContainer, float delay, bool playSoundMode = false)
    {
        yield return new WaitForSeconds(delay);

        /* Play the sound */
        notesContainer.SetActive(true);

        if (playSoundMode)
        {
            // Waiting T_zero makes the chord sound as the container reaches Destination_Perfect.
            StartCoroutine(this.playChordWithDelay(notesContainer, this.T_zero));
        }


        /* Get the fly time */
        Vector3 destinationPoint = new Vector3(this.Destination_one, notesContainer.GetComponent<RectTransform>().localPosition.y, 0);
        // Each tween keeps the container's y and moves only along x; the next stage starts from
        // OnComplete.
        notesContainer.GetComponent<RectTransform>().DOLocalMove(destinationPoint, this.T_one, false).OnComplete(delegate ()
        {
            this.containerEnteredInPlayingRegion(notesContainer);
        });

        this.containerStartedFlying(notesContainer);
    }




    IEnumerator playChordWithDelay(GameObject notesContainer, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        Note_Behaviour[] notesInContainer = notesContainer.GetComponentsInChildren<Note_Behaviour>();

        foreach (Note_Behaviour note in notesInContainer)
        {
            // forcePlay is set so the notes sound without being played by the player.
            this.PlayNoteDelegate(note.soundItem, forcePlay: true);
        }

    }



    public void containerStartedFlying(GameObject notesContainer)
    {
        Note_Behaviour[] notes = notesContainer.GetComponentsInChildren<Note_Behaviour>();

        foreach (Note_Behaviour note in notes)
        {
            this.ontheFlyNotes.Add(note);
            note.isFlying = true;
        }

    }


    
    public void containerEnteredInPlayingRegion(GameObject notesContainer)
    {
        Note_Behaviour[] notes = notesContainer.GetComponentsInChildren<Note_Behaviour>();

        foreach (Note_Behaviour note in notes)
        {
            // playedNoteWithKeyCode searches only this list, so a note can be hit only from here
            // until containerExitedPlayingRegion.
            this.playableNotes.Add(note);
            note.isInPlayingRegion = true;
        }


        /* Go until the perferct point */
        Vector3 destinationPoint = new Vector3(this.Destination_Perfect, notesContainer.GetComponent<RectTransform>().localPosition.y, 0);
        notesContainer.GetComponent<RectTransform>().DOLocalMove(destinationPoint, this.T_two / 2, false).OnComplete(delegate ()
        {
            this.containerReachedPerfectPosition(notesContainer);
        });
    }




    public void containerReachedPerfectPosition(GameObject notesContainer)
    {
        // The tutorial hook fires at the perfect point, before the second half of the crossing
        // starts.
        if(this.OnTutorialBeingRequiredDelegate != null)
        {
            this.OnTutorialBeingRequiredDelegate(notesContainer);
        }

        /* Go until the another side */
        Vector3 destinationPoint = new Vector3(this.Destination_two, notesContainer.GetComponent<RectTransform>().localPosition.y, 0);
        notesContainer.GetComponent<RectTransform>().DOLocalMove(destinationPoint, this.T_two / 2, false).OnComplete(delegate ()
        {
            this.containerExitedPlayingRegion(notesContainer);
        });

    }




    public void containerExitedPlayingRegion(GameObject notesContainer)
    {
        Note_Behaviour[] notes = notesContainer.GetComponentsInChildren<Note_Behaviour>();

        foreach (Note_Behaviour note in notes)
        {
            // Notes that were not hit simply leave the list; notes already hit were reparented and
            // are no longer found among the container's children.
            this.playableNotes.Remove(note);
            note.isInPlayingRegion = false;
        }

        /* Exit the timeline region */
        Vector3 destinationPoint = new Vector3(this.Destination_three, notesContainer.GetComponent<RectTransform>().localPosition.y, 0);
        notesContainer.GetComponent<RectTransform>().DOLocalMove(destinationPoint, this.T_three, false).OnComplete(delegate ()
        {
            this.containerIsBeingDestroyed(notesContainer);
        });

    }




    public void containerIsBeingDestroyed(GameObject notesContainer)
    {
        Note_Behaviour[] notes = notesContainer.GetComponentsInChildren<Note_Behaviour>();

        foreach (Note_Behaviour note in notes)
        {
            if(this.OnNoteBeingDestroyedDelegate != null)
            {
                // The destroy callback is raised for each note still in the container, then only
                // the Note_Behaviour component is destroyed; the container's destruction below
                // removes the rest.
                this.OnNoteBeingDestroyedDelegate(note.soundItem);
            }

            this.ontheFlyNotes.Remove(note);
            note.isFlying = false;

            Destroy(note);
        }

        if (notesContainer.GetComponent<ChordContainer_Behaviour>() != null)
        {
            if(notesContainer.GetComponent<ChordContainer_Behaviour>().isLastChord)
            {
                if(this.OnLastChordPlayedDelegate != null)
                {
                    this.StartCoroutine(this.OnLastChordPlayedDelegate());
                    // Cleared after starting so the completion coroutine runs once.
                    this.OnLastChordPlayedDelegate = null;
                }
            }
        }
        

        /* Destroy */
        Destroy(notesContainer);
    }

   



    public void skipDemoSequence()
    {
        Debug.Log("Skipping...");

        if (!this.skipped)
        {
            this.skipped = true;

            // Stopping coroutines ends chords still waiting to be scheduled; resetTimeline then
            // destroys every container while keeping the chords.
            this.StopAllCoroutines();

            this.resetTimeline(resetChords: false);

            if (this.OnLastChordPlayedDelegate != null)
            {
                Debug.Log("delegate: " + this.OnLastChordPlayedDelegate);

                // The completion coroutine starts at once instead of waiting for the last
                // container to leave.
                this.StartCoroutine(this.OnLastChordPlayedDelegate());
            }

            this.OnLastChordPlayedDelegate = null;
        }
        
    }




    public float playedNoteWithKeyCode(string keyId)
    {
        float precision = 0f;
        Note_Behaviour targetedNote = null;

        bool found = false;

        // The first match in list order wins, which is the earliest container to enter the region;
        // precision is only ever 1 on a match or 0 otherwise.
        for (int i = 0; i < this.playableNotes.Count && !found; i++)
        {
            Note_Behaviour noteInPlayingRegion = this.playableNotes[i];

            if (noteInPlayingRegion.soundItem.KeyId == keyId)
            {
                precision = 1f;
                targetedNote = noteInPlayingRegion;
                found = true;
            }
        }


        if (targetedNote != null)
        {
            // Reparenting detaches the note from its container, so the container's later callbacks
            // no longer see or destroy it.
            targetedNote.transform.SetParent(this.playingRegion.transform);

            this.playableNotes.Remove(targetedNote);

            this.playedNotes.Add(targetedNote);

            targetedNote.flyNote();
        }

        // ScoreKeepingManager.userPlayedNoteWithPrecision counts any value above 0 as a correct
        // note, so 0 is scored as a wrong one.
        return precision;
    }



    void OnDestroy()
    {
        // Stops scheduled chord coroutines and the completion coroutine when this object is
        // destroyed.
        this.StopAllCoroutines();
    }

}
