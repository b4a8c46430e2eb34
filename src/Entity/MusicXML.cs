/*
 * Object model for MusicXML parsed from JSON, with numeric values kept as strings;
 * MusicXmlToJsonMapper reads only whether rest and chord are present, not their contents.
 */
using System.Collections.Generic;

namespace Entity
{
    public class MusicXML {
        public List<Measure> measure;
    }

    public class Measure {
        public string number;
        public string duration;
        public Attributes attributes;
        public List<Note> note;
    }

    public class Attributes {
        public string divisions;
    }

    public class Note
    {
        public Pitch pitch;
        public List<int> rest;
        public List<int> chord;
        public string duration;
    }

    public class Pitch {
        public string step;
        public string octave;
        public string alter;
    }
}
