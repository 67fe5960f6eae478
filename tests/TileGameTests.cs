/*
 * Drives the two tile-game screens through the host's command lines and checks their state by
 * reading scene objects by path, then checks the rule and engine classes directly. Tiles and
 * Sorted turn a container's visible children into paths, and the small readers (Id, Text, Num, Y,
 * On, Col) read a tile id, a text, a number, a height or a visibility from such a path. PlayP9 and
 * PlayP5 repeat one step of the player's turn and then game time until the start control shows
 * again. They keep lastHelp and fold in fields, so these carry over from one hand or game to the
 * next within a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RennoTo.Util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TileGameTests : SceneTest
{
    const string P9 = "App/menus/play/", P5 = "App/menus/p5play/";
    const string Hand9 = P9 + "player/dragContainer/cardContainer", Hand5 = P5 + "user/dragContainer/itemContainer";
    const string Wrong = "These cards are not a valid combination.";
    /// <summary>
    /// Seat order here sets the index 0 to 2 used by Col, the tick arrays and the banker.
    /// </summary>
    static readonly string[] Seats9 = { "player", "east", "west" }, Seats5 = { "user", "east", "west" };

    static UserItem Player => Get<PPlayController>("App/menus/play").player;

    static P5UserItem User => Get<P5UserItem>(P5 + "user");

    static bool[] Picked(List<string> hand) => hand.Select(p => Get<PNewItem>(p).selected).ToArray();

    // A non-public field, for what the screen does not show.
    static T Inner<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    // How many of this red tile the engine counts as not yet played.
    static int Unplayed(int id) => Inner<List<int>>(User.engine, "rFlagList").Count(c => c == id);

    /// <summary>
    /// Returns the paths of the active children only. A child whose name repeats that of earlier
    /// siblings gets "#k", where k counts those siblings whether shown or hidden, so three children
    /// named "a" give "a", "a#1" and "a#2".
    /// </summary>
    static List<string> Tiles(string box)
    {
        Transform t = Find(box).transform;
        List<string> r = new List<string>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            int k = Enumerable.Range(0, i).Count(j => t.GetChild(j).name == c.name);
            if (c.gameObject.activeSelf)
            {
                r.Add(box + "/" + c.name + (k > 0 ? "#" + k : ""));
            }
        }
        return r;
    }

    /// <summary>
    /// Orders the tiles by their local x, left to right on screen, whatever their order among the
    /// children.
    /// </summary>
    static List<string> Sorted(string box) => Tiles(box).OrderBy(p => Find(p).transform.localPosition.x).ToList();

    /// <summary>
    /// The tile id is the number after the sprite's path prefix; a name without a number there
    /// makes int.Parse throw.
    /// </summary>
    static int Id(string p) => int.Parse(Get<Image>(p).sprite.name.Substring("Art/sprite/pai/".Length));

    static string Text(string p) => Get<Text>(p).text;

    static int Num(string p) => int.Parse(Text(p));

    static float Y(string p) => Find(p).transform.localPosition.y;

    static bool On(string p) => Find(p).activeSelf;

    static int[] Col(string field) => Seats9.Select(s => Num(P9 + s + "/scoreCol/" + field)).ToArray();

    /// <summary>
    /// Builds a play with room for four tiles, then appends the ids in order.
    /// </summary>
    static PaiOut Po(params int[] ids)
    {
        PaiOut po = new PaiOut();
        po.Alloc(4);
        foreach (int id in ids)
        {
            po.AppendOut(id);
        }
        return po;
    }

    /// <summary>
    /// Set once the last-help tip has been seen, so that check runs once per test; the score-rule
    /// test asserts it was reached.
    /// </summary>
    bool lastHelp;

    // Plays each hand out; checks the sound of each computer seat after the player, and the last-help tip once help counts.
    void PlayP9()
    {
        // At most 100 steps of half a second; the loop ends when the start button shows again,
        // which marks the end of the hand.
        for (int i = 0; i < 100 && !On(P9 + "btn_start"); i++)
        {
            if (Player.isTurn)
            {
                List<string> hand = Tiles(Hand9);
                // West's tile count on the table: 0 means the player leads, otherwise the player
                // must answer with that many tiles.
                int n = Tiles(P9 + "west/cardContainer").Count;
                // Seats with no tile on the table yet, which will play after the player in this
                // trick.
                string[] after = new[] { "east", "west" }.Where(s => Tiles(P9 + s + "/cardContainer").Count == 0).ToArray();
                Do("call App/menus/play OnClickHelp", "wait 0.2");
                if (n == 0)
                {
                    Do("tap " + hand[0], "call App/menus/play OnClick_Out");
                }
                else if (On(P9 + "btn_out"))
                {
                    // When a play can beat the table, help raises exactly n tiles above height
                    // 100.
                    Assert.Equal(n, hand.Count(p => Y(p) > 100));
                    // Help runs out after enough presses: ten more presses leave the tip shown
                    // with the out button still available.
                    if (!lastHelp && Num(P9 + "player/scoreCol/t_score") > 200)
                    {
                        Do(Enumerable.Repeat("call App/menus/play OnClickHelp", 10).ToArray());
                        Assert.True(On(P9 + "go_tip") && On(P9 + "btn_out"));
                        Assert.Equal("That was your last help for this game.", Text(P9 + "go_tip/t_tip"));
                        lastHelp = true;
                    }
                }
                else
                {
                    // No beating play exists, so the last n tiles are picked and folded.
                    Do("tap " + hand[hand.Count - n] + " " + hand[hand.Count - 1], "call App/menus/play OnClick_Fold");
                }
                // The help branch only raises tiles, so Out is pressed here to play them.
                if (Player.isTurn)
                {
                    Do("call App/menus/play OnClick_Out");
                }
                Assert.False(Player.isTurn);
                Assert.DoesNotContain("SHIT", Printed());
                // Allows 0.8 s for each seat still to play plus 0.4 s; with both seats left that
                // is 2.0 s.
                Do("wait " + (0.8 * after.Length + 0.4));
                string[] sfx = Printed().Split('\n').Where(l => l.StartsWith("audio play Audio/")).Select(l => l.Substring("audio play Audio/".Length).Trim()).ToArray();
                // For each later seat, in order, a face-down tile (id 0) means a fold sound and
                // any other tile an out sound.
                Assert.Equal(after.Select(s => Id(Tiles(P9 + s + "/cardContainer")[0]) == 0 ? "fold" : "out"), sfx);
            }
            Do("wait 0.5");
        }
        Assert.True(On(P9 + "btn_start"));
    }

    // Checks lastWinScore and the totals against the rule and returns the next banker.
    static int CheckScoresAndNextBanker(int banker, int[] before)
    {
        int[] t = Col("t_tick"), last = Col("t_last");
        // w is the first seat with the most ticks, and s doubles for each tick above four: 6 ticks
        // give s = 4, and 5 or fewer give s = 1.
        int w = Array.IndexOf(t, t.Max()), s = 1 << Math.Max(0, t[w] - 4);
        int[] want = new int[3];
        for (int i = 0; i < 3 && t[w] >= 5; i++)
        {
            // Only a winner with 5 or more ticks scores. A winner who is banker gets 2s and each
            // other seat -s. Otherwise the winner gets 3s/2, the banker -s and the third seat
            // -s/2. With s = 4, w = 1 and banker 0 the row is {-4, 6, -2}, and integer division
            // turns s = 1 into {-1, 1, 0}.
            want[i] = i == w ? (w == banker ? 2 * s : s * 3 / 2) : i == banker || w == banker ? -s : -s / 2;
        }
        Assert.InRange(t.Sum(), 8, 10);
        Assert.Equal(want, last);
        Assert.Equal(before.Zip(last, (a, b) => a + b), Col("t_score"));
        // On a draw the banker moves to the next seat; otherwise the winner becomes banker.
        return t[w] < 5 ? (banker + 1) % 3 : w;
    }

    [Fact]
    public void P9HandIsDealtPlayedScoredAndSaved()
    {
        Open();
        Do("call App/menus/main OnPai9Click", "wait 1", "call App/menus/play OnClick_Start", "wait 1");
        List<string> hand = Tiles(Hand9);
        Assert.Equal(Player.userData.cards, hand.Select(Id));
        Do("call App/menus/play OnClickHelp");
        Assert.StartsWith("You lead", Text(P9 + "go_tip/t_tip"));
        float y = Y(hand[0]);
        // One tap on tile 0 and one on tiles 6 and 7 lift each of them by 40; the other tiles stay
        // put.
        Do("tap " + hand[0], "tap " + hand[6] + " " + hand[7], "wait 0.2");
        Assert.Equal(new[] { y + 40, y, y + 40, y + 40 }, new[] { 0, 1, 6, 7 }.Select(i => Y(hand[i])));
        Assert.Equal(Wrong, Text(P9 + "go_tip/t_tip"));
        // An invalid pick is refused: the turn stays with the player and the tip stays.
        Do("call App/menus/play OnClick_Out");
        Assert.True(Player.isTurn);
        Assert.Equal(Wrong, Text(P9 + "go_tip/t_tip"));
        Do("tap " + hand[7] + " " + hand[6], "call App/menus/play OnClick_Out", "wait 2");
        Assert.False(Player.isTurn);
        Assert.Single(Tiles(P9 + "east/cardContainer"));
        Assert.Single(Tiles(P9 + "west/cardContainer"));
        PlayP9();
        // Seat 0 is banker in the first hand, and the player starts from 200 points.
        CheckScoresAndNextBanker(0, new[] { 200, 0, 0 });
        int score = Num(P9 + "player/scoreCol/t_score");
        // The total is saved as p9Score in user.dat, and opening a fresh scene reads it back.
        Assert.Contains("\"p9Score\":" + score, File.ReadAllText(Path.Combine(dataDir, "user.dat")));
        Open();
        Do("call App/menus/main OnPai9Click", "wait 1");
        Assert.Equal(score, Num(P9 + "player/scoreCol/t_score"));
    }

    [Fact]
    public void P9ScoreRuleDrawsBankerWinsAndOtherWinsOverHands()
    {
        // A saved score of 300 keeps the player above the 200 needed for the last-help check in
        // PlayP9.
        KJSON.WriteFile(Path.Combine(dataDir, "user.dat"), new UserVO { p9Score = 300 });
        Open();
        Do("call App/menus/main OnPai9Click", "wait 1");
        int banker = 0;
        HashSet<int> seen = new HashSet<int>();
        // Plays up to 150 hands until a draw (0), a banker win (1) and a win by another seat (2)
        // have each been seen.
        for (int h = 0; h < 150 && seen.Count < 3; h++)
        {
            int[] before = Col("t_score");
            Do("call App/menus/play OnClick_Start", "wait 2");
            bool east = Tiles(P9 + "east/cardContainer").Count > 0, west = Tiles(P9 + "west/cardContainer").Count > 0;
            // The banker leads, so after the start only the banker's seat has a tile on the table;
            // seat 0 is the player, whose turn it then is.
            Assert.Equal(banker, east ? 1 : west ? 2 : 0);
            Assert.True(Player.isTurn);
            PlayP9();
            int[] t = Col("t_tick");
            seen.Add(t.Max() < 5 ? 0 : Array.IndexOf(t, t.Max()) == banker ? 1 : 2);
            banker = CheckScoresAndNextBanker(banker, before);
        }
        Assert.Equal(3, seen.Count);
        Assert.True(lastHelp);
    }

    // Every other lead, from the first game's second, is a fold of the best tile; the others play
    // the weakest red tile.
    bool fold = true;

    // Plays a P5 game to its end; in step mode each trick's float and ticks are checked. A led
    // fold stays the round's highest play, folded, till east beats it face up; a red tile led is
    // off the engine's unplayed list.
    void PlayP5(HashSet<string> seen)
    {
        // table holds each seat's tiles of the last trick, and prev the tick counts before it.
        // rules is a separate engine, used only to compute bonus ticks.
        List<int>[] table = null;
        int[] prev = new int[3];
        Pai5Engine rules = new Pai5Engine();
        for (int i = 0; i < 400 && !On(P5 + "go_start"); i++)
        {
            if (User.isTurn)
            {
                List<string> hand = Sorted(Hand5);
                // m is how many hand tiles stay left of the answer; when leading, n is 0 and m is
                // the whole hand.
                int n = Tiles(P5 + "west/outContainer").Count, m = hand.Count - n;
                if (n == 0)
                {
                    fold = !fold;
                    // A fold takes the leftmost tile. An out takes the rightmost tile with id
                    // below 13 or, if there is none, the rightmost tile.
                    string t = fold ? hand[0] : hand.LastOrDefault(p => Id(p) < 13) ?? hand[m - 1];
                    int id = Id(t), left = Unplayed(id);
                    Do("tap " + t, "call App/menus/p5play OnClick_" + (fold ? "Fold" : "Out"));
                    // Only an out of a tile with id 12 or lower takes one off the engine's
                    // unplayed count; a fold and higher ids leave it alone.
                    Assert.Equal(fold || id > 12 ? left : left - 1, Unplayed(id));
                    Assert.True(!fold || Inner<PaiOut>(Get<P5PlayController>("App/menus/p5play"), "curMaxOut").isFold);
                }
                else
                {
                    if (m > 0)
                    {
                        // Tapping hand[m-1] with the last tile picks every tile between them, n+1
                        // in all, which is one more than on the table; tapping hand[m-1] again
                        // leaves the last n picked.
                        Do("tap " + hand[m - 1] + " " + hand[hand.Count - 1]);
                        Assert.Equal(hand.Select((p, j) => j >= m - 1), Picked(hand));
                        Assert.Equal("You selected more cards than the play on the table.", Text(P5 + "go_tip/t_tip"));
                        Do("tap " + hand[m - 1]);
                        seen.Add("more");
                    }
                    else
                    {
                        Do(hand.Select(p => "tap " + p).ToArray());
                    }
                    // A fold is refused while the user can beat the table; then help has raised
                    // exactly n tiles above height 1, and Out plays them.
                    Do("call App/menus/p5play OnClick_Fold", "wait 0.3");
                    if (User.isTurn)
                    {
                        Assert.StartsWith("You can beat", Text(P5 + "go_tip/t_tip"));
                        Assert.Equal(n, hand.Count(p => Y(p) > 1));
                        Do("wait 1", "call App/menus/p5play OnClick_Out");
                        seen.Add("biggest");
                    }
                }
                Assert.False(User.isTurn);
                // Waits up to 4 s, in 0.1 s steps, until every seat shows a play.
                for (int k = 0; k < 40 && Seats5.Any(s => Tiles(P5 + s + "/outContainer").Count == 0); k++)
                {
                    Do("wait 0.1");
                }
                table = Seats5.Select(s => Tiles(P5 + s + "/outContainer").Select(Id).ToList()).ToArray();
                Assert.All(table, Assert.NotEmpty);
                Assert.False(n == 0 && fold && table[1][0] == 0);
            }
            // The next button shows when a trick is finished and scored.
            if (On(P5 + "btnNext"))
            {
                int[] ticks = Enumerable.Range(0, 3).Select(s => Num(P5 + "pSender/goInfo/tick" + s)).ToArray();
                string f = Tiles(P5 + "pSender").Single(p => p.Contains("FloatText"));
                // Exactly one seat's ticks changed; the float text is a sign followed by the gain,
                // parsed from its second character.
                int w = Enumerable.Range(0, 3).Single(s => ticks[s] != prev[s]), k = int.Parse(Text(f + "/fText").Substring(1));
                Assert.Equal(prev[w] + k, ticks[w]);
                prev = ticks;
                // The gain is the winner's tile count plus the engine's bonus, so a winning play
                // of 16 and 13 gives 2 + 1 = 3.
                Assert.Equal(table[w].Count + rules.calcExtraTick(Po(table[w].ToArray())), k);
                Assert.True(Find(f).transform.localPosition.y > Find(P5 + "pSender/float" + w).transform.localPosition.y);
                seen.Add("next" + k);
                Do("call App/menus/p5play OnClick_Next");
                Assert.False(On(P5 + "btnNext"));
            }
            Do("wait 0.3");
        }
        // At the end the start panel is back, the counter is hidden and every hand is empty.
        Assert.True(On(P5 + "go_start"));
        Assert.False(On(P5 + "pSender/goCon"));
        Assert.All(new[] { Hand5, P5 + "east/itemContainer", P5 + "west/itemContainer" }, b => Assert.Empty(Tiles(b)));
    }

    [Fact]
    public void P5GamesWithOneAndTwoDecksPlayToTheEnd()
    {
        Open();
        // The test toggle is switched off before the first game and on for the second, where the
        // slider asks for 2.
        Do("call App/menus/main OnP5Click", "wait 1", "set " + P5 + "toogleTest false", "call App/menus/p5play OnClick_Start", "wait 3");
        // 15 tiles remain on the counter after the deal, and 45 in the two-deck game.
        Assert.Equal("15", Text(P5 + "pSender/goCon/txtCnt"));
        List<string> hand = Sorted(Hand5);
        Assert.Equal(User.cardList, hand.Select(Id));
        // Both computer hands show face down, as id 0, and hold 10 tiles together.
        Assert.All(Tiles(P5 + "east/itemContainer").Concat(Tiles(P5 + "west/itemContainer")), p => Assert.Equal(0, Id(p)));
        Assert.Equal(10, Tiles(P5 + "east/itemContainer").Count + Tiles(P5 + "west/itemContainer").Count);
        // Here a two-tile tap on adjacent tiles 3 and 4 picks just those two, next to tile 0.
        Do("tap " + hand[0], "tap " + hand[3] + " " + hand[4]);
        Assert.Equal(new[] { true, false, false, true, true }, Picked(hand));
        Assert.Equal(Wrong, Text(P5 + "go_tip/t_tip"));
        Do("call App/menus/p5play OnClick_Out");
        Assert.True(User.isTurn);
        Assert.Equal(Wrong, Text(P5 + "go_tip/t_tip"));
        Do("tap " + hand[0], "tap " + hand[4] + " " + hand[3]);
        HashSet<string> seen = new HashSet<string>();
        PlayP5(seen);
        int ticks = Enumerable.Range(0, 3).Sum(s => Num(P5 + "pSender/goInfo/tick" + s));
        // A one-deck game ends with 10 to 20 ticks in all; the two-deck game ends with 20 to 40.
        Assert.InRange(ticks, 10, 20);
        Do("set " + P5 + "toogleTest true", "set " + P5 + "go_start/sliderCnt 2");
        Assert.Equal("2", Text(P5 + "go_start/sliderText"));
        Do("call App/menus/p5play OnClick_Start", "wait 3");
        Assert.Equal("45", Text(P5 + "pSender/goCon/txtCnt"));
        PlayP5(seen);
        Assert.InRange(Enumerable.Range(0, 3).Sum(s => Num(P5 + "pSender/goInfo/tick" + s)), 20, 40);
        // Across both games the user had to beat a play at least once and picked one tile too many
        // at least once.
        Assert.Subset(seen, new HashSet<string> { "more", "biggest" });
        Assert.Contains(seen, s => s.StartsWith("next"));
    }

    [Fact]
    public void TileOrderSortAndInsert()
    {
        PaiUtil u = new PaiUtil();
        Assert.Equal(new[] { 1, 1, 0, -1, 1, 1, -1 }, new[] { (1, 2), (1, 29), (19, 29), (29, 1), (3, 16), (16, 5), (13, 8) }.Select(p => u.cardCompare(p.Item1, p.Item2)));
        Assert.Equal(1, u.cardCompare(13, 10));
        int[] cards = { 0, 13, 5, 0, 19, 1, 16, 10 };
        u.cardSort(cards, 8);
        // The sort orders by cardCompare from high to low and puts the zeros last.
        Assert.Equal(new[] { 1, 19, 16, 5, 13, 10, 0, 0 }, cards);
        cards = new[] { 1, 29, 5, 6, 0 };
        // 19 goes in at index 2, and the tiles after it shift right, pushing out the trailing 0;
        // 12 returns 5, the count, and leaves the array as it is.
        Assert.Equal(2, u.insertCard(cards, 5, 19));
        Assert.Equal(5, u.insertCard(cards, 5, 12));
        Assert.Equal(new[] { 1, 29, 19, 5, 6 }, cards);
    }

    [Fact]
    public void PlaysAreCheckedComparedAndSearched()
    {
        PaiUtil u = new PaiUtil();
        // Plays are four slots padded with zeros; 1 marks a valid play, and an all-zero play is
        // invalid.
        Assert.Equal(new[] { 1, 1, 0, 1, 0, 0 }, new[] { new[] { 0, 5, 0, 0 }, new[] { 1, 29, 19, 1 }, new[] { 1, 2, 0, 0 }, new[] { 16, 13, 0, 0 }, new[] { 16, 5, 0, 0 }, new int[4] }.Select(u.cardCan_out));
        Assert.Equal(new[] { 2, 1, 0 }, new[] { new[] { 16, 13, 13, 16 }, new[] { 16, 16, 13, 0 }, new[] { 16, 2, 0, 0 } }.Select(c => u.calc36Cnt(c, 4)));
        Assert.Equal(1, u.cardsCompare(new[] { 1, 0, 0, 0 }, new[] { 18, 0, 0, 0 }, 1));
        // Two equal single tiles also compare as 1.
        Assert.Equal(1, u.cardsCompare(new[] { 18, 0, 0, 0 }, new[] { 18, 0, 0, 0 }, 1));
        Assert.Equal(0, u.cardsCompare(new[] { 3, 0, 0, 0 }, new[] { 18, 0, 0, 0 }, 1));
        Assert.Equal(0, u.cardsCompare(new[] { 1, 29, 0, 0 }, new[] { 18, 0, 0, 0 }, 1));
        int[] hand = { 1, 29, 2, 18, 3, 5, 6, 13 }, x = new int[4];
        // searchCard fills x with a play from the hand that answers the first argument and returns
        // 1, or returns 0 if none is found.
        Assert.Equal(1, u.searchCard(new[] { 3, 0, 0, 0 }, hand, x, 0, 1));
        Assert.Equal(new[] { 18, 0, 0, 0 }, x);
        Assert.Equal(1, u.searchCard(new[] { 2, 18, 0, 0 }, hand, x, 0, 2));
        Assert.Equal(new[] { 1, 29, 0, 0 }, x);
        // The fourth argument changes the search: with 0 nothing answers a single 1, with 1 the 13
        // is found.
        Assert.Equal(0, u.searchCard(new[] { 1, 0, 0, 0 }, hand, x, 0, 1));
        Assert.Equal(1, u.searchCard(new[] { 1, 0, 0, 0 }, hand, x, 1, 1));
        Assert.Equal(new[] { 13, 0, 0, 0 }, x);
        Assert.Equal(1, u.searchCard(new[] { 1, 29, 0, 0 }, hand, x, 1, 2));
        Assert.Equal(new[] { 2, 18, 0, 0 }, x);
        Assert.Equal(1, u.searchCard(new[] { 1, 29, 0, 0 }, new[] { 1, 16, 5, 13, 0 }, x, 0, 2));
        Assert.Equal(new[] { 16, 13, 0, 0 }, x);
    }

    [Fact]
    public void P5EngineBonusLeadChecksAndFold()
    {
        Pai5Engine e = new Pai5Engine();
        // Bonus ticks for seven plays: three give none, the others give 1 to 3.
        Assert.Equal(new[] { 1, 3, 2, 2, 1, 0, 0 }, new[] { Po(16, 13), Po(16, 16, 13, 13), Po(1, 1, 1, 1), Po(29, 19, 29, 19), Po(1, 1, 29, 19), Po(1, 29), Po(5) }.Select(e.calcExtraTick));
        e.ResetCard(1);
        // After resetting with one deck, 30 tiles remain.
        Assert.Equal(30, e.cardRemain);
        Assert.Equal(new[] { true, true, false, true, false }, new[] { 29, 19, 28, 12, 13 }.Select(e.CanCardOut));
        // Each CalcFlag marks the tiles it is given as played, which changes the CanCardOut
        // answers that follow.
        e.CalcFlag(new[] { 29, 0, 19, 28 }, 4);
        Assert.Equal(new[] { true, false }, new[] { 18, 27 }.Select(e.CanCardOut));
        e.CalcFlag(new[] { 18, 27, 17, 16, 25, 15 }, 6);
        Assert.True(e.CanCardOut(13));
        e.CalcFlag(new[] { 13 }, 1);
        // With the hand shown, the computer's lead is a single 12 played face up.
        PaiOut lead = e.AIFirstOut(new[] { 10, 12, 0, 0, 0 }, 2);
        Assert.Equal((1, 12, false), (lead.cnt, lead.outs[0], lead.isFold));
        // The computer's fold is two tiles, the 5 then the 3.
        PaiOut f = e.AIFold(new[] { 1, 2, 3, 5, 6 }, 4, 2);
        Assert.True(f.isFold);
        Assert.Equal(new[] { 5, 3 }, f.outs.Take(f.cnt));
    }

    [Fact]
    public void P9DealAndClearOut()
    {
        PaiEngine e = new PaiEngine();
        e.randWithCards();
        Pai9User[] seats = { e.player, e.ai1, e.ai2 };
        int[] all = seats.SelectMany(s => s.cards).ToArray();
        Assert.Equal(PaiEngine.TOTAL_CARD, all.Length);
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 5, 5, 6, 6, 7, 7, 8, 8, 10, 10, 13, 16, 17, 18, 19, 27, 28, 29 }, all.OrderBy(c => c));
        // Each seat holds BASE_CARD tiles, ordered so that cardCompare never finds a later tile
        // higher than the one before.
        Assert.All(seats, s => Assert.True(s.cardRemain == PaiEngine.BASE_CARD && s.cards.Zip(s.cards.Skip(1), e.cardCompare).All(c => c >= 0)));
        Assert.Equal(new[] { 29, 19, 28, 18, 27, 17, 16, 13 }, e.bFlags);
        // rFlags holds 16 entries with ids from 1 to 12.
        Assert.Equal(16, e.rFlags.Count(c => c > 0 && c < 13));
        e.clearBFlags(new[] { 29, 19, 0, 0 });
        Assert.Equal(new[] { 1, 1, 0 }, new[] { 28, 5, 27 }.Select(c => e.bcardCan_out(e.bFlags, c)));
        Pai9User u = e.player;
        Array.Copy(new[] { 1, 29, 2, 18, 3, 5, 6, 13 }, u.cards, 8);
        Array.Copy(new[] { 29, 3, 0, 0 }, u.outCards, 4);
        // clearOut removes the two played tiles from the hand, moves the rest left in order,
        // zero-fills the tail and lowers cardRemain from 8 to 6.
        u.clearOut(2);
        Assert.Equal(new[] { 1, 2, 18, 5, 6, 13, 0, 0 }, u.cards);
        Assert.Equal(6, u.cardRemain);
    }
}
