/*
 * Builds and plays the final concert screen for the concert held in Global. Init lays out the
 * background, the static images and one Spine animation per entry, silences the audio, and starts
 * the startPerformance coroutine. That coroutine plays the intro clip, then the performance track
 * while the animations loop, then freezes them, plays a success sound and leaves. The skip input
 * in Update, and the end of the coroutine, both go through back, which stops the coroutine before
 * loading the selection screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entity;
using UnityEngine;
using UnityEngine.UI;

public class ConcertPerformanceManager : MonoBehaviour {

	public RectTransform AnimationsArea;
  public Image BackgroundColor;
  public Image BackgroundImage;
  
  private List<SpineAnimation_Behaviour> animations;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
    // Skipping goes through back() with tracking, so it is recorded as a skipped concert.
    if(CombinedInputManager.isSkipButton()) {
      back();
    }
	}

  /// <summary>
  /// Must run before startPerformance, which iterates the animations list built here.
  /// </summary>
  public void Init () {
    animations = new List<SpineAnimation_Behaviour>();
    //apply color
    if(Global.Get().currentConcert.ConcertPerformanceBackgroundImage.Color != null) {
      BackgroundColor.color = Global.Get().currentConcert.ConcertPerformanceBackgroundImage.Color.thisColor();
    }
    BackgroundImage.sprite = Global.Get().currentConcert.ConcertPerformanceBackgroundImage.Image("Graphics/");

    foreach (Entity.Sprite concertImage in Global.Get().currentConcert.ConcertPerformanceImages) {
			concertImage.FullObject(AnimationsArea.transform, String.Empty, "Graphics/");
		}
    foreach (SpineUIAnimation spineAnimation in Global.Get().currentConcert.ConcertPerformanceAnimations) {
      // Each animation gets its own instance of the SpineAnimation prefab, parented under
      // AnimationsArea.
      GameObject animationObject = Instantiate(Resources.Load("Prefabs/SpineAnimation") as GameObject);
      animationObject.GetComponent<SpineAnimation_Behaviour>().entity = spineAnimation;
      animationObject.GetComponent<SpineAnimation_Behaviour>().Init(String.Empty, AnimationsArea.transform, "Animations");
      animations.Add(animationObject.GetComponent<SpineAnimation_Behaviour>());
    }
    Global.Get().audioPlayer.stopAll();
    StartCoroutine(startPerformance());
  }

  /// <summary>
  /// The timeline is two seconds of silence, then the intro clip for its full length, then the
  /// performance clip for its full length, then five seconds after the success sound.
  /// </summary>
  IEnumerator startPerformance () {
    yield return new WaitForSeconds(2f);
    Global.Get().audioPlayer.playAudioClip(Global.Get().currentConcert.IntroAudio.Clip());
    yield return new WaitForSeconds(Global.Get().currentConcert.IntroAudio.Clip().length);
    Global.Get().audioPlayer.playAudioClip(Global.Get().currentConcert.ConcertPerformanceAudio.Clip());
    foreach (SpineAnimation_Behaviour anim in animations) {
      // Random.Range with int arguments excludes the maximum, so the result is 500 to 999 and the
      // speed is 0.5 to 0.999. This keeps the animated performers out of step with each other.
      float timeScale = UnityEngine.Random.Range(500, 1000)/1000f;
      anim.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim.GetComponent<SkeletonGraphic>().startingAnimation, true).TimeScale = timeScale;
    }
    yield return new WaitForSeconds(Global.Get().currentConcert.ConcertPerformanceAudio.Clip().length);
    foreach (SpineAnimation_Behaviour anim in animations) {
      // Sets the same looping animation again with time scale 0, so the performers stop advancing
      // once the music ends.
      anim.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, anim.GetComponent<SkeletonGraphic>().startingAnimation, true).TimeScale = 0;
    }
    Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.GAME_SUCCESS);
    yield return new WaitForSeconds(5f);
    // Natural completion is not a skip, so it is not tracked.
    back(false);

  }
  
  /// <summary>
  /// StopAllCoroutines matters on the skip path. Without it, startPerformance would keep running
  /// and later call back again, loading the scene a second time.
  /// </summary>
  public void back (bool track = true) {
    if(track) {
      Concert ct = Global.Get().currentConcert;
      AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_SKIPPED_FINAL_CONCERT, new Dictionary<string, object>(){
        {AnalyticsConstants.K_TRACK_ID, ct.ConcertId}
      });
    }
    StopAllCoroutines();
    SceneLoader.Get().launchContainer("ConcertSelection");
  }
}
