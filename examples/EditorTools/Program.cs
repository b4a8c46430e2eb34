// Does the Unity editor's part for the four editor tools: builds the objects a designer would
// select, runs each tool in a fresh temporary folder and prints the file it wrote.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// A one-measure score in JSON form with divisions 2: a C4 note, a rest, then E4 and G4, where
    /// the empty chord array marks the G as sounding with the E before it. Main writes it to
    /// Resources/score.json beside the program for MusicXmlToJsonMapper.
    /// </summary>
    const string Score = @"{""measure"":[{""number"":""1"",""duration"":""2"",""attributes"":{""divisions"":""2""},""note"":[
        {""pitch"":{""step"":""C"",""octave"":""4""},""duration"":""2""},
        {""rest"":[],""duration"":""2""},
        {""pitch"":{""step"":""E"",""octave"":""4""},""duration"":""4""},
        {""pitch"":{""step"":""G"",""octave"":""4""},""chord"":[],""duration"":""4""}]}]}";

    /// <summary>
    /// The tool runs first and the file is read only afterwards, so make must have written it by
    /// the time it returns; a missing file makes ReadAllText throw and ends Main.
    /// </summary>
    static void Run(string tool, Action make, string file)
    {
        make();
        Console.WriteLine(tool + ": " + file + "\n" + File.ReadAllText(file));
    }

    public static void Main()
    {
        // A new temporary folder becomes the current directory, so the relative Assets paths the
        // tools write under land there and each run starts empty.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("editortools").FullName);
        // Run reads each output from Assets, then the tool's Path, then its file name: Path "UI"
        // with "panel.json" gives Assets/UI/panel.json, and these folders match those paths.
        Directory.CreateDirectory("Assets/UI");
        Directory.CreateDirectory("Assets/Anim");
        Directory.CreateDirectory("Assets/Resources/HelperFolder");

        var panel = Prefabs.Obj("Panel");
        Prefabs.Img("Background", panel.transform, 0, 0, 800, 600);
        Prefabs.Img("Star", panel.transform, 100, 50, 64, 64);
        Prefabs.Img("Hidden", panel.transform, enabled: false);
        var sprites = panel.AddComponent<JsonForChildren>();
        sprites.Path = "UI";
        sprites.JsonFileName = "panel.json";
        Run("JsonForChildren", sprites.makeJsonfile, "Assets/UI/panel.json");

        var holder = Prefabs.Obj("Holder");
        var skeleton = Prefabs.Obj("Musician", holder.transform, 0, -200, 300, 400).AddComponent<SkeletonGraphic>();
        skeleton.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Animations/musician/musician_SkeletonData");
        skeleton.startingAnimation = "idle";
        var animations = holder.AddComponent<AnimationForChildren>();
        animations.Path = "Anim";
        animations.JsonFileName = "holder.json";
        Run("AnimationForChildren", animations.makeJsonfile, "Assets/Anim/holder.json");

        var maker = skeleton.gameObject.AddComponent<SpineAnimationJsonMaker>();
        maker.Path = "Anim";
        maker.JsonFileName = "musician.json";
        Run("SpineAnimationJsonMaker", maker.makeJson, "Assets/Anim/musician.json");

        // The score goes beside the program, not into the temporary folder, and the mapper is
        // given its name without the .json ending; the mapper's output is read from
        // Assets/Resources/HelperFolder.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "score.json"), Score);
        var mapper = Prefabs.Obj("Mapper").AddComponent<MusicXmlToJsonMapper>();
        mapper.Input_XmlFilename = "score";
        mapper.Output_JsonFilename = "level.json";
        mapper.LevelName = "Example level";
        mapper.LevelId = "example-1";
        Run("MusicXmlToJsonMapper", mapper.makeJsonTimeline, "Assets/Resources/HelperFolder/level.json");
    }
}
