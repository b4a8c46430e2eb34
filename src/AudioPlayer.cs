/*
 * Plays one-shot effects, a looping soundtrack and timed notes, each through AudioSource
 * components it adds to its own game object when needed. Effects and single clips go through
 * getFreeSource, which reuses a source that has stopped and otherwise adds one, so that pool only
 * grows. Notes use a second pool that PrepareAudioSources fills and playOnTimeAudioClip uses in
 * turn. The soundtrack has its own looping source, created on first use. Pausing covers all three,
 * while stopAll leaves the soundtrack playing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, the soundtrack and the notes of a level through AudioSources
/// it owns. Lives on the Global prefab.
/// </summary>
public class AudioPlayer : MonoBehaviour {

    public enum SFX_LIBRARY {
        CLICK,
        GAME_FAILED,
        GAME_SUCCESS,
        INSTRUMENT_GRAT,
        CONCERT_GRAT,
        LEVEL_COMPLETED
    }

    public AudioClip ClickSound;
    public AudioClip GameFailedSound;
    public AudioClip GameSuccessSound;
    public AudioClip InstrumentGratSound;
    public AudioClip ConcertGratSound;
    public AudioClip LevelCompletedSound;
    public AudioClip Soundtrack;

    AudioSource soundtrackSource;
    // Sources for effects and single clips; a free one is reused, else a new one is added.
    List<AudioSource> sources = new List<AudioSource>();
    // Sources readied for the timeline's notes, used in turn.
    List<AudioSource> noteSources = new List<AudioSource>();
    /// <summary>
    /// Counts the notes played since the last reset, and the note source is this count modulo the
    /// pool size: with 3 sources the sixth note (count 5) uses source 2.
    /// </summary>
    int nextNoteSource = 0;

    /// <summary>
    /// Takes the first source that is not playing; an empty list gives nothing to reuse, so the
    /// first call adds a source.
    /// </summary>
    AudioSource getFreeSource () {
        foreach (AudioSource source in sources) {
            if (!source.isPlaying) {
                return source;
            }
        }
        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        sources.Add(newSource);
        return newSource;
    }

    public void playSFX (SFX_LIBRARY effect) {
        switch (effect) {
            case SFX_LIBRARY.CLICK: playAudioClip(ClickSound); break;
            case SFX_LIBRARY.GAME_FAILED: playAudioClip(GameFailedSound); break;
            case SFX_LIBRARY.GAME_SUCCESS: playAudioClip(GameSuccessSound); break;
            case SFX_LIBRARY.INSTRUMENT_GRAT: playAudioClip(InstrumentGratSound); break;
            case SFX_LIBRARY.CONCERT_GRAT: playAudioClip(ConcertGratSound); break;
            case SFX_LIBRARY.LEVEL_COMPLETED: playAudioClip(LevelCompletedSound); break;
        }
    }

    /// <summary>
    /// A second call while the soundtrack plays neither restarts it nor picks up a changed
    /// Soundtrack clip, because the clip is set only when starting.
    /// </summary>
    public void playSoundtrack () {
        if (soundtrackSource == null) {
            soundtrackSource = gameObject.AddComponent<AudioSource>();
            soundtrackSource.loop = true;
        }
        if (!soundtrackSource.isPlaying) {
            soundtrackSource.clip = Soundtrack;
            soundtrackSource.Play();
        }
    }

    public void stopSoundtrack () {
        if (soundtrackSource != null) {
            soundtrackSource.Stop();
        }
    }

    public void playAudioClip (AudioClip clip) {
        playOnTimeClip(clip, 0f, 1f);
    }

    public void playOnTimeClip (AudioClip clip, float delay, float volume) {
        AudioSource source = getFreeSource();
        source.clip = clip;
        source.volume = volume;
        source.PlayDelayed(delay);
    }

    /// <summary>
    /// The pool only grows: a smaller n keeps the sources already there, and the next note goes
    /// back to the first source.
    /// </summary>
    public void PrepareAudioSources (int n) {
        while (noteSources.Count < n) {
            noteSources.Add(gameObject.AddComponent<AudioSource>());
        }
        nextNoteSource = 0;
    }

    /// <summary>
    /// Play restarts a source that is still sounding, so with n sources the note after the nth cuts
    /// off the first one; before any PrepareAudioSources call the note goes through the shared
    /// effect pool instead.
    /// </summary>
    public void playOnTimeAudioClip (AudioClip clip) {
        if (noteSources.Count == 0) {
            playAudioClip(clip);
            return;
        }
        AudioSource source = noteSources[nextNoteSource % noteSources.Count];
        nextNoteSource++;
        source.clip = clip;
        source.volume = 1f;
        source.Play();
    }

    public void ResetAvailableAudioSources () {
        nextNoteSource = 0;
    }

    /// <summary>
    /// The soundtrack source is in neither list, so it keeps playing.
    /// </summary>
    public void stopAll () {
        foreach (AudioSource source in sources) {
            source.Stop();
        }
        foreach (AudioSource source in noteSources) {
            source.Stop();
        }
    }

    public void togglePauseAudio (bool pause) {
        foreach (AudioSource source in allSources()) {
            if (pause) {
                source.Pause();
            } else {
                source.UnPause();
            }
        }
    }

    List<AudioSource> allSources () {
        List<AudioSource> all = new List<AudioSource>(sources);
        all.AddRange(noteSources);
        if (soundtrackSource != null) {
            all.Add(soundtrackSource);
        }
        return all;
    }
}
