/*
 * Records the starting scale in Start; animationEnded either deactivates the note or restores that
 * scale and a white colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingNote_Behaviour : MonoBehaviour {

	Vector3 originalScale;
	public bool disappear=true;void Start() {
		originalScale=transform.localScale;
	}

	void Update() {
	
	}

	void animationEnded()
	{
		if(disappear)
		{
			gameObject.SetActive(false);
		}else{
			transform.localScale=originalScale;
			GetComponent<Image>().color=Color.white;
		}
	}
}
