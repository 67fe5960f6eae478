/*
 * Manages one seat's hand and played cards. The hand is held twice: cardList, a MAX_CNT array
 * padded with 0 that the engine reads, and itemList of card views. UpdateItemIndex resyncs them
 * after every change: an AI seat writes cardList into the views, and the human seat writes the
 * views into cardList. paiOut holds the current selection or play; AI seats get it from the
 * engine, and the human builds it with CalcSelected. Played views move to outList and stay laid
 * out in outContainer until ClearOut destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class P5UserItem :KMono.KMono{
	public static CacheCon cacheCon;
	#region 基础属性
	[SerializeField]
	protected RectTransform itemContainer;
	[SerializeField]
	protected RectTransform outContainer;
	public Pai5Engine engine;
	public int[] cardList;
	public int cardRemain{get;protected set;}
	//玩家id
	public bool isAI;
	public int sideId;
	#endregion

	protected P5UserItem _next;
	protected P5UserItem _prev;
	protected List<PNewItem> itemList;
	protected List<PNewItem> selectedList;
	protected List<PNewItem> outList;
	public PaiOut paiOut;
	private StringBuilder sb;

	void Awake () {
		cardList = new int[Pai5Engine.MAX_CNT];
		paiOut = default(PaiOut);
		paiOut.Alloc(Pai5Engine.MAX_OUT);
		outList = new List<PNewItem>();
		itemList = new List<PNewItem> ();
		selectedList = new List<PNewItem> ();
		userData = new Pai5UserData ();
		userData.score = 1000;
	}

	/// <summary>
	/// Setting next also points the other seat's _prev back here, so linking the ring one way fills
	/// both directions.
	/// </summary>
	public P5UserItem next {
		get { return _next; }
		set {
			_next = value;
			if (_next != null) {
				_next._prev = this;
			}
		}
	}

	public P5UserItem prev {
		get { return _prev; }
		set {
			_prev = value;
			if (_prev != null) {
				_prev.next = this;
			}
		}
	}
	//---------实际玩家的......
	public bool isTurn{ set; get;}
	public Pai5UserData userData { get; protected set; }//玩家的数据
	//每局开始时 curTick = 0
	public void GameStart()
	{
		userData.curTick = 0;
	}
//=====================游戏方法===============================
	//玩家出牌（出牌动作已经被校验过）
	public void UserOut()
	{
		//paiOut 一定要求校验过啊，没校验过，吧牌丢失了。。
		UpdateUserOut();
	}

	public void AIFirstOut(){
		paiOut = engine.AIFirstOut(cardList,cardRemain);
		UpdateAIOut();
	}

	public void AIOut(PaiOut lastOut){
		paiOut = engine.AIOut(cardList,cardRemain,lastOut);
		UpdateAIOut();
	}
	
	//玩家提示的时候
	public void AutoPlayerSelect(int[]touts,int cn)
	{
		
		PNewItem item;
		
		int idx = 0;
		// Walks the hand in order and selects a card only when it matches the next entry of touts,
		// so touts must follow the hand's order; every other card is deselected.
		for (int i = 0; i < Pai5Engine.MAX_CNT && i < itemList.Count; i++)
		{
			item = itemList[i];
			if (item == null)
			{
				break;
			}
			if (idx < touts.Length && item.cardID == touts [idx])
			{
				item.selected = true;
				idx ++;
			}
			else
			{
				item.selected = false;
			}
		}
		
		CalcSelected();
	}

//======================================UI=================================
	//显示排序算法依赖 cardList[5] 长度一定是5，<5 有0表示。
	public void InertPaiItem(PNewItem item)
	{
		// insertCard gives the slot for the new card; AI seats append the view at the end instead,
		// since UpdateItemIndex rewrites AI view IDs from cardList anyway.
		int idx = engine.insertCard (cardList,Pai5Engine.MAX_CNT,item.cardID);
		if(isAI)
		{
			idx = cardRemain;
		}
		item.transform.SetParent (itemContainer);
		item.transform.SetSiblingIndex (idx);
		itemList.Insert (idx, item);
		UpdateItemIndex ();
		// cardRemain follows the view count, after the resync above.
		cardRemain = itemList.Count;
	}
	//计算选中
	public void CalcSelected()
	{
		selectedList.Clear ();
		paiOut.Reset ();
		foreach (PNewItem item in itemList) {
			if(item.selected)
			{
				selectedList.Add (item);
				paiOut.AppendOut (item.cardID);
			}
		}
	}

	public void AutoSelect(PaiOut po)
	{

	}

	public void ClearOut(){
		foreach (PNewItem item in outList) {
			Destroy(item.gameObject);
		}
		outList.Clear();
		paiOut.Reset();
	}

	//调整item 位置
	protected void UpdateItemIndex()
	{
		for (int i = 0; i < Pai5Engine.MAX_CNT; i++) {
			if(i < itemList.Count)
			{
				if (isAI) {
					itemList[i].cardID = cardList [i];
				} else {
					cardList [i] = itemList [i].cardID;
				}
				UpdateItemWithIndex(itemList[i],i);
			} else {
				cardList[i] = 0;
			}
		}
	}

	protected void UpdateItemWithIndex(PNewItem item,int idx){
		int step = 80;
		Vector2 v2 = Vector2.zero;
		float r = 0;
		// Offsets each card from the hand's center, 80 units apart: with 5 cards, index 0 gives
		// -2, so -160; sides 1 and 2 lay cards along y, turned 90 and -90 degrees.
		float delt = (idx - (itemList.Count -1) *0.5f);
		switch (sideId) {
		case 0:
			v2.x = delt*step;
			break;
		case 1:
			v2.y = -delt*step;
			r = 90;
			//右边玩家的扇牌方向需要和左边的玩家相反
			break;
		case 2:
			v2.y = -delt*step;
			r = -90;
			break;

		}
		item.SetBasePos (v2);
		item.SetTargetPos (v2);
		item.StartMove ();
		item.StartRotateTo (r);
	}

	protected void UpdateAIOut()
	{
		//paiOut 整理 帅到大。。。
		engine.clearOut (cardList, cardRemain, paiOut);
		// The played views are taken from the end of itemList; for an AI seat it does not matter
		// which views go, since hand views are reassigned from cardList and out views from
		// paiOut.outs. E.g. 5 cards playing 2 leaves cardRemain 3 and removes views 3 and 4.
		cardRemain -= paiOut.cnt;
		//需要得到移除的元素类
		PNewItem item;
		for (int i = 0; i < paiOut.cnt; i++) {
			item = itemList[cardRemain];
			itemList.RemoveAt (cardRemain);
			outList.Add(item);
		}
		UpdateItemIndex();

		UpdateOutItem ();
	}
	//玩家出牌
	protected void UpdateUserOut()
	{
		PNewItem item;
		// i only advances past kept cards, because removing an item shifts the next one into slot
		// i.
		for (int i = 0; i < cardRemain; ) {
			item = itemList[i];
			if (item.selected) {
				outList.Add (item);
				itemList.Remove (item);
				cardRemain -- ;
			} else {
				i ++;
			}
		}
		UpdateItemIndex ();
		UpdateOutItem ();
	}

	protected void UpdateOutItem()
	{
		PNewItem item;
		Vector2 start = Vector2.zero;
		// Centers the played cards 80 apart: with 3 cards start is -80, giving -80, 0, 80. Expects
		// outList to hold at least paiOut.cnt items.
		start.x = -(paiOut.cnt - 1)*80/2;
		for (int i = 0; i < paiOut.cnt; i++) {
			item = outList[i];
			item.transform.SetParent(outContainer);
			if(isAI)
			{
				item.cardID = paiOut.outs[i];
				// An AI fold is laid out face down.
				item.showCard = !paiOut.isFold;
			}
			item.SetBasePos(start);
			item.SetTargetPos(start);
			item.SetEnableTouch(false);
			item.StartMove();
			item.StartRotateTo();
			start.x += 80;
		}
	}

	/// <summary>
	/// StartLog must run before Log or LogList, which append to sb; EndLog prints only for sideId
	/// 2.
	/// </summary>
	protected void StartLog(){
		sb = new StringBuilder ();
		sb.Append (sideId);
		sb.Append (" ");
	}

	protected void EndLog(){
		if (sideId == 2) {
			RennoTo.Util.KDebug.Print(sb.ToString());
		}
	}

	protected void Log(params object[] args){
		foreach (var arg in args) {
			sb.Append(arg.ToString());
			sb.Append(' ');
		}
	}

	private void LogList(int[] list){
		for(int i = 0 ;i < list.Length;i ++){
			sb.Append(list[i].ToString().PadLeft(3,' '));
		}
	}
}
