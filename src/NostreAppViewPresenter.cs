/*
 * Shows a panel listing three apps with localized titles, descriptions and prices, slides it in
 * and out, and opens an app's link only after a parental gate is passed. Start fills the texts
 * from the global OurAppsViewData model and builds a paused, reusable tween that toggleInfo plays
 * forward or backward. Each app button stores its pick in choice, logs analytics and hands
 * DownloadApp to the ParentalControl on the object named "Calculator". DownloadApp runs later and
 * reads choice to pick the link, so choice must be set before the gate is passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;


public class NostreAppViewPresenter : MonoBehaviour
{

	/// <summary>
	/// Decides which link DownloadApp opens; the choice field starts at parentsArea, the zero
	/// value, which maps to no link.
	/// </summary>
	private enum OURAPPS_DESTINATION
	{
		parentsArea,
		app1,
		app2,
		app3,

	}

	public Text labelTitle;
	public Button closeBtn;


	Entity.OurAppsView model;

	// OurApps Panel
	public Text app1Title;

	public Text app1Desc;
	public Text app1Price;
	public Text app2Title;

	public Text app2Desc;
	public Text app2Price;
	public Text app3Title;

	public Text app3Desc;
	public Text app3Price;
	public Text contactText;
	public  Button app1;
	public Button app2;
	public Button app3;
	private bool isDisplayed = false;
	OURAPPS_DESTINATION choice;
	private string app_name = string.Empty;

	public RectTransform ourAppsPanel;
	
	Tween ourAppsTween;
	
	void Start()
	{
		initView();

		// Moves the panel from its current local Y to 0 over half a second; pausing it and turning
		// off auto-kill keeps the tween alive so it can be replayed and reversed many times.
		ourAppsTween = ourAppsPanel.DOLocalMoveY(0, 0.5f).Pause().SetAutoKill(false);
	}
	
	private void initView()
	{
		model = Global.Get().Body.OurAppsViewData;
		labelTitle.gameObject.AddComponent<LocalizedText>().Key = model.keyTitle;
		
		app1Title.gameObject.AddComponent<LocalizedText>().Key = model.keyApp1Title;
		app1Desc.gameObject.AddComponent<LocalizedText>().Key = model.keyApp1Description;
		app1Price.gameObject.AddComponent<LocalizedText>().Key = model.keyApp1Price;
		
		app2Title.gameObject.AddComponent<LocalizedText>().Key = model.keyApp2Title;
		app2Desc.gameObject.AddComponent<LocalizedText>().Key = model.keyApp2Description;
		app2Price.gameObject.AddComponent<LocalizedText>().Key = model.keyApp2Price;
		
		app3Title.gameObject.AddComponent<LocalizedText>().Key = model.keyApp3Title;
		app3Desc.gameObject.AddComponent<LocalizedText>().Key = model.keyApp3Description;
		app3Price.gameObject.AddComponent<LocalizedText>().Key = model.keyApp3Price;

		

		

		contactText.gameObject.AddComponent<LocalizedText>().Key = model.keyContact;

	}
	
	public void onClickApp1()
	{

		// The event sends the app's link, not its title, under the app-name parameter.
		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_OURAPPS_APP_SELECTED,
		                                              new Dictionary<string,object> {
			{AnalyticsConstants.K_APP_NAME_PARAMETER, model.keyOurAppsApp1Link}});

		
		choice = OURAPPS_DESTINATION.app1;
		// The gate calls DownloadApp only after a correct answer, so the link is opened later,
		// using the choice stored just above.
		GameObject.Find("Calculator").GetComponent<ParentalControl>().Activate(DownloadApp);
	}
	
	public void onClickApp2()
	{
		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_OURAPPS_APP_SELECTED,
		                                              new Dictionary<string,object> {
			{AnalyticsConstants.K_APP_NAME_PARAMETER, model.keyOurAppsApp2Link}});

		choice = OURAPPS_DESTINATION.app2;
		GameObject.Find("Calculator").GetComponent<ParentalControl>().Activate(DownloadApp );
		
	}
	
	public void onClickApp3()
	{
		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_OURAPPS_APP_SELECTED,
		                                              new Dictionary<string,object> {
			{AnalyticsConstants.K_APP_NAME_PARAMETER, model.keyOurAppsApp3Link}});

		choice = OURAPPS_DESTINATION.app3;
		GameObject.Find("Calculator").GetComponent<ParentalControl>().Activate(DownloadApp );
		
	}
	
	public void DownloadApp()
	{
		string url = string.Empty;
		// Any choice other than the three apps, such as the default parentsArea, leaves url empty.
		switch(choice) 
		{
		case OURAPPS_DESTINATION.app1:
			url = model.keyOurAppsApp1Link;
			break;
		case OURAPPS_DESTINATION.app2:
			url = model.keyOurAppsApp2Link;
			break;
		case OURAPPS_DESTINATION.app3:
			url = model.keyOurAppsApp3Link;
			break;
		}


		// An empty url skips opening, but the entered event below is still sent with an empty app
		// name.
		if(url != string.Empty) 
			Application.OpenURL(url);

		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_OURAPPS_APP_ENTERED,
		                                              new Dictionary<string,object> {
			{AnalyticsConstants.K_APP_NAME_PARAMETER, url}});
	}

	
	public void toggleInfo()
	{
		Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);

		if (isDisplayed)
		{
			ourAppsTween.PlayBackwards();
			
			isDisplayed = false;
		}
		else
		{
			AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_OURAPPS_ENTERED, null);

			// Restart plays from the beginning even if a reverse is still running; only opening
			// the panel is logged as an entry.
			ourAppsTween.Restart();		
			isDisplayed = true;
		}
	}
}
