/*
 * Holds a player's score and hand of card ids; removal zeroes cards by index, then compacts the
 * list.
 */
using System.Collections.Generic;

public class PKUser
{
    public PKUser()
    {
        this.cards = new List<int>();
    }

    public int score { get; set; }

    public List<int> cards {get; protected set;}

    public void RemoveCardByIdx(int[] idxs)
    {
        // All indices are zeroed before anything is removed, so removals cannot shift the later
        // indices.
        foreach (int ii in idxs)
            cards[ii] = 0;

        ClearZero();
    }

    protected void ClearZero()
    {
        int ii = 0;
        while(ii <cards.Count)
        {
            if (cards[ii] == 0)
                cards.RemoveAt(ii);
            else
                ii++;
        }
    }

    public void SortCards()
    {
        PKTool.SortCards(cards,true);
    }

    public void AddCard(int c)
    {
        cards.Add(c);
    }
}
