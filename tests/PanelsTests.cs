// The title screen's panels: settings, language, the parental gate, the parents' area, our apps
// and info.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MailChimp;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the title screen's panels through the same boot and input as the round tests, checking
/// their state, the analytics events they send and what they save or open. Named finds a component
/// by its GameObject name, and Param reads one parameter of the latest event with a given name.
/// Answer and Product together pass the parental gate by typing the product of the digits in its
/// question. The language tests clear LocalizationManager's static instance so it reads the saved
/// or machine language again, and they set English back in finally blocks so later tests see
/// English texts.
/// </summary>
public class PanelsTests
{
    /// <summary>
    /// First throws when no component of that type carries the name; when several do, the first one
    /// found is used.
    /// </summary>
    static T Named<T>(string name) where T : Component =>
        Object.FindObjectsOfType(typeof(T)).Cast<T>().First(c => c.name == name);

    /// <summary>
    /// Last throws when no such event was sent, so each call also asserts that the event exists.
    /// </summary>
    static object Param(string ev, string key) => Analytics.Events.Last(e => e.Name == ev).Parameters[key];

    static void Title() { Game.Boot(); Game.Do("wait 4"); }

    // Types the digits on the gate's keypad and checks them.
    static void Answer(int n)
    {
        // Each digit is clicked as the keypad button named by that digit, and invio submits the
        // number.
        foreach (char d in n.ToString()) Game.Do("click " + d);
        Game.Do("click invio");
    }

    /// <summary>
    /// Multiplies every single digit in the question text, so a question with 7 and 8 gives 56;
    /// Aggregate throws if the text has no digit.
    /// </summary>
    static int Product() => Regex.Matches(Game.TextOf("Question"), @"\d").Select(m => int.Parse(m.Value)).Aggregate((a, b) => a * b);

    // A new start of the process: the language manager reads the saved language again.
    static void ForgetLanguage() =>
        typeof(LocalizationManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    [Fact]
    public void SettingsOpenSaveDifficultyResetWithConfirmationRestoreAndTooltip()
    {
        Title();
        var data = global::Global.Get().gameDataManager;
        var concert = global::Global.Get().Body.Concerts[0];
        // A 95 on the first instrument gives three easy stars, which the star totals below rely
        // on.
        data.instrumentCompletedWithFinalScore(concert, concert.ListOfInstruments[0], 95);
        var panel = Object.FindObjectOfType<SettingsManager>().SettingsPanel;

        // Key Q opens settings with Easy selected, so keyboard navigation starts on the first
        // difficulty.
        Game.Do("key Q", "wait 1");
        Assert.Equal(Vector3.one, panel.transform.localScale);
        Assert.Same(Named<Button>("Easy").gameObject, EventSystem.current.currentSelectedGameObject);

        // Hard is saved at once as difficultyLevel 2 and reported with that same number.
        Game.Do("click Hard");
        Assert.Equal(2, data.getDifficultyLevel());
        Assert.Equal(2, Param("SETT_SET_DIFFICULTY", "difficulty"));
        Assert.Contains("\"difficultyLevel\":2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.json")));
        Assert.Equal(Color.yellow, Named<Button>("Hard").GetComponent<Image>().color);
        Assert.Equal(Color.white, Named<Text>("EasyText").color);
        // Stars are counted for the current difficulty: 0 on hard, and 3 again once Easy is
        // chosen.
        Assert.Equal(0, data.getTotalNumberOfStars());
        Game.Do("click Easy");
        Assert.Equal(3, data.getTotalNumberOfStars());

        Game.Do("click Tooltip");
        Assert.Equal("Harder levels leave less time to hit each note.", Game.TextOf("TooltipText"));
        Game.Do("click Tooltip");
        Assert.False(Named<Button>("Tooltip").transform.parent.Find("TooltipView").gameObject.activeSelf);

        Game.Do("click RestorePurchases");
        Assert.Contains(Engine.Output, l => l.Contains("RestorePurchases FAIL. Not supported on this platform"));

        // Reset asks first, with No preselected. No returns to the difficulty buttons and keeps
        // the stars.
        Game.Do("click ResetProgress");
        Assert.Equal("Delete all stars and progress?", Game.TextOf("ResetConfirmText"));
        Assert.Same(Named<Button>("ResetNo").gameObject, EventSystem.current.currentSelectedGameObject);
        Game.Do("click ResetNo");
        Assert.True(Named<Button>("Easy").isActiveAndEnabled);
        Assert.Equal(3, data.getTotalNumberOfStars());

        // Closing scales the panel to zero and makes its buttons non-interactable.
        Game.Do("click SettingsClose", "wait 1");
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        Assert.False(Named<Button>("Easy").interactable);

        // Yes wipes the progress, sends its event and closes the panel.
        Game.Do("click SettingsButton", "wait 1", "click ResetProgress", "click ResetYes", "wait 1");
        Assert.True(Game.Sent("SETT_RESET_PROGRESS"));
        Assert.Equal(0, data.getTotalNumberOfStars());
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        Game.NoErrors();
    }

    [Fact]
    public void LanguageSwitchesEveryTextAtTheEndOfTheFrameAndTheNextStartKeepsIt()
    {
        Title();
        Game.Do("click SettingsButton", "wait 1");
        Assert.Equal("How to play", Game.TextOf("InfoTitle"));
        try
        {
            // The click only marks the language; the texts change at the end of the frame, which
            // RunFrame(0) brings about.
            Named<Button>("Lang_Italian").Click();
            Assert.Equal("How to play", Game.TextOf("InfoTitle"));
            Engine.RunFrame(0);
            Assert.Equal("Come si gioca", Game.TextOf("InfoTitle"));
            Assert.Equal("Impostazioni", Game.TextOf("SettingsTitle"));
            Assert.Equal("Italian", Param("SETT_LANGUAGE_CHANGED", "language"));
            Assert.True(Named<LanguageButton_Behaviour>("Lang_Italian").Check.enabled);
            Assert.False(Named<LanguageButton_Behaviour>("Lang_English").Check.enabled);

            // Clearing the instance and booting again stands for a restart; the new instance reads
            // the saved language, so the parents' title is in Italian.
            ForgetLanguage();
            Host.Boot();
            Game.Do("wait 4");
            Assert.Equal("Area genitori", Game.TextOf("ParentsTitle"));
            Assert.True(Object.FindObjectOfType<SettingsManager>().LangButtons.Single(b => b.Check.enabled).name == "Lang_Italian");
        }
        finally { LocalizationManager.getInstance().setCurrentLanguage(SystemLanguage.English); }
        Game.NoErrors();
    }

    [Fact]
    public void TranslationsFollowTheMachineLanguageFallBackToTheIdAndExpandTemplates()
    {
        Game.Boot();
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            foreach (var (machine, expected) in new[] { ("it-IT", SystemLanguage.Italian), ("sv-SE", SystemLanguage.English) })
            {
                // An empty saved string counts as no saved language, so the machine's UI culture
                // decides: Italian maps to Italian and Swedish falls back to English.
                PlayerPrefs.SetString("K_LANGUAGESAVED", "");
                CultureInfo.CurrentUICulture = new CultureInfo(machine);
                ForgetLanguage();
                Assert.Equal(expected, LocalizationManager.getInstance().getCurrentLanguage());
            }
            var lm = LocalizationManager.getInstance();
            // An unknown key comes back unchanged, and each word between £ signs is looked up as a
            // key, so the template becomes "Yes / No".
            Assert.Equal("no such key", lm.getTranslationForIdLocalization("no such key"));
            Assert.Equal("Yes / No", lm.getTranslationForIdLocalization("£yes£ / £no£"));
            // In Spanish, "settings" comes back as its own id.
            lm.setCurrentLanguage(SystemLanguage.Spanish);
            Assert.Equal("settings", lm.getTranslationForIdLocalization("settings"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
            LocalizationManager.getInstance().setCurrentLanguage(SystemLanguage.English);
        }
    }

    [Fact]
    public void GateRunsTheCallerOnlyAfterTheRightProduct()
    {
        Title();
        var gate = Object.FindObjectOfType<ParentalControl>();
        int passed = 0;
        // Activate takes the action to run on success and shows the overlay; the range 1 to 81
        // fits a product of two digits from 1 to 9.
        gate.Activate(() => passed++);
        Assert.True(gate.Overlay.enabled);
        int product = Product();
        Assert.InRange(product, 1, 81);

        Game.Do("click 1", "click 2", "click 3", "click 4", "click 5", "click 6", "click 7", "click cancella");
        Assert.Equal("12345", Game.TextOf("Result"));
        // Five more cancella clicks empty Result before the next answer.
        for (int i = 0; i < 5; i++) Game.Do("click cancella");
        // A wrong answer reports successful false, leaves the typed number in Result and keeps the
        // gate open without running the action.
        Answer(product + 1);
        Assert.Equal(false, Param("PARENTAL_GATE", "successful"));
        Assert.Equal((product + 1).ToString(), Game.TextOf("Result"));
        Assert.True(gate.Content.activeSelf);

        // Deletes as many digits as the wrong answer had.
        foreach (var _ in (product + 1).ToString()) Game.Do("click cancella");
        // The right answer runs the action once, clears Result and hides both content and overlay.
        Answer(product);
        Assert.Equal(true, Param("PARENTAL_GATE", "successful"));
        Assert.Equal(1, passed);
        Assert.Equal("", gate.textResult.text);
        Assert.False(gate.Content.activeSelf);
        Assert.False(gate.Overlay.enabled);

        // Closing from CalculatorClose hides the gate without running the action, so passed stays
        // at 1.
        gate.Activate(() => passed++);
        Game.Do("click CalculatorClose");
        Assert.False(gate.Content.activeSelf);
        Assert.Equal(1, passed);
        Game.NoErrors();
    }

    [Fact]
    public void ParentsAreaBehindTheGateRatesTabsLinksShareAndNewsletter()
    {
        // −1 lets the rate prompt appear in this test; declining it later stores 1.
        PlayerPrefs.SetInt("RatePopopShown", -1);
        Title();
        var area = Object.FindObjectOfType<ParentsAreaViewPresenter>();
        var panel = area.ParentsAreaPanel;
        // PA_ENTERED is only sent once the gate is passed, after which the panel slides to y 0.
        Game.Do("click ParentsButton");
        Assert.False(Game.Sent("PA_ENTERED"));
        Answer(Product());
        Game.Do("wait 1");
        Assert.True(Game.Sent("PA_ENTERED"));
        Assert.Equal(0, panel.localPosition.y);

        // Four more seconds inside the area open the native rate prompt, which REMIND answers.
        Game.Do("wait 4");
        Assert.NotNull(MobileNativeRateUs.Open);
        Game.Do("answer REMIND", "click ParentsClose", "wait 1");
        Assert.Equal(1536, panel.localPosition.y);
        // After REMIND, a second entry shows the prompt again, and DECLINED stores 1.
        Game.Do("click ParentsButton");
        Answer(Product());
        Game.Do("wait 5", "answer DECLINED");
        Assert.Equal(1, PlayerPrefs.GetInt("RatePopopShown"));

        // Tabs swap their containers and mark the chosen tab by alpha: 1 for the active tab, 0 for
        // the others.
        Game.Do("click TabFollow");
        Assert.True(area.followTabContainer.activeSelf);
        Assert.False(area.objTabContainer.activeSelf);
        Assert.Equal(1, Named<Image>("TabFollow").color.a);
        Assert.Equal(0, Named<Image>("TabObjective").color.a);
        // Four of the buttons each open a link, in click order; Share opens none and instead hands
        // the app link, as both of its values, to the share utility.
        Game.Do("click Review", "click Facebook", "click Twitter", "click Web", "click Share");
        Assert.Equal(new[] { "http://app.example/", "https://www.facebook.com/exampleapp/", "https://twitter.com/example_studio", "http://www.studio.example/" }, Application.OpenedURLs);
        Assert.True(Game.Sent("PA_FB_PRESSED") && Game.Sent("PA_TWITTER_PRESSED") && Game.Sent("PA_WEBSITE_PRESSED"));
        Assert.Equal("parents_area", Param("PA_REVIEW_PRESSED", "source"));
        Assert.Equal(("http://app.example/", "http://app.example/"), UM_ShareUtility.Shared.Last());

        int subscribed = MailchimpPlugin.Subscribed.Count;
        // An empty field is not subscribed and sends no event; a filled one is passed to the
        // plugin and reported as successful.
        Game.Do("type NewsletterField", "click NewsletterSend");
        Assert.Equal(subscribed, MailchimpPlugin.Subscribed.Count);
        Assert.False(Game.Sent("PA_MAIL_SENT"));
        Game.Do("type NewsletterField mum@example.com", "click NewsletterSend");
        Assert.Equal("mum@example.com", MailchimpPlugin.Subscribed.Last());
        Assert.Equal(true, Param("PA_MAIL_SENT", "successful"));

        Application.OpenedURLs.Clear();
        // Opening the eighth app goes straight to its page, and feedback opens a mail link.
        Game.Do("click TabApps", "click ParentsApp8", "click TabInfo", "click FeedbackMail", "click PrivacyPolicy");
        Assert.Equal("https://example.com/apps/8", Application.OpenedURLs[0]);
        Assert.StartsWith("mailto:", Application.OpenedURLs[1]);
        Assert.True(Game.Sent("PA_APP_SELECTED") && Game.Sent("PA_FEEDBACK_PRESSED") && Game.Sent("PA_PRIVACY_PRESSED"));

        Game.Do("click ParentsClose", "click ParentsButton", "wait 6");
        Assert.Null(MobileNativeRateUs.Open);
        Game.NoErrors();
    }

    [Fact]
    public void OurAppsToggleAndOpenTheStoreAfterTheGate()
    {
        Title();
        var panel = Object.FindObjectOfType<NostreAppViewPresenter>().ourAppsPanel;
        // The apps panel opens without the gate and slides to y 0.
        Game.Do("click OurAppsButton", "wait 1");
        Assert.True(Game.Sent("OURAPPS_ENTERED"));
        Assert.Equal(0, panel.localPosition.y);
        Assert.Equal("Ideas? Write to hello@example.com", Game.TextOf("OurAppsContact"));

        // Choosing an app reports its link as app_name but opens nothing until the gate's product
        // is answered; the link opens after that.
        Game.Do("click OurApp2");
        Assert.Equal("https://example.com/apps/2", Param("OURAPPS_APP_SELECTED", "app_name"));
        Assert.Empty(Application.OpenedURLs);
        Answer(Product());
        Assert.Equal(new[] { "https://example.com/apps/2" }, Application.OpenedURLs);
        Assert.True(Game.Sent("OURAPPS_APP_ENTERED"));

        // Closing slides the panel down to −1536, and the entry event was sent only once.
        Game.Do("click OurAppsClose", "wait 1");
        Assert.Equal(-1536, panel.localPosition.y);
        Assert.Single(Analytics.Events, e => e.Name == "OURAPPS_ENTERED");
        Game.NoErrors();
    }

    [Fact]
    public void InfoSlidesInAndOutAndTheArrowsScrollItsTextClamped()
    {
        Title();
        var info = Object.FindObjectOfType<InfoManager>();
        Game.Do("key I", "wait 1");
        Assert.Equal(0, info.InfoPanel.localPosition.y);
        // Up scrolls to the top, 1, and each Down moves the text 0.04 lower, so 1 becomes 0.96.
        Game.Do("key UpArrow");
        Assert.Equal(1, info.scrollObject.verticalNormalizedPosition);
        Game.Do("key DownArrow");
        Assert.Equal(0.96f, info.scrollObject.verticalNormalizedPosition, 3);

        // With the panel closed, the arrows leave the position at 0.96.
        Game.Do("click InfoClose", "wait 1", "key DownArrow");
        Assert.Equal(-1536, info.InfoPanel.localPosition.y);
        Assert.Equal(0.96f, info.scrollObject.verticalNormalizedPosition, 3);
        Game.Do("click InfoButton", "wait 1");
        Assert.Equal(0, info.InfoPanel.localPosition.y);
        Game.NoErrors();
    }

    [Fact]
    public void DifficultyNarrowsTheNextRoundsPlayingZone()
    {
        Game.Boot();
        var prefab = (GameObject)Resources.Load("Prefabs/Containers/GameSceneContainer");
        // Level 2 is hard and 0 is easy, as in the settings test; each gives a narrower zone as
        // the level rises.
        foreach (var (level, width) in new[] { (2, 100f), (1, 170f), (0, 240f) })
        {
            global::Global.Get().gameDataManager.setDifficultyLevel((GameDataManager.Difficulty_Level)level);
            // A fresh copy of the prefab is built for each difficulty, and one frame lets its
            // TimeLineManager size the zone before it is read.
            var scene = (GameObject)Object.Instantiate(prefab);
            Engine.RunFrame(0);
            Assert.Equal(width, scene.GetComponentsInChildren<TimeLineManager>()[0].playingRegion.sizeDelta.x);
            Object.Destroy(scene);
        }
        Game.NoErrors();
    }
}
