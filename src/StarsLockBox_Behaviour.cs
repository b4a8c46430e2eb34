/*
 * Holds a score text, an audio source and two sound clips; Start does nothing.
 */
using UnityEngine.UI;
using UnityEngine;

public class StarsLockBox_Behaviour : MonoBehaviour {

    public Text score;
    
    public AudioSource audioSource;
    public AudioClip CountSound;
    public AudioClip TaDaSound;

    // Use this for initialization
    void Start () {
	
	}
}
