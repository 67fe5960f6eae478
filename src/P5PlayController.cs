/*
 * Drives a three-seat trick game between the human seat and two others, with P5Sender as the
 * shared display for deck count, per-seat ticks and floating score text. OnPush links the seats
 * into a ring (user, east, west) that shares one Pai5Engine. Start deals cards seat by seat every
 * 0.15 s through SendCard, then GameLoop1_Out plays the AI seats from the leader until the human
 * seat gets the turn. The human's Out or Fold is checked against curMaxOut, then GameLoop2 lets
 * the remaining seats answer until play returns to the leader, and LoopEnd scores the winning play
 * and makes its owner the next leader. All timing goes through Invoke by method name, so those
 * methods must keep their names.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTo;
using RennoTo.Util;


public class P5PlayController :GBaseController {
	//------------------------------------------
	[SerializeField]
	protected P5UserItem user;
	[SerializeField]
	protected P5UserItem east;
	[SerializeField]
	protected P5UserItem west;
	[SerializeField]
	protected Slider sliderCnt;
	[SerializeField]
	protected Text sliderText;
	//-----------------------------------------
	P5UserItem curFirstUser;
	/// <summary>
	/// Seat whose play is currently the one to beat; it scores at LoopEnd and leads the next trick.
	/// </summary>
	P5UserItem curMaxUser;
	/// <summary>
	/// Seat being dealt to or acting now, advanced along next.
	/// </summary>
	P5UserItem curUser;
	/// <summary>
	/// Leader of the first trick after Start; set only in OnPush, to the human seat.
	/// </summary>
	P5UserItem landUser;
	public GameObject go_start;
	public GameObject btn_start;
	public GameObject btn_fold;
	public GameObject btn_out;
	public GameObject btn_help;
	public Text t_tip;
	public GameObject go_tip;
	/// <summary>
	/// Design-time button positions, captured in OnPush so ShowButton can restore them or center a
	/// lone button.
	/// </summary>
	protected Vector3 v_out;
	protected Vector3 v_fold;
	//
	protected Pai5Engine engine;
	/// <summary>
	/// Play that later seats must beat, taken from the seat that set it.
	/// </summary>
	protected PaiOut curMaxOut;
	/// <summary>
	/// True while a hint auto-selection runs; handleAction ignores input until AutoSelectedEnd
	/// clears it.
	/// </summary>
	protected bool isAutoPicking;
	/// <summary>
	/// When false, each finished trick waits for the Next button instead of dealing again.
	/// </summary>
	protected bool autoNext = true;
	protected bool autoPaused = false;
	public Toggle toogleTest;
	public GameObject btnNext;
	[SerializeField]
	protected P5Sender pSender;
	[SerializeField]
	protected KDragContainer dragContainer;
	
	protected override void  OnPush(object obj) {
		// The ring must be linked before dealing, because the loops walk next until they reach a
		// given seat.
		user.next = east;
		east.next=west;
		west.next = user;
		landUser = user;
		engine = new Pai5Engine();
		user.engine = east.engine = west.engine = engine;

		dragContainer.actionHandler = handleAction;
		v_out = btn_out.transform.localPosition;
		v_fold = btn_fold.transform.localPosition;
		KADS.Instance.loopShow = true;
		OnSliderChange();
		ResetToStart();
		autoNext = toogleTest.isOn;
	}
	
	public void ResetToStart()
	{
		KADS.Instance.ShowAD(true,-1);
		go_start.SetActive(true);
		GameUpdate();
	}
	
	public void ShowTipError(string errorKey,float hideTime=-1){
		// A tip without a timed hide replaces both action buttons.
		if (hideTime <= 0) {
			ShowButton(false,false);
		} 
		// Cancels a pending HideTip so an earlier timed tip cannot close this new one.
		CancelInvoke("HideTip");
		if (errorKey == null) {
			go_tip.SetActive(false);
			return;
		}
		go_tip.SetActive(true);
		t_tip.text = RennoTo.Util.KLocale.LocaleString(errorKey);
		if (hideTime > 0) {
			Invoke("HideTip", hideTime);
		}
	}
	
	public void ShowButton(bool showFold,bool showOut)
	{
		btn_fold.SetActive(showFold);
		btn_out.SetActive(showOut);
		if (showFold || showOut) {
			go_tip.gameObject.SetActive(false);
		}

		//out-fold
		if (showOut && showFold) {
			btn_fold.transform.localPosition = v_fold;
			btn_out.transform.localPosition = v_out;
		} else if (showFold) {
			// A lone button moves to the midpoint of the two saved positions, e.g. fold at
			// (-100,0) and out at (100,0) puts it at (0,0).
			btn_fold.transform.localPosition = (v_fold+v_out)/2;
		} else if (showOut) {
			btn_out.transform.localPosition = (v_fold+v_out)/2;
		}
	}
	
	public void OnClick_Start()
	{
		// Adds 0.1 before truncating so a slider value stored just under a whole number, such as
		// 4.9999, still gives 5.
		int cardCnt = (int)(sliderCnt.value+0.1f);
		engine.ResetCard(cardCnt);
		PSenderUpdate();
		GameStarted();
		KAudio.PlaySFX("start");
	}

	
	public void OnClick_Out()
	{
		if (!user.isTurn) {
			return;
		}
		// A result of 0 means the selection is not a playable combination.
		int result = engine.cardCan_out(user.paiOut.outs);
		if (result == 0) {
			ShowTipError("EC_WRONG_COM");
			KAudio.PlaySFX("error");
			return;
		}
		int[] found = new int[Pai5Engine.MAX_OUT];

		// The leader's play sets the bar; a single card the engine rejects for leading becomes a
		// folded play.
		if(user == curFirstUser)
		{
			curMaxOut = user.paiOut;

			if(curMaxOut.cnt == 1 && !engine.CanCardOut(curMaxOut.outs[0]) )
			{
				curMaxOut.isFold = true;
			}
			UpdateEngineFlag();
		} else {
			int isFold = curMaxOut.isFold?1:0;
			// Looks in the hand for cards with the same count that beat curMaxOut; found receives
			// them.
			int searchResult = engine.searchCard(curMaxOut.outs, user.cardList, found, isFold, curMaxOut.cnt);
			if (searchResult > 0) {
				
				// The play is accepted only if it compares as 1 against the best combination
				// found, so a weaker legal choice is refused and the found cards are selected
				// instead.
				result = engine.cardsCompare(user.paiOut.outs, found, curMaxOut.cnt);

				if(result == 1)
				{
					SetCurrentMax();
				}
				else
				{
					ShowTipError("EC_NEED_BIGGEST");
					Invoke ("ShowOutButton", OUT_TIME);
					AutoPlayerSelect(found, curMaxOut.cnt);
					KAudio.PlaySFX("error");
					return;
				}
			} else {
				// With nothing in hand able to beat the lead, pressing Out is handled as a fold.
				OnClick_Fold();
				return;
			}
			
		}
		KAudio.PlaySFX("out");
		PlayerOuttedAction();
	}
	
	public void OnClick_Fold()
	{
		if (!user.isTurn) {
			return;
		}
		
		
		int[] found = new int[Pai5Engine.MAX_OUT];
		// A leader's fold still sets curMaxOut, marked folded, so the other seats respond to a
		// folded lead.
		if(user == curFirstUser)
		{
			curMaxOut = user.paiOut;
			curMaxOut.isFold = true;
			curMaxUser = user;
		} else {
			int isFold = curMaxOut.isFold?1:0;
			int searchResult = engine.searchCard(curMaxOut.outs, user.cardList, found, isFold, curMaxOut.cnt);
			// Folding is refused while the hand holds something that beats the lead; those cards
			// are selected for the player.
			if (searchResult > 0) {
				ShowTipError("EC_NEED_BIGGEST");
				Invoke ("ShowOutButton", OUT_TIME);
				AutoPlayerSelect(found, curMaxOut.cnt);
				KAudio.PlaySFX("error");
				return;
			}
			
			
		}
		if (user.paiOut.cnt != curMaxOut.cnt) {
			KDebug.Log("......... ERROR");
		}
		user.paiOut.isFold = true;

		PlayerOuttedAction();

		KAudio.PlaySFX("fold");
		
	}
	
	//支持把out fold 改掉。。。
	protected void PlayerOuttedAction(){
		// Ends the human turn, moves the selected cards to the out area, and after OUT_TIME lets
		// the seats after the human answer.
		user.isTurn = false;
		ShowTipError(null);
		user.UserOut();
		curUser = user.next;
		dragContainer.SetSelectAble(false);
		Invoke("GameLoop2",OUT_TIME);
	}
	
	public void OnSliderChange(){
		sliderText.text = sliderCnt.value.ToString ();
	}
	
	public void OnExitCick()
	{
		OnBackPress();
	}
	
	//==============================================
	
	public void handleAction(string type, object data, object sender)
	{
		// Drops input while an auto-selection runs, so the hinted selection is not toggled again.
		if (isAutoPicking) 
			return;
		switch (type) {
		case "pai_click":
			playerCardSelectedChanged(sender as PNewItem);
			break;
		case "select_change":
			playerCardSelectedChanged(null);
			break;
		}
	}
	
	public override bool OnBackPress()
	{
		GConfirmController.ConfirmData confirmData = new GConfirmController.ConfirmData ();
		confirmData.title = RennoTo.Util.KLocale.LocaleString("exit.title");
		confirmData.content = RennoTo.Util.KLocale.LocaleString("exit.content");
		confirmData.callBack = (ok)=>{
			if(ok)
			{
				ReplaceMenu("main");
			}
		};
		PushMenu ("gconfirm", confirmData);
		return true;
	}
	
	/// <summary>
	/// Re-reads the selection and picks buttons or tips: a leader may play or fold a single card
	/// and may play several only as a valid combination of at most MAX_OUT; a follower must select
	/// exactly curMaxOut.cnt cards, getting Out for a valid combination and Fold otherwise.
	/// </summary>
	protected void playerCardSelectedChanged(PNewItem item)
	{
		if (!user.isTurn) {
			return;
		}
		
		if (item != null)
		{
			item.selected = !item.selected;
		}
		
		user.CalcSelected();
		
		int cnt = user.paiOut.cnt;
		if (cnt == 0) {
			ShowTipError(null);
			return;
		}
		//是否是先手
		if (curFirstUser == user) {
			if (cnt == 1) {
				ShowButton(true,true);
			} else if(engine.cardCan_out(user.paiOut.outs) > 0 && cnt <= Pai5Engine.MAX_OUT) {
				ShowButton(false,true);
			} else {
				ShowTipError("EC_WRONG_COM");
			}
		} else {
			if (cnt > curMaxOut.cnt) {
				ShowTipError("EC_OUT_MORE");
			} else if(cnt == curMaxOut.cnt) {
				if(engine.cardCan_out(user.paiOut.outs) > 0)
				{
					ShowButton(false,true);
				}
				else
				{
					ShowButton(true,false);
				}
			} else {
				ShowTipError(null);
			}
		}
	}
	
	/// <summary>
	/// After 0.1 s AutoSelectedEnd clears isAutoPicking and re-runs the button logic on the hinted
	/// selection.
	/// </summary>
	protected void AutoPlayerSelect(int[] touts,int cn)
	{
		//...自动
		isAutoPicking = true;
		user.AutoPlayerSelect(touts, cn);
		Invoke("AutoSelectedEnd", 0.1f);
	}
	
	protected void AutoSelectedEnd()
	{
		isAutoPicking = false;
		playerCardSelectedChanged(null);
	}
	
	//-----------------------------------------------
	protected void GameStarted()
	{
		go_start.SetActive(false);
		ShowButton(false,false);
		user.GameStart();
		east.GameStart();
		west.GameStart();
		GameUpdate();
		
		// The first leader is also the holder of the best play until someone beats it.
		curUser = curFirstUser = landUser;
		curMaxUser = curUser;
		btnNext.SetActive(false);
		
		pSender.ShowInfoArea(true);
		GameLoop1();
	}
	
	protected void HideTip()
	{
		go_tip.SetActive(false);
	}

	/// <summary>
	/// Walks the ring from the human seat, pushing each seat's curTick to the display slot for its
	/// sideId.
	/// </summary>
	protected void GameUpdate(){
		P5UserItem seat = user;
		for (int i = 0; i < 3; i++) {
			pSender.UpdateTick (seat.userData.curTick, seat.sideId);
			seat = seat.next;
		}
	}
	
	protected void PSenderUpdate()
	{
		pSender.SetRemain (engine.cardRemain);
	}
	//------------------------------------------------------
	
	protected void ShowOutButton()
	{
		ShowButton(false,true);
	}
	
	protected void ShowFoldButton()
	{
		ShowButton(true,false);
	}
	
	protected void GameCalcScore(int calc)
	{
		
	}

	//-------
	public void OnAutoChanged()
	{
		autoNext = toogleTest.isOn;
	}
	public void OnClick_Next()
	{
		if (autoPaused) {
			GameLoop1();
		}
		btnNext.SetActive(false);
	}
	protected void LoopPause()
	{
		autoPaused = true;
		btnNext.SetActive(true);
	}
	//分开越做越多逻辑 必须一个逻辑出去~~减少游戏的复杂度
	static float OUT_TIME = 0.8f;
	//一出牌，出光出完就
	//每张牌 0.15s
	protected void GameLoop1(){
		SendCard();
	}

	/// <summary>
	/// Deals one card to curUser per call, then moves to the next seat and repeats after 0.15 s;
	/// dealing ends as soon as the deck is empty or the seat due a card already holds MAX_CNT, and
	/// play then starts from the leader.
	/// </summary>
	protected void SendCard(){
		bool completeSend = true;
		if (engine.cardRemain > 0 && curUser.cardRemain < Pai5Engine.MAX_CNT) {
			completeSend = false;
			int card = engine.popCard();
			PNewItem item = pSender.InstantiatePNewItem();
			item.cardID = card;
			// Only the human seat's cards are dealt face up.
			item.showCard = !curUser.isAI;
			curUser.InertPaiItem(item);
			KAudio.PlaySFX("out");
			PSenderUpdate();
		}

		if (completeSend) {
			curUser = curFirstUser;
			GameLoop1_Out();
		} else {
			curUser = curUser.next;
			Invoke("SendCard",0.15f);
		}
	}

	//一登出牌，完成出牌 0.8s
	protected void GameLoop1_Out(){
		// Plays each AI seat in turn from the leader, OUT_TIME apart; the leader's play becomes
		// the bar, and a follower's becomes it only when not folded. Reaching the human seat stops
		// the loop and gives it the turn.
		if (curUser != user) {
			if (curUser == curFirstUser) {
				curUser.AIFirstOut();
				SetCurrentMax();
			} else {
				GameAIOut();
			}
			if(curUser.paiOut.isFold)
			{
				KAudio.PlaySFX("fold");
			}
			else
			{
				KAudio.PlaySFX("out");
			}
			curUser = curUser.next;
			Invoke("GameLoop1_Out",OUT_TIME);
		} else {
			curUser.isTurn = true;
			if(curUser == user){
				dragContainer.SetSelectAble(true);
			}
		}
		GameUpdate();
	}

	protected void GameAIOut(){
		curUser.AIOut(curMaxOut);
		if(!curUser.paiOut.isFold)
		{
			SetCurrentMax();
		}
	}

	/// <summary>
	/// Runs the seats after the human until the leader comes round again, then ends the trick.
	/// </summary>
	protected void GameLoop2(){
		if (curUser != curFirstUser) {
			GameAIOut();
			if(curUser.paiOut.isFold)
			{
				KAudio.PlaySFX("fold");
			}
			else
			{
				KAudio.PlaySFX("out");
			}
			GameUpdate();
			curUser = curUser.next;
			Invoke("GameLoop2",OUT_TIME);
		} else {
			LoopEnd();
		}
	}
	
	/// <summary>
	/// The winner scores its card count plus the engine's extra ticks, e.g. 3 cards with 1 extra
	/// adds 4; this is taken before ClearOut resets every seat's paiOut.
	/// </summary>
	protected void LoopEnd()
	{
		curFirstUser = curMaxUser;
		int calc =  curMaxOut.cnt + engine.calcExtraTick (curMaxOut);
		curMaxUser.userData.curTick += calc;
		pSender.AddFloat (calc, curMaxUser.sideId);
		//清理牌
		east.ClearOut();
		user.ClearOut();
		west.ClearOut();
		Invoke ("LoopEnd2", 0.5f);
	}

	protected void LoopEnd2(){
		GameUpdate ();
		curUser = curFirstUser = curMaxUser;
		// The round ends only when the winning seat has no cards left and the deck is empty.
		if (curUser.cardRemain == 0 && engine.cardRemain == 0) {
			TurnEnd();
		} else {
			if(autoNext)
			{
				GameNextLoop();
			}
			else
			{
				LoopPause();
			}
		}
	}

	/// <summary>
	/// Records curUser's paiOut as the bar and curUser as its owner, so callers run it before
	/// advancing curUser.
	/// </summary>
	protected void SetCurrentMax(){
		curMaxOut = curUser.paiOut;
		curMaxUser = curUser;
		UpdateEngineFlag();
	}

	protected  void TurnEnd(){
		go_start.SetActive(true);
		ShowTipError (null);
		GameUpdate();
		KADS.Instance.ShowInterstitialADTime(180);
	}



	protected void GameNextLoop(bool test=false){
		autoPaused = false;
		GameLoop1();
	}
	/// <summary>
	/// A folded best play leaves the engine flag as it was.
	/// </summary>
	protected void UpdateEngineFlag(){
		if(curMaxOut.isFold)
			return;
		engine.CalcFlag (curMaxOut.outs, curMaxOut.cnt);
	}
}

/// <summary>
/// sideId indexes both tickList and fPosList, so each needs an entry for every seat.
/// </summary>
public class P5Sender:KMono.KMono{
	//
	[SerializeField]
	protected PNewItem itemPrefab;
	[SerializeField]
	protected FloatText textPrefab;
	[SerializeField]
	protected GameObject goCon;
	[SerializeField]
	protected Text txtCnt;
	[SerializeField]
	protected Text[] tickList;
	[SerializeField]
	protected Transform[] fPosList;
	[SerializeField]
	protected GameObject goInfo;

	public void SetRemain(int cnt){
		txtCnt.text = cnt.ToString();
		// Hides the deck once no cards remain.
		goCon.SetActive (cnt > 0);
	}

	public PNewItem InstantiatePNewItem(Transform t = null){
		if (t == null) {
			t = transform;
		}
		PNewItem result = Instantiate<PNewItem> (itemPrefab, t);
		return result;
	}

	public FloatText InstantiateFloatText(Transform t = null){
		if (t == null) {
			t = transform;
		}
		FloatText result = Instantiate<FloatText> (textPrefab, t);
		return result;
	}

	public void ShowInfoArea(bool show){
		goInfo.SetActive (show);
	}

	public void AddFloat(int n,int sideId){
		FloatText ft = InstantiateFloatText ();
		// The floating "+n" takes the color of that seat's tick text and starts at that seat's
		// float position.
		ft.fText.color = tickList [sideId].color;
		ft.transform.localPosition = fPosList [sideId].localPosition;
		ft.Float ("+" + n);
	}

	public void UpdateTick(int tick,int sideId){
		tickList [sideId].text = tick.ToString ();
	}

	public int GeTick(int sideID){
		return 0;
	}
}
