using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings panel button: usable only while this behaviour is enabled.
/// </summary>
[RequireComponent(typeof(Button))]
public class Button_Behaviour : MonoBehaviour {

    void Awake () {
        GetComponent<Button>().interactable = enabled;
    }

    void OnEnable () {
        GetComponent<Button>().interactable = true;
    }

    void OnDisable () {
        GetComponent<Button>().interactable = false;
    }
}
