/*
 * One level of an instrument: name, id, timed score, and the JSON files it is loaded from.
 */
using System;
using System.Collections.Generic;

namespace Entity {
    [Serializable]
public class InstrumentLevel {

    public List<string>     JsonFilenames;  
    public string           LevelName;
    public string           Id;
        public List<ScoreItem> Score;

    }
}
