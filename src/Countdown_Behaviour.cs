/*
 * Runs a 3, 2, 1, GO! countdown on a text label, then invokes the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Entity;

public class Countdown_Behaviour: MonoBehaviour
{
	public delegate void OnCountdownExpired();
	public OnCountdownExpired OnCountdownExpiredDelegate=null;

	public Text CountdownText=null;

	int CountdownValue=3;

	public void launchCountdown(OnCountdownExpired delegateFunc)
	{
		CountdownValue=3;
		CountdownText.GetComponent<RectTransform>().localScale=Vector3.one;
		CountdownText.text=CountdownValue.ToString();
		OnCountdownExpiredDelegate=null;
		OnCountdownExpiredDelegate=delegateFunc;
		Countdown();
	}

    /// <summary>
    /// Shrinks the label to 0 over 0.5 s and decrements. While the value is 0 or more it shows it
    /// ("GO!" at 0), grows back over 0.5 s and recurses. The shrink after GO! reaches -1 and fires
    /// the callback about 3.5 s after launch. SetUpdate(true) makes the tweens ignore
    /// Time.timeScale.
    /// </summary>
    public void Countdown()
	{
	    CountdownText.GetComponent<RectTransform>().DOScale(0,0.5f).SetEase(Ease.InOutCirc).SetUpdate(true).OnComplete(()=>
		{
				CountdownValue--;
				if(CountdownValue>=0)
				{
					CountdownText.text=CountdownValue.ToString();
					if(CountdownValue==0)
					{
						CountdownText.text="GO!";
					}
					
					CountdownText.GetComponent<RectTransform>().DOScale(1,0.5f).SetEase(Ease.InOutCirc).SetUpdate(true).OnComplete(()=>
					{
							Countdown();
					});
				}else{
					if(OnCountdownExpiredDelegate!=null)
					{
						OnCountdownExpiredDelegate();
					}
				}
		});
	}


}
