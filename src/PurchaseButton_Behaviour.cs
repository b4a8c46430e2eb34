/*
 * Turns a button click, or a click on its video preview, into a store purchase for PurchaseParam
 * behind a parental check. Once that check calls PurchaseThisItem, the button logs analytics,
 * tells its owner through OnPurchaseRequiredDelegate, subscribes to the purchase manager and
 * starts the buy. PurchaseCallback handles the single result and passes it on through
 * OnPurchaseDone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class PurchaseButton_Behaviour : MonoBehaviour {

	public string PurchaseParam;
	public Text PriceTag;
    /// <summary>
    /// Set by the first UpdatePrice that finds a label; the price is not fetched again after that.
    /// </summary>
    private bool priceUpdated = false;

	public VideoPlayer_Behaviour VideoPreview;
	private bool purchaseFromVideo = false;

	public delegate void OnPurchaseRequired();
	public OnPurchaseRequired OnPurchaseRequiredDelegate;

	public PurchaseManager.onPurchaseCompletedWithId OnPurchaseDone;

    public string SOURCE = string.Empty;

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener (() => {
			RequirePurchase (false);
		});

		if (VideoPreview != null && VideoPreview.GetComponent<Button>() != null) {

			VideoPreview.GetComponent<Button> ().onClick.AddListener (() => {
				RequirePurchase (true);
			});

		}
	}

	public void UpdatePrice(){
		if(!priceUpdated && PriceTag != null){
			PriceTag.text = PurchaseManager.Get().GetPriceForProductWithParam(PurchaseParam);
			priceUpdated = true;
		}
	}

	public void RequirePurchase(bool fromVideo = false){
		purchaseFromVideo = fromVideo;
		// The purchase goes ahead only if the parental control on the object named Calculator
		// later calls PurchaseThisItem.
		GameObject.Find("Calculator").GetComponent<ParentalControl>().Activate(PurchaseThisItem);
	}

	public void PurchaseThisItem(){
		
		// A null or empty PurchaseParam does nothing: no analytics, no owner call and no buy.
		if(PurchaseParam != null && PurchaseParam != string.Empty){

			AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PURCHASE_BUTTON_PRESSED, new Dictionary<string,object>(){
				{AnalyticsConstants.K_PURCHASE_PARAM,PurchaseParam},
				{AnalyticsConstants.K_OVERALL_STARS,Global.Get().gameDataManager.getTotalNumberOfStars().ToString()},
                {AnalyticsConstants.K_SOURCE,SOURCE},
                {AnalyticsConstants.K_PURCHASED_FROM_VIDEO,purchaseFromVideo.ToString()}
			});

			if(OnPurchaseRequiredDelegate != null){
				OnPurchaseRequiredDelegate();
			}
			// Subscribed just before buying, so the result of this buy reaches PurchaseCallback.
			PurchaseManager.Get().onPurchaseDone += PurchaseCallback;
			Debug.Log ("Going to buy product with param " + PurchaseParam);
			PurchaseManager.Get().BuyProductForParam(PurchaseParam);
		}
	}

	public void PurchaseCallback(bool success,string purchaseId){
		// Unsubscribes at once, so this handler runs once for each buy started in
		// PurchaseThisItem.
		PurchaseManager.Get().onPurchaseDone -= PurchaseCallback;

		if (success) {
			AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PURCHASE_COMPLETED, new Dictionary<string,object>(){
				{AnalyticsConstants.K_PURCHASE_PARAM,PurchaseParam},
				{AnalyticsConstants.K_OVERALL_STARS,Global.Get().gameDataManager.getTotalNumberOfStars().ToString()},
                {AnalyticsConstants.K_SOURCE,SOURCE},
                {AnalyticsConstants.K_PURCHASED_FROM_VIDEO,purchaseFromVideo.ToString()}
			});
		}

		if(OnPurchaseDone != null){
			OnPurchaseDone(success,purchaseId);
		}
	}

}
