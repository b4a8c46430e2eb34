// The concert carousel (its ConcertButton, popup, purchase box and parental gate) and the
// instrument picker.
using System.Collections.Generic;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    static partial void RegisterConcertSelection()
    {
        Engine.RegisterPrefab("Prefabs/Containers/ConcertSelectionContainer", ConcertSelectionContainer);
        Engine.RegisterPrefab("Prefabs/ConcertButton", ConcertButton);
    }

    static partial void RegisterInstrumentSelection() =>
        Engine.RegisterPrefab("Prefabs/Containers/InstrumentSelectionContainer", InstrumentSelectionContainer);

    static void At(Component c, float x, float y) => c.transform.localPosition = new Vector3(x, y, 0);

    static Image Backdrop(string name, Transform parent)
    {
        var img = FullScreen(name, parent);
        img.color = Color.clear;
        img.transform.localScale = Vector3.zero;
        return img;
    }

    // --- the carousel ---

    static GameObject ConcertSelectionContainer()
    {
        var go = Obj("ConcertSelectionContainer", null, 0, 0, 2048, 1536);
        var container = go.AddComponent<ConcertSelectionContainer_Behaviour>();
        // The scroller comes first, so its Start (which makes its lists) runs before the manager's adds items.
        var scroller = Obj("Scroller", go.transform, 0, 0, 2048, 1000).AddComponent<CircularScroller_Behaviour>();
        var manager = container.manager = Obj("ConcertSelectionManager", go.transform).AddComponent<ConcertSelectionManager>();
        manager.Scroller = scroller;
        scroller.Content = (RectTransform)Obj("Content", scroller.transform, 0, 0, 2048, 1000).transform;
        scroller.Cursor = (RectTransform)Obj("Cursor", scroller.transform).transform;
        scroller.OriginalItemStorage = (RectTransform)Obj("OriginalItemStorage", go.transform, 0, 5000).transform;

        var popup = manager.PopupBox = Backdrop("PopupBox", go.transform).gameObject.AddComponent<PopupBox_Behaviour>();
        popup.Title = Txt("PopupTitle", popup.transform, "", 0, 300);
        popup.Message = Txt("PopupMessage", popup.transform, "", 0, 100);
        At(Btn("PopupClose", popup.transform, popup, "HidePopup"), 700, 500);

        var box = manager.PurchaseBox = Backdrop("PurchaseBox", go.transform).gameObject.AddComponent<PurchaseBox_Behaviour>();
        box.ImageViewer = Img("ImageViewer", box.transform, -400, 150, 800, 600);
        var video = Obj("VideoPreview", box.transform, 400, 150, 800, 600);
        var player = video.AddComponent<MediaPlayer>();
        video.AddComponent<DisplayUGUI>()._mediaPlayer = player;
        box.VideoPlayer = video.AddComponent<VideoPlayer_Behaviour>();
        video.AddComponent<Button>();
        box.CurrentPurchaseButton = PurchaseButton("BuyConcertButton", box.transform, null, -300, -400);
        box.CurrentPurchaseButton.VideoPreview = box.VideoPlayer;
        box.BundleButtons = new List<PurchaseButton_Behaviour> { PurchaseButton("BuyAllButton", box.transform, "all_concerts", 300, -400) };
        box.PurchaseButtons = new List<PurchaseButton_Behaviour> { box.CurrentPurchaseButton, box.BundleButtons[0] };
        box.LoadingOverlay = LoadingWheel("PurchaseLoading", box.transform);
        At(Btn("PurchaseClose", box.transform, box, "HidePopup"), 700, 500);

        At(Btn("BackButton", go.transform, manager, "PrevScene"), -880, 650);
        CalculatorGate(go.transform);
        return go;
    }

    static PurchaseButton_Behaviour PurchaseButton(string name, Transform parent, string param, float x, float y)
    {
        var b = Btn(name, parent, null, null).gameObject.AddComponent<PurchaseButton_Behaviour>();
        At(b, x, y);
        b.PurchaseParam = param;
        b.PriceTag = Txt(name + "Price", b.transform);
        return b;
    }

    static GameObject ConcertButton()
    {
        var go = Obj("ConcertButton", null, 0, 0, 450, 1000);
        var b = go.AddComponent<ConcertButton_Behaviour>();
        go.AddComponent<Image>().color = Color.clear;
        go.AddComponent<AudioSource>();
        b.BackgroundColor = Img("BackgroundColor", go.transform, 0, 0, 700, 1000);
        b.BackgroundImage = Img("BackgroundImage", go.transform, 0, 0, 700, 1000);
        b.instrumentsContainer = Obj("InstrumentsContainer", go.transform, 0, 0, 700, 1000);
        b.overlay = Img("Overlay", go.transform, 0, 0, 700, 1000);
        b.overlay.color = new Color(0, 0, 0, 0.5f);

        var lockImg = Img("LockBox", go.transform, 0, -350, 300, 120);
        var lockBox = b.lockBox = lockImg.gameObject.AddComponent<StarsLockBox_Behaviour>();
        lockBox.score = Txt("LockScore", lockBox.transform);
        lockBox.audioSource = lockBox.gameObject.AddComponent<AudioSource>();
        lockBox.CountSound = Clip("Audio/SFX/count");
        lockBox.TaDaSound = Clip("Audio/SFX/tada");

        var badge = b.badgeBox = Obj("Badge", go.transform, 0, -350, 300, 120).AddComponent<Badge_Behaviour>();
        badge.stars = Stars(badge.transform);
        b.PurchaseButton = Img("PurchaseImage", go.transform, 0, -350, 200, 200);
        foreach (var part in new Component[] { lockBox, badge, b.PurchaseButton }) part.gameObject.SetActive(false);
        return go;
    }

    static List<Image> Stars(Transform parent) =>
        Enumerable.Range(0, 3).Select(i => Img("Star" + i, parent, -100 + 100 * i, 0, 90, 90)).ToList();

    // --- the instrument picker: one button per instrument of the data's largest concert ---

    static GameObject InstrumentSelectionContainer()
    {
        var go = Obj("InstrumentSelectionContainer", null, 0, 0, 2048, 1536);
        var container = go.AddComponent<InstrumentSelectionContainer_Behaviour>();
        var manager = container.manager = Obj("InstrumentSelectionManager", go.transform).AddComponent<InstrumentSelectionManager>();
        manager.buttons = new List<InstrumentButton_Behaviour>();
        int n = global::Global.Get().Body.Concerts.Max(c => c.ListOfInstruments.Count);
        for (int i = 0; i < n; i++)
        {
            var img = Img("Instrument" + (i + 1), go.transform, (i - (n - 1) / 2f) * 900, 0, 850, 1100);
            var b = img.gameObject.AddComponent<InstrumentButton_Behaviour>();
            img.gameObject.AddComponent<Button>().onClick.AddPersistentListener(b, "onClick");
            b.backgroundColor = img;
            b.backgroundColor.color = i % 2 == 0 ? new Color(0.3f, 0.6f, 0.9f) : new Color(0.9f, 0.4f, 0.3f);
            b.background = Img("Background", img.transform, 0, 0, 850, 1100);
            b.instrumentsContainer = Obj("InstrumentsContainer", img.transform, 0, 0, 850, 1100);
            b.overlay = Img("Overlay", img.transform, 0, 0, 850, 1100);
            b.overlay.color = new Color(0, 0, 0, 0.5f);
            b.stars = Stars(Obj("Stars", img.transform, 0, -480).transform);
            b.yellowColor = new Color(1, 0.85f, 0.1f);
            manager.buttons.Add(b);
        }
        manager.listenConcertButton = Btn("ListenConcertButton", go.transform, null, null);
        At(manager.listenConcertButton, 880, 650);
        At(Btn("BackButton", go.transform, manager, "PrevScene"), -880, 650);
        return go;
    }
}
