/*
 * Tests the concert selection flow from start to finish. Each test boots the game through the Game
 * harness, may seed scores, and then drives the carousel, the instrument picker, the bonus lock
 * and the purchase box with scripted clicks, drags, keys and waits. It then asserts on scene
 * objects, sent events, analytics, audio and store calls. The static helpers find carousel items
 * by name suffix, measure their position and width, and answer the purchase gate's multiplication
 * question. Tests that pay for a purchase key set it back to zero before they end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SelectionTests
{
    /// <summary>
    /// Evaluated on every access, so after each Game.Boot it reads whatever instance Global.Get
    /// returns at that moment.
    /// </summary>
    static global::Global G => global::Global.Get();

    // Boots with the purchases unpaid and the given scores (concert, instrument, score), then opens the carousel.
    static void Carousel(params (int c, int i, int score)[] scores)
    {
        // Both purchase keys are cleared before boot so concert 3 starts locked, whatever an
        // earlier test paid for.
        PlayerPrefs.SetInt("concert_3", 0);
        PlayerPrefs.SetInt("all_concerts", 0);
        Game.Boot();
        foreach (var (c, i, score) in scores)
        {
            // Single throws on a missing or duplicated id, so a bad seed fails the test at once.
            var concert = G.Body.Concerts.Single(x => x.ConcertId == c);
            G.gameDataManager.instrumentCompletedWithFinalScore(concert, concert.ListOfInstruments.Single(x => x.InstrumentId == i), score);
        }
        Game.Do("wait 4", "click StartButton", "wait 3");
    }

    static ConcertButton_Behaviour Item(int concertId) =>
        Object.FindObjectsOfType(typeof(ConcertButton_Behaviour)).Cast<ConcertButton_Behaviour>().Single(b => b.name.EndsWith(" - ConcertButton-" + concertId));

    static float X(Component c) => c.transform.localPosition.x;
    static float Width(Component c) => ((RectTransform)c.transform).sizeDelta.x;
    static string Container => SceneLoader.Get().currentContainer.name;
    static ConcertSelectionManager Manager => Object.FindObjectOfType<ConcertSelectionManager>();
    /// <summary>
    /// Side items are 450 wide with their overlay shown, so all three checks separate the centred
    /// item from its neighbours.
    /// </summary>
    static bool Focused(ConcertButton_Behaviour b) => X(b) == 0 && Width(b) == 700 && !b.overlay.enabled;

    // Types the gate's product plus offset, then "invio".
    static void Gate(int offset)
    {
        // Splitting "7 X 8 =" on 'X' and '=' gives "7", "8" and an empty tail. Only the first two
        // parts are parsed.
        var f = Game.TextOf("Question").Split('X', '=').Select(s => s.Trim()).ToArray();
        // With that question, offset 1 types the digits 5 and 7 (57, a wrong answer), and offset 0
        // types 56.
        foreach (var d in (int.Parse(f[0]) * int.Parse(f[1]) + offset).ToString()) Game.Do("click " + d);
        Game.Do("click invio");
    }

    [Fact]
    public void CarouselFocusesTheCurrentConcertAndSnapsTheDraggedOneToTheCentre()
    {
        Carousel();
        Assert.Equal("ConcertSelectionContainer(Clone)", Container);
        var (first, second, third) = (Item(1), Item(2), Item(3));
        Assert.True(Focused(first));
        // Neighbours sit 575 to either side of the centred first item.
        Assert.Equal((575f, -575f), (X(second), X(third)));
        Assert.True(second.overlay.enabled && third.overlay.enabled && Width(second) == 450);
        Assert.Equal("preview", AudioSource.Started.Last());
        Assert.InRange(first.animatedObjects[0].AnimationState.GetCurrent(0).TimeScale, 0.5f, 1f);

        // Dragging left by 500 centres the second item. The carousel wraps, so the third item
        // moves from -575 to +575.
        Game.Do("drag Scroller -500", "wait 2");

        Assert.True(Focused(second));
        Assert.Equal((-575f, 575f), (X(first), X(third)));
        Assert.True(first.overlay.enabled);
        Assert.Equal(0, first.animatedObjects[0].AnimationState.GetCurrent(0).TimeScale);
        // With no stars earned, the bonus concert still shows its lock.
        Assert.True(second.lockBox.gameObject.activeSelf);

        // Items added before a scroller's Start are kept; a second load replaces the first one's items.
        var item = Object.Instantiate(Resources.Load("Prefabs/ConcertButton") as GameObject);
        item.GetComponent<ConcertButton_Behaviour>().InitWithData(G.Body.Concerts[0]);
        // The component is added and filled in the same frame, before its Start has run.
        var early = new GameObject("EarlyScroller").AddComponent<CircularScroller_Behaviour>();
        early.OriginalItemStorage = (RectTransform)early.transform;
        early.AddItem(Object.Instantiate(item), null, null);
        Manager.Scroller.AddItem(item, null, null);
        // One short wait lets the new scroller's Start run before the managed scroller is
        // reloaded.
        Game.Do("wait 0.02");
        Manager.Scroller.ReloadData();
        Game.Do("wait 2");
        Assert.Equal(1, Manager.Scroller.Content.childCount);

        Game.Do("click BackButton", "wait 2");
        Assert.Equal("FirstViewContainer(Clone)", Container);
        Game.NoErrors();
    }

    [Fact]
    public void PickerShowsSavedStarsPlaysThePreviewAndStartsTheClickedInstrument()
    {
        // Concert 1's instrument 1 scores 10 and instrument 2 scores 75.
        Carousel((1, 1, 10), (1, 2, 75));
        var badge = Item(1).badgeBox;
        Assert.True(badge.gameObject.activeSelf);
        // The concert badge adds up stars across its instruments: 0 for score 10 plus 2 for score
        // 75 gives two full stars out of three.
        Assert.Equal(new[] { "star_full", "star_full", "star_empty" }, badge.stars.Select(s => s.sprite.name));
        Game.Do("click 0 - ConcertButton-1");
        Assert.True(Game.Sent("SELECTED_TRACK") && Game.Sent("ENTERED_TRACK"));
        Game.Do("wait 2");
        Assert.Equal("InstrumentSelectionContainer(Clone)", Container);
        var buttons = Object.FindObjectOfType<InstrumentSelectionManager>().buttons;
        Assert.Equal(new[] { 1, 2 }, buttons.Select(b => b.thisInstrument.InstrumentId));
        // Three stars per button, in instrument order: score 10 shows none, and score 75 shows the
        // first two.
        Assert.Equal(new[] { "star_empty", "star_empty", "star_empty", "star_full", "star_full", "star_empty" },
            buttons.SelectMany(b => b.stars.Select(s => s.sprite.name)));
        Assert.True(buttons.All(b => !b.overlay.enabled && b.instrumentsContainer.transform.childCount > 0));
        Assert.Equal("preview", AudioSource.Started.Last());

        // Backspace returns from the instrument picker to the carousel.
        Game.Do("key Backspace", "wait 2");
        Assert.Equal("ConcertSelectionContainer(Clone)", Container);
        Game.Do("click 0 - ConcertButton-1", "wait 2", "click Instrument2");
        Game.NoErrors();
        var selected = UnityEngine.Analytics.Analytics.Events.Single(e => e.Name == "SELECTED_INSTRUMENT").Parameters;
        // The star count is sent as a string, unlike the instrument id.
        Assert.Equal((2, "2"), ((int)selected["instrument_id"], (string)selected["instrument_stars"]));
        Assert.Equal(2, G.currentInstrument.InstrumentId);
        // The next container is checked because the transition has only been requested here, not
        // finished.
        Assert.Equal("GameSceneContainer(Clone)", SceneLoader.Get().nextContainer.name);
    }

    [Fact]
    public void BonusConcertShowsItsLockUntilTheStarsReachItThenUnlocksWithTheCount()
    {
        Carousel();
        Game.Do("drag Scroller -500", "wait 2");
        // The lock reads earned stars over the stars the bonus needs.
        Assert.Equal("0/3", Item(2).lockBox.score.text);
        Game.Do("click 1 - ConcertButton-2", "wait 1");
        Assert.Equal("Bonus concert", Game.TextOf("PopupTitle"));
        Assert.Equal(Vector3.one, Manager.PopupBox.transform.localScale);
        // Clicking a locked bonus opens the popup but does not enter the track.
        Assert.False(Game.Sent("ENTERED_TRACK"));

        Game.Do("click PopupClose", "wait 1", "key Backspace", "wait 2");
        var concert = G.Body.Concerts[0];
        // A score of 95 on one instrument earns the three stars needed, so the unlock is checked
        // when the carousel is reopened from the title.
        G.gameDataManager.instrumentCompletedWithFinalScore(concert, concert.ListOfInstruments[0], 95);
        Game.Do("click StartButton", "wait 2");

        Assert.True(Game.Sent("UNLOCKED_BONUS_TRACK"));
        Assert.Contains(2, G.gameDataManager.GameData.unlockedTracks);
        var bonus = Item(2);
        Assert.True(Focused(bonus));
        Assert.Equal("3/3", bonus.lockBox.score.text);
        Game.Do("wait 1.5");
        Assert.Equal(Color.clear, bonus.lockBox.GetComponent<UnityEngine.UI.Image>().color);
        // Distinct keeps first-seen order, so this also checks that the count sound starts before
        // the tada sound.
        Assert.Equal(new[] { "count", "tada" }, AudioSource.Started.Where(n => n == "count" || n == "tada").Distinct());

        Game.Do("click 1 - ConcertButton-2", "wait 2");
        Assert.Equal("InstrumentSelectionContainer(Clone)", Container);
        Assert.Equal(2, G.currentConcert.ConcertId);
        Game.NoErrors();
    }

    [Fact]
    public void LockedConcertAsksTheGateAndStaysLockedWhenUnpaidThenOpensOnceApproved()
    {
        Carousel();
        UnityPurchasing.SetPrice("com.example.musicgame.concert3", "1,99 €");
        // Dragging right by 500 brings the third item, which sat at -575, to the centre.
        Game.Do("drag Scroller 500", "wait 2");
        Assert.True(Item(3).PurchaseButton.gameObject.activeSelf);
        Game.Do("click 2 - ConcertButton-3", "wait 1");
        var box = Manager.PurchaseBox;
        Assert.Equal(Vector3.one, box.transform.localScale);
        Assert.Equal("MENU_TRACK_3", UnityEngine.Analytics.Analytics.Events.Single(e => e.Name == "ENTERED_SHOP").Parameters["source"]);
        Assert.True(Game.Sent("ENTERED_BUY_TRACK"));
        Assert.Equal("concert_3", box.CurrentPurchaseButton.PurchaseParam);
        Assert.Equal(("1,99 €", ""), (Game.TextOf("BuyConcertButtonPrice"), Game.TextOf("BuyAllButtonPrice")));
        Assert.True(box.BundleButtons[0].gameObject.activeSelf && box.ImageViewer.gameObject.activeSelf);
        Assert.True(box.VideoPlayer.isPlaying);
        Assert.Equal("Video/preview.mp4", box.VideoPlayer.VideoPath);

        Game.Do("click BuyConcertButton");
        // A wrong gate answer sends no purchase request to the store.
        Gate(1);
        Assert.Empty(UnityPurchasing.PurchasesAsked);
        Game.Do("click cancella", "click cancella", "click cancella");
        Gate(0);
        Assert.True(Game.Sent("PURCHASE_BUTTON_PRESSED"));
        Assert.Equal(new[] { "com.example.musicgame.concert3" }, UnityPurchasing.PurchasesAsked);
        // When the store is not approving purchases, the loading overlay clears, the box stays
        // open, nothing completes and the concert stays locked.
        Game.Do("wait 1");
        Assert.False(box.LoadingOverlay.GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.Equal(Vector3.one, box.transform.localScale);
        Assert.False(Game.Sent("PURCHASE_COMPLETED"));
        Assert.True(PurchaseManager.Get().isLockedItem(G.Body.Concerts[2].paramInAppPurchase));

        UnityPurchasing.ApprovePurchases(true);
        Game.Do("click BuyConcertButton");
        Gate(0);
        Game.Do("wait 1");
        Assert.True(Game.Sent("PURCHASE_COMPLETED"));
        Assert.Equal(1, PlayerPrefs.GetInt("concert_3"));
        // A completed purchase scales the box to zero.
        Assert.Equal(Vector3.zero, box.transform.localScale);
        // Reopening the box did not add a second purchase-done handler.
        Assert.Single(box.PurchaseButtons[0].OnPurchaseDone.GetInvocationList());
        Game.Do("click 2 - ConcertButton-3", "wait 2");
        Assert.Equal("InstrumentSelectionContainer(Clone)", Container);
        Assert.Equal(3, G.currentConcert.ConcertId);
        PlayerPrefs.SetInt("concert_3", 0);
        Game.NoErrors();
    }

    [Fact]
    public void LockedItemIsLockedUntilOneOfItsParamsIsPaid()
    {
        Carousel();
        var store = PurchaseManager.Get();
        var both = new List<string> { "concert_3", "all_concerts" };
        // A null or empty parameter means nothing to pay for, so the item counts as unlocked.
        Assert.False(store.isLockedItem((string)null));
        Assert.False(store.isLockedItem(new List<string>()));
        Assert.True(store.isLockedItem("concert_3"));
        Assert.True(store.isLockedItem(both));
        UnityPurchasing.ApprovePurchases(true);
        // Paying for the bundle key unlocks the list that contains it, but the single concert key
        // on its own stays locked.
        store.BuyProductForParam("all_concerts");
        Assert.True(store.isLockedItem("concert_3"));
        Assert.False(store.isLockedItem(both));
        PlayerPrefs.SetInt("all_concerts", 0);
    }

    [Fact]
    public void BonusConcertUnlocksOnceWhenTheTotalStarsReachItsNeed()
    {
        Game.Boot();
        var data = G.gameDataManager;
        // An id with no concert, such as 99, counts as unlocked; concert 2 starts locked.
        Assert.True(data.isConcertUnlocked(1) && data.isConcertUnlocked(99));
        Assert.False(data.isConcertUnlocked(2));
        // The return value is -1 when nothing is due. It returns the concert id once, on the call
        // that unlocks it, and -1 on later calls.
        Assert.Equal(-1, data.checkForConcertsToUnlock());

        // A single 90 on instrument 2 already reaches the stars concert 2 needs.
        data.instrumentCompletedWithFinalScore(G.Body.Concerts[0], G.Body.Concerts[0].ListOfInstruments[1], 90);
        Assert.Equal(2, data.checkForConcertsToUnlock());
        Assert.True(data.isConcertUnlocked(2));
        Assert.Equal(-1, data.checkForConcertsToUnlock());
    }

    [Fact]
    public void MissingConcertIdFallsBackToTheFirstConcert()
    {
        Carousel();
        // An unknown id maps to index 0, so launching it starts the first concert.
        Assert.Equal(0, G.getIndexForConcertWithId(99));
        Assert.Equal(2, G.getIndexForConcertWithId(3));
        G.launchConcertWithId(99);
        Assert.Equal(1, G.currentConcert.ConcertId);
        Game.Do("wait 2");
        Assert.Equal("InstrumentSelectionContainer(Clone)", Container);
        G.launchConcertWithId(3);
        Assert.Equal(3, G.currentConcert.ConcertId);
    }
}
