/*
 * Translates text ids into the chosen language using the entries in
 * Global.Get().Body.Localizations, held in a singleton that is created on first use. On creation
 * it picks the language from PlayerPrefs or the device, then builds an id-to-entry dictionary.
 * Lookups either fetch a whole entry or replace each £id£ token in a string, falling back to the
 * id. Changing the language saves it, refreshes every LocalizedText in the scene and then raises
 * onChangeLang.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public class LocalizationManager
{
	/// <summary>
	/// PlayerPrefs key that holds the language as its SystemLanguage name, for example "Italian".
	/// </summary>
	private String K_LANGUAGESAVED = "K_LANGUAGESAVED";

	private SystemLanguage currentLanguage;

	private static LocalizationManager instance;
	private Dictionary<string, Entity.LocalizationEntry> localizations;

	public OnChangedLanguage onChangeLang;

	public delegate void OnChangedLanguage ();

	public static LocalizationManager getInstance ()
	{
		if (instance == null) {
			instance = new LocalizationManager ();
			instance.init ();
		}
		
		return instance;
	}
	
	public void setCurrentLanguage (SystemLanguage lang)
	{
		currentLanguage = lang;
		// Stored at once, so setLanguageBasedOnPlayerPrefs restores this language on the next
		// start.
		PlayerPrefs.SetString (K_LANGUAGESAVED, currentLanguage.ToString ());

		UpdateLocalizationInScene ();


		if (onChangeLang != null) {
			// Listeners run only after the LocalizedText objects have been updated.
			onChangeLang ();
		}

	}

	public void UpdateLocalizationInScene ()
	{
		var localizedTextObjects = UnityEngine.Object.FindObjectsOfType(typeof (LocalizedText)) as LocalizedText[];
		
		foreach (var localizedTextObject in localizedTextObjects) {
			localizedTextObject.UpdateText();
		}
	}

	public SystemLanguage getCurrentLanguage ()
	{
		return currentLanguage;
	}
	
	private void init ()
	{
		// Runs first, so setCurrentLanguage and its scene refresh happen before localizations is
		// assigned.
		setLanguageBasedOnPlayerPrefs ();
	
		localizations = new Dictionary<string, Entity.LocalizationEntry> ();
		
		List<Entity.LocalizationEntry> localizationList = Global.Get ().Body.Localizations;
		foreach (var localizationEntry in localizationList) {
			// Dictionary.Add throws on a repeated id, so every entry id must be unique.
			localizations.Add (localizationEntry.id, localizationEntry);
		}
	}
	
	/// <summary>
	/// Maps a saved name to one of the eight supported languages; any other string, such as
	/// "Korean", falls back to English.
	/// </summary>
	private SystemLanguage getLanguageTypeFromString (string language)
	{
		if (language.Equals (SystemLanguage.English.ToString ())) {
			return SystemLanguage.English;

		} else if (language.Equals (SystemLanguage.Italian.ToString ())) {
			return SystemLanguage.Italian;

		} else if (language.Equals (SystemLanguage.Spanish.ToString ())) {
			return SystemLanguage.Spanish;

		} else if (language.Equals (SystemLanguage.Portuguese.ToString ())) {
			return SystemLanguage.Portuguese;

		} else if (language.Equals (SystemLanguage.German.ToString ())) {
			return SystemLanguage.German;

		} else if (language.Equals (SystemLanguage.French.ToString ())) {
			return SystemLanguage.French;

		} else if (language.Equals (SystemLanguage.Chinese.ToString ())) {
			return SystemLanguage.Chinese;
		} else if (language.Equals (SystemLanguage.Japanese.ToString ())) {
			return SystemLanguage.Japanese;
		} else {
			return SystemLanguage.English;
		}
	}

	private void setLanguageBasedOnPlayerPrefs ()	
	{
		String language = PlayerPrefs.GetString (K_LANGUAGESAVED);
		
		// GetString returns an empty string for a missing key, so empty means nothing was saved;
		// the device language is then used if it is supported, and English otherwise.
		if (!language.Equals (string.Empty)) {
			SystemLanguage sLanguage = getLanguageTypeFromString (language);
			setCurrentLanguage (sLanguage);
		} else {
			//no language saved in user prefs
			if (Application.systemLanguage.Equals (SystemLanguage.English)) {
				setCurrentLanguage (SystemLanguage.English);
			} else if (Application.systemLanguage.Equals (SystemLanguage.Italian)) {
				setCurrentLanguage (SystemLanguage.Italian);
			} else if (Application.systemLanguage.Equals (SystemLanguage.Spanish)) {
				setCurrentLanguage (SystemLanguage.Spanish);
			} else if (Application.systemLanguage.Equals (SystemLanguage.Portuguese)) {
				setCurrentLanguage (SystemLanguage.Portuguese);
			} else if (Application.systemLanguage.Equals (SystemLanguage.German)) {
				setCurrentLanguage (SystemLanguage.German);
			} else if (Application.systemLanguage.Equals (SystemLanguage.French)) {
				setCurrentLanguage (SystemLanguage.French);
			} else if (Application.systemLanguage.Equals (SystemLanguage.Chinese)) {
				setCurrentLanguage (SystemLanguage.Chinese);
			} else if (Application.systemLanguage.Equals (SystemLanguage.Japanese)) {
				setCurrentLanguage (SystemLanguage.Japanese);
			} else {
				setCurrentLanguage (SystemLanguage.English);
			}
			
			PlayerPrefs.SetString (K_LANGUAGESAVED, currentLanguage.ToString ());
		}	
	}
	
	public string getTranslationForIdLocalization (string key)		
	{
		if (key == null || key.Equals (string.Empty)) {
			return "not found";
		}

		// Only a positive, even count of £ signs is treated as markup: "£a£ and £b£" has four and
		// is expanded token by token, while "£a" has one and is looked up as a plain id.
		if (key.Count (x => x == '£') > 0 && key.Count(x => x == '£')%2==0) {
			return getMultiTranslationForKey (key);
		} else {
			Entity.LocalizationEntry localizationEntry;
			bool exists = localizations.TryGetValue (key, out localizationEntry);
			
			if (exists) {
				return getTextBasedOnSystemLanguage (localizationEntry);
			} else {
				// An unknown id is returned unchanged, so an untranslated id appears as its raw
				// text.
				return key;
			}
		}
	}

	private string getMultiTranslationForKey (string key)
	{
		// The lazy match takes the shortest span between two £ signs, so "£title£: £name£" yields
		// two tokens rather than one.
		Regex regex = new Regex ("£(.*?)£");
		MatchCollection matches = regex.Matches (key);

		foreach (Match m in matches) {
			string value = m.Value.Remove(0,1);
			// Removing the first and last characters leaves the bare id; an empty pair "££" gives
			// an empty id, which translates to "not found".
			value = value.Remove(value.Length - 1);

			if(value.Count(x => x == '£') > 0){
				Debug.LogError("Error ! Recursive multi translation");
				return string.Empty;
			}

			string translation = LocalizationManager.getInstance().getTranslationForIdLocalization(value);

			// Replace swaps every occurrence of the token, so a token used twice has both copies
			// changed in the first pass.
			key = key.Replace(m.Value, translation);
		}

		return key;
	}
	
	private string getTextBasedOnSystemLanguage (Entity.LocalizationEntry entry)
	{
		// A missing or empty translation for the current language, or a language outside the eight
		// cases, falls back to the entry's id.
		switch (currentLanguage) {
		case SystemLanguage.Italian:
			return entry.it != null && !entry.it.Equals(string.Empty) ?  entry.it : entry.id;
		case SystemLanguage.English:
			return entry.en != null && !entry.en.Equals(string.Empty) ?  entry.en : entry.id;
		case SystemLanguage.German:
			return entry.de != null && !entry.de.Equals(string.Empty) ?  entry.de : entry.id;
		case SystemLanguage.Spanish:
			return entry.es != null && !entry.es.Equals(string.Empty) ?  entry.es : entry.id;
		case SystemLanguage.French:
			return entry.fr != null && !entry.fr.Equals(string.Empty) ?  entry.fr : entry.id;
		case SystemLanguage.Portuguese:
			return entry.pt != null && !entry.pt.Equals(string.Empty) ?  entry.pt : entry.id;
		case SystemLanguage.Chinese:
			return entry.zh != null && !entry.zh.Equals(string.Empty) ?  entry.zh : entry.id;
		case SystemLanguage.Japanese:
			return entry.ja != null && !entry.ja.Equals(string.Empty) ?  entry.ja : entry.id;
			
		default:
			return entry.id;
		}
	}
}
