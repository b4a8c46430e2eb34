/*
 * Shows a background and indicator and spins the indicator with an endless tween until Deactivate
 * hides them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class LoadingWheel_Behaviour : MonoBehaviour {

	public Image Indicator=null;
	void Start() {
	
	}

	void Update() {
	
	}

	public void Activate()
	{
		GetComponent<Image>().enabled=true;
		Indicator.enabled=true;
		// Incremental loops add -70° per 0.6 s cycle to the previous end angle, so the indicator
		// steps round through -70, -140, -210 and so on.
		Indicator.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0,0,-70),0.6f,RotateMode.Fast).SetEase(Ease.InOutBounce).SetLoops(-1,LoopType.Incremental);
	}

	public void Deactivate()
	{
		GetComponent<Image>().enabled=false;
		Indicator.enabled=false;
		// The looping tween is killed; a later Activate starts a new one.
		Indicator.GetComponent<RectTransform>().DOKill();
	}
}
