/*
 * Fills the instrument selection screen. Init pairs the current concert's instruments with the
 * button list by index, loads each one's background, menu images and Spine animations into its
 * button, and then plays the concert preview on the required AudioSource. Update maps the back and
 * play-concert inputs to the same actions as the on-screen controls.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(AudioSource))]
public class InstrumentSelectionManager : MonoBehaviour
{
	public List<InstrumentButton_Behaviour> buttons;
	public UnityEngine.UI.Button listenConcertButton;

	// Use this for initialization
	void Start ()
	{
		// Registered here so the play-concert input in Update can fire the same handler through
		// onClick.Invoke.
		listenConcertButton.onClick.AddListener (() => Global.Get ().playConcert (Global.Get ().currentConcert.ConcertId));
	}

	// Update is called once per frame
	void Update ()
	{
		if (CombinedInputManager.isBackButton ()) {
			PrevScene ();
		}
		if (CombinedInputManager.isPlayConcertButton ()) listenConcertButton.onClick.Invoke ();
	}

	public void Init ()
	{
		// All playback is stopped, soundtrack included, before the preview clip starts at the end
		// of Init.
		Global.Get ().audioPlayer.stopAll ();
		Global.Get().audioPlayer.stopSoundtrack();

		List<Entity.Instruments> instruments = Global.Get ().currentConcert.ListOfInstruments;

		for (int i = 0; i < instruments.Count; i++) {

			// Instruments past the last button are skipped; with 5 instruments and 4 buttons, the
			// fifth instrument gets no button.
			if (i < buttons.Count) {

				InstrumentButton_Behaviour currentButton = buttons [i];
				Entity.Instruments currentInstrument = instruments [i];

				currentButton.thisInstrument = currentInstrument;

				currentButton.background.sprite = currentInstrument.BackgroundImage.Image ("Graphics/");

				if (currentInstrument.MenuImages != null) {
					foreach (Entity.Sprite sprite in currentInstrument.MenuImages) {
						sprite.FullObject (currentButton.instrumentsContainer.transform, string.Empty, "Graphics/");
					}
				}

				foreach (Entity.SpineUIAnimation spineUIAnimation in currentInstrument.MenuAnimations) {
					GameObject spineUIAnimationGo = GameObject.Instantiate (Resources.Load ("Prefabs/SpineAnimation") as GameObject);
					spineUIAnimationGo.GetComponent<SpineAnimation_Behaviour> ().entity = spineUIAnimation;
					spineUIAnimationGo.GetComponent<SpineAnimation_Behaviour> ().Init (string.Empty, currentButton.instrumentsContainer.transform, "Animations");
				}

				currentButton.Init ();

				currentButton.onFocusGained ();
			}
		}

		GetComponent<AudioSource> ().clip = Global.Get ().currentConcert.PreviewAudio.Clip ();
		GetComponent<AudioSource> ().Play ();
	}

	public void PrevScene ()
	{
		Global.Get ().audioPlayer.playSFX (AudioPlayer.SFX_LIBRARY.CLICK);
		SceneLoader.Get ().launchContainer ("ConcertSelection");
	}
}
