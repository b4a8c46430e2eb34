/*
 * Drives a parents' panel that slides into view, switches among four tabs, and turns button taps
 * into analytics events plus external pages, a share sheet, a mail link or a newsletter
 * subscription. Start reads the panel data from the global body, builds one paused, reusable slide
 * tween, and tags the text labels with localization keys from that data. toggleParentsArea opens
 * the panel only through a callback handed to a parental-control component, and closes it by
 * running the tween backwards; isDisplayed records which way the next toggle goes. Entering the
 * panel can schedule a rate prompt whose outcome is remembered in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

using MailChimp;

public class ParentsAreaViewPresenter : MonoBehaviour
{
    /// <summary>
    /// Tab header labels. initView attaches a LocalizedText carrying the matching model key to each
    /// of them.
    /// </summary>
    public Text labelTitle;
    public Text tabObjectiveText;
    public Text tabFollowText;
    public Text tabAppsText;
    public Text tabInfoText;
    
    /// <summary>
    /// Tab buttons whose Image alpha marks the selection: 1 for the selected tab and 0 for the
    /// other three.
    /// </summary>
    public GameObject objTab;
    public GameObject followTab;
    public GameObject appsTab;
    public GameObject infoTab;

    /// <summary>
    /// Content roots for the four tabs. Each tab handler leaves exactly one of them active.
    /// </summary>
    public GameObject objTabContainer;
    public GameObject followTabContainer;
    public GameObject appsTabContainer;
    public GameObject infoTabContainer;

    public Text objectiveText;
    public Text followTitle;
    public Text followSend;

    public Text followReview;
    public Text followFacebook;
    public Text followShare;
    public Text followWeb;
    public Text followTwitter;

    public Text appTitle;

    public Text infoFirstText;
    public Text infoSecondText;
    public Text infoPrivacyPolicy;

    /// <summary>
    /// Holds the localization keys and app links, read from the global body in Start. The app click
    /// handlers take their links from here.
    /// </summary>
    private Entity.ParentsAreaView model;
    /// <summary>
    /// Email input read by onNewsletterSub when a subscription is sent.
    /// </summary>
    public InputField field;
    public MailChimp.MailchimpPlugin mailchimpSub;
  
    public Text app1Text;
    public Text app2Text;
    public Text app3Text;
    public Text app4Text;
    public Text app5Text;
    public Text app6Text;
    public Text app7Text;
    public Text app8Text;
    
    /// <summary>
    /// Built once in Start. It is paused and not auto-killed, so the same tween can be restarted to
    /// open the panel and played backwards to close it.
    /// </summary>
    public Tween ParentsAreaTween;
    public RectTransform ParentsAreaPanel;
    /// <summary>
    /// Becomes true once EnableParentsArea has opened the panel and false when toggleParentsArea
    /// closes it. It decides whether the next toggle closes the panel or asks for the parental
    /// check.
    /// </summary>
    private bool isDisplayed = false;
    
    /// <summary>
    /// model must be assigned before initView runs, because initView and the app handlers read its
    /// keys and links.
    /// </summary>
    void Start()
    {
        model = Global.Get().Body.ParentsAreaData;
        // Moves the panel's local Y to 0 over half a second. PlayBackwards later returns the panel
        // to the Y it started from.
        ParentsAreaTween =  ParentsAreaPanel.DOLocalMoveY(0, 0.5f).Pause().SetAutoKill(false);
        
        initView();
    
    }

    /// <summary>
    /// Adds a LocalizedText to every label and assigns the matching model key. It runs from Start
    /// and again at the top of each tab handler.
    /// </summary>
    void initView()
    {
        // When the panel data is missing, no label gets a key and the texts are left as they are.
        if (Global.Get().Body.ParentsAreaData != null)
        {
            labelTitle.gameObject.AddComponent<LocalizedText>().Key = model.keyTitle;
            tabObjectiveText.gameObject.AddComponent<LocalizedText>().Key = model.keyTabObjective;
            tabAppsText.gameObject.AddComponent<LocalizedText>().Key = model.keyTabApps;
            tabFollowText.gameObject.AddComponent<LocalizedText>().Key = model.keyTabFollow;
            tabInfoText.gameObject.AddComponent<LocalizedText>().Key = model.keyTabInfo;
            objectiveText.gameObject.AddComponent<LocalizedText>().Key = model.keyObjText;

            followTitle.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowTitle;
            followFacebook.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowFacebook;
            followWeb.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowWeb;
            followTwitter.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowTwitter;
            followReview.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowReview;
            followShare.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowShare;
            followSend.gameObject.AddComponent<LocalizedText>().Key = model.keyFollowSend;

            infoFirstText.gameObject.AddComponent<LocalizedText>().Key = model.keyInfoFirstText;
            infoSecondText.gameObject.AddComponent<LocalizedText>().Key = model.keyInfoSecondText;
            infoPrivacyPolicy.gameObject.AddComponent<LocalizedText>().Key = model.keyInfoPrivacyPolicy;

            appTitle.gameObject.AddComponent<LocalizedText>().Key = model.keyAppTitle;

            app1Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp1;
            app2Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp2;
            app3Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp3;
            app4Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp4;
            app5Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp5;
            app6Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp6;
            app7Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp7;
            app8Text.gameObject.AddComponent<LocalizedText>().Key = model.keyApp8;
        }
    }

    void OnDestroy()
    {
        // The tween is never auto-killed, so it is killed with the presenter.
        ParentsAreaTween.Kill();
    }

    /// <summary>
    /// Shows the objective tab: its container becomes the only active one and its header image the
    /// only opaque one. The follow, apps and info handlers repeat this pattern for their own tab.
    /// </summary>
    public void onTapObj()
    {
        initView();
        objTabContainer.SetActive(true);
        followTabContainer.SetActive(false);
        appsTabContainer.SetActive(false);
        infoTabContainer.SetActive(false);

        // Image.color returns a Color struct, so the alpha is changed on a local copy and written
        // back; the RGB channels stay unchanged.
        Color newColor = objTab.GetComponent<Image>().color;
        newColor.a = 1;
        objTab.GetComponent<Image>().color = newColor;

        newColor = followTab.GetComponent<Image>().color;
        newColor.a = 0;
        followTab.GetComponent<Image>().color = newColor;

        newColor = appsTab.GetComponent<Image>().color;
        newColor.a = 0;
        appsTab.GetComponent<Image>().color = newColor;

        newColor = infoTab.GetComponent<Image>().color;
        newColor.a = 0;
        infoTab.GetComponent<Image>().color = newColor;
    }

    /// <summary>
    /// Same pattern as onTapObj, with the follow tab selected.
    /// </summary>
    public void onTapFollow()
    {
        initView();
        objTabContainer.SetActive(false);
        followTabContainer.SetActive(true);
        appsTabContainer.SetActive(false);
        infoTabContainer.SetActive(false);

        Color newColor = objTab.GetComponent<Image>().color;
        newColor.a = 0;
        objTab.GetComponent<Image>().color = newColor;

        newColor = followTab.GetComponent<Image>().color;
        newColor.a = 1;
        followTab.GetComponent<Image>().color = newColor;

        newColor = appsTab.GetComponent<Image>().color;
        newColor.a = 0;
        appsTab.GetComponent<Image>().color = newColor;

        newColor = infoTab.GetComponent<Image>().color;
        newColor.a = 0;
        infoTab.GetComponent<Image>().color = newColor;
    }


    public void onTapApps()
    {
        initView();
        objTabContainer.SetActive(false);
        followTabContainer.SetActive(false);
        appsTabContainer.SetActive(true);
        infoTabContainer.SetActive(false);

        Color newColor = objTab.GetComponent<Image>().color;
        newColor.a = 0;
        objTab.GetComponent<Image>().color = newColor;

        newColor = followTab.GetComponent<Image>().color;
        newColor.a = 0;
        followTab.GetComponent<Image>().color = newColor;

        newColor = appsTab.GetComponent<Image>().color;
        newColor.a = 1;
        appsTab.GetComponent<Image>().color = newColor;

        newColor = infoTab.GetComponent<Image>().color;
        newColor.a = 0;
        infoTab.GetComponent<Image>().color = newColor;
    }


    public void onTapInfo()
    {
        initView();
        objTabContainer.SetActive(false);
        followTabContainer.SetActive(false);
        appsTabContainer.SetActive(false);
        infoTabContainer.SetActive(true);
        
        Color newColor = objTab.GetComponent<Image>().color;
        newColor.a = 0;
        objTab.GetComponent<Image>().color = newColor;

        newColor = followTab.GetComponent<Image>().color;
        newColor.a = 0;
        followTab.GetComponent<Image>().color = newColor;

        newColor = appsTab.GetComponent<Image>().color;
        newColor.a = 0;
        appsTab.GetComponent<Image>().color = newColor;

        newColor = infoTab.GetComponent<Image>().color;
        newColor.a = 1;
        infoTab.GetComponent<Image>().color = newColor;
    }

    public void close() {
    }

    /// <summary>
    /// The text argument is not read; onNewsletterSub takes the address from field instead.
    /// </summary>
    public void onSendContactMail(Text textInput)
    {
        Debug.Log("send contact newsletter mailchimp");
        onNewsletterSub();
    }
    

    /// <summary>
    /// Logs the review tap with source "parents_area". This separates it from the same event sent
    /// with source "popup" when the rate option is picked in the prompt.
    /// </summary>
    public void onClickRecensisci()
    {
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_REVIEW_PRESSED,new Dictionary<string, object>(){{AnalyticsConstants.K_SOURCE,"parents_area"}});
        Application.OpenURL("http://app.example/");
    }


	/// <summary>
	/// Like the Twitter and website handlers, this logs its own analytics event before opening the
	/// external page.
	/// </summary>
	public void onClickFb(){
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_FB_PRESSED, null);
		Application.OpenURL("https://www.facebook.com/exampleapp/");
	}


    /// <summary>
    /// Passes the same link as both arguments to the share utility.
    /// </summary>
    public void onClickShare()
    {
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_SHARE_PRESSED, null);
        UM_ShareUtility.ShareMedia("http://app.example/", "http://app.example/");
    }

    
	public void onClickTwitter(){
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_TWITTER_PRESSED, null);
		Application.OpenURL("https://twitter.com/example_studio");
	}

    public void onClickWeb(){
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_WEBSITE_PRESSED, null);
        Application.OpenURL("http://www.studio.example/");
    }

    /// <summary>
    /// Null or empty input is ignored and no analytics event is sent. Otherwise the subscription
    /// plugin is called, and it reports back through mailchimpCallback.
    /// </summary>
    public void onNewsletterSub() {
        string email = field.text;
        if (!string.IsNullOrEmpty(email))
        {
            mailchimpSub.SubscribeEmail(email, mailchimpCallback);
        }
    }

    /// <summary>
    /// error is true on failure. The analytics parameter stores its negation, so a failed
    /// subscription logs false and a successful one logs true.
    /// </summary>
    void mailchimpCallback(bool error)
    {
        if (error)
            Debug.Log("errore mailchimp");
        else
            Debug.Log("iscrizione mailchimp ok");

        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_MAIL_SENT,new Dictionary<string, object>(){{AnalyticsConstants.K_SUCCESSFUL_PARAMETER,error==false}});
    }

    /// <summary>
    /// Opens a mail link with a fixed recipient and subject and an empty body.
    /// </summary>
    public void onContactInfoMailFeedback()
    {
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_FEEDBACK_PRESSED, null);
        Application.OpenURL("mailto:hello@studio.example?subject=[App_Feedback - Street Music Academy]&body=");
    }

    public void onPrivacyPolicy()
    {
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_PRIVACY_PRESSED, null);
        Application.OpenURL("https://www.iubenda.com/privacy-policy/PRIVACY_POLICY_ID");
    }

    /// <summary>
    /// Logs the app's link as the app-name parameter and then opens that link. The eight app
    /// handlers differ only in which key and link they use.
    /// </summary>
    public void onClickApp1()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp1);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app1Link}});
        Application.OpenURL(model.app1Link);
    }

    public void onClickApp2()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp2);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app2Link}});
        Application.OpenURL(model.app2Link);
    }

    public void onClickApp3()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp3);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app3Link}});
        Application.OpenURL(model.app3Link);
    }

    public void onClickApp4()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp4);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app4Link}});
        Application.OpenURL(model.app4Link);
    }

    public void onClickApp5()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp5);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app5Link}});
        Application.OpenURL(model.app5Link);
    }

    public void onClickApp6()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp6);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app6Link}});
        Application.OpenURL(model.app6Link);
    }

    public void onClickApp7()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp7);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app7Link}});
        Application.OpenURL(model.app7Link);
    }

    public void onClickApp8()
    {
        string appName = LocalizationManager.getInstance().getTranslationForIdLocalization(model.keyApp8);
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_APP_SELECTED,new Dictionary<string, object>(){{AnalyticsConstants.K_APP_NAME_PARAMETER,model.app8Link}});
        Application.OpenURL(model.app8Link);
    }

    /// <summary>
    /// Plays the click sound on every call, then either closes the panel or asks for the parental
    /// check.
    /// </summary>
    public void toggleParentsArea()
    {
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);

        // Closing needs no check, and the tween reverses from wherever it currently is.
        if (isDisplayed)
        {
            ParentsAreaTween.PlayBackwards();
            isDisplayed = false;
        }
        else
        {
            AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_BTN_PRESSED, null);
            // Finds the gate by scene object name on each call. The panel opens only if
            // ParentalControl later invokes EnableParentsArea, so isDisplayed stays false while
            // the check is pending or if it is never passed.
            GameObject.Find("Calculator").GetComponent<ParentalControl>().Activate(EnableParentsArea);
        }
        
       
    }

    /// <summary>
    /// Callback from the parental check. Restart plays the slide from its beginning, so the panel
    /// opens from the hidden position even if it was partway through closing.
    /// </summary>
    public void EnableParentsArea()
    {
        AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_ENTERED, null);

        ParentsAreaTween.Restart();
        isDisplayed = true;

        // Every successful entry checks again whether to schedule the rate prompt.
        CheckAndShowRatePopup();
    }

    public void CheckAndShowRatePopup()
    {
        // The prompt is allowed when the key is missing or holds a value below zero. RATE and
        // DECLINED store 1 and REMIND stores nothing. For example, after a decline GetInt returns
        // 1, so this test fails on every later entry.
        if (PlayerPrefs.HasKey("RatePopopShown")==false || PlayerPrefs.GetInt("RatePopopShown")<0)
        {
            // The prompt also requires a positive isFirstAppLaunch value or at least one completed
            // concert.
            if (PlayerPrefs.GetInt("isFirstAppLaunch")>0 || Global.Get().getAtLeastOneConcertCompleted())
            {
                StartCoroutine(ShowRateUsPopup());
   
            }
        }
    }

    /// <summary>
    /// Waits five seconds, then builds the native prompt from five localized strings and the store
    /// identifiers, and starts it.
    /// </summary>
    IEnumerator ShowRateUsPopup()
    {

        yield return new WaitForSeconds(5f);

        MobileNativeRateUs ratePopUp = new MobileNativeRateUs(LocalizationManager.getInstance().getTranslationForIdLocalization("keyParentsFollowReviewText"), LocalizationManager.getInstance().getTranslationForIdLocalization("keyParentsRateAppPopup"),LocalizationManager.getInstance().getTranslationForIdLocalization("keyParentsRateAppButton"), LocalizationManager.getInstance().getTranslationForIdLocalization("keyParentsRateLaterButton"), LocalizationManager.getInstance().getTranslationForIdLocalization("keyParentsRateCancelButton"));
        ratePopUp.SetAppleId("APPLE_APP_ID");
        ratePopUp.SetAndroidAppUrl("https://play.google.com/store/apps/details?id=com.example.app");
        
        
        // The handler is subscribed before the prompt starts, so OnRatePopUpClose receives the
        // user's choice.
        ratePopUp.OnComplete += OnRatePopUpClose;
        ratePopUp.Start();
    }
    
    
    /// <summary>
    /// Any result not listed in the switch changes nothing.
    /// </summary>
    void OnRatePopUpClose(MNDialogResult result) {
        
        switch (result)
        {
            case MNDialogResult.RATE:
                Debug.Log("Rate Option picked");
                AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PA_REVIEW_PRESSED,new Dictionary<string, object>(){{AnalyticsConstants.K_SOURCE,"popup"}});
                // Storing 1 here stops CheckAndShowRatePopup from scheduling the prompt again.
                PlayerPrefs.SetInt("RatePopopShown",1);
                break;
            // No key is written, so the prompt can be scheduled again on the next entry that meets
            // the conditions.
            case MNDialogResult.REMIND:
                Debug.Log("Remind Option picked");
                break;
            case MNDialogResult.DECLINED:
                Debug.Log("Declined Option picked");
                PlayerPrefs.SetInt("RatePopopShown",1);
                break;
        }
    }

}
