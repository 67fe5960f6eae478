/*
 * Drives the app through SceneTest's Open, Do and Printed helpers and checks start-up, menus,
 * saved user data, ads, remote config, version checks, the toggle menu and the developer scenes.
 * Each test opens a fresh scene and sends commands such as push, back, call, set, tap and wait. It
 * then asserts on objects found by path and on printed log lines. Several tests call Printed() and
 * throw the result away, so the next read holds only output produced after that point; the banner
 * test's final DoesNotContain depends on this. Open's second argument is the remote config JSON
 * that the GetUM reads and the ad switches consult.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using KMono;
using RennoTo;
using RennoTo.Util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppTests : SceneTest
{
    const string Menu = "App/menus/main";
    const string Set = "App/menus/main/toggleSet";
    const string Box = "App/menus/main/toggleSet/u_Container";

    /// <summary>
    /// Each entry pairs a main-menu handler with the menu it opens under App/menus and the command
    /// that asks to leave that game. The pkplay game uses the plain back command; the others call
    /// their own handler. The open-each-game test and the exit-dialog test both loop over this
    /// table.
    /// </summary>
    static readonly (string btn, string menu, string exit)[] Games =
    {
        ("OnPai9Click", "play", "call App/menus/play OnExitClick"),
        ("OnPKClick", "pkplay", "back"),
        ("OnPGClick", "pgplay", "call App/menus/pgplay OnBackClick"),
        ("OnP5Click", "p5play", "call App/menus/p5play OnExitCick"),
    };

    /// <summary>
    /// Mediator that listens only for the menu-popped notice and keeps that notice's body, so a
    /// test can check what a pop reports.
    /// </summary>
    class PopHeard : KViewController
    {
        /// <summary>
        /// Null until a pop notice arrives; each later notice overwrites it.
        /// </summary>
        public object body;

        public PopHeard() : base("popHeard")
        {
        }

        public override IList<string> NoticeList()
        {
            return new[] { "torveno.notice.menu_poped" };
        }

        public override void HandleNotice(INotice notice)
        {
            body = notice.Body;
        }
    }

    [Fact]
    public void AppStartsWithLocaleConfigPluginsAdsAndMainMenu()
    {
        Open();
        string s = Printed();
        // With the default culture the app reports locale en, and it uses the google channel's
        // download URL, Umeng start line and ad start-up.
        Assert.Contains("AppMgr ... locale: en", s);
        Assert.Equal("https://download.example/google", AppMgr.Instance.download_URL);
        Assert.Contains("Umeng Start appKey:umeng-app-key channel:google", s);
        Assert.Contains("AD google init", s);
        Assert.Contains("AD google banner show", s);
        Assert.Contains("OnMenuPush: main", s);
        Assert.True(Exists(Menu));
        // The loading object is active while main is on top. It is hidden once the PK game menu
        // replaces main and comes back when main is pushed again.
        Assert.True(Find("App/loading").activeSelf);
        Do("call " + Menu + " OnPKClick");
        Assert.False(Find("App/loading").activeSelf);
        Do("push main");
        Assert.True(Find("App/loading").activeSelf);

        // The culture is set before Open so start-up reads it. Both zh-CN and zh-TW map to the
        // same zs locale, and exit.title then resolves to its zs text.
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        Open();
        Assert.Contains("AppMgr ... locale: zs", Printed());
        Assert.Equal("退出游戏", "exit.title".LocaleString());
        CultureInfo.CurrentUICulture = new CultureInfo("zh-TW");
        Open();
        Assert.Contains("AppMgr ... locale: zs", Printed());
    }

    [Fact]
    public void MainMenuOpensEachGameAndBackQuits()
    {
        // Each game button replaces main rather than stacking above it, so main no longer exists
        // once the game menu is up.
        foreach (var g in Games)
        {
            Open();
            Do("call " + Menu + " " + g.btn);
            Assert.True(Exists("App/menus/" + g.menu));
            Assert.False(Exists(Menu));
        }
        Open();
        // With only main left, back requests quit.
        Assert.False(UnityHost.QuitRequested);
        Do("back");
        Assert.True(UnityHost.QuitRequested);
    }

    [Fact]
    public void CNPlatformLocksAndAdTipFollowRemoteFlags()
    {
        Open();
        // p9Obj exists under the default platform. platString is changed after Open and only
        // main#1, pushed afterwards, is checked; the first main, built before the change, plays no
        // part.
        Assert.True(Exists(Menu + "/p9Obj"));
        SSBuild.platString = "qq";
        Do("push main");
        Assert.False(Exists(Menu + "#1/p9Obj"));
        Assert.False(Exists(Menu + "#1/pgObj"));
        Assert.False(Find(Menu + "#1/adObj").activeSelf);

        // With lock_p9 and lock_pg false and ad_tip true, the qq platform keeps both game entries
        // and shows adObj. platString is set again after this Open, before the push that builds
        // main#1.
        Open("main", "{\"lock_p9\":\"false\",\"lock_pg\":\"false\",\"ad_tip\":\"true\"}");
        SSBuild.platString = "qq";
        Do("push main");
        Assert.True(Exists(Menu + "#1/p9Obj"));
        Assert.True(Exists(Menu + "#1/pgObj"));
        Assert.True(Find(Menu + "#1/adObj").activeSelf);
    }

    [Fact]
    public void ExitDialogFromEachGameCancelsOrReturnsToMain()
    {
        foreach (var g in Games)
        {
            string game = "App/menus/" + g.menu, dlg = "App/menus/gconfirm";
            Open();
            // The exit command runs a second after the game opens and raises the gconfirm dialog
            // over the game.
            Do("call " + Menu + " " + g.btn, "wait 1", g.exit);
            Assert.Equal("Leave game", Get<Text>(dlg + "/t_title").text);
            Assert.True(Exists(game));
            // Cancel closes the dialog. Inside the game, back opens it again and a second back
            // closes it, and the game stays in place.
            Do("call " + dlg + " OnCancelClick");
            Assert.False(Exists(dlg));
            Do("back");
            Assert.True(Exists(dlg));
            Do("back");
            Assert.False(Exists(dlg));
            Assert.True(Exists(game));
            // Exit followed by OK removes both the dialog and the game and returns to main.
            Do(g.exit, "call " + dlg + " OnOkClick");
            Assert.False(Exists(dlg));
            Assert.False(Exists(game));
            Assert.True(Exists(Menu));
        }
    }

    [Fact]
    public void HelpAndAboutPagesClose()
    {
        Open();
        Do("push p9help");
        Assert.True(Exists("App/menus/p9help"));
        Do("call App/menus/p9help Close");
        Assert.False(Exists("App/menus/p9help"));
        Do("push about");
        // Drains the output from the push so the mail check sees only the click.
        Printed();
        // ClickMail opens the mail link and also closes about, leaving main underneath.
        Do("call App/menus/about ClickMail");
        Assert.Contains("OpenURL mailto:support@mail.example", Printed());
        Assert.False(Exists("App/menus/about"));
        Assert.True(Exists(Menu));
    }

    [Fact]
    public void UserDataSavedAndReadBackWithRules()
    {
        string file = Path.Combine(dataDir, "user.dat");
        Open();
        GDataProxy dp = KFacade.GetInstance().GetProxy<GDataProxy>();
        // No user.dat exists before the first save, yet pkLevel already starts at 2.
        Assert.False(File.Exists(file));
        Assert.Equal(2, dp.userVO.pkLevel);
        // Unlocking from a level below the current one has no effect. Unlocking from the current
        // level 2 raises pkLevel to 3, and repeating the call with 2 leaves it at 3.
        dp.UnLockNextLevel(1);
        Assert.Equal(2, dp.userVO.pkLevel);
        dp.UnLockNextLevel(2);
        dp.UnLockNextLevel(2);
        Assert.Equal(3, dp.userVO.pkLevel);
        // At level 3, scores of 1000 and 500 both return false and the best score stays 1000.
        // Level 2 with 1500 and level 4 with 2000 also return false. 1119 at level 3 returns true,
        // and the reload then shows surprised set; this is the same 1119 mark the card-game win
        // test uses for the surprise.
        Assert.False(dp.LogPKScore(3, 1000));
        Assert.False(dp.LogPKScore(3, 500));
        Assert.Equal(1000, dp.userVO.GetPKScore(3));
        Assert.False(dp.LogPKScore(2, 1500));
        Assert.True(dp.LogPKScore(3, 1119));
        Assert.False(dp.LogPKScore(4, 2000));
        // Both scores are saved below 50 and both read back as 50 after the reload.
        dp.userVO.p9Score = 10;
        dp.userVO.pgScore = 49;
        dp.SaveData();

        Open();
        dp = KFacade.GetInstance().GetProxy<GDataProxy>();
        Assert.Equal(3, dp.userVO.pkLevel);
        Assert.Equal(1119, dp.userVO.GetPKScore(3));
        Assert.True(dp.userVO.surprised);
        Assert.Equal(50, dp.userVO.p9Score);
        Assert.Equal(50, dp.userVO.pgScore);

        // An unparsable user.dat does not stop start-up; the data falls back to defaults with
        // pkLevel 2.
        File.WriteAllText(file, "{not json");
        Open();
        Assert.Equal(2, KFacade.GetInstance().GetProxy<GDataProxy>().userVO.pkLevel);
    }

    [Fact]
    public void BannerHidesAfterItsTimeAndInterstitialsByTimeAndCount()
    {
        Open();
        KADS k = KADS.Instance;
        Printed();
        // ShowAD with a time of 5 shows the banner at the top. At 4 s it is still up and by 6 s it
        // is hidden. Twenty more seconds bring no second hide.
        k.ShowAD(true, 5);
        Assert.Contains("AD google banner show top", Printed());
        Do("wait 4");
        Assert.DoesNotContain("banner hide", Printed());
        Do("wait 2");
        Assert.Contains("AD google banner hide", Printed());
        Do("wait 20");
        Assert.DoesNotContain("banner hide", Printed());

        // ShowInterstitialADTime(100) is false until 100 s have passed, true once after that, and
        // false on the very next call. The ad line is printed only after one more second.
        Assert.False(k.ShowInterstitialADTime(100));
        Do("wait 100");
        Printed();
        Assert.True(k.ShowInterstitialADTime(100));
        Do("wait 1");
        Assert.Contains("AD google interstitial", Printed());
        Assert.False(k.ShowInterstitialADTime(100));

        // The count-based check returns true on the 2nd, 5th and 8th of eight calls: once after
        // the first call, then on every third call.
        bool[] shown = Enumerable.Range(0, 8).Select(i => k.ShowInterstitialAD()).ToArray();
        Assert.Equal(new[] { false, true, false, false, true, false, false, true }, shown);
    }

    [Fact]
    public void AdsOffPeriodSavedAndRemoteSwitchForTheSession()
    {
        Open();
        // With ads off, neither banner nor interstitial prints anything, and the off state
        // survives a new Open.
        KADS.Instance.adEnable = false;
        Printed();
        KADS.Instance.ShowAD(true, 1);
        KADS.Instance.ShowInterstitialADTime(0);
        Do("wait 1");
        Assert.DoesNotContain("AD google", Printed());
        Open();
        Assert.False(KADS.Instance.adEnable);
        Assert.DoesNotContain("banner show", Printed());
        // Back-dates AD_OFF_TIME by adOffMaxTime × 3600 seconds plus 60, so the off period has run
        // out and the next Open turns ads on again. With an adOffMaxTime of 2 the stamp would be
        // 7260 seconds in the past.
        PlayerPrefs.SetInt("AD_OFF_TIME", (int)KUtil.getUTCTime() - (int)(KADS.Instance.adOffMaxTime * 3600) - 60);
        Open();
        Assert.True(KADS.Instance.adEnable);
        Assert.Contains("banner show", Printed());

        // The remote switch turns ads off for that start only; a later Open whose config lacks the
        // key has ads on.
        Open("main", "{\"AD_google@1.0.0\":\"false\"}");
        Assert.False(KADS.Instance.adEnable);
        Assert.DoesNotContain("banner show", Printed());
        Open("main", "{}");
        Assert.True(KADS.Instance.adEnable);
    }

    [Fact]
    public void SplashOnlyAfterLongPause()
    {
        Open();
        Printed();
        // A pause of 100 shows no splash and a pause of 1400 does, so the cut-off lies between
        // them.
        Do("pause 100");
        Assert.DoesNotContain("splash", Printed());
        Do("pause 1400");
        Assert.Contains("AD google splash", Printed());
    }

    [Fact]
    public void RemoteConfigReadsFallBackToDefaults()
    {
        // n, f and b parse as int, float and bool. bad parses as none of them, and o is a nested
        // object.
        Open("main", "{\"n\":\"7\",\"f\":\"2.5\",\"b\":\"true\",\"bad\":\"x1\",\"o\":{\"a\":1}}");
        // A missing key and an unparsable value both return the given default; GetUM returns null
        // in those same cases.
        Assert.Equal(3, KPluginController.GetUMInt("none", 3));
        Assert.Equal(3, KPluginController.GetUMInt("bad", 3));
        Assert.Equal(7, KPluginController.GetUMInt("n", 3));
        Assert.Equal(1.5f, KPluginController.GetUMFloat("none", 1.5f));
        Assert.Equal(1.5f, KPluginController.GetUMFloat("bad", 1.5f));
        Assert.Equal(2.5f, KPluginController.GetUMFloat("f", 1.5f));
        Assert.True(KPluginController.GetUMBool("none", true));
        Assert.True(KPluginController.GetUMBool("bad", true));
        // A value that parses wins over the false default.
        Assert.True(KPluginController.GetUMBool("b", false));
        Assert.Null(KPluginController.GetUM<Dictionary<string, int>>("none"));
        Assert.Null(KPluginController.GetUM<Dictionary<string, int>>("bad"));
        Assert.Equal(1, KPluginController.GetUM<Dictionary<string, int>>("o")["a"]);
    }

    [Fact]
    public void VersionCheckReportsOnlyABiggerRemoteVersion()
    {
        Open("main", "{}");
        // Rows hold the file contents, the expected newer flag and the expected remote version.
        // 1.0.1 is newer than the current 1.0.0, an equal version is not, and a file without
        // gameVersion yields 0.0.0.
        foreach (var (json, bnew, shown) in new[] { ("{\"gameVersion\":\"1.0.1\"}", true, "1.0.1"), ("{\"gameVersion\":\"1.0.0\"}", false, "1.0.0"), ("{}", false, "0.0.0") })
        {
            // umeng.json is rewritten before each call, so the check must read it at call time.
            // The callback must also run before CheckGameVersion returns, or got stays null.
            File.WriteAllText(Path.Combine(dataDir, "umeng.json"), json);
            bool? got = null;
            AppMgr.Instance.CheckGameVersion((cur, nv, b) =>
            {
                Assert.Equal("1.0.0", cur.ToString());
                Assert.Equal(shown, nv.ToString());
                got = b;
            });
            Assert.Equal(bnew, got);
        }
    }

    [Fact]
    public void SoundToggleKeptAcrossStartsAndMailLink()
    {
        Open();
        // The toggle starts off. Turning it on disables sound effects, so entering PK prints no
        // audio line.
        Assert.False(Get<Toggle>(Box + "/u_toggle").isOn);
        Do("set " + Box + "/u_toggle true");
        Assert.False(KAudio.sfxEnable);
        Printed();
        Do("call " + Menu + " OnPKClick");
        Assert.DoesNotContain("audio play", Printed());

        Open();
        // The setting survives a new Open. Turning it off enables sound again, and the enter sound
        // plays on the PK click.
        Assert.True(Get<Toggle>(Box + "/u_toggle").isOn);
        Do("set " + Box + "/u_toggle false");
        Assert.True(KAudio.sfxEnable);
        Do("call " + Box + " OnOpenMail", "call " + Menu + " OnPKClick");
        string s = Printed();
        Assert.Contains("OpenURL mailto:support@mail.example", s);
        Assert.Contains("audio play Audio/enter", s);
    }

    [Fact]
    public void RadialToggleMenuSpreadsAndHides()
    {
        Open();
        Transform box = Find(Box).transform;
        // Reports whether any of the toggle container's first three children is active.
        Func<bool> anyShown = () => Enumerable.Range(0, 3).Any(i => box.GetChild(i).gameObject.activeSelf);
        Assert.False(anyShown());
        // Half a second after OnClick the children sit on a circle of radius 100, child i at i ×
        // 45°. That puts child 0 at (100, 0), child 1 near (70.71, 70.71) and child 2 at (0, 100).
        Do("call " + Set + " OnClick", "wait 0.5");
        for (int i = 0; i < 3; i++)
        {
            Vector3 p = box.GetChild(i).localPosition;
            double a = Math.PI / 4 * i;
            Assert.True(box.GetChild(i).gameObject.activeSelf);
            Assert.InRange(p.x, 100 * Math.Cos(a) - 0.01, 100 * Math.Cos(a) + 0.01);
            Assert.InRange(p.y, 100 * Math.Sin(a) - 0.01, 100 * Math.Sin(a) + 0.01);
        }
        // Left alone for 5 s the set hides itself and child 2's y is back to 0. After that, each
        // click toggles between showing and hiding.
        Do("wait 5");
        Assert.False(anyShown());
        Assert.Equal(0f, box.GetChild(2).localPosition.y, 2);
        Do("call " + Set + " OnClick", "wait 0.5");
        Assert.True(anyShown());
        Do("call " + Set + " OnClick", "wait 0.5");
        Assert.False(anyShown());
        // A set of one child shows it at startAngle.
        GameObject.DestroyImmediate(box.GetChild(2).gameObject);
        GameObject.DestroyImmediate(box.GetChild(1).gameObject);
        Do("call " + Set + " OnClick", "wait 0.5");
        Assert.True(box.GetChild(0).gameObject.activeSelf);
        // The one remaining child sits at x 100, the same place child 0 takes in the full set.
        Assert.Equal(100f, box.GetChild(0).localPosition.x, 2);
    }

    [Fact]
    public void GameCentreButtonPulsesAndShowsGameCentre()
    {
        Open();
        Transform gc = Find(Box + "/gc").transform;
        // Forty samples taken 0.05 s apart cover 2 s of the pulse after the set opens.
        Do("call " + Set + " OnClick");
        List<float> scales = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            Do("wait 0.05");
            scales.Add(gc.localScale.x);
        }
        // The scale swings between about 1 and about 1.5 and never moves more than 0.06 between
        // samples, so it changes in small steps rather than jumping.
        Assert.InRange(scales.Min(), 0.999f, 1.06f);
        Assert.InRange(scales.Max(), 1.44f, 1.501f);
        Assert.All(scales.Zip(scales.Skip(1), (a, b) => Math.Abs(a - b)), d => Assert.InRange(d, 0f, 0.06f));
        Printed();
        Do("call " + Box + "/gc OnGCClick");
        Assert.Contains("GameSocial show leaderboards", Printed());
    }

    [Fact]
    public void DeveloperTestScenes()
    {
        Open("KTest");
        // Pulls the comma-separated ids after "PK cards 54:" out of the log. All 54 must differ,
        // and they must include 520, the id the scene's sample item shows.
        string[] deck = Regex.Match(Printed(), @"PK cards 54: ([\d,]+)").Groups[1].Value.Split(',');
        Assert.Equal(54, deck.Distinct().Count());
        Assert.Contains("520", deck);
        Assert.Equal(520, Get<PKCardItem>("KTest/item").cardId);
        Assert.Equal("Art/Sprite/pk/front", Get<Image>("KTest/item/imgBg").sprite.name);

        Open("PTest");
        // The PTest scene's first printed lines must match this exact shape.
        Assert.Matches(@"^1\r?\n1\r?\n5  list: \[1,1,2,2,3\]\r?\n", Printed());

        Open("KAudioTest");
        Do("call KAudioTest OnBtnClick PlayM", "call KAudioTest OnBtnClick StopM");
        // The backreference \1 makes the stop line name the same clip the play line named,
        // whichever of the two clips was chosen.
        Assert.Matches(@"audio play (Audio/(loading|vs_battle))\r?\n(.*\n)*audio stop \1", Printed());
        Do("call KAudioTest OnBtnClick PlayS", "call KAudioTest OnBtnClick StopS");
        Assert.Matches(@"audio play (Audio/SFX_(Attack|Death))\r?\n(.*\n)*audio stop \1", Printed());

        Open("KMonoTest");
        Assert.True(Exists("KMonoTest/menus/Loading"));
        // After 3 s the scene's controllers have printed their register, push, notice and pop
        // lines, and the Loading menu is gone.
        Do("wait 3");
        string s = Printed();
        foreach (string line in new[] { "VC1 OnRegister", " push data:TESTDATA", "VC1 Handle Notice:vc2", "VC2 AC2:vc2", "Pop data:TESTDATA" })
        {
            Assert.Contains(line, s);
        }
        Assert.False(Exists("KMonoTest/menus/Loading"));
    }

    [Fact]
    public void MenuStackPushPopBackAndUnknownMenu()
    {
        Open();
        PopHeard heard = new PopHeard();
        KFacade.GetInstance().RegisterMediator(heard);
        // A separate string instance is used so that Assert.Same below proves the pop notice
        // carries the very object pushed, not just an equal string.
        string name = new string("about".ToCharArray());
        KFacade.GetInstance().SendNotice("kmoo.notice.push_menu", new MenuAction(name, null));
        // Once the pushed notice is handled, back leaves both about and main in place and does not
        // quit.
        Do("wait 0.1", "back");
        Assert.True(Exists(Menu));
        Assert.True(Exists("App/menus/about"));
        Assert.False(UnityHost.QuitRequested);
        Do("call App/menus/about Close");
        Assert.Same(name, heard.body);
        Assert.False(Exists("App/menus/about"));
        // An unknown menu name only prints a message; main stays on top, so the next back quits.
        Do("push nope");
        Assert.Contains("no menu nope", Printed());
        Do("back");
        Assert.True(UnityHost.QuitRequested);
    }

    [Fact]
    public void VersionOrderLocaleArgsAndMissingFile()
    {
        // Parts compare as numbers, so 1.10.0 beats 1.9.9 and 2 beats 1.99.99. Missing parts make
        // no difference: neither 1.0 nor 1.0.0 is bigger than the other.
        Assert.True(new KVersion("1.10.0").IsBiggerThan(new KVersion("1.9.9")));
        Assert.True(new KVersion("2").IsBiggerThan(new KVersion("1.99.99")));
        Assert.False(new KVersion("1.0").IsBiggerThan(new KVersion("1.0.0")));
        Assert.False(new KVersion("1.0.0").IsBiggerThan(new KVersion("1.0")));
        Assert.False(new KVersion("1.0.1").IsBiggerThan(new KVersion("1.0.2")));
        KLocale.ResetLan("en");
        // The result contains the argument 5 but not 120.
        Assert.Equal("Pick a level from 1 to 5 and start.", "pk.selectCard".LocaleString(5, 120));
        // An unknown key comes back unchanged.
        Assert.Equal("no.such.key", "no.such.key".LocaleString(1));
        // A path inside a missing directory gives null rather than an exception.
        Assert.Null(KJSON.ReadFile<UserVO>(Path.Combine(dataDir, "missing", "user.dat")));
    }
}
