/*
 * Holds a note's score and sound data plus play-state flags. Init styles the image from the sound
 * item, and flyNote plays the hit animation. In debug mode isInPlayingRegion tints the note grey
 * while it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Entity;
using Color = UnityEngine.Color;

public class Note_Behaviour : MonoBehaviour
{
	public Entity.ScoreItem scoreItem=null;
	public Entity.SoundItem soundItem=null;
	[HideInInspector]
	public bool isFlying=false;
	[HideInInspector]
	public bool alreadyPlayed=false;
	
	private bool _isInPlayingRegion=false;
	[HideInInspector]
	public bool isInPlayingRegion {
		get {
			return _isInPlayingRegion;
		}
		// The image colour changes only when the global debug flag is on; otherwise the setter
		// just stores the flag.
		set {
			_isInPlayingRegion = value;
			if(Global.Get().isDebug)
			{
				if(_isInPlayingRegion)
				{
					GetComponent<Image>().color=Color.gray;
				}else{
					GetComponent<Image>().color=Color.white;
				}
			}

		}
	}

	[HideInInspector]
	public bool correctlyPlayed=false;


	void Start () {
		isInPlayingRegion=false;
	}

	public void Init()
	{
		if(soundItem!=null)
		{
			GetComponent<Image>().sprite=soundItem.GameSprite.Image("Graphics/");
			GetComponent<Image>().color=TimelineHelper.getColorForKeyId(soundItem.KeyId);
		}
	}

	/// <summary>
	/// Scales the note to 1.8 over 0.5 s and fades it to transparent white over 0.3 s after a 0.2 s
	/// delay, so both tweens end together at 0.5 s.
	/// </summary>
	public void flyNote()
	{
		GetComponent<RectTransform>().DOScale(Vector3.one*1.8f,0.5f).SetEase(Ease.OutCirc);
		Color c=Color.white;
		c.a=0;
		GetComponent<Image>().DOColor(c,0.3f).SetDelay(0.2f).SetEase(Ease.InOutCirc);
	}
}
