/*
 * One timed note: pitch id, start time and duration, as produced by MusicXmlToJsonMapper.
 */
using System;

namespace Entity {
    [Serializable]
    public class ScoreItem {
        public string Id;
        public double StartTime;
        public double Duration;
    }
}
