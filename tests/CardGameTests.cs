/*
 * Plays the pk and pg card screens through scene commands and checks their rule engines directly.
 * Helpers read screen state by path, and Table finds the combination a computer seat has left to
 * beat. WaitForMyTurn polls until the pass button or the start panel shows. PlayTurn asks the same
 * PKTool search the computer uses for a play, taps those cards and returns what the play should
 * add to the score. The pk screen tests keep this order: open main, click PK, wait, set the level,
 * start, then alternate WaitForMyTurn and PlayTurn.
 */
using System.IO;
using System.Linq;
using RennoTo.Core;
using RennoTo.Util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardGameTests : SceneTest
{
    const string K = "App/menus/pkplay", G = "App/menus/pgplay";
    /// <summary>
    /// Seat order matters. Index 0 is the player, 1 the right seat and 2 the left; the win check
    /// compares scores by these indexes.
    /// </summary>
    static readonly string[] Seats = { "userPlayer", "userRight", "userLeft" };

    static bool On(string path)
    {
        // Reads activeSelf, the object's own flag, not whether its parents are active.
        return Find(path).activeSelf;
    }

    static string Txt(string path)
    {
        return Get<Text>(path).text;
    }

    UserVO Saved()
    {
        // Falls back to a new UserVO when ReadFile gives null, so callers can read fields straight
        // away.
        return KJSON.ReadFile<UserVO>(Path.Combine(dataDir, "user.dat")) ?? new UserVO();
    }

    static string Tip()
    {
        // Returns null when the tip box is hidden, so a test can assert that no tip appeared.
        return On(K + "/tipContainer") ? Txt(K + "/tipContainer/tipText") : null;
    }

    void Tap(int k)
    {
        // Card 0 is addressed by the bare clone name and later cards by a #k suffix, so Tap(2)
        // targets PKCardItem(Clone)#2. The check blocks tap a card twice to undo its selection.
        Do("tap " + K + "/userPlayer/dragContainer/cardContainer/PKCardItem(Clone)" + (k > 0 ? "#" + k : ""));
    }

    static int Cards(string seat)
    {
        // Counts the PKBlankItem components under the seat; Unity's GetComponentsInChildren skips
        // inactive ones by default.
        return Find(K + "/" + seat).GetComponentsInChildren<PKBlankItem>().Length;
    }

    static CombineResult Cr(params int[] cards)
    {
        return PKTool.CalcCombineResult(cards);
    }

    // The combination to beat, read from the computer seats' played cards.
    static CombineResult Table()
    {
        // Left is checked before right, and a passing seat is skipped. The first seat not passing
        // decides; if it has no cards out, the result is null without looking at the other seat.
        foreach (string u in new[] { "userLeft", "userRight" })
        {
            if (On(K + "/" + u + "/goPass"))
            {
                continue;
            }
            int[] ids = Find(K + "/" + u + "/outConatainer").GetComponentsInChildren<PKCardItem>().Select(c => c.cardId).ToArray();
            return ids.Length > 0 ? Cr(ids) : null;
        }
        return null;
    }

    // Waits for the player's turn; false once the game is over.
    bool WaitForMyTurn()
    {
        // Polls every 0.2 s for up to 200 rounds, 40 s of game time, and stops early when goStart
        // shows again at the game's end. A visible pass button means it is the player's turn, and
        // one more 0.2 s wait follows before returning.
        for (int i = 0; i < 200 && !On(K + "/goStart"); i++)
        {
            Do("wait 0.2");
            if (On(K + "/playShow/btnPass"))
            {
                Do("wait 0.2");
                return true;
            }
        }
        // Reaching here without goStart means the player's turn never came.
        Assert.True(On(K + "/goStart"));
        return false;
    }

    // Plays as the computer would, by tapping the cards; returns what the play adds to the pot and the hand, -1 for a pass.
    int PlayTurn()
    {
        // The hand comes from the model's card list; the tapped indexes assume the card objects
        // are in the same order.
        int[] hand = Get<PKUserItem>(K + "/userPlayer").userData.cards.ToArray();
        CombineResult t = Table();
        Assert.True(t == null || t.isValid());
        // With nothing to beat, the lead search is used; otherwise the answer search is used.
        // isBiggerThan(null) is true, so any valid lead passes the check below.
        SearchResult r = t == null ? PKTool.AIFirstOut(hand) : PKTool.AISearchOut(t, hand);
        CombineResult c = r?.ConverToCombineResult(hand);
        if (c == null || !c.isValid() || !c.isBiggerThan(t))
        {
            Do("call " + K + " OnClickPass");
            // After a pass either the player's pass mark shows or the game has just ended, and in
            // both cases the pass button is gone.
            Assert.True((On(K + "/userPlayer/goPass") || On(K + "/goStart")) && !On(K + "/playShow/btnPass"));
            return -1;
        }
        foreach (int k in r.indexs)
        {
            Tap(k);
        }
        Do("call " + K + " OnClickOut");
        Assert.False(On(K + "/playShow/btnPass"));
        // The gain is the combination's GetScore() plus the GetPID of each played card. For 105
        // 106 107 that is 26, as the rules test checks, plus those three cards' PIDs.
        return c.GetScore() + r.indexs.Sum(k => PKTool.GetPID(hand[k]));
    }

    [Fact]
    public void PkLevelButtonsStayWithinUnlockedLevel()
    {
        Open();
        // The unlocked level here is 2. Minus at level 1 disables minus, and two adds stop at 2
        // with add disabled and a best score of 0.
        Do("call App/menus/main OnPKClick", "wait 1", "call " + K + " OnClickMinus");
        Assert.Equal("1", Txt(K + "/goStart/tStartCards"));
        Assert.False(Get<Button>(K + "/goStart/btnMinus").enabled);
        Do("call " + K + " OnClickAdd", "call " + K + " OnClickAdd");
        Assert.Equal("2", Txt(K + "/goStart/tStartCards"));
        Assert.Equal("0", Txt(K + "/goStart/tScore"));
        Assert.False(Get<Button>(K + "/goStart/btnAdd").enabled);
        Assert.True(Get<Button>(K + "/goStart/btnMinus").enabled);
    }

    // Level-1 games, each dealt afresh, until every check below has come up (one ends with its turn score unpaid).
    [Fact]
    public void PkLevelOneGamesDealCheckPlaysAndScoreTurns()
    {
        Open();
        Do("call App/menus/main OnPKClick", "wait 1");
        // Flags for each situation the games must produce at least once. combine is left out of
        // the loop condition because the first five-card turn sets it.
        bool combine = false, smaller = false, aiOut = false, aiPass = false, turnWon = false, unpaid = false;
        for (int g = 0; g < 20 && !(smaller && aiOut && aiPass && turnWon && unpaid); g++)
        {
            // Each game deals five cards to each of the three seats, so 54 − 15 = 39 stay in the
            // deck, and the pot starts at 0.
            Do("wait 2", "call " + K + " OnClickStart");
            Assert.Equal("39", Txt(K + "/playShow/t_Number"));
            Assert.Equal("0", Txt(K + "/playShow/scoreText"));
            Assert.All(Seats, s => Assert.Equal(5, Cards(s)));
            int expect = -1;
            while (WaitForMyTurn())
            {
                PKUserItem me = Get<PKUserItem>(K + "/userPlayer");
                // The pot is read from the score text's targetInt.
                int pot = Get<KTyingText>(K + "/playShow/scoreText").targetInt;
                // Both computer seats passing after the player's last play means the player took
                // the turn. The player's score must then equal the expect stored last turn
                // (earlier score + pot + gain), and the pot must be back to 0.
                if (expect >= 0 && On(K + "/userLeft/goPass") && On(K + "/userRight/goPass"))
                {
                    Assert.Equal(expect, me.score);
                    Assert.Equal(0, pot);
                    turnWon = true;
                }
                CombineResult t = Table();
                aiOut |= t != null;
                aiPass |= On(K + "/userLeft/goPass") || On(K + "/userRight/goPass");
                // While the deck holds at least five cards, the hand is refilled to five both in
                // the model and on screen.
                if (int.Parse(Txt(K + "/playShow/t_Number")) >= 5)
                {
                    Assert.Equal(5, me.userData.cards.Count);
                    Assert.Equal(5, Find(K + "/userPlayer/dragContainer/cardContainer").GetComponentsInChildren<PKCardItem>().Length);
                }
                // Playing cards 0 and 4 of a five-card hand is expected to be refused with the
                // combine error. Tapping them again deselects them before PlayTurn.
                if (!combine && me.userData.cards.Count == 5)
                {
                    Tap(0);
                    Tap(4);
                    Do("call " + K + " OnClickOut");
                    Assert.Equal(KLocale.LocaleString("PK_ERROR_COMBINE"), Tip());
                    Tap(0);
                    Tap(4);
                    combine = true;
                }
                // Card 0 alone cannot beat the table when the table is not a single, or when it is
                // a single whose basePid is at least card 0's PID. Out must then show the
                // too-small tip.
                if (!smaller && t != null && (t.modelString != "A" || PKTool.GetPID(me.userData.cards[0]) <= t.basePid))
                {
                    Tap(0);
                    Do("call " + K + " OnClickOut");
                    Assert.Equal(KLocale.LocaleString("PK_CARD_SAMLLER"), Tip());
                    Tap(0);
                    smaller = true;
                }
                int score = me.score, gain = PlayTurn();
                // A pass stores -1 so the next turn skips the turn-won check. Otherwise expect is
                // the player's score before this play plus the current pot and the gain.
                expect = gain < 0 ? -1 : score + pot + gain;
            }
            Assert.Equal("0", Txt(K + "/playShow/t_Number"));
            // unpaid records a game that ended with points still in the pot.
            unpaid |= Get<KTyingText>(K + "/playShow/scoreText").targetInt > 0;
            Assert.Equal(0, Find(K + "/userPlayer/dragContainer/cardContainer").transform.childCount);
        }
        Assert.True(combine && smaller && aiOut && aiPass && turnWon && unpaid);
        // After the last game a fresh start again deals 39 and shows an empty pot.
        Do("wait 2", "call " + K + " OnClickStart");
        Assert.Equal("39", Txt(K + "/playShow/t_Number"));
        Assert.Equal("0", Txt(K + "/playShow/scoreText"));
        // Started again within a second of the end, the last game's loop stays stopped: each turn is played once.
        for (int g = 0; g < 3; g++)
        {
            while (WaitForMyTurn())
            {
                PlayTurn();
            }
            // Start is clicked right after the end, with no wait, and must deal a new game each
            // time.
            Do("call " + K + " OnClickStart");
            Assert.Equal("39", Txt(K + "/playShow/t_Number"));
        }
    }

    // Fresh screens at the top unlocked level until a win earns the surprise; each game's outcome is checked against user.dat.
    [Fact]
    public void PkWinsUnlockLevelsKeepBestScoreAndEarnSurprise()
    {
        bool earned = false;
        // Each pass reopens the app so the pk screen reloads the saved level; the loop gives up
        // after 40 tries.
        for (int g = 0; g < 40 && !earned; g++)
        {
            // Level and scores are read from the file before Open, so the game's outcome can be
            // compared with what it writes.
            UserVO before = Saved();
            int lv = before.pkLevel;
            Open();
            Do("call App/menus/main OnPKClick", "wait 1");
            // Starting at level 1, lv − 1 adds reach the top unlocked level.
            for (int i = 1; i < lv; i++)
            {
                Do("call " + K + " OnClickAdd");
            }
            Assert.Equal(lv.ToString(), Txt(K + "/goStart/tStartCards"));
            Do("call " + K + " OnClickStart");
            while (WaitForMyTurn())
            {
                PlayTurn();
            }
            int[] s = Seats.Select(u => Get<PKUserItem>(K + "/" + u).score).ToArray();
            // The player wins when their score is at least as high as both others, so ties count
            // as wins.
            bool won = s[0] >= s[1] && s[0] >= s[2];
            // The surprise comes only with a win at level 3 or higher that scores at least 1119.
            earned = won && lv >= 3 && s[0] >= 1119;
            Assert.Equal(earned ? KLocale.LocaleString("pk.surprise") : null, Tip());
            UserVO after = Saved();
            Assert.Equal(lv + (won ? 1 : 0), after.pkLevel);
            // A win moves play to lv + 1, so level lv has no stored score before its first win.
            // After a win it holds that game's score; after a loss it is still 0.
            Assert.Equal(won ? s[0] : 0, after.GetPKScore(lv));
            Assert.Equal(after.GetPKScore(lv).ToString(), Txt(K + "/goStart/tScore"));
            // Add is enabled only when a win has unlocked the next level.
            Assert.Equal(won, Get<Button>(K + "/goStart/btnAdd").enabled);
            Assert.Equal(earned, after.surprised);
            Printed();
        }
        Assert.True(earned);
    }

    [Fact]
    public void PkRulesNameEveryPattern()
    {
        // Each case holds card ids, the expected modelString and the expected basePid, separated
        // by ':'. basePid is 5 in every case.
        string[] cases =
        {
            "105:A:5", "105 205:AA:5", "105 205 305:AAA:5", "105 106 107:ABC:5", "103 105 205 305:xAAA:5",
            "105 205 305 107:AAAx:5", "105 205 106 206:AABB:5", "105 205 305 405:AAAA:5", "105 106 107 108:ABCD:5",
            "105 106 107 108 109:ABCDE:5", "105 205 305 107 207:AAAxx:5", "103 203 105 205 305:xxAAA:5",
            "105 205 305 405 107:AAAAx:5", "103 105 205 305 405:xAAAA:5", "105 205 305 106 206 306 109 110:AAABBBxy:5",
            "103 105 205 305 106 206 306 110:xAAABBBy:5", "102 103 105 205 305 106 206 306:xyAAABBB:5",
        };
        foreach (string c in cases)
        {
            string[] p = c.Split(':');
            CombineResult r = Cr(p[0].Split(' ').Select(int.Parse).ToArray());
            Assert.Equal(p[1], r.modelString);
            Assert.Equal(int.Parse(p[2]), r.basePid);
            Assert.True(r.isValid());
        }
        // 105 with 107, and 105 and 205 with 106, match no pattern.
        Assert.False(Cr(105, 107).isValid());
        Assert.False(Cr(105, 205, 106).isValid());
    }

    [Fact]
    public void PkRulesCompareAndScore()
    {
        // 106 206 beats 105 305, but 105 205 beats neither 306 406 nor 305 405.
        Assert.True(Cr(106, 206).isBiggerThan(Cr(105, 305)));
        Assert.False(Cr(105, 205).isBiggerThan(Cr(306, 406)));
        Assert.False(Cr(105, 205).isBiggerThan(Cr(305, 405)));
        // The AAAA set 102…402 beats the AAA set of 113s, and the 103 set beats the 102 set. The
        // three 113s do not beat a pair.
        Assert.True(Cr(520).isBiggerThan(Cr(113)));
        Assert.True(Cr(102, 202, 302, 402).isBiggerThan(Cr(113, 213, 313)));
        Assert.True(Cr(103, 203, 303, 403).isBiggerThan(Cr(102, 202, 302, 402)));
        Assert.False(Cr(102, 202, 302, 402).isBiggerThan(Cr(103, 203, 303, 403)));
        Assert.False(Cr(113, 213, 313).isBiggerThan(Cr(102, 202)));
        Assert.True(Cr(102).isBiggerThan(null));
        // GetScore gives 15 for 113 alone, 26 for 105 106 107 and 23 for 105 205 305 109.
        Assert.Equal(15, Cr(113).GetScore());
        Assert.Equal(26, Cr(105, 106, 107).GetScore());
        Assert.Equal(23, Cr(105, 205, 305, 109).GetScore());
    }

    [Fact]
    public void PkRulesDeckAndComputerPlays()
    {
        // pairs = 2 builds 108 cards, each of 54 ids twice. PopCard past the end returns 0, and
        // cardRemain stays 0.
        PKEngine e = new PKEngine { pairs = 2 };
        e.RandCards();
        Assert.Equal(108, e.cardRemain);
        int[] deck = Enumerable.Range(0, 108).Select(i => e.PopCard()).ToArray();
        Assert.Equal(0, e.PopCard());
        Assert.Equal(0, e.cardRemain);
        Assert.All(deck.GroupBy(c => c), grp => Assert.Equal(2, grp.Count()));
        Assert.Equal(54, deck.Distinct().Count());
        // Against a single 103, the answer from this hand has basePid 7.
        Assert.Equal(7, PKTool.AISearchOut(Cr(103), new[] { 105, 205, 107, 109, 209 }).ConverToCombineResult(new[] { 105, 205, 107, 109, 209 }).basePid);
        Assert.Equal(0, new CardAssist(new[] { 105, 205, 305, 405, 109 }).CalcVWithIndex(0, true));
        Assert.Equal(9, new CardAssist(new[] { 105, 205, 305, 405, 109 }).CalcVWithIndex(4, true));
        for (int i = 0; i < 300; i++)
        {
            e.RandCards();
            // Both hands are ordered by id % 100 and then by id / 100 before the searches.
            int[] a = Enumerable.Range(0, 5).Select(x => e.PopCard()).OrderBy(c => c % 100).ThenBy(c => c / 100).ToArray();
            int[] b = Enumerable.Range(0, 5).Select(x => e.PopCard()).OrderBy(c => c % 100).ThenBy(c => c / 100).ToArray();
            CombineResult first = PKTool.AIFirstOut(a).ConverToCombineResult(a);
            Assert.True(first.isValid());
            // The first round replaces the random hand and lead with a fixed pair.
            if (i == 0)
            {
                (b, first) = (new[] { 102, 106, 206, 306, 407 }, Cr(104, 204, 304, 109));
            }
            CombineResult answer = PKTool.AISearchOut(first, b)?.ConverToCombineResult(b);
            // An answer must be valid and bigger than the lead, though null, meaning no answer, is
            // allowed. The lead and answer go into the failure message.
            Assert.True(answer == null || answer.isValid() && answer.isBiggerThan(first), first + " " + answer);
        }
    }

    int[] Hand(int seat)
    {
        // Returns one pg seat's cards read left to right by local x, not in child order.
        return Find(G + "/user" + seat).GetComponentsInChildren<PGPaiItem>().OrderBy(p => p.transform.localPosition.x).Select(p => p.paiId).ToArray();
    }

    [Fact]
    public void PgRoundDealsArrangesOpensShowsResultAndSaves()
    {
        Open();
        Do("call App/menus/main OnPGClick", "wait 1", "call " + G + " OnStartClick", "wait 1");
        for (int i = 1; i < 4; i++)
        {
            // Seats 1 to 3 show paiId 0 until their cards are opened.
            Assert.All(Hand(i), id => Assert.Equal(0, id));
        }
        int[] h = Hand(0);
        Assert.Equal(4, h.Length);
        Do("call " + G + "/user0/con2/PaiItem2 OnClick", "wait 1");
        // Clicking the card in position 2 moves it to the front and shifts cards 0 and 1 right, so
        // [h0,h1,h2,h3] becomes [h2,h0,h1,h3].
        Assert.Equal(new[] { h[2], h[0], h[1], h[3] }, Hand(0));
        Do("call " + G + " OnPlayerHelpClick", "wait 1");
        // Help lowers the gold shown to 195 and leaves the hand split as (0,1)+(2,3), the split
        // with the highest calcV total of the three possible ones.
        Assert.Equal("195", Txt(G + "/user0/goldText"));
        h = Hand(0);
        int[][] splits = { new[] { 0, 1, 2, 3 }, new[] { 0, 2, 1, 3 }, new[] { 0, 3, 1, 2 } };
        Assert.Equal(splits.Max(s => PGEngine.calcV(h[s[0]], h[s[1]]) + PGEngine.calcV(h[s[2]], h[s[3]])), PGEngine.calcV(h[0], h[1]) + PGEngine.calcV(h[2], h[3]));
        // Seats are opened in turn. 0.3 s after start the player's c1 shows while seat 1 is still
        // hidden; a second later seat 1 is open but seat 3 is not.
        Do("call " + G + " OnStartClick", "wait 0.3");
        Assert.True(On(G + "/user0/c1") && Hand(1).All(id => id == 0));
        Do("wait 1");
        Assert.True(Hand(1).All(id => id > 0) && Hand(3).All(id => id == 0));
        Do("wait 3.7");
        // Five seconds after start the result page shows a countdown at (9). Eight seconds later
        // it reads (1), and one more second closes it.
        Assert.Equal("(9)", Txt("App/menus/pgresult/tTime"));
        int sum = 0;
        for (int i = 0; i < 4; i++)
        {
            string row = "App/menus/pgresult/row" + i, u = G + "/user" + i;
            Assert.Equal(Get<Image>(u + "/c1").sprite.name, Get<Image>(row + "/c1").sprite.name);
            // Each row's first sprite is named by calcV of that seat's first two cards. The row
            // scores must sum to 0, and only row 0 is banker.
            Assert.Equal("Art/Sprite/pai/b/b_" + PGEngine.calcV(Hand(i)[0], Hand(i)[1]), Get<Image>(row + "/c1").sprite.name);
            Assert.Equal(Get<Image>(u + "/c2").color, Get<Image>(row + "/c2").color);
            Assert.Equal(Txt(u + "/goldText"), Txt(row + "/tscore"));
            Assert.Equal(i == 0, On(row + "/goBanker"));
            sum += int.Parse(Txt(row + "/tscore1")) + int.Parse(Txt(row + "/tscore2"));
        }
        Assert.Equal(0, sum);
        Do("wait 8");
        Assert.Equal("(1)", Txt("App/menus/pgresult/tTime"));
        Do("wait 1");
        Assert.False(Exists("App/menus/pgresult"));
        // After the result closes, the banker moves to seat 1. The player's gold is saved as
        // pgScore and shown again after a reopen.
        Assert.True(On(G + "/user1/goBanker") && !On(G + "/user0/goBanker"));
        string total = Txt(G + "/user0/goldText");
        Assert.Equal(total, Saved().pgScore.ToString());
        Open();
        Do("call App/menus/main OnPGClick", "wait 1");
        Assert.Equal(total, Txt(G + "/user0/goldText"));
    }

    // Plays the worst split each round until broke; the help page opens and its closing refills the stake.
    [Fact]
    public void PgBrokeOpensHelpWhoseClosingRefills()
    {
        Open();
        Do("call App/menus/main OnPGClick", "wait 1");
        for (int r = 0; r < 60 && !Exists("App/menus/pghelp"); r++)
        {
            Do("call " + G + " OnStartClick", "wait 1");
            int[] h = Hand(0);
            // Picks the partner j for card 0 that gives the lowest total. j = 1 gives (0,1)+(2,3),
            // j = 2 gives (0,2)+(1,3), and j = 3 gives (0,3)+(1,2).
            int w = new[] { 1, 2, 3 }.OrderBy(j => PGEngine.calcV(h[0], h[j]) + PGEngine.calcV(h[j == 1 ? 2 : 1], h[j == 3 ? 2 : 3])).First();
            // Clicking that card moves it to the front, so it pairs with card 0.
            Find(G + "/user0").GetComponentsInChildren<PGPaiItem>().OrderBy(p => p.transform.localPosition.x).ElementAt(w).OnClick();
            // Each round opens the hands, waits for the result and dismisses it by click. The loop
            // ends when the help page appears or after 60 rounds.
            Do("wait 0.5", "call " + G + " OnStartClick", "wait 6", "call App/menus/pgresult OnClick", "wait 0.5");
            Assert.False(Exists("App/menus/pgresult"));
        }
        // Being broke means negative gold both on screen and in user.dat.
        Assert.True(int.Parse(Txt(G + "/user0/goldText")) < 0);
        Assert.True(Saved().pgScore < 0);
        // Leaving help and starting again refills the gold to 200.
        Do("call App/menus/pghelp OnExitClick", "call " + G + " OnStartClick", "wait 1");
        Assert.False(Exists("App/menus/pghelp"));
        Assert.Equal("200", Txt(G + "/user0/goldText"));
    }

    [Fact]
    public void PgHelpPageScrollsWithinBoundsAndBackCloses()
    {
        Open();
        Do("push pghelp", "wait 1");
        Transform content = Find("App/menus/pghelp/content").transform;
        Do("call App/menus/pghelp OnUpClick", "wait 1");
        // Up stops at -240 and down at 240; further clicks do not move the content past these
        // bounds.
        Assert.Equal(-240f, content.localPosition.y);
        Do("call App/menus/pghelp OnUpClick", "wait 1");
        Assert.Equal(-240f, content.localPosition.y);
        Do("call App/menus/pghelp OnDowClick", "wait 1", "call App/menus/pghelp OnDowClick", "wait 1", "call App/menus/pghelp OnDowClick", "wait 1");
        Assert.Equal(240f, content.localPosition.y);
        // Back closes help and returns to main.
        Do("back", "wait 1");
        Assert.False(Exists("App/menus/pghelp"));
        Assert.True(Exists("App/menus/main"));
    }

    [Fact]
    public void PgRulesValuesSortAndResult()
    {
        // calcV ignores card order, so 13,16 and 16,13 both give 11.
        Assert.Equal(11, PGEngine.calcV(13, 16));
        Assert.Equal(11, PGEngine.calcV(16, 13));
        Assert.Equal(10, PGEngine.calcV(7, 7));
        Assert.Equal(8, PGEngine.calcV(29, 19));
        Assert.Equal(9, PGEngine.calcV(16, 3));
        PGEngine e = new PGEngine();
        int[] cards = { 16, 1, 13, 2 };
        // sort orders the array in place and returns each sorted position's original index.
        // {16,1,13,2} becomes {1,2,16,13}, and {1,3,0,2} says 1 came from index 1, 2 from index 3,
        // 16 from index 0 and 13 from index 2.
        Assert.Equal(new[] { 1, 3, 0, 2 }, e.sort(cards, false));
        Assert.Equal(new[] { 1, 2, 16, 13 }, cards);
        int[][] hands = { new[] { 2, 3, 1, 4 }, new[] { 7, 7, 2, 2 }, new[] { 1, 3, 2, 1 }, new[] { 2, 3, 5, 8 } };
        for (int i = 0; i < 4; i++)
        {
            // Each hand is copied into the user's existing cards array.
            hands[i].CopyTo(e.GetUser(i).cards, 0);
        }
        e.CalcResult();
        e.RecordResult();
        PGUser[] u = Enumerable.Range(0, 4).Select(e.GetUser).ToArray();
        Assert.Equal(new[] { 0, 1, -1, 0 }, u.Select(x => x.flagV1));
        Assert.Equal(new[] { 1, 1, -1, -1 }, u.Select(x => x.flagV2));
        // The seats' pair scores sum to 0 across the table, and totals move from 200 to 210, 220,
        // 180 and 190. isWin is true for the two seats that gained.
        Assert.Equal(new[] { 10, 20, -20, -10 }, u.Select(x => x.score1 + x.score2));
        Assert.Equal(new[] { 210, 220, 180, 190 }, u.Select(x => x.totalScore));
        Assert.Equal(new[] { true, true, false, false }, u.Select(x => x.isWin));
        // lastWinScore is the change since the previous RecordResult. Seat 2 gets 180 − 200 = −20,
        // and after seat 1's total drops by 5, a second record gives −5.
        Assert.Equal(-20, u[2].lastWinScore);
        u[1].totalScore -= 5;
        e.RecordResult();
        Assert.Equal(-5, u[1].lastWinScore);
        // ReFill leaves a total of 180 alone and returns false; at -1 it resets the total to 200
        // and returns true.
        Assert.False(u[2].ReFill());
        Assert.Equal(180, u[2].totalScore);
        u[2].totalScore = -1;
        Assert.True(u[2].ReFill());
        Assert.Equal(200, u[2].totalScore);
    }
}
