// The editor tools that write the game's JSON files, run on objects built as the editor holds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Entity;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Color = UnityEngine.Color;

public class EditorToolsTests
{
    /// <summary>Runs the tool with a fresh temporary folder as the working folder; returns the file it wrote there.</summary>
    static string Run(Action tool, string file)
    {
        string dir = Directory.CreateTempSubdirectory("editortools").FullName, cwd = Directory.GetCurrentDirectory();
        // The folder part of the expected file, such as Assets/UI for Assets/UI/sprites.json, is
        // made before the tool runs.
        Directory.CreateDirectory(Path.Combine(dir, Path.GetDirectoryName(file)));
        Directory.SetCurrentDirectory(dir);
        // Whether the tool or the read throws, the finally block puts the old working folder back
        // before deleting the temporary one and everything in it.
        try { tool(); return File.ReadAllText(file); }
        finally { Directory.SetCurrentDirectory(cwd); Directory.Delete(dir, true); }
    }

    static SkeletonGraphic Skeleton(string name, Transform parent, string asset)
    {
        // Position 12, -7 and size 100 by 50, with the blue, quarter-alpha colour and 30 degree
        // turn below, are the values the skeleton tests expect in the JSON.
        var g = Prefabs.Obj(name, parent, 12, -7, 100, 50).AddComponent<SkeletonGraphic>();
        g.skeletonDataAsset = Resources.Load<SkeletonDataAsset>($"Animations/{asset}/{asset}_SkeletonData");
        g.startingAnimation = "idle";
        g.color = new Color(0, 0, 1, 0.25f);
        g.transform.localEulerAngles = new Vector3(0, 0, 30);
        return g;
    }

    /// <summary>
    /// Flattens an entity into one tuple so a single Assert.Equal checks every written field; a
    /// SpineUIAnimation gives its path and main animation joined by a space, any other entity is
    /// cast to Entity.Sprite.
    /// </summary>
    static (string, double, double, double, double, double, string, double, double) Fields(BaseEntity e) =>
        (e is SpineUIAnimation a ? a.Path + " " + a.mainAnimation : ((Entity.Sprite)e).Path, e.Size.width, e.Size.height,
         e.Position.x, e.Position.y, e.Rotation.z, e.Color.ColorHex, e.Color.alpha, e.Scale);

    [Fact]
    public void JsonForChildrenWritesEnabledImagesWithASpriteAndFullObjectRebuildsThem()
    {
        var root = Prefabs.Obj("Panel");
        var a = Prefabs.Img("a", root.transform, 10, 20, 30, 40);
        a.transform.localEulerAngles = new Vector3(0, 0, 15);
        a.transform.localScale = Vector3.one * 2;
        // Alpha 0.5, and 1, 128/255, 0 give the bytes FF, 80, 00, which the JSON holds as FF8000.
        a.color = new Color(1, 128 / 255f, 0, 0.5f);
        var b = Prefabs.Img("b", root.transform, -5, 0, 8, 8);
        // b has no sprite but an override sprite, and the JSON still lists it as star_full.
        b.sprite = null;
        b.overrideSprite = Resources.Load<UnityEngine.Sprite>("Graphics/UI/star_full");
        // Of these two, one has no sprite of either kind and one is disabled; neither appears in
        // the JSON.
        Prefabs.Img("noSprite", root.transform).sprite = null;
        Prefabs.Img("off", root.transform, enabled: false);
        var tool = root.AddComponent<JsonForChildren>();
        tool.Path = "UI";
        tool.JsonFileName = "sprites.json";

        var sprites = JsonMapper.ToObject<List<Entity.Sprite>>(Run(tool.makeJsonfile, "Assets/UI/sprites.json"));

        Assert.Equal(new[] { "blank", "star_full" }, sprites.Select(s => s.Path));
        Assert.Equal(("blank", 30.0, 40.0, 10.0, 20.0, 15.0, "FF8000", 0.5, 2.0), Fields(sprites[0]));
        var built = sprites[0].FullObject(root.transform, "", "Graphics/UI/");
        var img = built.GetComponent<Image>();
        var rt = (RectTransform)built.transform;
        // Sprite does not override Equals, so the rebuilt image must hold the very sprite a holds;
        // Resources.Load returns its cached asset for a path and type loaded before.
        Assert.Equal((a.sprite, a.color, a.transform.localPosition, a.transform.localEulerAngles, a.transform.localScale, ((RectTransform)a.transform).sizeDelta),
                     (img.sprite, img.color, rt.localPosition, rt.localEulerAngles, rt.localScale, rt.sizeDelta));
    }

    [Fact]
    public void AnimationForChildrenWritesEnabledSkeletonGraphicChildren()
    {
        var root = Prefabs.Obj("Animations");
        Skeleton("key", root.transform, "key");
        // Only key should be written: off is disabled and picture has no SkeletonGraphic.
        Skeleton("off", root.transform, "musician").enabled = false;
        Prefabs.Img("picture", root.transform);
        var tool = root.AddComponent<AnimationForChildren>();
        tool.Path = "Anim";
        tool.JsonFileName = "animations.json";

        var anims = JsonMapper.ToObject<List<SpineUIAnimation>>(Run(tool.makeJsonfile, "Assets/Anim/animations.json"));

        // Scale is 1 because Skeleton never changes it.
        Assert.Equal(("key idle", 100.0, 50.0, 12.0, -7.0, 30.0, "0000FF", 0.25, 1.0), Fields(Assert.Single(anims)));
    }

    [Fact]
    public void SpineAnimationJsonMakerWritesItsOwnSkeletonGraphicOrAnEmptyEntry()
    {
        var tool = Skeleton("musician", null, "musician").gameObject.AddComponent<SpineAnimationJsonMaker>();
        tool.Path = "Anim";
        tool.JsonFileName = "musician.json";
        // bare has no SkeletonGraphic, yet its file is still written, with every field null.
        var bare = Prefabs.Obj("bare").AddComponent<SpineAnimationJsonMaker>();
        bare.Path = "Anim";
        bare.JsonFileName = "bare.json";

        var anim = JsonMapper.ToObject<SpineUIAnimation>(Run(tool.makeJson, "Assets/Anim/musician.json"));
        var empty = JsonMapper.ToObject<SpineUIAnimation>(Run(bare.makeJson, "Assets/Anim/bare.json"));

        Assert.Equal(("musician idle", 100.0, 50.0, 12.0, -7.0, 30.0, "0000FF", 0.25, 1.0), Fields(anim));
        Assert.Equal((null, null, null, null, null), (empty.Path, empty.mainAnimation, empty.Size, empty.Position, empty.Color));
    }

    // Divisions 2 and measure duration 2: a division lasts 2 / (2 * 4) = 0.25. Measure 2 gives no attributes.
    const string Score = @"{""measure"":[
        {""number"":""1"",""duration"":""2"",""attributes"":{""divisions"":""2""},""note"":[
            {""pitch"":{""step"":""C"",""octave"":""4""},""duration"":""2""},
            {""rest"":[],""duration"":""2""},
            {""pitch"":{""step"":""E"",""octave"":""4""},""duration"":""4""},
            {""pitch"":{""step"":""G"",""octave"":""4""},""chord"":[],""duration"":""4""}]},
        {""number"":""2"",""note"":[
            {""pitch"":{""step"":""F"",""octave"":""4"",""alter"":""1""},""duration"":""8""}]}]}";

    [Fact]
    public void MusicXmlMapperWritesATimelineThatLoadsAsALevelGroupedIntoChords()
    {
        Game.Boot();
        // The mapper reads its input through Resources.Load, which looks in Resources beside the
        // test assembly, so the score goes there and the folder is deleted afterwards.
        string data = Path.Combine(AppContext.BaseDirectory, "Resources", "JsonData", "tests-tmp");
        Directory.CreateDirectory(data);
        try
        {
            File.WriteAllText(Path.Combine(data, "score.json"), Score);
            var tool = Prefabs.Obj("Mapper").AddComponent<MusicXmlToJsonMapper>();
            // Given without extension: Resources.Load takes any file whose name before the
            // extension is score, here score.json.
            tool.Input_XmlFilename = "JsonData/tests-tmp/score";
            tool.Output_JsonFilename = "level.json";
            tool.LevelName = "Test level";
            tool.LevelId = "t-1";

            // The tool writes into the temporary working folder; its text is copied into the data
            // folder so loadJsonData can read it back as tests-tmp/level.
            File.WriteAllText(Path.Combine(data, "level.json"), Run(tool.makeJsonTimeline, "Assets/Resources/HelperFolder/level.json"));
            var level = Global.Get().loadJsonData<InstrumentLevel>("tests-tmp/level");

            Assert.Equal(("Test level", "t-1"), (level.LevelName, level.Id));
            // With a division of 0.25, C4 lasts 2 × 0.25 = 0.5 from 0, the rest fills 0.5 to 1, E4
            // and its chord G4 last 4 × 0.25 = 1 from 1, and F sharp lasts 8 × 0.25 = 2 from 2;
            // F41 joins step, octave and alter.
            Assert.Equal(new[] { ("C4", 0.0, 0.5), ("E4", 1.0, 1.0), ("G4", 1.0, 1.0), ("F41", 2.0, 2.0) },
                         level.Score.Select(n => (n.Id, n.StartTime, n.Duration)));
            var timeline = Prefabs.Obj("Timeline").AddComponent<TimeLineManager>();
            timeline.PrepareTimeLine(level, null, null);
            // chords is private, so it is read by reflection; renaming that field breaks this
            // test.
            var chords = (List<List<ScoreItem>>)typeof(TimeLineManager).GetField("chords", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(timeline);
            // E4 and G4 share start 1.0 and so form one chord.
            Assert.Equal(new[] { "C4", "E4 G4", "F41" }, chords.Select(c => string.Join(" ", c.Select(n => n.Id))));
            Game.NoErrors();
        }
        finally { Directory.Delete(data, true); }
    }
}
