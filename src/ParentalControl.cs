/*
 * Asks a multiplication question as a gate and runs the caller's callback only when the typed
 * answer matches. Activate shows the overlay, draws a new question and stores the callback. Digit
 * buttons go through onTapDigit, which edits the answer or submits it to checkForParental. A
 * correct answer runs the callback, then closeParentalControl fires onClosePar and hides the gate;
 * a wrong answer leaves the gate open with the typed entry unchanged.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using DG.Tweening;

public class ParentalControl : MonoBehaviour {
	
	public Image Overlay;
	public GameObject Content;
	public Text textResult;
	public Text textQuestion;
	public GameObject firstSelectDigit; 
	private string solution;

	public Text textAdult;


	public onParentalControlPassed onPass;
	public onParentalControlClosed onClosePar;

	private const string K_ADULT = "keyParentsAdult";

	public delegate void onParentalControlPassed();

	public delegate  void onParentalControlClosed();


	// Use this for initialization
	void Start () 
	{
		initWithRandomDigits();
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}



	
	public void Activate(onParentalControlPassed onPassDelegate) 
	{
		Overlay.enabled = true;
		Content.SetActive(true);
		initWithRandomDigits ();
		onPass = onPassDelegate;

	}

	
	public void Deactivate() 
	{
		Overlay.enabled = false;
		Content.SetActive(false);
		onPass = null;
	}


	public void initWithRandomDigits() 
	{
		// Integer Random.Range excludes the upper bound, so each factor is 1 to 9; for example, 7
		// and 8 give the solution "56".
		int firstDigit = UnityEngine.Random.Range (1,10);
		int secondDigit = UnityEngine.Random.Range (1,10);
		textAdult.gameObject.AddComponent<LocalizedText>().Key = K_ADULT;

		textQuestion.text = firstDigit.ToString() + "  X  " + secondDigit.ToString() + "  =  ";
		solution = (firstDigit * secondDigit).ToString();
		textResult.text = string.Empty;

	}


	public void onTapDigit(GameObject go) 
	{
		// Buttons are told apart by GameObject name: one name removes the last character, another
		// submits, and any other name is appended as typed.
		if (go.name.Equals ("cancella")) 
		{
			textResult.text = ( textResult.text.Length > 0 ) ? textResult.text.Substring (0, textResult.text.Length - 1) : textResult.text;
		} 
		else if (go.name.Equals ("invio"))  
		{
			Debug.Log("check risultato");
			checkForParental();
		}
		else
		{
			// Appending is allowed while the length is at most 5, so the answer can hold up to 6
			// characters.
			if (textResult.text.Length <= 5)
			{
				textResult.text += go.name;
			}
		}
	}



	private void checkForParental() 
	{
		AnalyticsManager.getInstance().trackAnalytics(AnalyticsConstants.K_PARENTAL_GATE,
		                                              new Dictionary<string,object> {
			{AnalyticsConstants.K_SUCCESSFUL_PARAMETER, textResult.text.Equals(solution)  }});
		
		if (textResult.text.Equals (solution)) 
		{
			Debug.Log("Parental Gate Giusto");
			textResult.text = string.Empty;
			if (onPass != null)
				   onPass();
			closeParentalControl ();
		} 
		else 
		{
			Debug.Log("Parental Gate Sbagliato");
		}
	}
	
	public void closeParentalControl() 
	{
		if (onClosePar!=null) 
		   onClosePar();
		Deactivate();
	}


	public void onFocusButton(GameObject but) {
		but.GetComponent<RectTransform> ().DOScale (new Vector3 (1.15f, 1.15f, 1.15f), 0.4f);
	}

	public void onFocusLostButton(GameObject but) {
		but.GetComponent<RectTransform> ().DOScale (new Vector3 (1f, 1f, 1f), 0.4f);
	}
}
