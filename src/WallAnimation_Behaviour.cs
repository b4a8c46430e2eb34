/*
 * Animates four coloured wall panels between their out and in positions to close or open a wall.
 * WallClose snaps every panel to its out position and tweens it in, and WallOpen does the reverse.
 * SetClose places the panels closed at once, with no tween. WallClose and WallOpen each store
 * their callback and run it once, after the longest of the four durations. Start also builds four
 * paused tweens towards the in positions and keeps them in the public tween fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


public class WallAnimation_Behaviour : MonoBehaviour {

    public delegate void OnWallAnimationEnded();
    /// <summary>
    /// Private; set only through the callback argument of WallClose or WallOpen, and read when the
    /// wait ends.
    /// </summary>
    OnWallAnimationEnded OnWallAnimationEndedDelegate;

	public Image Yellow;
	public Image Green;
	public Image Blue;
	public Image Red;

	public Tween YellowTween;
	public Tween GreenTween;
	public Tween BlueTween;
	public Tween RedTween;

	public Vector2 Yellow_OutPos;
	public Vector2 Yellow_InPos;

	public Vector2 Green_OutPos;
	public Vector2 Green_InPos;

	public Vector2 Blue_OutPos;
	public Vector2 Blue_InPos;

	public Vector2 Red_OutPos;
	public Vector2 Red_InPos;

	/// <summary>
	/// Each panel moves over its own duration; the callback waits for the largest, 0.7 seconds with
	/// the defaults.
	/// </summary>
	public float yellow_duration = 0.7f;
	public float green_duration = 0.7f;
	public float blue_duration = 0.7f;
	public float red_duration = 0.7f;




	// Use this for initialization
	void Start () {
		// SetAutoKill(false) and Pause keep these tweens alive and unplayed after creation.
		YellowTween = Yellow.GetComponent<RectTransform>().DOLocalMove(Yellow_InPos,yellow_duration).SetEase(Ease.InOutCirc).SetAutoKill(false).Pause();
		GreenTween = Green.GetComponent<RectTransform>().DOLocalMove(Green_InPos,green_duration).SetEase(Ease.InOutCirc).SetAutoKill(false).Pause();
		BlueTween = Blue.GetComponent<RectTransform>().DOLocalMove(Blue_InPos,blue_duration).SetEase(Ease.InOutCirc).SetAutoKill(false).Pause();
		RedTween = Red.GetComponent<RectTransform>().DOLocalMove(Red_InPos,red_duration).SetEase(Ease.InOutCirc).SetAutoKill(false).Pause();
	}

	public void SetClose(){
		Yellow.GetComponent<RectTransform> ().localPosition = Yellow_InPos;
		Green.GetComponent<RectTransform> ().localPosition = Green_InPos;
		Blue.GetComponent<RectTransform> ().localPosition = Blue_InPos;
		Red.GetComponent<RectTransform> ().localPosition = Red_InPos;

		// The panels are enabled here, so a closed wall shows even if the images were disabled
		// before.
		Yellow.enabled = true;
		Green.enabled = true;
		Blue.enabled = true;
		Red.enabled = true;
	}

	public void WallClose(OnWallAnimationEnded callback){
        Debug.Log("WallClose");
        // The earlier call's wait is stopped, so only this callback runs, once.
        StopAllCoroutines();
        OnWallAnimationEndedDelegate = callback;

		Yellow.enabled = true;
		Green.enabled = true;
		Blue.enabled = true;
		Red.enabled = true;

		// The panels start from their out positions whatever state they were in, so a close always
		// plays in full.
		Yellow.GetComponent<RectTransform> ().localPosition = Yellow_OutPos;
		Green.GetComponent<RectTransform> ().localPosition = Green_OutPos;
		Blue.GetComponent<RectTransform> ().localPosition = Blue_OutPos;
		Red.GetComponent<RectTransform> ().localPosition = Red_OutPos;

		Yellow.GetComponent<RectTransform>().DOLocalMove(Yellow_InPos,yellow_duration).SetEase(Ease.InOutCirc);
		Green.GetComponent<RectTransform>().DOLocalMove(Green_InPos,green_duration).SetEase(Ease.InOutCirc);
		Blue.GetComponent<RectTransform>().DOLocalMove(Blue_InPos,blue_duration).SetEase(Ease.InOutCirc);
		Red.GetComponent<RectTransform>().DOLocalMove(Red_InPos,red_duration).SetEase(Ease.InOutCirc);

        // For example, durations of 0.7, 0.5, 0.9 and 0.7 give a 0.9 second wait before the
        // callback.
        float[] durationValues = new float[]{yellow_duration,green_duration,blue_duration,red_duration};

        // A null callback starts no wait, but the earlier wait has already been stopped, so no
        // callback fires.
        if(OnWallAnimationEndedDelegate != null){
            StartCoroutine(InvokeDelegate(durationValues.Max()));
        }
	}

	public void WallOpen(OnWallAnimationEnded callback){
        Debug.Log("WallOpen");
        // The earlier call's wait is stopped, so only this callback runs, once.
        StopAllCoroutines();
        OnWallAnimationEndedDelegate = callback;

		// The panels start closed, so the opening motion plays in full from the in positions.
		Yellow.GetComponent<RectTransform> ().localPosition = Yellow_InPos;
		Green.GetComponent<RectTransform> ().localPosition = Green_InPos;
		Blue.GetComponent<RectTransform> ().localPosition = Blue_InPos;
		Red.GetComponent<RectTransform> ().localPosition = Red_InPos;

		Yellow.enabled = true;
		Green.enabled = true;
		Blue.enabled = true;
		Red.enabled = true;

		Yellow.GetComponent<RectTransform>().DOLocalMove(Yellow_OutPos,yellow_duration).SetEase(Ease.InOutCirc);
		Green.GetComponent<RectTransform>().DOLocalMove(Green_OutPos,green_duration).SetEase(Ease.InOutCirc);
		Blue.GetComponent<RectTransform>().DOLocalMove(Blue_OutPos,blue_duration).SetEase(Ease.InOutCirc);
		Red.GetComponent<RectTransform>().DOLocalMove(Red_OutPos,red_duration).SetEase(Ease.InOutCirc);

		float[] durationValues = new float[]{yellow_duration,green_duration,blue_duration,red_duration};

        if(OnWallAnimationEndedDelegate != null){
            StartCoroutine(InvokeDelegate(durationValues.Max()));
        }
	}


    /// <summary>
    /// Reads the field when the delay ends; a newer WallClose or WallOpen call stops this wait
    /// first.
    /// </summary>
    IEnumerator InvokeDelegate(float delay){
        yield return new WaitForSeconds(delay);
        if(OnWallAnimationEndedDelegate != null){
            OnWallAnimationEndedDelegate();
        }
    }


}
