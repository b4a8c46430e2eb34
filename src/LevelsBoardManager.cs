/*
 * Shows up to four level notes joined by wires and flashes a note when its level is completed.
 * Setting nLevels reveals the notes and wires and moves the board vertically, and
 * setCompletedLevel starts a flicker coroutine on the matching lit note.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelsBoardManager : MonoBehaviour
{
	public Image wire_1;
	public Image wire_2;
	public Image wire_3;
	public Image note_1;
	public Image note_1_ON;
	public Image note_2;
	public Image note_2_ON;
	public Image note_3;
	public Image note_3_ON;
	public Image note_4;
	public Image note_4_ON;
	public List<int> y_positions;

	private int _nLevels = 0;

	public int nLevels {
		get { return _nLevels; }
		set {
			_nLevels = value;
			// Negative values become 0. The checks below only activate objects, so a lower value
			// never hides what a higher one showed; 3 levels shows notes 1 to 3 and wires 1 and 2.
			_nLevels = Mathf.Max (_nLevels, 0);

			Debug.Log ("Setting Neon for number of levels: " + _nLevels.ToString ());

			if (_nLevels > 0) {
				note_1.gameObject.SetActive (true);
				note_1_ON.gameObject.SetActive (true);
			}
			if (_nLevels > 1) {
				note_2.gameObject.SetActive (true);
				note_2_ON.gameObject.SetActive (true);
				wire_1.gameObject.SetActive (true);
			}
			if (_nLevels > 2) {
				note_3.gameObject.SetActive (true);
				note_3_ON.gameObject.SetActive (true);
				wire_2.gameObject.SetActive (true);
			}
			if (_nLevels > 3) {
				note_4.gameObject.SetActive (true);
				note_4_ON.gameObject.SetActive (true);
				wire_3.gameObject.SetActive (true);
			}

			Vector3 fixPosition = GetComponent<RectTransform> ().localPosition;
			// The index is capped at the last entry: with 5 positions, 2 levels uses
			// y_positions[2] and 7 levels uses y_positions[4].
			GetComponent<RectTransform> ().localPosition = new Vector3 (fixPosition.x, y_positions [Mathf.Min (_nLevels, y_positions.Count - 1)], fixPosition.z);
		}
	}
	
	private int completedLevels = 0;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setCompletedLevel (int completedLevel)
	{

		Image neonImage = null;

		// Levels are zero-based; any value outside 0 to 3 leaves neonImage null, and nothing
		// flashes.
		switch (completedLevel) {
		case 0:
			neonImage = note_1_ON;
			break;
		case 1:
			neonImage = note_2_ON;
			break;
		case 2:
			neonImage = note_3_ON;
			break;
		case 3:
			neonImage = note_4_ON;
			break;
		}

		if (neonImage != null) {
			StartCoroutine (turnOnLevelLight (neonImage));
		}
	}

	IEnumerator turnOnLevelLight (Image levelLight)
	{
		// Flickers for 0.7 seconds in total, ends with the light on, and then plays the
		// level-completed sound.
		levelLight.enabled = true;
		yield return new WaitForSeconds (0.1f);
		levelLight.enabled = false;
		yield return new WaitForSeconds (0.2f);
		levelLight.enabled = true;
		yield return new WaitForSeconds (0.05f);
		levelLight.enabled = false;
		yield return new WaitForSeconds (0.05f);
		levelLight.enabled = true;
		yield return new WaitForSeconds (0.1f);
		levelLight.enabled = false;
		yield return new WaitForSeconds (0.2f);
		levelLight.enabled = true;

		Global.Get().audioPlayer.playSFX (AudioPlayer.SFX_LIBRARY.LEVEL_COMPLETED);
	}
}
