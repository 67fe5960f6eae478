/*
 * Card engine built on PaiUtil. ResetCard builds a deck of n copies of each black and red value,
 * shuffles it, and keeps separate lists of the black and red values not yet played; popCard deals
 * from the front. CalcFlag removes played values from those lists, whose first entries are then
 * used by CanCardOut and the AI. AIFirstOut chooses a lead by priority, and AIOut answers the last
 * play or folds. clearOut removes a play from a hand, and calcExtraTick scores bonus ticks for a
 * play.
 */
using System;
using System.Collections.Generic;

public class Pai5Engine : PaiUtil
{
	public const int MAX_OUT = 4;
	public const int MAX_CNT = 5;
	
	protected List<int> cardList = new List<int>();

	protected List<int> bFlagList = new List<int>();
	protected List<int> rFlagList = new List<int>();

	public Pai5Engine():base()
	{
		cFlags = new int[MAX_CNT];
	}

	public int level{get;protected set;}
	public int cardRemain{get; protected set;}
	
	public void ResetCard(int n = 1)
	{
		this.level = n;
		// The deck size follows the two tables: 10 black plus 20 red entries, so n 1 gives 30
		// cards and n 2 gives 60.
		this.cardRemain = n * (bcard.Length + rcard.Length);
		
		cardList.Clear();
		
		bFlagList.Clear();
		rFlagList.Clear();
		
		CopyN (cardList,n,bcard,0,bcard.Length);
		CopyN (cardList,n,rcard,0,rcard.Length);
		
		//洗牌
		System.Random rd = new Random((int)DateTime.Now.Ticks);
		int id1,id2,v;
		// Runs cardRemain * 5 swaps, so each position is swapped with a random index five times.
		// The seed is the current ticks truncated to int.
		for (int i = 0; i < cardRemain * 5; i++)
		{
			id1 = i % cardRemain;
			id2 = rd.Next()% cardRemain;
			if (id2 != id1)
			{
				v = cardList[id1];
				cardList[id1] = cardList[id2];
				cardList[id2] = v;
			}
		}
		
		RennoTo.Util.KDebug.Print(RennoTo.Util.KJSON.Serialize(cardList,true));
		
		// The flag lists are filled after the shuffle, in the fixed table order, so index 0 is the
		// first unplayed value in that order.
		CopyN (bFlagList,n,bcard,0,bcard.Length);
		CopyN (rFlagList,n,rcard,0,rcard.Length);
	}
	
	/// <summary>
	/// Returns 0 when the deck is empty; cardRemain is re-synced to the list count after each deal.
	/// </summary>
	public int popCard()
	{
		int rs = 0;
		if (cardRemain > 0)
		{
			rs = cardList[0];
			cardList.RemoveAt(0);

			cardRemain = cardList.Count;
		}
		return rs;
	}
	
	/// <summary>
	/// Each source value is added n times in a row; with n 2, bcard gives 29, 29, 19, 19 and so on.
	/// </summary>
	protected void CopyN(List<int> dest,int n,int[] src,int startIdx,int aryCnt)
	{
		for (int j = 0 ; j < aryCnt; j++)
		{
			for (int i = 0; i < n ; i++)
			{
				dest.Add(src[startIdx + j]);
			}
		}
	}

	/// <summary>
	/// Zero entries are skipped as empty slots. Values above 13 leave the black list and the rest
	/// leave the red list. List.Remove drops only one copy, so with n 2 a value must be played
	/// twice to disappear.
	/// </summary>
	public void CalcFlag(int[] outs,int len)
	{
		int id;
		for (int i = 0; i < len; i++)
		{
			id = outs[i];
			if (id == 0)
			{
				continue;
			}
			if (id > 13)
			{
				bFlagList.Remove(id);
	
			}else
			{
				rFlagList.Remove(id);
			}
		}
	}

	public bool CanCardOut(int bid)
	{
		// Values below 13 are always allowed; any other value only when cardCompare with the first
		// unplayed black value returns 0.
		return bid < 13 || (cardCompare(bid,bFlagList[0]) == 0);//有红机,先出黑机
	}

	public PaiOut AIFirstOut(int[] cards,int cnt)
	{

		int lian = 0,cidx = 0;		
		PaiOut po = new PaiOut();
		
		//1.搜索出4牌
		lian = calc36Cnt(cards,cnt);
		// First priority is pairs counted by calc36Cnt: lian 16s followed by lian 13s, so lian 1
		// leads 16, 13.
		if (lian > 0)
		{
			po.SetCnt(lian * 2);
			for (int i = 0; i < lian; i++)
			{
				po.outs[i] = 16;
				po.outs[i+lian] = 13;
			}
			
			return po;
		}
		
		//2.搜索连牌
		
		lian = creatFlag(cards,cnt);
		// Next is the longest run of at least 2 from creatFlag, taken from the hand starting at
		// the index searchIndex finds in cFlags.
		if (lian >= 2)
		{
			cidx = searchIndex(cFlags,MAX_CNT,lian, 0);
			po.SetCnt(lian);
			if (lian >= 2)
			{
				for (int i = 0; i < lian; i++)
				{
					po.outs[i] = cards[cidx + i];
				}
			}
			return po;
		}
			
		//3.最大牌 贴队长
		
		int outid = searchSameID(cards,cnt,rFlagList[0]);
		if (outid > 0)
		{
			po.SetCnt(1);
			po.outs[0] = outid;
			return po;
		}
		
		outid = searchSameID(cards,cnt,bFlagList[0]);
		if (outid > 0)
		{
			po.SetCnt(1);
			po.outs[0] = outid;
			return po;
		}
		
		
		//4.大机跳起,手中最后一张，强制出牌
		po.SetCnt(1);
		po.outs[0] = cards[cnt-1];
		if (po.outs[0] >= 13)
		{
			po.isFold = true;
		}
		
		
		return po;
	}

	public int calcExtraTick(PaiOut po)
	{
		int lc = calc36Cnt(po.outs,po.cnt);
		if (lc > 0)
		{
			// Each pair counts double minus one: 1 pair gives 1, 2 pairs give 3.
			return lc * 2 - 1;
		}

		int rc = 0,bc = 0;
		for (int i = 0; i < po.cnt; i++)
		{
			if (po.outs[i] < 13)
			{
				rc ++;
			}else
			{
				bc++;
			}
		}

		// Four cards all below 13, or all 13 and up, give 2; for example 1, 2, 3, 5 gives 2, while
		// 1, 2, 16, 19 gives 1 through the four-card rule.
		if (rc == 4 || bc == 4)
		{
			return 2;
		}
		if (po.cnt == 4)
		{
			return 1;
		}
		return 0;
	}

	public PaiOut AIOut(int[] cards,int clen,PaiOut lastPo)
	{
		PaiOut outCards;
		outCards = new PaiOut();
		// The reply always has the same card count as the last play; searchCard receives the fold
		// state as 1 or 0.
		outCards.SetCnt(lastPo.cnt);
		
		if(searchCard(lastPo.outs,cards,outCards.outs,lastPo.isFold ? 1:0,outCards.cnt) > 0 )
		{
			//找到牌就出
			outCards.isFold = false;
		}else
		{
			// With no matching cards, the AI folds the same number of cards from the end of its
			// hand.
			outCards = AIFold(cards,clen,lastPo.cnt );
		}
		
		return outCards;
	}
	
	public PaiOut AIFold(int[] cards,int clen,int foldN)
	{
		PaiOut outCards = new PaiOut();
		
		outCards.isFold = true;
		outCards.SetCnt(foldN);
		// Takes cards from the end of the hand, the last card first; with clen 5 and foldN 2 it
		// gives cards[4], then cards[3].
		for(int i = 0;i < foldN;i++)
		{
			outCards.outs[i] = cards[clen - 1 - i];
		}
		
		return outCards;
	}

	public int clearOut(int[] cards,int len,PaiOut po)
	{
		cardSort(po.outs,po.cnt);
		clear_outCard(cards,len,po.outs,po.cnt);
		// Returns the new hand length: 5 cards minus a 2-card play gives 3.
		return len - po.cnt;
	}
	
	/// <summary>
	/// Run lengths per hand slot, filled by creatFlag and read by AIFirstOut. It is sized MAX_CNT,
	/// so hands longer than 5 do not fit.
	/// </summary>
	protected int[] cFlags;
	protected int creatFlag(int[] cards,int cnt)
	{
		setToZero (cFlags,MAX_CNT);
		int len1=0,len2=0;
		int len=0;
		len1 = len2 = 0;
		// Scanning stops at the first 0 card. A run grows while each next card fits the run's
		// first card, not the previous card, and every slot in the run gets the run length. So
		// three fitting cards then one that does not give 3, 3, 3, 1, and the result is the
		// longest run.
		while (len1<cnt && cards[len1]>0)
		{
			
			len2 = len1 + 1;
			for (;len2<cnt && cardCanFit(cards[len1],cards[len2])>0; len2++);
			if (len2 <= cnt)
			{
				cFlags[len1]=len2-len1;
				if (cFlags[len1] > len)
				{
					len = cFlags[len1];
				}
				len1++;
				for(; len1<len2; len1++)
				{
					cFlags[len1] = cFlags[len1-1];
				}
				len1 = len2;
			}
		}
		return len;
	}
	
	private static int[] bcard = new int[]{29,19,28,18,27,17,16,25,15,13};
	private static int[] rcard = new int[]{1,1,2,2,3,3,5,5,6,6,7,7,8,8,10,10,11,11,12,12};
}
