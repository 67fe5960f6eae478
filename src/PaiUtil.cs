using System;

/// <summary>
/// Tile rules shared by the P5 and P9 engines. Red tiles are 1-12, a lower id ranking higher; black
/// tiles 1X/2X are worth X, the two of one value equal. A red r and the blacks worth 10 - r (1 and
/// the 9s, 2 and the 8s, 3 and the 7s, 5 and the 5s) are one level and fit together, the red a
/// little above; 16 is a level of its own between 3 and 5, 13 another between 8 and 10. 16 with 13
/// is the "36" pair. A hand is kept strongest first, 0s (empty slots) last. A play is one tile,
/// tiles of one level, or 36 pairs (the strongest); plays of one count rank by their best tile.
/// </summary>
public class PaiUtil
{
	// The rank of an empty slot, and of tiles that make no play.
	protected const int NONE = 99;

	// Lower is stronger: a red ranks 2 * level, a black 2 * level + 1.
	protected static int cardRank(int id)
	{
		if (id == 0)
		{
			return NONE;
		}
		if (id < 13)
		{
			return id * 2;
		}
		return id == 13 ? 19 : (10 - id % 10) * 2 + 1;
	}

	// 1 when a ranks above b, -1 below, 0 equal.
	public int cardCompare(int a, int b)
	{
		return Math.Sign(cardRank(b) - cardRank(a));
	}

	public void cardSort(int[] cards, int n)
	{
		int v, j;
		for (int i = 1; i < n; i++)
		{
			v = cards[i];
			for (j = i; j > 0 && cardCompare(cards[j - 1], v) < 0; j--)
			{
				cards[j] = cards[j - 1];
			}
			cards[j] = v;
		}
	}

	/// <summary>
	/// Puts id into the sorted cards[0..len) behind its equals and returns its slot; a tile ranking
	/// below a full list gets slot len and the list stays as it was.
	/// </summary>
	public int insertCard(int[] cards, int len, int id)
	{
		int i = 0;
		while (i < len && cardCompare(cards[i], id) >= 0)
		{
			i++;
		}
		for (int j = len - 1; j > i; j--)
		{
			cards[j] = cards[j - 1];
		}
		if (i < len)
		{
			cards[i] = id;
		}
		return i;
	}

	// Takes each non-zero out once out of cards[0..len); the rest stay packed in order, 0s behind.
	public void clear_outCard(int[] cards, int len, int[] outs, int outLen)
	{
		int at;
		for (int i = 0; i < outLen; i++)
		{
			at = searchIndex(cards, len, outs[i], 0);
			if (outs[i] != 0 && at >= 0)
			{
				Array.Copy(cards, at + 1, cards, at, len - at - 1);
				cards[len - 1] = 0;
			}
		}
	}

	public void setToZero(int[] cards, int n)
	{
		Array.Clear(cards, 0, n);
	}

	// 1 when both are tiles of one level.
	public int cardCanFit(int a, int b)
	{
		return a != 0 && cardRank(a) / 2 == cardRank(b) / 2 ? 1 : 0;
	}

	// The index of the first v in cards[start..len), or -1.
	public int searchIndex(int[] cards, int len, int v, int start)
	{
		for (int i = start; i < len; i++)
		{
			if (cards[i] == v)
			{
				return i;
			}
		}
		return -1;
	}

	// The first tile in cards[0..cnt) equal in rank to id, or 0.
	public int searchSameID(int[] cards, int cnt, int id)
	{
		for (int i = 0; i < cnt; i++)
		{
			if (cards[i] != 0 && cardCompare(cards[i], id) == 0)
			{
				return cards[i];
			}
		}
		return 0;
	}

	// How many 16-13 pairs cards[0..n) holds.
	public int calc36Cnt(int[] cards, int n)
	{
		int c16 = 0, c13 = 0;
		for (int i = 0; i < n; i++)
		{
			if (cards[i] == 16)
			{
				c16++;
			}
			else if (cards[i] == 13)
			{
				c13++;
			}
		}
		return Math.Min(c16, c13);
	}

	public bool has36(int[] cards, int n)
	{
		return calc36Cnt(cards, n) > 0;
	}

	// 1 when the non-zero tiles of cards make a play.
	public int cardCan_out(int[] cards)
	{
		int n;
		return playRank(cards, cards.Length, out n) < NONE ? 1 : 0;
	}

	// 1 when play is a play of count tiles not smaller than found.
	public int cardsCompare(int[] play, int[] found, int count)
	{
		int n, m;
		int r = playRank(play, play.Length, out n);
		return n == count && r <= playRank(found, found.Length, out m) ? 1 : 0;
	}

	/// <summary>
	/// Writes into found (0s behind) the weakest play of count tiles from the sorted hand that beats
	/// lastOuts[0..count), or any play when isFold is set, and returns 1; 0 when there is none.
	/// </summary>
	public int searchCard(int[] lastOuts, int[] cards, int[] found, int isFold, int count)
	{
		int n, r, best = -1, at = -1;
		int beat = isFold > 0 ? NONE : playRank(lastOuts, count, out n);
		if (count % 2 == 0 && calc36Cnt(cards, cards.Length) * 2 >= count && beat > 0)
		{
			best = 0;
		}
		// One level's tiles lie together, so a window is a play when its ends fit.
		for (int i = 0; i + count <= cards.Length; i++)
		{
			r = cardRank(cards[i]);
			if (r < beat && r >= best && cardCanFit(cards[i], cards[i + count - 1]) > 0)
			{
				best = r;
				at = i;
			}
		}
		if (best < 0)
		{
			return 0;
		}
		setToZero(found, found.Length);
		for (int i = 0; i < count; i++)
		{
			found[i] = at >= 0 ? cards[at + i] : i < count / 2 ? 16 : 13;
		}
		return 1;
	}

	// The rank of the play the non-zero tiles of outs[0..len) make (0 for 36 pairs, else its best
	// tile's), NONE when they make none; n gets their count.
	protected int playRank(int[] outs, int len, out int n)
	{
		int first = 0, fit = 1, r = NONE;
		n = 0;
		for (int i = 0; i < len; i++)
		{
			if (outs[i] != 0)
			{
				if (n++ == 0)
				{
					first = outs[i];
				}
				fit &= cardCanFit(first, outs[i]);
				r = Math.Min(r, cardRank(outs[i]));
			}
		}
		if (n > 0 && calc36Cnt(outs, len) * 2 == n)
		{
			return 0;
		}
		return fit > 0 ? r : NONE;
	}
}

/// <summary>
/// A play: its tiles are outs[0..cnt); a fold is played face down and anything beats it.
/// </summary>
public struct PaiOut
{
	public int[] outs;
	public int cnt;
	public bool isFold;

	public void Alloc(int n)
	{
		outs = new int[n];
		Reset();
	}

	// Makes room when there is none yet: a play of four, or a longer run Pai5Engine.AIFirstOut
	// finds in a two-deck hand of five.
	public void SetCnt(int n)
	{
		if (outs == null)
		{
			outs = new int[Math.Max(n, 4)];
		}
		cnt = n;
	}

	public void Reset()
	{
		Array.Clear(outs, 0, outs.Length);
		cnt = 0;
		isFold = false;
	}

	// A tile past the room is counted but not kept, so such a selection is never a play.
	public void AppendOut(int id)
	{
		if (cnt < outs.Length)
		{
			outs[cnt] = id;
		}
		cnt++;
	}
}

public class Pai5UserData
{
	public int score;
	public int curTick;
}
