/*
 * Drives the end-of-track reward panel. initWithScore shows the instrument box with the score,
 * stars and a message, and the button handlers shrink the panel with a DOTween scale before moving
 * on. next either loads instrument selection or, when the concert is finished and the
 * gratification flag is set, logs analytics and reopens the panel as the concert box through
 * presentConcertBox. Each exit hides the panel's own Image first and loads the next scene only in
 * the tween's OnComplete, so the scene change waits for the half-second shrink.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GratificationsManager : MonoBehaviour
{
	public RectTransform InstrumentGratificationsBox;
	public RectTransform ConcertGratificationsBox;
	public Text scoreLabel;
	public List<Image> stars;
	public Text messageLabel;
	public Color yellowColor;
	public Button repeatButton;
	public Button nextButton;
	public Button playButton;

	public List<string> messages;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void initWithScore (int currentScore, int minScore)
	{
		InstrumentGratificationsBox.gameObject.SetActive (true);
		ConcertGratificationsBox.gameObject.SetActive (false);

		Global.Get ().audioPlayer.playSFX (AudioPlayer.SFX_LIBRARY.INSTRUMENT_GRAT);

		scoreLabel.text = currentScore.ToString () + "%";

		int numberOfStars = Global.Get ().gameDataManager.getNumberOfStars (currentScore);

		// The first numberOfStars images turn yellow and the rest white; with 3 images and 2
		// stars, indexes 0 and 1 are yellow and index 2 is white.
		for (int i = 0; i < stars.Count; i++) {
			if (i <= numberOfStars - 1) {
				stars [i].color = yellowColor;
			} else {
				stars [i].color = Color.white;
			}
		}

		// The message index is numberOfStars - 1 floored at 0, so 0 or 1 star both pick
		// messages[0] and 3 stars pick messages[2]; the chosen entry becomes the Key of a
		// LocalizedText component added to the label.
		messageLabel.gameObject.AddComponent<LocalizedText> ().Key = messages [Math.Max (0, Math.Min (numberOfStars - 1, messages.Count))];
		
		nextButton.Select ();
	}

	public void presentConcertBox (bool popupAnimation = true)
	{
		InstrumentGratificationsBox.gameObject.SetActive (false);
		ConcertGratificationsBox.gameObject.SetActive (true);
		
		Global.Get ().audioPlayer.playSFX (AudioPlayer.SFX_LIBRARY.CONCERT_GRAT);


		// Grows the panel back from the zero scale that next left it at, and only then fades the
		// dim background in to 40% black.
		transform.DOScale (Vector3.one, 0.5f).SetEase (Ease.InOutElastic, 5, 2).OnComplete (
			delegate {
				Color tempColor = Color.black;
				tempColor.a = 0.4f;
				// next() hid the dim background; it is shown again to fade in behind the concert box.
				gameObject.GetComponent<Image> ().enabled = true;
				gameObject.GetComponent<Image> ().DOColor (tempColor, 0.2f).SetEase (Ease.InOutElastic, 5, 2);
				playButton.Select ();
			}
		);
	}

	public void playAgain ()
	{

		gameObject.GetComponent<Image> ().enabled = false;
		transform.DOScale (Vector3.zero, 0.5f).SetEase (Ease.InOutElastic, 5, 2).OnComplete (
			delegate {
				SceneLoader.Get ().launchContainer ("GameScene");
		});
	}
	
	public void next ()
	{
		gameObject.GetComponent<Image> ().enabled = false;

		transform.DOScale (Vector3.zero, 0.5f).SetEase (Ease.InOutElastic, 5, 2).OnComplete (
			delegate {
				// Check if concert is completed
				if (Global.Get ().getCurrentConcertCompleted () && Global.Get().shouldShowConcertGratification) {
					// Notify The Concert is complete

					Debug.Log ("Concert Completed!!");
					
					Entity.Concert concert = Global.Get ().currentConcert;
					
					AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PASSED_TRACK, 
					                                              new Dictionary<string, object> {
						{AnalyticsConstants.K_TRACK_ID, concert.ConcertId},
						{AnalyticsConstants.K_TRACK_STARS, Global.Get().gameDataManager.getNumberOfStarsForConcert(concert).ToString()}
					});
					presentConcertBox ();
					
				} else {
					SceneLoader.Get ().launchContainer ("InstrumentSelection");
				}
			}
		);
	}

	public void playConcert ()
	{
		
		Entity.Concert concert = Global.Get ().currentConcert;
		
		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_LISTENED_FINAL_CONCERT, 
		                                              new Dictionary<string, object> {
			{AnalyticsConstants.K_TRACK_ID, concert.ConcertId},
			{AnalyticsConstants.K_SOURCE, "END_TRACK"}
		});

		gameObject.GetComponent<Image> ().enabled = false;
		transform.DOScale (Vector3.zero, 0.5f).SetEase (Ease.InOutElastic, 5, 2).OnComplete (
			delegate {
				SceneLoader.Get ().launchContainer ("ConcertPerformance");
			}
		);
	}
}
