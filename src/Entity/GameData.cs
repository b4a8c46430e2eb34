/*
 * Saved progress: for each concert and each of its instruments a list of integer scores, plus a
 * difficulty level and a list of unlocked tracks.
 */
using System.Collections.Generic;

namespace Entity
{
    // data classes

    public class GameData
    {
        public List<ConcertProgresses> Concerts;
        public int difficultyLevel;
        public List<int> unlockedTracks;

    }

    public class ConcertProgresses
    {
        public int ConcertId;
        public List<InstrumentProgresses> Instruments;
    }

    public class InstrumentProgresses
    {
        public int InstrumentId;
        public List<int> Score;
    }
}
