// The title screen's panels: settings, the parents' area, our apps, info, and the parental gate
// ("Calculator") they ask. Every panel's buttons sit under the FirstView container, so the
// title's start hides and shows the active ones with the rest; the settings and confirmation views
// start inactive (the settings script shows them), so their buttons stay out of that.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    static partial void AddFirstViewPanels(GameObject container, FirstViewManager manager)
    {
        var root = container.transform;
        TitleButton("SettingsButton", root, Settings(root, manager), "showSettingsPanel", 880, 650);
        var info = Info(root);
        TitleButton("InfoButton", root, info, "toggleInfo", -880, 650);
        var parents = ParentsArea(root);
        TitleButton("ParentsButton", root, parents, "toggleParentsArea", -880, -650);
        var apps = OurApps(root);
        TitleButton("OurAppsButton", root, apps, "toggleInfo", 880, -650);
        CalculatorGate(root);
    }

    static void TitleButton(string name, Transform parent, Object target, string method, float x, float y) =>
        Btn(name, parent, target, method).transform.localPosition = new Vector3(x, y, 0);

    // A button at (x, y) with a child Text; key: the designer's localisation key for that Text.
    static Button Labelled(string name, Transform parent, Object target, string method, float x, float y, out Text label, string key = null, params object[] args)
    {
        var b = Btn(name, parent, target, method, args);
        b.transform.localPosition = new Vector3(x, y, 0);
        label = Txt(name + "Text", b.transform);
        if (key != null) Key(label, key);
        return b;
    }

    static Text Key(Text t, string key)
    {
        t.gameObject.AddComponent<LocalizedText>().Key = key;
        return t;
    }

    static GameObject Hidden(string name, Transform parent, float y = 0)
    {
        var go = Obj(name, parent, 0, y, 1600, 1200);
        go.SetActive(false);
        return go;
    }

    // --- settings ---

    static SettingsManager Settings(Transform root, FirstViewManager manager)
    {
        var panel = FullScreen("SettingsPanel", root);
        panel.color = Color.clear;
        panel.transform.localScale = Vector3.zero;
        var s = panel.gameObject.AddComponent<SettingsManager>();
        s.SettingsPanel = panel.gameObject;
        s.viewManager = manager;
        var view = (s.SettingsView = Hidden("SettingsView", panel.transform)).transform;
        s.SettingsTitle_text = Txt("SettingsTitle", view, "", 0, 520);
        s.DifficultyTitle_text = Txt("DifficultyTitle", view, "", -300, 360);
        Settable(Btn("Tooltip", view, s, "toggleTooltip")).transform.localPosition = new Vector3(100, 360, 0);
        s.TooltipView = Hidden("TooltipView", view, 300);
        Key(Txt("TooltipText", s.TooltipView.transform), "difficulty_tooltip");

        var diff = s.difficultyPanel = Obj("DifficultyPanel", view, 0, 220, 1000, 120).AddComponent<DifficultyPanelSettings_Behaviour>();
        diff.DifficultyButton = new List<Button>();
        var labels = new Text[3];
        string[] levels = { "Easy", "Normal", "Hard" };
        for (int i = 0; i < 3; i++)
            diff.DifficultyButton.Add(Settable(Labelled(levels[i], diff.transform, diff, "difficultyButtonPressed", -300 + 300 * i, 0, out labels[i], null, i)));
        s.Difficulty_easy_text = labels[0];
        s.Difficulty_normal_text = labels[1];
        s.Difficulty_hard_text = labels[2];

        Settable(Labelled("ResetProgress", view, s, "requiredProgressesReset", -300, 60, out s.ResetProgresses_text));
        Settable(Labelled("RestorePurchases", view, s, "restorePurchases", 300, 60, out s.RestorePurchases_text));
        s.LanguageTitle_text = Txt("LanguageTitle", view, "", 0, -80);
        s.LangButtons = new List<LanguageButton_Behaviour>();
        var langs = new[] { SystemLanguage.English, SystemLanguage.Italian, SystemLanguage.Spanish, SystemLanguage.Portuguese,
            SystemLanguage.German, SystemLanguage.French, SystemLanguage.Chinese, SystemLanguage.Japanese };
        for (int i = 0; i < langs.Length; i++)
        {
            var lang = Settable(Btn("Lang_" + langs[i], view, null, null)).gameObject.AddComponent<LanguageButton_Behaviour>();
            lang.transform.localPosition = new Vector3(-525 + 150 * (i % 4), -220 - 150 * (i / 4), 0);
            lang.Lang_Code = langs[i];
            lang.Check = Img("Check", lang.transform, 40, -40, 50, 50, false);
            s.LangButtons.Add(lang);
        }
        Settable(Btn("SettingsClose", view, s, "hideSettingsPanel")).transform.localPosition = new Vector3(700, 520, 0);

        var confirm = (s.ConfirmationView = Hidden("ConfirmationView", panel.transform)).transform;
        Key(Txt("ResetConfirmText", confirm, "", 0, 200), "reset_confirm");
        s.undoButton = Labelled("ResetNo", confirm, s, "undoProgressesReset", -250, -100, out _, "no");
        s.confirmButton = Labelled("ResetYes", confirm, s, "confirmedProgressesReset", 250, -100, out _, "yes");
        return s;
    }

    // A settings view button: usable only while the panel is open (the view starts inactive, so
    // the behaviour starts enabled and the panel's first opening finds the buttons usable).
    static Button Settable(Button b)
    {
        b.gameObject.AddComponent<Button_Behaviour>();
        return b;
    }

    // --- the parental gate: two digits' product typed on a keypad ---

    public static ParentalControl CalculatorGate(Transform parent)
    {
        var go = Obj("Calculator", parent, 0, 0, 2048, 1536);
        var gate = go.AddComponent<ParentalControl>();
        gate.Overlay = Img("Overlay", go.transform, 0, 0, 2048, 1536, false);
        gate.Overlay.color = new Color(0, 0, 0, 0.6f);
        var content = (gate.Content = Hidden("Content", go.transform)).transform;
        gate.textAdult = Txt("AdultText", content, "", 0, 500);
        gate.textQuestion = Txt("Question", content, "", -200, 350);
        gate.textResult = Txt("Result", content, "", 250, 350);
        string[] keys = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "cancella", "0", "invio" };
        for (int i = 0; i < keys.Length; i++)
        {
            var b = Btn(keys[i], content, null, null);
            b.transform.localPosition = new Vector3(-250 + 250 * (i % 3), 180 - 150 * (i / 3), 0);
            b.onClick.AddPersistentListener(gate, "onTapDigit", b.gameObject);
        }
        gate.firstSelectDigit = content.Find("1").gameObject;
        Btn("CalculatorClose", content, gate, "closeParentalControl").transform.localPosition = new Vector3(700, 500, 0);
        return gate;
    }

    // --- the parents' area: four tabs sliding down from above ---

    static ParentsAreaViewPresenter ParentsArea(Transform root)
    {
        var panel = Img("ParentsAreaPanel", root, 0, 1536, 2048, 1536);
        var p = panel.gameObject.AddComponent<ParentsAreaViewPresenter>();
        p.ParentsAreaPanel = (RectTransform)panel.transform;
        p.mailchimpSub = panel.gameObject.AddComponent<MailChimp.MailchimpPlugin>();
        var t = panel.transform;
        p.labelTitle = Txt("ParentsTitle", t, "", 0, 680);
        Btn("ParentsClose", t, p, "toggleParentsArea").transform.localPosition = new Vector3(900, 680, 0);
        p.objTab = Labelled("TabObjective", t, p, "onTapObj", -600, 520, out p.tabObjectiveText).gameObject;
        p.followTab = Labelled("TabFollow", t, p, "onTapFollow", -200, 520, out p.tabFollowText).gameObject;
        p.appsTab = Labelled("TabApps", t, p, "onTapApps", 200, 520, out p.tabAppsText).gameObject;
        p.infoTab = Labelled("TabInfo", t, p, "onTapInfo", 600, 520, out p.tabInfoText).gameObject;

        p.objTabContainer = Obj("ObjectiveContainer", t, 0, -100, 1600, 1200);
        p.objectiveText = Txt("ObjectiveText", p.objTabContainer.transform);

        var follow = (p.followTabContainer = Hidden("FollowContainer", t, -100)).transform;
        p.followTitle = Txt("FollowTitle", follow, "", 0, 450);
        var field = Img("NewsletterField", follow, -200, 300, 600, 100);
        p.field = field.gameObject.AddComponent<InputField>();
        Labelled("NewsletterSend", follow, p, "onSendContactMail", 300, 300, out p.followSend, null, Txt("NewsletterFieldText", field.transform));
        Labelled("Review", follow, p, "onClickRecensisci", -400, 100, out p.followReview);
        Labelled("Facebook", follow, p, "onClickFb", 0, 100, out p.followFacebook);
        Labelled("Twitter", follow, p, "onClickTwitter", 400, 100, out p.followTwitter);
        Labelled("Share", follow, p, "onClickShare", -200, -100, out p.followShare);
        Labelled("Web", follow, p, "onClickWeb", 200, -100, out p.followWeb);

        var apps = (p.appsTabContainer = Hidden("AppsContainer", t, -100)).transform;
        p.appTitle = Txt("AppsTitle", apps, "", 0, 450);
        var appTexts = new Text[8];
        for (int i = 0; i < 8; i++)
            Labelled("ParentsApp" + (i + 1), apps, p, "onClickApp" + (i + 1), -600 + 400 * (i % 4), 200 - 300 * (i / 4), out appTexts[i]);
        (p.app1Text, p.app2Text, p.app3Text, p.app4Text) = (appTexts[0], appTexts[1], appTexts[2], appTexts[3]);
        (p.app5Text, p.app6Text, p.app7Text, p.app8Text) = (appTexts[4], appTexts[5], appTexts[6], appTexts[7]);

        var info = (p.infoTabContainer = Hidden("InfoContainer", t, -100)).transform;
        p.infoFirstText = Txt("InfoFirstText", info, "", 0, 400);
        Labelled("FeedbackMail", info, p, "onContactInfoMailFeedback", 0, 150, out p.infoSecondText);
        Labelled("PrivacyPolicy", info, p, "onPrivacyPolicy", 0, -100, out p.infoPrivacyPolicy);
        return p;
    }

    // --- our apps: three apps sliding up from below ---

    static NostreAppViewPresenter OurApps(Transform root)
    {
        var panel = Img("OurAppsPanel", root, 0, -1536, 2048, 1536);
        var p = panel.gameObject.AddComponent<NostreAppViewPresenter>();
        p.ourAppsPanel = (RectTransform)panel.transform;
        var t = panel.transform;
        p.labelTitle = Txt("OurAppsTitle", t, "", 0, 600);
        p.closeBtn = Btn("OurAppsClose", t, p, "toggleInfo");
        p.closeBtn.transform.localPosition = new Vector3(900, 680, 0);
        p.app1 = Labelled("OurApp1", t, p, "onClickApp1", -600, 100, out p.app1Title);
        p.app2 = Labelled("OurApp2", t, p, "onClickApp2", 0, 100, out p.app2Title);
        p.app3 = Labelled("OurApp3", t, p, "onClickApp3", 600, 100, out p.app3Title);
        p.app1Desc = Txt("OurApp1Desc", t, "", -600, -50); p.app1Price = Txt("OurApp1Price", t, "", -600, -150);
        p.app2Desc = Txt("OurApp2Desc", t, "", 0, -50); p.app2Price = Txt("OurApp2Price", t, "", 0, -150);
        p.app3Desc = Txt("OurApp3Desc", t, "", 600, -50); p.app3Price = Txt("OurApp3Price", t, "", 600, -150);
        p.contactText = Txt("OurAppsContact", t, "", 0, -550);
        return p;
    }

    // --- info: how to play, sliding up from below, its text scrolled by the arrows ---

    static InfoManager Info(Transform root)
    {
        var panel = Img("InfoPanel", root, 0, -1536, 2048, 1536);
        var info = Obj("InfoManager", root).AddComponent<InfoManager>();
        info.InfoPanel = (RectTransform)panel.transform;
        info.labelTitle = Key(Txt("InfoTitle", panel.transform, "", 0, 600), "info_title").gameObject;
        info.scrollObject = Obj("InfoScroll", panel.transform, 0, -100, 1600, 1000).AddComponent<ScrollRect>();
        info.scrollObject.movementType = ScrollRect.MovementType.Clamped;
        info.scrollObject.normalizedPosition = new Vector2(0, 1);
        info.scrollText = Key(Txt("InfoText", info.scrollObject.transform), "info_text");
        Btn("InfoClose", panel.transform, info, "toggleInfo").transform.localPosition = new Vector3(900, 680, 0);
        return info;
    }
}
