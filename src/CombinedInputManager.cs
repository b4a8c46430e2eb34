/*
 * Maps keyboard keys and joystick buttons to game actions through static queries that screens poll
 * every frame. Most queries use GetKeyUp, which is true only in the frame a key is released.
 * isGameButtonDown uses GetKeyDown, which is true in the frame a key is pressed. Some inputs serve
 * several actions, so one press can satisfy more than one query.
 */
using UnityEngine;
using System;

public class CombinedInputManager : MonoBehaviour {

  void Start () {
  }

  void Update () {
  }

  public static bool isConfirmButton () {
    return Input.GetKeyUp(KeyCode.Return);
  }

  public static bool isRightArrow () {
    return Input.GetKeyUp(KeyCode.RightArrow);
  }

  public static bool isLeftArrow () {
    return Input.GetKeyUp(KeyCode.LeftArrow);
  }
  public static bool isUpArrow () {
    return Input.GetKeyUp(KeyCode.UpArrow);
  }
  public static bool isDownArrow () {
    return Input.GetKeyUp(KeyCode.DownArrow);
  }
  public static bool isBackButton () {
    return Input.GetKeyUp(KeyCode.JoystickButton6) || Input.GetKeyUp(KeyCode.Backspace);
  }
  public static bool isStartButton () {
    return Input.GetKeyUp(KeyCode.JoystickButton7) || Input.GetKeyUp(KeyCode.Space);
  }
  /// <summary>
  /// JoystickButton5 also answers isSkipButton and isPlayConcertButton, so the screen polling these
  /// decides which action a release means.
  /// </summary>
  public static bool isSettingsButton () {
    return Input.GetKeyUp(KeyCode.JoystickButton5) || Input.GetKeyUp(KeyCode.Q);
  }
  public static bool isSkipButton () {
    if(Input.GetKeyUp(KeyCode.JoystickButton5)) {
      return true;
    }
    if(Input.GetKeyUp(KeyCode.P)) {
      return true;
    }
    return false;
  }
  public static bool isInfoButton () {
    if(Input.GetKeyUp(KeyCode.JoystickButton4)) {
      return true;
    }
    if(Input.GetKeyUp(KeyCode.I)) {
      return true;
    }
    return false;
  }
  /// <summary>
  /// Matches the same inputs as isSkipButton, JoystickButton5 or P.
  /// </summary>
  public static bool isPlayConcertButton () {
    return Input.GetKeyUp(KeyCode.JoystickButton5) || Input.GetKeyUp(KeyCode.P);
  }
  /// <summary>
  /// Takes a lane letter. "A", "S", "D" and "F" first check joystick buttons 2, 0, 1 and 3. The
  /// same letter is then parsed as a KeyCode name, so "S" is true for JoystickButton0 or the S key.
  /// A string that is not a KeyCode name makes Enum.Parse throw.
  /// </summary>
  public static bool isGameButtonDown (string buttonKey) {

    //XBOX one controller
    switch(buttonKey) {
      case "A":
        if(Input.GetKeyDown(KeyCode.JoystickButton2)) {
          return true;
        }
        break;
      case "S":
        if(Input.GetKeyDown(KeyCode.JoystickButton0)) {
          return true;
        }
        break;
      case "D":
        if(Input.GetKeyDown(KeyCode.JoystickButton1)) {
          return true;
        }
        break;
      case "F":
        if(Input.GetKeyDown(KeyCode.JoystickButton3)) {
          return true;
        }
        break;
    }

    if (Input.GetKeyDown((KeyCode) Enum.Parse(typeof(KeyCode), buttonKey))) {
      return true;
    }

    return false;
  }
}
