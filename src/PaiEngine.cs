using System;

/// <summary>
/// The P9 hand: TOTAL_CARD tiles dealt BASE_CARD to each of three seats, played in tricks of one
/// to BASE_OUT_CARD tiles. bFlags and rFlags hold the black and red tiles not yet played, strongest
/// first, a played one cleared to 0.
/// </summary>
public class PaiEngine : PaiUtil
{
	public const int BASE_CARD = 8;
	public const int BASE_OUT_CARD = 4;
	public const int TOTAL_CARD = BASE_CARD * 3;

	// P5's black tiles without the 5s, then two of each of the eight strongest reds.
	static readonly int[] deck = {29,19,28,18,27,17,16,13, 1,1,2,2,3,3,5,5,6,6,7,7,8,8,10,10};

	public Pai9User player;
	public Pai9User ai1;
	public Pai9User ai2;
	// The trick's tile count and its highest play so far.
	public int curOutNum;
	public int[] maxOut;
	public int[] bFlags = new int[BASE_CARD];
	public int[] rFlags = new int[TOTAL_CARD - BASE_CARD];
	Random rd = new Random();

	public PaiEngine()
	{
		player = new Pai9User(this);
		ai1 = new Pai9User(this);
		ai2 = new Pai9User(this);
	}

	// Shuffles the deck and deals each seat a sorted hand; a new hand starts with no ticks.
	public void randWithCards()
	{
		int[] cards = (int[])deck.Clone();
		int j, v, k = 0;
		for (int i = TOTAL_CARD - 1; i > 0; i--)
		{
			j = rd.Next(i + 1);
			v = cards[i];
			cards[i] = cards[j];
			cards[j] = v;
		}
		foreach (Pai9User u in new Pai9User[]{player, ai1, ai2})
		{
			Array.Copy(cards, k, u.cards, 0, BASE_CARD);
			k += BASE_CARD;
			cardSort(u.cards, BASE_CARD);
			u.cardRemain = BASE_CARD;
			u.curTick = 0;
			u.isFold = false;
			setToZero(u.outCards, BASE_OUT_CARD);
		}
		Array.Copy(deck, bFlags, BASE_CARD);
		Array.Copy(deck, BASE_CARD, rFlags, 0, TOTAL_CARD - BASE_CARD);
		curOutNum = 0;
		maxOut = null;
	}

	// The strongest tile still in flags, 0 when all are played.
	internal int topFlag(int[] flags)
	{
		foreach (int id in flags)
		{
			if (id != 0)
			{
				return id;
			}
		}
		return 0;
	}

	// 1 when id may lead as a play: a red tile, or a black one equal to the strongest black left.
	public int bcardCan_out(int[] flags, int id)
	{
		return id < 13 || cardCompare(id, topFlag(flags)) == 0 ? 1 : 0;
	}

	// Clears one flag for each non-zero tile of outs[0..outLen).
	public void clearCardFlag(int[] flags, int len, int[] outs, int outLen)
	{
		int at;
		for (int i = 0; i < outLen; i++)
		{
			at = searchIndex(flags, len, outs[i], 0);
			if (outs[i] != 0 && at >= 0)
			{
				flags[at] = 0;
			}
		}
	}

	public void clearBFlags(int[] outs)
	{
		clearCardFlag(bFlags, BASE_CARD, outs, BASE_OUT_CARD);
	}

	public void clearRFlags(int[] outs)
	{
		clearCardFlag(rFlags, TOTAL_CARD - BASE_CARD, outs, BASE_OUT_CARD);
	}
}

/// <summary>
/// A P9 seat: its hand (strongest first, 0s last), the tiles it puts on the table (0s behind) and
/// its score. The computer seats play by Pai5Engine's rules.
/// </summary>
public class Pai9User : PaiUtil
{
	// A won hand scores SCORE_BASE to the power of its ticks over 4.
	public const int SCORE_BASE = 2;

	public PaiEngine engine;
	public int[] cards = new int[PaiEngine.BASE_CARD];
	public int[] outCards = new int[PaiEngine.BASE_OUT_CARD];
	public int cardRemain;
	public bool isFold;
	public int score;
	public int curTick;
	public int lastWinScore;

	public Pai9User(PaiEngine engine)
	{
		this.engine = engine;
	}

	// The hand once the trick's tiles on the table are gone.
	public int newCardRemain
	{
		get { return cardRemain - engine.curOutNum; }
	}

	/// <summary>
	/// Leads as Pai5Engine.AIFirstOut: its 36 pairs, else its longest play (searchCard's, the weakest
	/// of that length), else a tile equal to the strongest red or black left, else its weakest tile,
	/// folded when black. Returns the count.
	/// </summary>
	public int AIFirstOut()
	{
		int n = calc36Cnt(cards, cardRemain);
		isFold = false;
		setToZero(outCards, PaiEngine.BASE_OUT_CARD);
		if (n > 0)
		{
			for (int i = 0; i < n; i++)
			{
				outCards[i] = 16;
				outCards[i + n] = 13;
			}
			return n * 2;
		}
		for (n = PaiEngine.BASE_OUT_CARD; n > 1; n--)
		{
			if (searchCard(null, cards, outCards, 1, n) > 0)
			{
				return n;
			}
		}
		outCards[0] = searchSameID(cards, cardRemain, engine.topFlag(engine.rFlags));
		if (outCards[0] == 0)
		{
			outCards[0] = searchSameID(cards, cardRemain, engine.topFlag(engine.bFlags));
		}
		if (outCards[0] == 0)
		{
			outCards[0] = cards[cardRemain - 1];
			isFold = outCards[0] >= 13;
		}
		return 1;
	}

	// Follows as Pai5Engine.AIOut: what searchCard finds, else its count weakest tiles folded.
	// Returns 1 when it beat the table.
	public int AIOut(int[] maxOut, int count, bool isFold)
	{
		this.isFold = searchCard(maxOut, cards, outCards, isFold ? 1 : 0, count) == 0;
		if (this.isFold)
		{
			setToZero(outCards, PaiEngine.BASE_OUT_CARD);
			for (int i = 0; i < count; i++)
			{
				outCards[i] = cards[cardRemain - 1 - i];
			}
			return 0;
		}
		return 1;
	}

	// Packs the tiles of items[0..n) to the front in order, nulls behind.
	public void moveNullToBack(PaiItem[] items, int n)
	{
		int k = 0;
		for (int i = 0; i < n; i++)
		{
			if (items[i] != null)
			{
				PaiItem v = items[i];
				items[i] = null;
				items[k++] = v;
			}
		}
	}

	public void setToNull(PaiItem[] items, int n)
	{
		Array.Clear(items, 0, n);
	}

	// Takes the n tiles this seat put on the table out of its hand.
	public void clearOut(int n)
	{
		clear_outCard(cards, cardRemain, outCards, n);
		cardRemain -= n;
	}

	public void calcScore()
	{
		score += lastWinScore;
	}
}

public static class Global
{
	// The spacing of the computer seats' tiles on the table.
	public const int PUT_CARD_WIDTH = 80;
}
