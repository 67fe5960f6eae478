using System;

/// <summary>
/// Four seats, each dealt four tiles that make two pairs (tiles 0-1 and 2-3), every pair played
/// against the banker's pair in the same place.
/// </summary>
public class PGEngine
{
    // The three ways to split four tiles into two pairs.
    static int[][] SPLITS = { new int[] { 0, 1, 2, 3 }, new int[] { 0, 2, 1, 3 }, new int[] { 0, 3, 1, 2 } };

    public int scoreX = 10;
    public int bankerIdx;

    protected PGUser[] users = { new PGUser(), new PGUser(), new PGUser(), new PGUser() };

    public PGUser GetUser(int i)
    {
        return users[i];
    }

    public void UpdateBanker()
    {
        for (int i = 0; i < users.Length; i++)
            users[i].isBanker = i == bankerIdx;
    }

    public void CalcNextBanker()
    {
        bankerIdx = (bankerIdx + 1) % users.Length;
    }

    /// <summary>
    /// Deals four tiles to each seat from one shuffled set of the tiles P5 plays with. A tile's
    /// point is its id mod 10, so 16 and 13 are the 6 and the 3 of the 36 pair.
    /// </summary>
    public void SendUserCards()
    {
        Pai5Engine deck = new Pai5Engine();
        deck.ResetCard(1);
        foreach (PGUser u in users)
        {
            for (int i = 0; i < 4; i++)
                u.cards[i] = deck.popCard();
        }
    }

    public void AutoCalcAI()
    {
        foreach (PGUser u in users)
        {
            if (u.isAI)
                sort(u.cards, false);
        }
    }

    /// <summary>
    /// Each pair against the banker's: flag 1 win, 0 tie, -1 loss, scoring flag * scoreX; the banker
    /// takes the opposite of every seat's score, and its flags are the signs of its sums.
    /// </summary>
    public void CalcResult()
    {
        PGUser banker = users[bankerIdx];
        foreach (PGUser u in users)
        {
            u.cardV1 = calcV(u.cards[0], u.cards[1]);
            u.cardV2 = calcV(u.cards[2], u.cards[3]);
        }

        banker.score1 = banker.score2 = 0;
        foreach (PGUser u in users)
        {
            if (u == banker)
                continue;
            u.flagV1 = Math.Sign(u.cardV1 - banker.cardV1);
            u.flagV2 = Math.Sign(u.cardV2 - banker.cardV2);
            u.score1 = u.flagV1 * scoreX;
            u.score2 = u.flagV2 * scoreX;
            banker.score1 -= u.score1;
            banker.score2 -= u.score2;
        }
        banker.flagV1 = Math.Sign(banker.score1);
        banker.flagV2 = Math.Sign(banker.score2);

        foreach (PGUser u in users)
            u.totalScore += u.score1 + u.score2;
    }

    /// <summary>
    /// The change since the last record, so a help bought this round counts too.
    /// </summary>
    public void RecordResult()
    {
        foreach (PGUser u in users)
        {
            u.lastWinScore = u.totalScore - u.lastScore;
            u.lastScore = u.totalScore;
        }
    }

    /// <summary>
    /// Arranges cards in place into the split whose two pair values add up to the most (then the
    /// one with the bigger top pair), the bigger pair first when bigFirst, else last. Returns the
    /// order applied: slot i took the tile that was at order[i].
    /// </summary>
    public int[] sort(int[] cards, bool bigFirst)
    {
        int[] best = null;
        int bestKey = -1;
        foreach (int[] s in SPLITS)
        {
            int v1 = calcV(cards[s[0]], cards[s[1]]);
            int v2 = calcV(cards[s[2]], cards[s[3]]);
            int key = (v1 + v2) * 16 + Math.Max(v1, v2);
            if (key > bestKey)
            {
                bestKey = key;
                best = (v1 >= v2) == bigFirst ? new int[] { s[0], s[1], s[2], s[3] } : new int[] { s[2], s[3], s[0], s[1] };
            }
        }
        PGUser.ChangeCards(cards, best);
        return best;
    }

    /// <summary>
    /// A pair's value, the bigger winning: 11 for the 36 pair (16 and 13), 10 for two equal tiles,
    /// else the tiles' points added, mod 10. The badge sprite is "b_" + value.
    /// </summary>
    public static int calcV(int c1, int c2)
    {
        if (Math.Min(c1, c2) == 13 && Math.Max(c1, c2) == 16)
            return 11;
        if (c1 == c2)
            return 10;
        return (c1 + c2) % 10;
    }
}

public class PGUser
{
    // What a seat starts with and gets back when broke; UserVO.pgScore starts at it too.
    public const int START_SCORE = 200;

    public bool isAI;
    public int[] cards = new int[4];
    public int totalScore = START_SCORE;
    public int lastScore = START_SCORE;
    public int lastWinScore;
    public bool isBanker;
    public int imgId;
    public int cardV1, cardV2;
    public int flagV1, flagV2;
    public int score1, score2;

    public bool isWin
    {
        get { return lastWinScore > 0; }
    }

    /// <summary>
    /// Below zero the seat gets its stake back, not counted as a win; true only then.
    /// </summary>
    public bool ReFill()
    {
        if (totalScore >= 0)
            return false;
        lastScore = totalScore = START_SCORE;
        return true;
    }

    public void ChangeCards(int[] order)
    {
        ChangeCards(cards, order);
    }

    /// <summary>
    /// Slot i takes the tile that was at order[i].
    /// </summary>
    public static void ChangeCards(int[] cards, int[] order)
    {
        Array.ConvertAll(order, i => cards[i]).CopyTo(cards, 0);
    }
}
