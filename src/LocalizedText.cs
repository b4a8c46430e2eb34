using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
	private Text _textComponent=null;
	public string Key=null;
	public Font FontForChinese=null;
	public Font FontForJapanese=null;
	// Use this for initialization
	void Start ()
	{
		_textComponent=GetComponent<Text>();
		// A null key keeps the text as authored in the editor.
		if(Key!=null)
		{
			_textComponent.text=LocalizationManager.getInstance().getTranslationForIdLocalization(Key);
		}

	}

	/// <summary>
	/// Relies on Start having cached the Text component first.
	/// </summary>
	public void LocalizeTextWithKey(string key)
	{
		Key=key;
		_textComponent.text=LocalizationManager.getInstance().getTranslationForIdLocalization(Key);

	}

	public void UpdateText()
	{
		StartCoroutine(UpdateTextPostponed());
	}


	/// <summary>
	/// Waits until the end of the frame before fetching the translation again; as in Start, a null
	/// key keeps the authored text.
	/// </summary>
	private IEnumerator UpdateTextPostponed()
	{
		yield return new WaitForEndOfFrame();
		if(Key!=null)
		{
			_textComponent.text=LocalizationManager.getInstance().getTranslationForIdLocalization(Key);
		}
	}
}
