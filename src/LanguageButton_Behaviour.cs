/*
 * Shows a check mark while Lang_Enabled is set and, on click, passes its SystemLanguage code to
 * the assigned handler; with no handler a click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LanguageButton_Behaviour : MonoBehaviour {
	public delegate void OnLangButtonPressed(SystemLanguage langCode);
	public OnLangButtonPressed OnLangButtonPressedDelegate=null;

	private bool _lang_enabled=false;
	public SystemLanguage Lang_Code;
	public Image Check=null;

	public bool Lang_Enabled {
		get {
			return _lang_enabled;
		}
		set {
			_lang_enabled = value;

			if(_lang_enabled)
			{
				Check.enabled=true;
			}else{
				Check.enabled=false;
			}
		}
	}

	// Use this for initialization
	void Start () {
	
		GetComponent<Button>().onClick.AddListener(()=>{onClick();});
	}

	public void onClick()
	{
		if(OnLangButtonPressedDelegate!=null)
		{
			OnLangButtonPressedDelegate(Lang_Code);
		}
	}
}
