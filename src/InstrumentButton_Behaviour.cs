/*
 * One instrument choice for the current concert. Init collects the Spine skeletons and fills the
 * star images from the saved star count. Focus changes dim the button and freeze or run its
 * animations. A click logs analytics, launches the instrument's first level and stores this
 * button's background colour as the game background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entity;
using Color = UnityEngine.Color;


[RequireComponent(typeof(AudioSource))]
public class InstrumentButton_Behaviour : MonoBehaviour
{
	public Entity.Instruments thisInstrument;
	public Image backgroundColor=null;
	public Image background=null;
	public Image overlay=null;
	public GameObject instrumentsContainer=null;
	public SkeletonGraphic[] animatedObjects;


	public Color yellowColor;
	public List<Image> stars=null;

	void Start()
	{
	}

	void Update()
	{

	}


	public void Init()
	{
		animatedObjects=instrumentsContainer.GetComponentsInChildren<SkeletonGraphic>();
		int nstars=Global.Get().gameDataManager.getNumberOfStars(Global.Get().currentConcert,thisInstrument);


		// The first nstars images get the full sprite and the rest the empty one; with nstars 2
		// and three images, indices 0 and 1 are full and 2 is empty, and nstars 0 leaves all of
		// them empty.
		for(int i=0;i<stars.Count;i++)
		{
			if(i<=nstars-1)
				stars[i].sprite=Resources.Load<UnityEngine.Sprite>("Graphics/UI/star_full");
			else
				stars[i].sprite=Resources.Load<UnityEngine.Sprite>("Graphics/UI/star_empty");
		}
	}

	public void onFocusGained()
	{
		overlay.enabled=false;
		foreach(SkeletonGraphic a in animatedObjects)
		{
			// Gives each skeleton its own speed from 0.5 to 0.999; the integer Range excludes
			// 1000.
			float d=UnityEngine.Random.Range(500,1000)/1000f;
			a.AnimationState.SetAnimation(0,a.startingAnimation,true).TimeScale=d;
		}

	}

	public void onFocusLost()
	{
		overlay.enabled=true;
		foreach(SkeletonGraphic a in animatedObjects)
		{
			a.AnimationState.SetAnimation(0,a.startingAnimation,true).TimeScale=0;
		}
	}

	public void onClick()
	{
		Debug.Log("-- Instrument "+thisInstrument.InstrumentId+" selected --");
		Concert concert=Global.Get().currentConcert;
		AnalyticsManager.getInstance().trackAnalytics(

			AnalyticsConstants.K_SELECTED_INSTRUMENT,
			new Dictionary<string,object> () { 
				{ AnalyticsConstants.K_TRACK_ID,concert.ConcertId},
				{ AnalyticsConstants.K_INSTRUMENT_ID,thisInstrument.InstrumentId},
				{AnalyticsConstants.K_INSTRUMENT_STARS,Global.Get().gameDataManager.getNumberOfStars(concert,thisInstrument).ToString()},
				{AnalyticsConstants.K_TRACK_COMPLETED,Global.Get().getConcertCompleted(concert.ConcertId).ToString()}
			}
		);

		Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
		Global.Get().launchFirstLevelForInstrument(thisInstrument.InstrumentId);
		Global.Get().currentGameBkgColor=backgroundColor.color;
	}
}
