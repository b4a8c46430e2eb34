// Stand-in for the AVPro Video plug-in (RenderHeads): no decoding. Opening a file that exists
// under the streaming assets folder raises MetaDataReady, ReadyToPlay and FirstFrameReady at once;
// a missing file raises Error with LoadFailed. Playing only keeps a flag; the length of a video is
// unknown, so FinishedPlaying is never raised.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed }

    public interface IMediaControl { bool IsPlaying(); }

    public class MediaPlayerEvent
    {
        public enum EventType { MetaDataReady, ReadyToPlay, FirstFrameReady, FinishedPlaying, Error }

        readonly List<Action<MediaPlayer, EventType, ErrorCode>> listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();
        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call) { listeners.Add(call); }
        public void Invoke(MediaPlayer mp, EventType et, ErrorCode code)
        {
            foreach (var l in listeners.ToArray()) l(mp, et, code);
        }
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

        public bool m_Loop;
        MediaPlayerEvent events;
        bool playing;
        public MediaPlayerEvent Events => events ??= new MediaPlayerEvent();
        public IMediaControl Control => this;
        // The file open now (null when none), for tests.
        public string OpenedPath { get; private set; }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            string full = location == FileLocation.AbsolutePathOrURL ? path : Path.Combine(Application.streamingAssetsPath, path);
            if (!File.Exists(full))
            {
                Engine.Print("[Video] not found: " + full);
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return false;
            }
            Engine.Print("[Video] opened " + full);
            OpenedPath = full;
            playing = autoPlay;
            Events.Invoke(this, MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
            Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
            Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
            return true;
        }

        public void CloseVideo() { OpenedPath = null; playing = false; }
        public void Play() { playing = OpenedPath != null; }
        public void Pause() { playing = false; }
        public void Rewind(bool pause) { if (pause) playing = false; }
        bool IMediaControl.IsPlaying() => playing;
    }

    public class DisplayUGUI : UnityEngine.UI.Graphic
    {
        public MediaPlayer _mediaPlayer;
    }
}
