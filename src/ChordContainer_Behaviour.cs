using UnityEngine;

/// <summary>
/// Holds one chord's notes while they fly across the timeline.
/// </summary>
public class ChordContainer_Behaviour : MonoBehaviour {
    public float startTime;
    public bool isLastChord = false;
}
