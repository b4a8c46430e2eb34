/*
 * Drives one concert tile in a circular scroll list. InitWithData stores the concert record and,
 * at the end of the frame, builds the tile's background, preview clip and frozen Spine animations.
 * The scroller's focus callbacks switch the tile between a dimmed, silent, frozen state and a live
 * one that plays the preview, runs the animations and accepts clicks. checkState picks which
 * status widget to show (purchase button, star lock box or badge). onClick routes a press to
 * launching the concert, a locked-track popup or the purchase box, whose close callback asks the
 * selection manager to recheck button states.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Entity;
using Color = UnityEngine.Color;

[RequireComponent(typeof(Button))]

public class ConcertButton_Behaviour : MonoBehaviour , ICircularScrollable
{
	public Concert concertData = null;
	public Image overlay=null;
	public GameObject instrumentsContainer=null;
	public Image BackgroundImage=null;
	public Image BackgroundColor=null;
	public StarsLockBox_Behaviour lockBox=null;
	public Badge_Behaviour badgeBox=null;
	public Image PurchaseButton=null;

	private bool inited=false;
	/// <summary>
	/// Filled by Init from the skeletons under instrumentsContainer; the focus methods set their
	/// playback speed.
	/// </summary>
	public SkeletonGraphic[] animatedObjects;

	private bool _buttonEnabled=false;

	/// <summary>
	/// The setter only wires the click listener when enabling; disabling leaves the listener
	/// attached, so onClick checks this flag itself before acting.
	/// </summary>
	private bool buttonEnabled {
		get {
			return _buttonEnabled;
		}
		set {
			_buttonEnabled = value;
			if(_buttonEnabled)
			{
				// Removing first keeps repeated enables from stacking duplicate onClick listeners.
				GetComponent<Button>().onClick.RemoveAllListeners();
				GetComponent<Button>().onClick.AddListener(onClick);
			}
		}
	}

	void Start() {
		buttonEnabled=false;

	}

	public void InitWithData(Concert data)
	{
		this.concertData=data;
		StartCoroutine(Init());
	}

	/// <summary>
	/// Runs at the end of the frame; the inited flag makes the sprite and animation building happen
	/// once even if InitWithData is called again, while the overlay and disabled state are reset on
	/// every call.
	/// </summary>
	IEnumerator Init()
	{
		yield return new WaitForEndOfFrame();
		if(!inited)
		{
			GetComponent<RectTransform>().localScale=Vector3.one;
			BackgroundImage.sprite=concertData.ConcertButton.ButtonBackground.Image("Graphics/");
			BackgroundImage.GetComponent<RectTransform>().localPosition=concertData.ConcertButton.ButtonBackground.Position.localPosition();

			// Without a colour in the data the colour layer is hidden rather than tinted.
			if(concertData.ConcertButton.ButtonBackground.Color!=null)
				BackgroundColor.color=concertData.ConcertButton.ButtonBackground.Color.thisColor();
			else
				BackgroundColor.enabled=false;

			// This clip is played on focus gain and stopped on focus loss.
			GetComponent<AudioSource>().clip=concertData.ConcertButton.PreviewAudio.Clip();

			foreach(Entity.Sprite b in concertData.ConcertButton.ButtonImages)
			{
				b.FullObject(instrumentsContainer.transform,string.Empty,"Graphics/");
			}

			foreach(SpineUIAnimation c in concertData.ConcertButton.ButtonAnimations)
			{
				GameObject anim=new GameObject();
				anim.AddComponent<SpineAnimation_Behaviour>();
				anim.GetComponent<SpineAnimation_Behaviour>().entity=c;
				anim.GetComponent<SpineAnimation_Behaviour>().Init(string.Empty,instrumentsContainer.transform,"Animations");
				// Each animation starts looping but with TimeScale 0, so it stays frozen until the
				// tile gains focus.
				anim.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0,anim.GetComponent<SkeletonGraphic>().startingAnimation,true).TimeScale=0;
			}
			animatedObjects=instrumentsContainer.GetComponentsInChildren<SkeletonGraphic>();

			inited=true;
		}

		overlay.enabled=true;
		buttonEnabled=false;

	}

	/// <summary>
	/// Hides all three widgets, then shows at most one. A purchase lock wins. Otherwise a
	/// star-gated concert shows the lock box with total stars over the requirement (e.g. 12/20), or
	/// replays the unlock count-up when the selection manager reports this concert as just
	/// unlocked. A concert with no star requirement shows the badge only once completed.
	/// </summary>
	public void checkState()
	{
		lockBox.gameObject.SetActive(false);
		badgeBox.gameObject.SetActive(false);
		PurchaseButton.gameObject.SetActive(false);

		if(PurchaseManager.Get().isLockedItem(concertData.paramInAppPurchase))
		{
			//blocked
			PurchaseButton.gameObject.SetActive(true);
		}else{

			if(concertData.starsToUnlock>0)
			{
				if(!Global.Get().gameDataManager.isConcertUnlocked(concertData.ConcertId))
				{
					//lock
					lockBox.gameObject.SetActive(true);
					lockBox.score.text=Global.Get().gameDataManager.getTotalNumberOfStars()+"/"+concertData.starsToUnlock;
				}else{
					if(GameObject.Find("ConcertSelectionManager").GetComponent<ConcertSelectionManager>().unlockedConcertId==concertData.ConcertId)
					{
						//unlock animation
						StartCoroutine(TrackUnlockedAnimation());
					}
				}
			}else{
				if(Global.Get().getConcertCompleted(concertData.ConcertId))
				{
					
					badgeBox.gameObject.SetActive(true);
					badgeBox._concertId=concertData.ConcertId;
					badgeBox._nstars=Global.Get().gameDataManager.getNumberOfStarsForConcert(concertData);
				}
			}
		}
	}

	void Update() {
	
	}



	public void onFocusGained()
	{
		// Refreshes the widgets on every focus so they reflect the current stars and purchases.
		checkState();
		
		Debug.Log("onFocusGained");
		overlay.enabled=false;
		GetComponent<AudioSource>().Play();


		foreach(SkeletonGraphic a in animatedObjects)
		{
			// Integer Random.Range excludes its upper bound, so d lies from 0.5 to 0.999; e.g. 750
			// gives 0.75, so the skeletons run at different speeds.
			float d=UnityEngine.Random.Range(500,1000)/1000f;
			a.AnimationState.SetAnimation(0,a.startingAnimation,true).TimeScale=d;
		}
		buttonEnabled=true;

	}

	public void onFocusLost()
	{
		// Stops an unlock count-up, so it cannot show the lock box again on this unfocused button.
		StopAllCoroutines();
		lockBox.gameObject.SetActive(false);
		badgeBox.gameObject.SetActive(false);
		PurchaseButton.gameObject.SetActive(false);
		
		Debug.Log("onFocusLost");	
		overlay.enabled=true;
		GetComponent<AudioSource>().Stop();

		foreach(SkeletonGraphic a in animatedObjects)
		{
			// Restarting the starting animation with TimeScale 0 freezes each skeleton at its
			// start.
			a.AnimationState.SetAnimation(0,a.startingAnimation,true).TimeScale=0;
		}
		buttonEnabled=false;
	}

	/// <summary>
	/// Check order matters. A concert that is not purchase-locked and is star-unlocked launches.
	/// Otherwise a star lock shows the bonus-track popup, even when a purchase lock also applies.
	/// Only a purchase lock on a star-unlocked concert opens the purchase box.
	/// </summary>
	public void onClick()
	{
		if(buttonEnabled)
		{
			Debug.Log("-- Concert "+concertData.ConcertId+" selected --");
			AnalyticsManager.getInstance().trackAnalytics(

				AnalyticsConstants.K_SELECTED_TRACK,
				new Dictionary<string,object> () { 
					{ AnalyticsConstants.K_TRACK_ID,concertData.ConcertId},
				}
			);
			Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
			if(!PurchaseManager.Get().isLockedItem(concertData.paramInAppPurchase) && Global.Get().gameDataManager.isConcertUnlocked(concertData.ConcertId))
			{
				AnalyticsManager.getInstance().trackAnalytics(

					AnalyticsConstants.K_ENTERED_TRACK,
					new Dictionary<string,object> () { 
						{ AnalyticsConstants.K_TRACK_ID,concertData.ConcertId},
						{AnalyticsConstants.K_TRACK_STARS,Global.Get().gameDataManager.getNumberOfStarsForConcert(concertData).ToString()},
						{AnalyticsConstants.K_TRACK_COMPLETED,Global.Get().getConcertCompleted(concertData.ConcertId).ToString()}
					}
				);
				// Widens the tile to 2048 units over 0.3 s, keeping its height, and launches the
				// concert only when that tween completes.
				GetComponent<RectTransform>().DOSizeDelta(new Vector2(2048f,GetComponent<RectTransform>().sizeDelta.y),0.3f).SetEase(Ease.InCirc).OnComplete(()=>
				{
					Global.Get().launchConcertWithId(concertData.ConcertId);
				});
			}else{
				if(!Global.Get().gameDataManager.isConcertUnlocked(concertData.ConcertId))
				{
					
					ConcertSelectionManager cs=GameObject.Find("ConcertSelectionManager").GetComponent<ConcertSelectionManager>();

					// The popup's LocalizedText components are added on first use and reused
					// afterwards, so later calls only change their keys.
					if(cs.PopupBox.Title.gameObject.GetComponent<LocalizedText>()==null)
					{
						cs.PopupBox.Title.gameObject.AddComponent<LocalizedText>().Key="bonus_track";
						cs.PopupBox.Message.gameObject.AddComponent<LocalizedText>().Key="bonus_track_message";
					}else{
					cs.PopupBox.Title.gameObject.GetComponent<LocalizedText>().Key="bonus_track";
					cs.PopupBox.Message.gameObject.GetComponent<LocalizedText>().Key="bonus_track_message";
					}

					cs.PopupBox.ShowPopup();
				}else{
					if(PurchaseManager.Get().isLockedItem(concertData.paramInAppPurchase))
					{
						ConcertSelectionManager cs=GameObject.Find("ConcertSelectionManager").GetComponent<ConcertSelectionManager>();
						AnalyticsManager.getInstance().trackAnalytics(

							AnalyticsConstants.K_ENTERED_BUY_TRACK,
							new Dictionary<string,object> () { 
								{ AnalyticsConstants.K_TRACK_ID,concertData.ConcertId},
								{ AnalyticsConstants.K_OVERALL_STARS,Global.Get().gameDataManager.getTotalNumberOfStars().ToString()},
							}
						);
						cs.PurchaseBox.SOURCE="MENU_TRACK_"+concertData.ConcertId;
						cs.PurchaseBox.ImagePreview=concertData.ImagePreview;
						cs.PurchaseBox.VideoPreview=concertData.VideoPreview;
						cs.PurchaseBox.purchaseParams=concertData.paramInAppPurchase;
						// Assignment replaces any earlier handler on the shared purchase box;
						// OnPurchaseBoxRequired removes itself again when the box closes.
						cs.PurchaseBox.OnPurchaseBoxDelegate=OnPurchaseBoxRequired;
						cs.PurchaseBox.ShowPopup();
					}
				}
			}

		}
	}

	/// <summary>
	/// Does nothing on the show notification; on close it asks the selection manager to recheck
	/// button states and unsubscribes from the box.
	/// </summary>
	public void OnPurchaseBoxRequired(PurchaseBox_Behaviour pb, bool willShow)
	{
		if(willShow)
		{


		}else{
			GameObject.Find("ConcertSelectionManager").GetComponent<ConcertSelectionManager>().CheckButtonsState();
			pb.OnPurchaseBoxDelegate-=OnPurchaseBoxRequired;
		}

	}

	/// <summary>
	/// Each call is one step: it shows starCounter over the requirement, waits 0.8 s on the first
	/// step and 0.1 s after that, starts the count sound if idle, and starts the next step as a new
	/// coroutine. With starsToUnlock 3 it shows 0/3, 1/3 and 2/3, then 3/3. It then scales the box
	/// to 1.3 over 0.6 s, fades it and plays the ta-da sound. Every step runs on this component, so
	/// StopAllCoroutines in onFocusLost ends the chain.
	/// </summary>
	IEnumerator TrackUnlockedAnimation(int starCounter=0)
	{
		lockBox.gameObject.SetActive(true);
		if(starCounter<concertData.starsToUnlock)
		{
			lockBox.score.text=starCounter+"/"+concertData.starsToUnlock;

			if(starCounter==0)
				yield return new WaitForSeconds(0.8f);
			else
				yield return new WaitForSeconds(0.1f);

			if(!lockBox.audioSource.isPlaying)
			{
				lockBox.audioSource.clip=lockBox.CountSound;
				lockBox.audioSource.Play();
			}

			StartCoroutine(TrackUnlockedAnimation(starCounter+1));
		}else{
			lockBox.score.text=concertData.starsToUnlock+"/"+concertData.starsToUnlock;


			lockBox.GetComponent<RectTransform>().DOScale(Vector2.one*1.3f,0.6f).OnComplete(()=>
			{
					lockBox.GetComponent<Image>().DOColor(Color.clear,0.5f);
					lockBox.score.DOColor(Color.clear,0.5f);
					lockBox.audioSource.Stop();
					lockBox.audioSource.clip=lockBox.TaDaSound;
					lockBox.audioSource.Play();
			});


		}
	}

}
