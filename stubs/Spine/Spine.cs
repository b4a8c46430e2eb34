// Stand-in for the Spine runtime (spine-unity): a SkeletonGraphic gets an AnimationState from
// Initialize once a SkeletonDataAsset is set; the state keeps the current entry of each track.
// Nothing is animated or drawn.
using System.Collections.Generic;
using UnityEngine;

public class AtlasAsset : ScriptableObject
{
    public void Reset() { }
}

public class SkeletonDataAsset : ScriptableObject
{
    public AtlasAsset[] atlasAssets = new AtlasAsset[0];
    public void Reset() { }
}

public class TrackEntry
{
    public float TimeScale { get; set; } = 1;
}

public class AnimationState
{
    readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
    {
        return tracks[trackIndex] = new TrackEntry();
    }

    public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
}

public class SkeletonGraphic : UnityEngine.UI.Graphic
{
    public SkeletonDataAsset skeletonDataAsset;
    public string startingAnimation;
    public bool startingLoop, freeze;
    public AnimationState AnimationState { get; private set; }

    void Awake() { if (skeletonDataAsset != null) Initialize(false); }

    public void Initialize(bool overwrite)
    {
        if (AnimationState != null && !overwrite) return;
        AnimationState = null;
        if (skeletonDataAsset == null) return;
        AnimationState = new AnimationState();
        if (!string.IsNullOrEmpty(startingAnimation)) AnimationState.SetAnimation(0, startingAnimation, startingLoop);
    }
}
