/*
 * Scratch scene that runs PKTool.Test, then shuffles and logs one set of cards through PKEngine
 * and sets a fixed card id on the item.
 */
using UnityEngine;
using RennoTo.Core;

public class KTest : MonoBehaviour
{


    public RectTransform rt;

    public PKCardItem item;

    PKEngine engine;
    // Use this for initialization
    /// <summary>
    /// Makes one set of cards, shuffles it and logs it.
    /// </summary>
    void Start()
    {
		T2();

        engine = new PKEngine();
        engine.pairs = 1;
        engine.RandCards();
		engine.LogCards();

        item.cardId = 520;

    }

	void T1()
	{
		int[] cards = new int[] {3,4,5,6,7,7,8,8,8,8,9,9};
        // Each start and size pair at the same index marks one slice of cards, for example start 4
        // and size 4 covers 7,7,8,8.
        int[] start = {0,4,6,7,7,8,7,3};
        int[] size = {5,4,4,4,2,1,5,2};
        
		{
			for(int i = 0; i < start.Length;i++)
			{
			    CombineResult cr = PKTool.CalcCombineResult(cards,start[i],size[i]);
				Debug.Log(PKTool.CardString(cards,start[i],size[i]) + " res: " + cr.ToString());
			}
		}
	}

	void T2()
	{
		PKTool.Test();
	}

    void RandItem()
    {
        // Keeps popping and showing cards, scheduling itself again after 1000, until PopCard
        // returns zero or less or the item is missing.
        int cid = engine.PopCard();
        if(cid > 0 && item != null)
        {
            item.cardId = cid;
            KCoroutines.SetTimeout(RandItem,1000);
        }
    }


}
