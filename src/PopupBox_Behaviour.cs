/*
 * Shows and hides a popup by tweening its scale and backing colour, without changing whether the
 * GameObject is active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Entity;
using Color = UnityEngine.Color;


public class PopupBox_Behaviour : MonoBehaviour 
{
	public Text Title=null;
	public Text Message=null;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ShowPopup()
	{
		// The elastic ease with amplitude 5 and period 2 overshoots before settling at scale 1,
		// while the backing fades to 30% black.
		GetComponent<RectTransform>().DOScale(Vector3.one,0.5f).SetEase(Ease.InOutElastic,5,2);
		GetComponent<Image>().DOColor(new Color(0,0,0,0.3f),0.2f).SetEase(Ease.InOutElastic,5,2);
	}

	public void HidePopup()
	{
		// Fades the backing to clear first, then shrinks the box to 0 once the fade completes.
		GetComponent<Image>().DOColor(Color.clear,0.1f).SetEase(Ease.InOutCirc).OnComplete(()=>{GetComponent<RectTransform>().DOScale(0,0.5f).SetEase(Ease.InOutCirc);});
	}
}
