/*
 * Runs a shop popup that scales in and out, fills its purchase and bundle buttons from
 * purchaseParams and SOURCE, and shows optional image and video previews. When a hooked button
 * starts a purchase, WaitForPurchase shows the loading overlay. The result comes back to
 * PurchaseCallback: success closes the popup, and failure only clears the overlay.
 * OnPurchaseBoxDelegate hears true on opening and false on closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PurchaseBox_Behaviour : MonoBehaviour {

    public delegate void OnPurchaseBox(PurchaseBox_Behaviour pb,bool willShow);
    public OnPurchaseBox OnPurchaseBoxDelegate;

	public PurchaseButton_Behaviour CurrentPurchaseButton;
	public List<PurchaseButton_Behaviour> PurchaseButtons;
	public List<PurchaseButton_Behaviour> BundleButtons;

	public Image ImageViewer;
	public VideoPlayer_Behaviour VideoPlayer;

	public string ImagePreview;
	public string VideoPreview;

	public List<string> purchaseParams;
	public LoadingWheel_Behaviour LoadingOverlay;

	public string SOURCE = string.Empty;
    
	// Use this for initialization
	void Start () {
		if(PurchaseButtons != null){
			foreach (PurchaseButton_Behaviour p in PurchaseButtons) {
				p.OnPurchaseDone += PurchaseCallback;
				// Plain assignment replaces any purchase-start handler the button already had,
				// unlike the += above.
				p.OnPurchaseRequiredDelegate = WaitForPurchase;
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void PurchaseCallback(bool success,string purchaseId){
		if(success){

			if(PurchaseButtons != null){
				foreach (PurchaseButton_Behaviour p in PurchaseButtons) {
					// Start subscribed the box once; removing first keeps it at one, so a later
					// purchase from this box reports here once.
					p.OnPurchaseDone -= PurchaseCallback;
					p.OnPurchaseDone += PurchaseCallback;
				}
			}

			HidePopup();
		}
		else{
			if(LoadingOverlay != null){
	            LoadingOverlay.Deactivate();
			}
		}
	}

	public void WaitForPurchase(){
		// When no overlay was assigned, it is looked up by object name the first time a purchase
		// starts.
		if(LoadingOverlay == null){
			LoadingOverlay = GameObject.Find("LoadingOverlay").GetComponent<LoadingWheel_Behaviour>();
		}

		if(LoadingOverlay != null){
			LoadingOverlay.Activate();
		}
	}

	public void ShowPopup(){

		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_ENTERED_SHOP, new Dictionary<string,object>(){
			{AnalyticsConstants.K_SOURCE,SOURCE},
			{AnalyticsConstants.K_OVERALL_STARS,Global.Get().gameDataManager.getTotalNumberOfStars().ToString()},
		});

		// When both are set, purchaseParams needs at least one entry, and the first entry becomes
		// the main button's product.
		if(purchaseParams != null && CurrentPurchaseButton != null){
			CurrentPurchaseButton.PurchaseParam = purchaseParams[0];
		}

		if(PurchaseButtons != null){
			foreach(PurchaseButton_Behaviour p in PurchaseButtons){
				p.SOURCE = SOURCE;
				// UpdatePrice fills the label only once per button, so later openings keep the
				// first price.
				p.UpdatePrice();
			}
		}

		if(BundleButtons != null && purchaseParams != null){
			foreach(PurchaseButton_Behaviour button in BundleButtons){

				// Each bundle button is hidden, then shown again only if its PurchaseParam matches
				// an entry. For example, params A and C show the A and C buttons and leave B
				// hidden.
				button.gameObject.SetActive(false);

				foreach(string param in purchaseParams){
					if(param == button.PurchaseParam){

						button.gameObject.SetActive(true);
					}
				}

			}
		}

		if(ImagePreview != null && ImageViewer != null){
			ImageViewer.gameObject.SetActive(true);
			ImageViewer.sprite = Resources.Load<Sprite>(ImagePreview);
		}
		else if(ImageViewer != null){
			ImageViewer.gameObject.SetActive(false);
		}

		if(VideoPreview != null && VideoPlayer != null){
			VideoPlayer.gameObject.SetActive(true);
			// Setting the path opens the file. StartVideo then plays it at once if it is ready, or
			// as soon as the player reports it ready.
			VideoPlayer.VideoPath = VideoPreview;
			VideoPlayer.StartVideo();
		}
		else if(VideoPlayer != null){
			VideoPlayer.gameObject.SetActive(false);
		}

		// Scales to full size over half a second; HidePopup scales back to zero with the same
		// ease.
		GetComponent<RectTransform>().DOScale(Vector3.one ,0.5f).SetEase(Ease.InOutElastic,5,2);
		if(OnPurchaseBoxDelegate != null){
			OnPurchaseBoxDelegate(this,true);
		}
	}

	public void HidePopup(){
		if(LoadingOverlay != null){
			LoadingOverlay.Deactivate();
		}

		GetComponent<RectTransform>().DOScale(Vector3.zero, 0.5f).SetEase(Ease.InOutElastic,5,2);

		if(VideoPlayer != null){
			VideoPlayer.PauseVideo();
			VideoPlayer.UnloadVideo();
		}

		if(OnPurchaseBoxDelegate != null){
			OnPurchaseBoxDelegate(this,false);
		}
	}
}
