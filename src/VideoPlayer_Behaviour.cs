/*
 * Wraps the AVPro MediaPlayer taken from the object's DisplayUGUI component. Setting VideoPath to
 * a non-empty value opens that file from the StreamingAssets folder without playing it. Play
 * starts when OnVideoEvent reports the video ready and _playWhenReady is set, or at once through
 * StartVideo if it is already ready. FinishedPlaying is passed on through OnVideoEndedDelegate.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class VideoPlayer_Behaviour : MonoBehaviour {

	public delegate void OnVideoEnded();

	public OnVideoEnded OnVideoEndedDelegate;

	private MediaPlayer _mp;

	public bool autoPlay = false;
	public bool loop = false;

	/// <summary>
	/// Set by the ReadyToPlay or FirstFrameReady event; StartVideo plays at once only when it is
	/// true.
	/// </summary>
	private bool _readyToPlay = false;

	/// <summary>
	/// When true, the video starts as soon as it is ready; Awake sets it to autoPlay, so a
	/// StartVideo made before Start is kept.
	/// </summary>
	private bool _playWhenReady = true;

	public bool isPlaying{
		get{
			if(_mp.Control.IsPlaying()){
				return true;
			}
			return false;
		}
	}
		
	private string _videoPath = null;

	public string VideoPath {
		get {
			return _videoPath;
		}
		set {
			_videoPath = value;
			Debug.Log ("Setting Video Path to: " + _videoPath);
			if(_videoPath != null && _videoPath != string.Empty){

				LoadVideo ();
			}
		}
	}

	// Use this for initialization
	void Start () {
		Debug.Log ("Start Video Player");
		if(_mp == null){
			_mp = GetComponent<DisplayUGUI> ()._mediaPlayer;
		}
		_mp.Events.AddListener(OnVideoEvent);

		if(_videoPath != null && _videoPath != string.Empty){
			LoadVideo ();
		}

	}

	void Awake(){
		_mp = GetComponent<DisplayUGUI> ()._mediaPlayer;
		_playWhenReady = autoPlay;
	}

	void LoadVideo(){
		Debug.Log ("Loading video " + _videoPath);
		_mp.m_Loop = loop;
		// Loop is copied before opening, and the false argument leaves starting playback to
		// OnVideoEvent or StartVideo.
		_mp.OpenVideoFromFile (MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, VideoPath, false);

	}

	public void UnloadVideo(){
		_mp.CloseVideo ();
	}

	public void StartVideo(){

		_playWhenReady = true;

		if (_readyToPlay) {
			
			// Rewinds without pausing, so a replay starts from the beginning.
			_mp.Rewind (false);
			_mp.Play ();
		}


	}

	public void RewindVideo(bool pauseVideo){
		_mp.Rewind (pauseVideo);
	}

	public void PauseVideo(){
		_mp.Pause ();
	}

	public void TogglePlay(){

		if (!isPlaying) {
			_mp.Play ();
		} else {
			_mp.Pause ();
		}
	
	}

	public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
	{
		switch(et)
		{
		case MediaPlayerEvent.EventType.MetaDataReady:
			break;

		case MediaPlayerEvent.EventType.ReadyToPlay:
		case MediaPlayerEvent.EventType.FirstFrameReady:
			_readyToPlay = true;
			// A StartVideo call made before loading finished is honoured here.
			if (_playWhenReady) {
				mp.Play ();
			}

			break;
		case MediaPlayerEvent.EventType.FinishedPlaying:
			if(OnVideoEndedDelegate != null){
				OnVideoEndedDelegate();
			}
			break;
		}

		Debug.Log("Event: " + et.ToString());

		if (errorCode != ErrorCode.None)
		{
			Debug.Log("Error: " + errorCode.ToString());
		}
	}

}
