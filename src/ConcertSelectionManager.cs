/*
 * Drives the concert selection screen. Start creates one button per concert in the circular
 * scroller. It then asks GameDataManager whether the current star total unlocks a concert, and
 * scrolls either to that concert or to the current one. Selecting a button launches that concert
 * through Global, and the back input returns to FirstView.
 */
using System.Collections;
using System.Collections.Generic;
using Entity;
using UnityEngine;
using UnityEngine.UI;

public class ConcertSelectionManager : MonoBehaviour {

  private List<ConcertButton_Behaviour> buttons;

  public CircularScroller_Behaviour Scroller;
  public PopupBox_Behaviour PopupBox;
  public PurchaseBox_Behaviour PurchaseBox;

  /// <summary>
  /// Holds the id returned by checkForConcertsToUnlock, which is -1 when nothing was unlocked.
  /// </summary>
  public int unlockedConcertId = -1;
  // Use this for initialization
  void Start () {
    CreateButtons();

    unlockedConcertId = -1;
    unlockedConcertId = Global.Get().gameDataManager.checkForConcertsToUnlock();
    // Only a positive id counts as a new unlock. In that case the scroller opens on the unlocked
    // concert; otherwise it opens on the concert last played.
    if (unlockedConcertId > 0){
      StartCoroutine(LoadButtons(Global.Get().getIndexForConcertWithId(unlockedConcertId)));
    }else{
      StartCoroutine(LoadButtons(Global.Get().getIndexForConcertWithId(Global.Get().currentConcert.ConcertId)));
    }
	}

	// Update is called once per frame
	void Update () {
    if(CombinedInputManager.isBackButton()) {
      PrevScene();
    }
	}


  public void Init () {
    Global.Get().audioPlayer.stopAll();
    Global.Get().audioPlayer.stopSoundtrack();
  }

  /// <summary>
  /// Waits until the end of the current frame, so the reload runs after the buttons added in Start
  /// have been through that frame.
  /// </summary>
  IEnumerator LoadButtons(int index) {
    yield return new WaitForEndOfFrame();
    Scroller.ReloadData(index);
  }

  /// <summary>
  /// Buttons follow the order of Body.Concerts, so scroller indexes match the indexes that
  /// getIndexForConcertWithId returns.
  /// </summary>
  void CreateButtons () {
    List<Concert> concerts = Global.Get().Body.Concerts;
    GameObject buttonPrefab = Resources.Load("Prefabs/ConcertButton") as GameObject;

		for(int i = 0; i < concerts.Count; i++) {
			Concert concert = concerts[i];
			GameObject go = Instantiate(buttonPrefab);
			go.name = "ConcertButton-" + concert.ConcertId;
      go.GetComponent<ConcertButton_Behaviour>().InitWithData(concert);
      Scroller.AddItem(go, go.GetComponent<ConcertButton_Behaviour>().onFocusGained, go.GetComponent<ConcertButton_Behaviour>().onFocusLost);
		}
  }

	/// <summary>
	/// Searches the whole scene for button components, not the private buttons field, and asks each
	/// one to refresh its state.
	/// </summary>
	public void CheckButtonsState() {
    ConcertButton_Behaviour[] buttons = (ConcertButton_Behaviour[]) FindObjectsOfType(typeof(ConcertButton_Behaviour));
		foreach(ConcertButton_Behaviour button in buttons) {
			button.checkState();
		}
  }

  public void onConcertSelected (int concertId){
    Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
    Global.Get().launchConcertWithId( concertId );
  }

  public void PrevScene () {
    Global.Get().audioPlayer.playSFX(AudioPlayer.SFX_LIBRARY.CLICK);
    SceneLoader.Get().launchContainer("FirstView");
  }

}
