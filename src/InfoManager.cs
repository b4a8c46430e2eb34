/*
 * Slides an info panel in and out when the info button is pressed, and scrolls its text with the
 * vertical axis while it is shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InfoManager : MonoBehaviour
{

	public RectTransform InfoPanel;
	public GameObject labelTitle;
	public Text scrollText;
	public ScrollRect scrollObject;
	bool isDisplayed;

	public float ySpeed = 0.1f;
	const float speedMultiplier = 0.1f;
	float vPos = 0.0f;

	Tween infoTween;
	
	// Use this for initialization
	void Start ()
	{
		isDisplayed = false;
		// Built once, paused and not auto-killed, so toggleInfo can replay it forward with Restart
		// and reverse it with PlayBackwards.
		infoTween = InfoPanel.DOLocalMoveY (0.0f, 0.5f, false).Pause ().SetAutoKill (false);

		EventSystem.current.SetSelectedGameObject (scrollObject.gameObject);
	}

	public void OnMove (BaseEventData e)
	{
		AxisEventData data = (AxisEventData)e;
		// Each move adds y times the current magnitude plus 0.1, so the speed compounds: 0.1 with
		// y = 1 becomes 0.3.
		ySpeed += data.moveVector.y * (Mathf.Abs (ySpeed) + speedMultiplier);
	}

	
	// Update is called once per frame
	void Update ()
	{
		if (CombinedInputManager.isInfoButton ()) {
			toggleInfo ();
		}
		
		if (isDisplayed) {
			float v = Input.GetAxis ("Vertical");
			if (Mathf.Abs (v) > 0.01f) {
				float target = v > 0.0f ? 0.2f : -0.2f;
				// Lerping by 0.2 toward a ±0.2 offset moves the position 0.04 per frame, so 0.5
				// becomes 0.54 while the axis is pushed up.
				vPos = Mathf.Lerp (scrollObject.verticalNormalizedPosition, scrollObject.verticalNormalizedPosition + target, 0.2f);
				if (scrollObject.movementType == ScrollRect.MovementType.Clamped)
					vPos = Mathf.Clamp01 (vPos);
				scrollObject.normalizedPosition = new Vector2 (scrollObject.horizontalNormalizedPosition, vPos);
			}
		}
	}
	
	public void toggleInfo ()
	{
		Global.Get ().audioPlayer.playSFX (AudioPlayer.SFX_LIBRARY.CLICK);
		if (isDisplayed) {
			infoTween.PlayBackwards ();
			isDisplayed = false;
		} else {
			infoTween.Restart(true);
			isDisplayed = true;
		}
	}
}
