/*
 * Runs the title screen. Start hides every button in the container and prepares the current
 * concert. Init then takes one of three paths. A pending tutorial plays its intro and launches the
 * tutorial session. The first visit since the app started animates the wall and title before
 * showing the buttons. A later visit sets the final layout at once. The start input, or startApp,
 * hides the buttons and moves to ConcertSelection.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FirstViewManager : MonoBehaviour {

  public Container_Behaviour ThisContainer;
  public Image TitleImage;
  public Button startButton;
  public AudioClip TutorialIntroClip;
  
	public WallAnimation_Behaviour WallAnimation;
  private Button[] buttonsInScene;

  /// <summary>
  /// Static, so it keeps its value across scene loads. It is true only until the first Init in the
  /// app's lifetime.
  /// </summary>
  private static bool IsAppLaunch = true;

  public float scaleTime = 1.2f;
  public float amplitude = 5;
  public float period = 2f;
  
	// Use this for initialization
	void Start () {
    buttonsInScene = ThisContainer.GetComponentsInChildren<Button>();
    foreach(Button button in buttonsInScene) {
      button.gameObject.SetActive(false);
    }
    Global.Get().InitCurrentConcert();
  }
  
  // Update is called once per frame
  void Update () {
    if(CombinedInputManager.isStartButton() ) {
      startApp();
    }
  }

  public void Init () {
    Debug.Log("Start First View");
    Global.Get().audioPlayer.stopAll();
    
    // The tutorial path never reveals the buttons. After the title animation, StartTutorial leaves
    // the screen.
    if(Global.Get().ShouldPerformTutorial()) {
      Global.Get().audioPlayer.playOnTimeClip(TutorialIntroClip, 0f, 1f);
      WallAnimation.WallClose(()=>{
        TitleImage.enabled = true;
        TitleImage.transform.DOScale(Vector3.one, scaleTime)
        .SetEase(Ease.InOutElastic, amplitude+0.5f, period+0.5f);
        StartCoroutine(StartTutorial());
      });
    }
    else {
      Global.Get().audioPlayer.playSoundtrack();
      if(IsAppLaunch) {
        WallAnimation.WallClose(()=>{
          TitleImage.enabled = true;
          TitleImage.transform.DOScale(Vector3.one, scaleTime)
          .SetEase(Ease.InOutElastic, amplitude, period)
          .OnComplete(()=>{
            foreach(Button button in buttonsInScene) {
              button.gameObject.SetActive(true);
            }
          });
          // Pulses the start button between normal size and 1.2 times that size. SetLoops(-1)
          // makes the pulse repeat until the tween is killed.
          startButton.transform.DOScale(Vector3.one*1.2f, 0.8f).SetLoops(-1, LoopType.Yoyo);
          startButton.Select();
        });
      }
      else{
        WallAnimation.SetClose();
        TitleImage.enabled = true;
        TitleImage.transform.localScale = Vector3.one;

        foreach(Button button in buttonsInScene) {
          button.gameObject.SetActive(true);
        }
        startButton.transform.DOScale(Vector3.one*1.2f, 0.8f).SetLoops(-1, LoopType.Yoyo);
        startButton.Select();
      }
    }
    
    // Cleared after every path, including the tutorial, so later visits use the instant layout.
    IsAppLaunch = false;
  }

  IEnumerator StartTutorial () {
    yield return new WaitForSeconds(2.5f);
    Global.Get().audioPlayer.stopAll();
    Global.Get().LaunchTutorialGameSession(1, 2);
  }

  public void startApp () {
    foreach(Button button in buttonsInScene) {
      button.gameObject.SetActive(false);
    }
    SceneLoader.Get().launchContainer("ConcertSelection");
  }

  /// <summary>
  /// Reselects the start button when focus returns, so keyboard and joystick navigation have a
  /// target again.
  /// </summary>
  public void updateViewFocus (bool focusFlag) {
    if(focusFlag) {
      startButton.Select();
    }
  }
}
