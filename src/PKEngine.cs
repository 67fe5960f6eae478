using System;
using System.Collections.Generic;
using RennoTo.Util;

/// <summary>
/// The deck: pairs sets of 54 cards. Suits are types 1 to 4 with ranks 1 to 13; the two jokers are
/// types 5 and 6, both of rank 20, so they beat every suit card and tie with each other, since
/// PKTool compares ranks only.
/// </summary>
public class PKEngine
{
    public const int JOKER_RANK = 20;

    public int pairs = 1;
    public int cardRemain { get; protected set; }

    protected int[] cards = new int[0];

    public void RandCards()
    {
        List<int> list = new List<int>();
        for (int n = 0; n < pairs; n++)
        {
            for (int t = 1; t <= 4; t++)
            {
                for (int r = 1; r <= 13; r++)
                    list.Add(t * 100 + r);
            }
            list.Add(500 + JOKER_RANK);
            list.Add(600 + JOKER_RANK);
        }
        cards = list.ToArray();
        Random.Shared.Shuffle(cards);
        cardRemain = cards.Length;
    }

    /// <summary>
    /// Deals from the front; 0 once the deck is empty.
    /// </summary>
    public int PopCard()
    {
        return cardRemain > 0 ? cards[cards.Length - cardRemain--] : 0;
    }

    /// <summary>
    /// Logs the cards left, in dealing order.
    /// </summary>
    public void LogCards()
    {
        KDebug.Log("PK cards {0}: {1}", cardRemain, PKTool.CardString(cards, cards.Length - cardRemain, cardRemain));
    }
}

/// <summary>
/// One play found in a hand: indexs are hand positions, kept ascending (hand order).
/// </summary>
public class SearchResult
{
    public int basePid;
    public int mainValue;
    public int mainCount;
    public int start;
    public string modeString;

    protected List<int> list;

    public SearchResult(int size)
    {
        list = new List<int>(size);
    }

    public int[] indexs
    {
        get { return list.ToArray(); }
    }

    public void AddIndex(int[] idxs)
    {
        list.AddRange(idxs);
        list.Sort();
    }

    public void AddIndex(int start, int count)
    {
        for (int i = 0; i < count; i++)
            list.Add(start + i);
        list.Sort();
    }

    /// <summary>
    /// Logs when the cards, read in hand order as the player's are, do not make modeString:
    /// the search treats "AAAx" and "xAAA" alike, the comparison does not.
    /// </summary>
    public void TestCards(int[] cards)
    {
        int[] picked = PickCards(cards);
        CombineResult cr = PKTool.CalcCombineResult(picked);
        if (cr.modelString != modeString)
            KDebug.Log("SearchResult {0}: cards {1} make {2}", modeString, PKTool.CardString(picked, 0, picked.Length), cr.modelString);
    }

    public CombineResult ConverToCombineResult(int[] cards)
    {
        return PKTool.CalcCombineResult(PickCards(cards));
    }

    protected int[] PickCards(int[] cards)
    {
        return Array.ConvertAll(indexs, i => cards[i]);
    }
}

/// <summary>
/// Costs of plays in one hand, for the computer's search: a card costs its rank, and each other
/// card of its rank in the hand adds more than any rank, so breaking a pair or more comes last.
/// </summary>
public class CardAssist
{
    const int GROUP_COST = PKEngine.JOKER_RANK;

    protected int[] cards;

    public CardAssist(int[] cards)
    {
        this.cards = cards;
    }

    /// <summary>
    /// 0 for a card of a four-of-a-kind when skipBomb is set, which drops that play.
    /// </summary>
    public int CalcVWithIndex(int index, bool skipBomb)
    {
        int same = 0;
        foreach (int c in cards)
        {
            if (PKTool.IsSame(c, cards[index]))
                same++;
        }
        if (skipBomb && same >= 4)
            return 0;

        return PKTool.GetPID(cards[index]) + (same - 1) * GROUP_COST;
    }

    /// <summary>
    /// The index into candidates of the cheapest group of length cards.
    /// </summary>
    public int AISelect(int[] candidates, int length)
    {
        int best = 0, bestV = int.MaxValue;
        for (int i = 0; i < candidates.Length; i++)
        {
            int v = 0;
            for (int j = 0; j < length; j++)
                v += CalcVWithIndex(candidates[i] + j, false);
            if (v < bestV)
            {
                best = i;
                bestV = v;
            }
        }
        return best;
    }
}
