/*
 * Converts a MusicXML score stored as JSON into an InstrumentLevel timeline file. makeJsonTimeline
 * fills name and id from the fields, takes the score from ExtractEntityScore and writes the level
 * to rootPath + Output_JsonFilename. ExtractEntityScore walks the measures and notes, turning each
 * sounding note into a ScoreItem with a scaled start time and duration.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Entity;

public class MusicXmlToJsonMapper : MonoBehaviour {

    public string   rootPath = "Assets/Resources/HelperFolder/";
    public string   Input_XmlFilename = string.Empty;
    public string   Output_JsonFilename = string.Empty;
    public string   LevelName = string.Empty;
    public string   LevelId = string.Empty;

    public MusicXmlToJsonMapper() {
    }

    public void makeJsonTimeline() {

        InstrumentLevel level =         new InstrumentLevel();
        level.LevelName =               this.LevelName;
        level.Id =                      this.LevelId;
        // JsonFilenames stays unset in the output.
        level.Score =                   this.ExtractEntityScore(Input_XmlFilename);
        string levelJson =              JsonMapper.ToJson(level);
        StreamWriter writer =           File.CreateText(rootPath + Output_JsonFilename);
        writer.WriteLine(levelJson);
        writer.Close();
    }

    public List<ScoreItem> ExtractEntityScore(string filename) {

        List<ScoreItem> result =        new List<ScoreItem>();

        // The input is a Resources path without extension, while the output is a file path under
        // rootPath.
        TextAsset textAsset =           (TextAsset)Resources.Load(filename);
        string jsonString =             textAsset.text;

        MusicXML musicXML =             JsonMapper.ToObject<MusicXML>(jsonString);
        int divisions = 1;
        double timeDuration = 1;
        double measureScale = 1;
        double startTime = 0;
        foreach (Measure measure in musicXML.measure)
        {
            if (measure.attributes != null)
            {
                // Measures without attributes keep the last scale.
                divisions = int.Parse(measure.attributes.divisions);
                timeDuration = double.Parse(measure.duration);
                // divisions counts ticks per quarter note, so divisions * 4 ticks fill a four-beat
                // measure, mapped onto the measure's duration; e.g. divisions 2 and duration 1
                // give 0.125, so a 4-tick note lasts 0.5.
                measureScale = timeDuration / (divisions * 4);
            }
            foreach (Note note in measure.note)
            {
                if(note.rest == null) {
                    ScoreItem item =            new ScoreItem();
                    // Joins step, octave and alter, e.g. C, 4 and -1 give "C4-1", or "C4" with no
                    // alter.
                    string value =              note.pitch.step + note.pitch.octave;
                    if(note.pitch.alter != null) {
                        value += note.pitch.alter;
                    }
                        
                    item.Id =               value;
                    if(note.chord == null) {
                        // A note that is not a chord member starts at the running time and moves
                        // it forward by its length.
                        item.StartTime =        startTime;
                        item.Duration =         double.Parse(note.duration) * measureScale;
                        startTime +=            double.Parse(note.duration) * measureScale;
                    } else {
                        // A chord member copies start and length from the previous item and leaves
                        // the running time unchanged.
                        ScoreItem lastItem = result[result.Count - 1];
                        item.StartTime = lastItem.StartTime;
                        item.Duration = lastItem.Duration;
                    }
                    
                    result.Add(item);
                } else {
                    // Rests add no item but still advance time.
                    startTime += double.Parse(note.duration) * measureScale;
                }
            }
        }

        return result;
    } // ExtractEntityScore

}
