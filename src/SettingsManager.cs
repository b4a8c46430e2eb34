/*
 * Drives an overlay settings panel for difficulty, language, progress reset, a tooltip and
 * purchase restore. Update toggles the panel on the settings input, using isDisplayed to pick show
 * or hide. Showing enables the panel's Button_Behaviour children, fades in a dark backdrop and
 * scales the panel up, then takes focus from viewManager and selects the current difficulty
 * button; hiding reverses this and restores the settings view for the next opening.
 * initSettingsView attaches LocalizedText keys and marks the active language, and selectedLang
 * reruns it after each language change. Progress reset goes through a confirmation view whose Yes
 * and No handlers either wipe progress and hide, or return to the settings view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class SettingsManager : MonoBehaviour {

	public GameObject SettingsPanel;
	public GameObject SettingsView;
	public GameObject ConfirmationView;
	public GameObject TooltipView;

	/* Difficulty Panel */
	public DifficultyPanelSettings_Behaviour difficultyPanel;

	/* Texts */
	public Text SettingsTitle_text;
	public Text DifficultyTitle_text;
	public Text Difficulty_easy_text;
	public Text Difficulty_normal_text;
	public Text Difficulty_hard_text;
	public Text ResetProgresses_text;
	public Text RestorePurchases_text;
	public Text LanguageTitle_text;


	public List<LanguageButton_Behaviour> LangButtons;

	public Button firstSelectableButton, undoButton, confirmButton;


	public FirstViewManager viewManager;
    
    /* Attributes to test its state */
    private bool isDisplayed;


	// Use this for initialization
	void Start () {
		initSettingsView ();	

		foreach(LanguageButton_Behaviour button in LangButtons)
		{
			// Subscribed once here; each press reports that button's language to selectedLang.
			button.OnLangButtonPressedDelegate += selectedLang;
		}
	}
	
	// Update is called once per frame
	void Update () {
        if (CombinedInputManager.isSettingsButton())
        {
            if (isDisplayed)
                hideSettingsPanel();
            else
                showSettingsPanel();            
        }
    }

	void initSettingsView()
	{
		this.SettingsTitle_text.gameObject.AddComponent<LocalizedText> ().Key = "settings";

		this.DifficultyTitle_text.gameObject.AddComponent<LocalizedText> ().Key = "difficulty";
		this.Difficulty_easy_text.gameObject.AddComponent<LocalizedText> ().Key = "easy";
		this.Difficulty_normal_text.gameObject.AddComponent<LocalizedText> ().Key = "normal";
		this.Difficulty_hard_text.gameObject.AddComponent<LocalizedText> ().Key = "hard";
		this.ResetProgresses_text.gameObject.AddComponent<LocalizedText> ().Key = "reset_progresses";
        this.RestorePurchases_text.gameObject.AddComponent<LocalizedText>().Key = "restore_purchases";

        this.LanguageTitle_text.gameObject.AddComponent<LocalizedText> ().Key = "language";


		initLangCheckboxes ();
	}

	void initLangCheckboxes()
	{
		foreach (LanguageButton_Behaviour button in this.LangButtons)
		{
			// Exactly the buttons whose Lang_Code equals the current language end up enabled, so
			// after a change the previous choice is cleared.
			if(LocalizationManager.getInstance().getCurrentLanguage() == button.Lang_Code)
			{
				button.Lang_Enabled = true;
			}
			else
			{
				button.Lang_Enabled = false;
			}
		}
	}


	public void showSettingsPanel()
	{
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);

        isDisplayed = true;

		/* Enable buttons */
		Button_Behaviour[] buttons = SettingsPanel.GetComponentsInChildren<Button_Behaviour> ();

		foreach(Button_Behaviour button in buttons)
		{
			button.enabled = true;
		}

		SettingsView.SetActive (true);
		ConfirmationView.SetActive (false);


		/* Show the panel with an animation */
		Color c = Color.black;
		// The backdrop fades to black at 40% opacity over 0.2 seconds.
		c.a = 0.4f;

        SettingsPanel.GetComponent<Image>().DOColor(c, 0.2f).SetEase(Ease.InOutElastic, 5, 2);
        // DOTween's elastic ease takes amplitude 5 and period 2 here; focus moves to the panel
        // only after the half-second scale completes.
        SettingsPanel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutElastic,5, 2).OnComplete(delegate ()
        {
            viewManager.updateViewFocus (false);
            
            // The selected difficulty button is fetched on every opening, since the difficulty may
            // have changed since the last one.
            this.firstSelectableButton = difficultyPanel.getSelectedDifficultyButton();
            this.firstSelectableButton.Select ();
        });
	}


	public void hideSettingsPanel()
	{
        Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);

        isDisplayed = false;


        // Buttons are disabled at once, before the scale-down runs, so they stop reacting while
        // the panel shrinks.
        Button_Behaviour[] buttons = SettingsPanel.GetComponentsInChildren<Button_Behaviour>();

        foreach (Button_Behaviour button in buttons)
        {
            button.enabled = false;
        }


        /* Hide the panel with an animation */
        SettingsPanel.GetComponent<Image>().DOColor(Color.clear, 0.2f).SetEase(Ease.InOutElastic, 5, 2);
        SettingsPanel.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InOutElastic, 5, 2).OnComplete(delegate ()
        {
          
            // The views are reset after the panel is hidden, so a panel closed from the
            // confirmation view reopens on the settings view, and focus returns to viewManager.
            SettingsView.SetActive(true);
            ConfirmationView.SetActive(false);
            viewManager.updateViewFocus(true);
        });

	}


	/* First view -> Reset progresses */
	public void requiredProgressesReset()
	{
		/* Change the current view */
		this.SettingsView.SetActive (false);
		this.ConfirmationView.SetActive (true);

		// Localization is refreshed after the confirmation view becomes active, so its texts are
		// updated along with it.
		LocalizationManager.getInstance ().UpdateLocalizationInScene ();
		
		// Focus starts on the No button of the confirmation view.
		this.undoButton.Select();
	}

	/* Called by the 'Yes' button in the confirmation view */
	public void confirmedProgressesReset()
	{
		AnalyticsManager.getInstance ().trackAnalytics (AnalyticsConstants.K_SETT_RESET_PROGRESS, null);

		// After the reset, hideSettingsPanel closes the panel and brings the settings view back
		// for next time.
		Global.Get().resetGameProgresses();

		hideSettingsPanel();
	}

	/* Triggered by the 'No' Button in the confirmation view */
	public void undoProgressesReset()
	{
		/* Change the current view */
		this.SettingsView.SetActive (true);
		this.ConfirmationView.SetActive (false);

		this.firstSelectableButton = difficultyPanel.getSelectedDifficultyButton();
        this.firstSelectableButton.Select ();
	}


	public void selectedLang(SystemLanguage LangCode)
	{
		LocalizationManager.getInstance ().setCurrentLanguage (LangCode);

		/* Analytics */
		Dictionary<string, object> analyticsParam = new Dictionary<string, object> ();
		// The language is sent as the enum member's name.
		analyticsParam.Add (AnalyticsConstants.K_LANGUAGE_PARAMETER, LangCode.ToString ());

		AnalyticsManager.getInstance ().trackAnalytics (AnalyticsConstants.K_SETT_LANGUAGE_CHANGED, analyticsParam);


		/* Reload the view */
		this.initSettingsView ();
	}




	public void toggleTooltip()
	{
		// Each call flips the tooltip; localization is refreshed only when it is being shown.
		if (TooltipView.activeSelf) {
			TooltipView.SetActive (false);
		} else {
			TooltipView.SetActive (true);

			LocalizationManager.getInstance ().UpdateLocalizationInScene ();

		}
	}


    public void restorePurchases()
    {
        PurchaseManager.Get().RestorePurchases(true);
    }

}
