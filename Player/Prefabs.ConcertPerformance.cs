// The concert performance: a full-screen background colour and image behind the area where the
// concert's performance images and Spine animations are placed.
using UnityEngine;

public static partial class Prefabs
{
    static partial void RegisterConcertPerformance() =>
        Engine.RegisterPrefab("Prefabs/Containers/ConcertPerformanceContainer", ConcertPerformanceContainer);

    static GameObject ConcertPerformanceContainer()
    {
        var go = Obj("ConcertPerformanceContainer", null, 0, 0, 2048, 1536);
        var manager = Obj("ConcertPerformanceManager", go.transform).AddComponent<ConcertPerformanceManager>();
        go.AddComponent<ConcertPerformanceContainer_Behaviour>().manager = manager;
        manager.BackgroundColor = FullScreen("BackgroundColor", go.transform);
        manager.BackgroundImage = FullScreen("BackgroundImage", go.transform);
        manager.AnimationsArea = (RectTransform)Obj("AnimationsArea", go.transform, 0, 0, 2048, 1536).transform;
        return go;
    }
}
