/*
 * Runs a three-seat card game with one human seat and two computer seats: UserItem draws each
 * seat's hand and played cards, and PPlayController drives the turns. OnPush binds the seats to a
 * PaiEngine's users and links them into a ring (player, east, west). OnClick_Start deals and
 * starts the round; GameLoop1 lets computer seats play until the human's turn, the human's Out or
 * Fold leads to PlayerOuttedAction, and GameLoop2 finishes the round on timers. LoopEnd then
 * clears the table and either loops again or ends the hand in TurnEnd. The engine's curOutNum and
 * maxOut, with curFirstUser and curMaxUser, carry the state of the current round.
 */
using System;


using RennoTo;

using RennoTo.Core;

using RennoTo.Util;

using RennoTo.Social;

using UnityEngine;

using UnityEngine.UI;

using KMono;
using RennoTo.Tween;





/// <summary>
/// One seat's view: its hand in cards, its played cards in outCards, plus counters and score
/// labels, linked to neighbouring seats for turn order. Card objects come from the static cacheCon,
/// which PPlayController.OnPush sets before any cards are made.
/// </summary>
public class UserItem:KMono.KMono{

		public static CacheCon cacheCon;

		protected PaiItem[] cards;

		protected PaiItem[] outCards;

		protected UserItem _next;

		public bool isAI;

		protected UserItem _prev;

		public int sideId;

		public ScoreColItem scoreCol;

		public Text t_cardNum;

		public GameObject cardContainer;

		public GameObject blankCard;

		protected bool outCardCreated=false;



		private void Start(){

			// Sized for the most cards one play can take; CreatOuts and AIcreatOutCards fill it by
			// play position.
			outCards=new PaiItem[PaiEngine.BASE_OUT_CARD];

		}



		public UserItem next{

			get{return _next;}

			// Setting next also points the new neighbour's prev back here, so assigning next
			// around the ring links both directions.
			set{

				_next=value;

				if(_next!=null){

					_next._prev=this;

				}

			}

		}



		public UserItem prev{

			get{return _prev;}

			set{

				_prev=value;

				if(_prev!=null){

					_prev._next=this;

				}

			}

		}



		public Pai9User userData{set;get;}



		public bool isTurn{set;get;}



		/// <summary>
		/// Removes child i while looping a snapshot of the count: Destroy is deferred to frame end,
		/// so the children keep their indexes and every original child is hit once.
		/// </summary>
		public void GameStart(){

			int cnt=cardContainer.transform.childCount;

			for(int i=0;i<cnt;i++){

				GameObject go=cardContainer.transform.GetChild(i).gameObject;

				GameObject.Destroy(go);

			}

		}



		/// <summary>
		/// Takes BASE_CARD items from the cache and lays them in a row at y=80, each showing the
		/// userData.cards id at the same index. The array is created once and reused on later
		/// deals.
		/// </summary>
		public void CreatCards(){

			if(cards==null){

				cards=new PaiItem[PaiEngine.BASE_CARD];	

			}

			PaiItem item;

			for(int i=0;i<PaiEngine.BASE_CARD;i++){

				item=cacheCon.GetItem(cardContainer.transform);

				item.Reset();

				item.actionHandler=this.actionHandler;

				cards[i]=item;

				// Centres the row on x=0; e.g. if BASE_CARD were 3 and CARD_WIDTH 10, i = 0, 1, 2
				// give x = -10, 0, 10.
				int x=(i*2-PaiEngine.BASE_CARD+1)*PaiItem.CARD_WIDTH/2;

				item.SetLocalPos(new Vector3(x,80,0));

				item.SetBasePos(new Vector3(x,80,0));

				item.SetCardId(userData.cards[i]);

			}

		}



		/// <summary>
		/// Null slots, left where cards were already played, are skipped.
		/// </summary>
		public int GetSelectedNum(){

			PaiItem item;

			int cnt=0;

			for(int i=0;i<PaiEngine.BASE_CARD;i++){

				item=cards[i];

				if(item!=null && item.selected){

					cnt++;

				}

			}

			return cnt;

		}



		public void CreatOuts(){

			CreatOuts(userData.outCards);

		}



		/// <summary>
		/// Copies the ids of selected cards, in hand order, into outs until BASE_OUT_CARD are
		/// taken, then zero-fills the rest of outs and nulls the matching outCards slots, so a zero
		/// id marks the end of a play.
		/// </summary>
		public void CreatOuts(int[] outs){

			PaiItem item;

			int cnt=0;

			for(int i=0;i<PaiEngine.BASE_CARD;i++){

				if(cnt>=PaiEngine.BASE_OUT_CARD){

					break;

				}

				item=cards[i];



				if(item!=null && item.selected){

					this.outCards[cnt]=item;

					outs[cnt]=userData.cards[i];

					cnt++;

				}

			}



			for(;cnt<PaiEngine.BASE_OUT_CARD;cnt++){

				outs[cnt]=0;

				this.outCards[cnt]=null;

			}



		}



		/// <summary>
		/// Moves selected hand cards to a centred row at y=-60 and slides the kept cards together;
		/// the first null slot in cards ends the loop.
		/// </summary>
		public void CreatOutCards(){

			outCardCreated=true;

			PaiItem card;

			int outIndex=0;

			int cnt=0;

			int tx=0;

			int n;

			n=userData.engine.curOutNum;



			Vector3 pos1;

			// Subtracting the seat and container origin turns the table position into
			// container-local space.
			Vector3 offset=cardContainer.transform.localPosition+this.transform.localPosition;

			for(outIndex=0;outIndex<PaiEngine.BASE_CARD;outIndex++){

				card=cards[outIndex];

				if(card==null){

					break;

				}



				pos1=card.transform.localPosition;

				if(card.selected){

					cards[outIndex]=null;

					card.SetEnableTouch(false);

					// A fold still plays its selected cards, but shown with card id 0.
					if(this.userData.isFold){

						card.SetCardId(0);

					}

					tx=(cnt*2-n+1)*PaiItem.CARD_WIDTH/2;

					pos1.x=tx;

					pos1.y=-60;



					pos1-=offset;

					card.MoveToPos(pos1);



					cnt++;

				}else{

					// Each kept card shifts left by the number already played and the row is
					// centred on newCardRemain; e.g. newCardRemain 2, one card played earlier,
					// index 1 gives (2-2-2+1)*W/2 = -W/2.
					tx=(outIndex*2-cnt*2-userData.newCardRemain+1)*PaiItem.CARD_WIDTH/2;

					pos1.x=tx;

					card.MoveToPos(pos1);

					card.SetBasePos(pos1);

				}

			}

		}



		/// <summary>
		/// A single forward pass matches each next wanted id in touts, so touts must list ids in
		/// the order they appear in userData.cards; every other card is deselected.
		/// </summary>
		public void AutoPlayerSelect(int[] touts,int cn){

			PaiItem item;

			int cnt=0;

			for(int i=0;i<PaiEngine.BASE_CARD;i++){

				

				item=cards[i];

				if(item==null){

					break;

				}

				if(cnt<touts.Length && userData.cards[i]==touts[cnt]){

					item.selected=true;

					cnt++;

				}else{

					item.selected=false;

				}



			}



		}



		/// <summary>
		/// Draws a computer seat's play: for each non-zero id in userData.outCards it takes a
		/// cached card, starts it at blankCard and moves it to a row whose x depends on sideId,
		/// showing id 0 when the seat folded.
		/// </summary>
		public void AIcreatOutCards(int cardNum){

			outCardCreated=true;

			PaiItem card;

			int outId;



			Vector3 pos2=blankCard.transform.localPosition;

			Vector3 offset=cardContainer.transform.localPosition+this.transform.localPosition;



			double tx;

			for(int cnt=0;cnt<PaiEngine.BASE_OUT_CARD;cnt++){

				

				outId=userData.outCards[cnt];

				if(outId==0){

					break;

				}

				card=cacheCon.GetItem(cardContainer.transform);

				outCards[cnt]=card;

				switch(sideId){

				case 2:

					// E.g. cardNum 2: cnt 0 and 1 give x = -3.5W and -2.5W, where W is
					// PUT_CARD_WIDTH.
					tx=-1.5f*Global.PUT_CARD_WIDTH-cardNum*Global.PUT_CARD_WIDTH+cnt*Global.PUT_CARD_WIDTH;

					break;

				default:

					tx=2.5f*Global.PUT_CARD_WIDTH+cnt*Global.PUT_CARD_WIDTH;

					break;

				}



				card.SetEnableColor(true);



				card.SetEnableTouch(false);

				card.SetLocalPos(blankCard.transform.localPosition);

				pos2.x=(int)tx;

				pos2.y=offset.y;

				pos2-=offset;

				card.SetTargetPos(pos2);

				card.StartMove();

				if(this.userData.isFold){

					card.SetCardId(0);

				}else{

					card.SetCardId(userData.outCards[cnt]);

				}

			}

		}

		/// <summary>
		/// Returns the round's played cards to the cache, lets the user data tidy the human hand
		/// and clear its play, and resets outCardCreated so the counter shows cardRemain again.
		/// </summary>
		public void clearOutted(int outNum){

			outCardCreated=false;

			PaiItem item;

			for(int i=0;i<outNum;i++){

				item=this.outCards[i];

				if(item!=null){

					cacheCon.Cache(item);

				}

			}

			if(!this.isAI){

				userData.moveNullToBack(cards,PaiEngine.BASE_CARD);

			}

			userData.setToNull(outCards,PaiEngine.BASE_OUT_CARD);

			userData.clearOut(outNum);

			



		}



		/// <summary>
		/// Only computer seats show a count; while their play is on the table it shows
		/// newCardRemain instead of cardRemain.
		/// </summary>
		public void showRemainCardNum(){

			if(isAI){

				if(outCardCreated){

					t_cardNum.text=userData.newCardRemain+string.Empty;

				}else{

					t_cardNum.text=userData.cardRemain+string.Empty;

				}

			}

		}



		public void updateInfo(){

			scoreCol.t_score.text=string.Empty+userData.score;

			scoreCol.t_tick.text=string.Empty+userData.curTick;

			if(scoreCol.t_last!=null){

				scoreCol.t_last.text=string.Empty+userData.lastWinScore;

			}

		}

	}



	public class PPlayController:GBaseController{



		public CacheCon cacheCon;



		public UserItem east;

		public UserItem player;

		public UserItem west;



		protected UserItem curFirstUser;

		protected UserItem curMaxUser;

		protected UserItem landUser;

		protected UserItem curUser;



		public GameObject btn_start;

		public GameObject btn_fold;

		public GameObject btn_out;

		public GameObject btn_help;



		public Text t_tip;

		public GameObject go_tip;



		protected PaiEngine engine;

		/// <summary>
		/// Seconds between seat moves; timers receive it as milliseconds.
		/// </summary>
		static readonly float OUT_TIME=0.8f;





		/// <summary>
		/// Button positions captured in OnPush; ShowButton puts a lone button at their midpoint and
		/// restores both when both show.
		/// </summary>
		protected Vector3 v_out;

		protected Vector3 v_fold;



		/// <summary>
		/// Counts help uses made with a score over 200; once it reaches MAX_HELP, ShowHelp keeps
		/// the button hidden.
		/// </summary>
		int hcnt=0;

		const int MAX_HELP=11;



		public KDragContainer dragContainer;



		/// <summary>
		/// The static cacheCon and each seat's userData must be set before ResetToStart, since
		/// GameUpdate reads every seat's data.
		/// </summary>
		protected override void OnPush(object obj){

			base.OnPush(obj);

			UserItem.cacheCon=cacheCon;

			engine=new PaiEngine();



			player.userData=engine.player;

			engine.player.score=dataProxy.userVO.p9Score;

			east.userData=engine.ai1;

			west.userData=engine.ai2;



			v_out=btn_out.transform.localPosition;

			v_fold=btn_fold.transform.localPosition;



			curFirstUser=player;

			curMaxUser=player;

			curUser=player;

			landUser=player;



			dragContainer.actionHandler=handleAction;



			// The next setters also fill prev, which GameCalcScore uses.
			player.next=east;

			east.next=west;

			west.next=player;



			KADS.Instance.loopShow=true;



			ResetToStart();

		}



		public void ResetToStart(){

			KADS.Instance.ShowAD(true,-1);

			ShowTipError("EC_FORCE_OUT",3);

			btn_start.gameObject.SetActive(true);

			GameUpdate();

		}



		protected void GameUpdate(){

			east.showRemainCardNum();

			west.showRemainCardNum();



			east.updateInfo();

			player.updateInfo();

			west.updateInfo();

		}



		protected void GameStarted(){

			btn_start.SetActive(false);

			ShowButton(false,false);

			ShowTipError(null);



			GameUpdate();

			// The land seat leads the first round and starts as its best player.
			curUser=curFirstUser=landUser;

			curMaxUser=curUser;



			GameLoop1();

		}



		protected void ShowPlayerButton(){

			ShowButton(false,true);

		}



		protected void ShowPlayerFoldButton(){

			ShowButton(true,false);

		}



		/// <summary>
		/// A null key hides the tip; a positive hideTime schedules HideTip, while any other
		/// hideTime hides both action buttons. A pending HideTip is cancelled first so an older
		/// timer cannot cut the new tip short.
		/// </summary>
		public void ShowTipError(string errorKey,float hideTime=-1){

			if(hideTime<=0){

				ShowButton(false,false);

			}

			CancelInvoke("HideTip");

			if(errorKey==null){

				go_tip.SetActive(false);

			}else{

				go_tip.SetActive(true);

				t_tip.text=errorKey.LocaleString();

				if(hideTime>0){

					Invoke("HideTip",hideTime);

				}

			}

		}



		protected void HideTip(){

			go_tip.SetActive(false);

		}



		public void ShowButton(bool showFold,bool showOut){

			btn_fold.SetActive(showFold);

			btn_out.SetActive(showOut);

			// The tip area shows only when neither button does.
			go_tip.gameObject.SetActive(!showFold && !showOut);

			if(showOut && showFold){

				btn_fold.transform.localPosition=v_fold;

				btn_out.transform.localPosition=v_out;

			}else if(showFold){

				btn_fold.transform.localPosition=(v_fold+v_out)/2;

			}else if(showOut){

				btn_out.transform.localPosition=(v_fold+v_out)/2;

			}

		}



		public void ShowHelp(bool show){

			// Help is offered only on the player's turn, below 500 points and while uses remain.
			if(player.isTurn && show && player.userData.score<500 && hcnt<MAX_HELP){

				btn_help.SetActive(true);

			}else{

				btn_help.SetActive(false);

			}

		}



		public void OnClick_Start(){

			engine.randWithCards();

			player.CreatCards();

			GameStarted();

			KAudio.PlaySFX("start");

			Umeng.Analytics.Event("EVT_P9_START");

		}



		/// <summary>
		/// An invalid combination is rejected. Leading sets the round's count and target;
		/// following, searchCard looks for an answer, and if the choice does not compare as 1
		/// against it those cards are selected instead and the buttons return after OUT_TIME. With
		/// no answer at all the play becomes a fold.
		/// </summary>
		public void OnClick_Out(){

			if(!player.isTurn){

				return;

			}



			int[] tmp=new int[PaiEngine.BASE_OUT_CARD];

			player.CreatOuts();

			player.userData.isFold=false;

			if(engine.cardCan_out(player.userData.outCards)==0){

				ShowTipError("EC_WRONG_COM");

				KAudio.PlaySFX("error");

				return;

			}



			if(player==curFirstUser){

				engine.curOutNum=player.GetSelectedNum();

				engine.maxOut=player.userData.outCards;

				//检查下一个人能不能出牌

				if(engine.curOutNum==1 && engine.bcardCan_out(engine.bFlags,player.userData.outCards[0])==0){

					// A single lead that bcardCan_out rejects against bFlags is marked as a fold.
					player.userData.isFold=true;

				}

			}else{

				int fold=0;

				if(curMaxUser.userData.isFold){

					fold=1;

				}

				// fold is 1 when the current best play was itself a fold.
				if(engine.searchCard(engine.maxOut,player.userData.cards,tmp,fold,engine.curOutNum)>0){

					if(engine.cardsCompare(player.userData.outCards,tmp,engine.curOutNum)==1){

						curMaxUser=player;

						engine.maxOut=curUser.userData.outCards;

					}else{

						ShowTipError("EC_NEED_BIGGEST");

						KCoroutines.SetTimeout(ShowPlayerButton,OUT_TIME*1000);

						AutoPlayerSelect(tmp,engine.curOutNum);

						KAudio.PlaySFX("error");

						return;

					}

				}else{



					OnClick_Fold();

					return;

				}



			}

			KAudio.PlaySFX("out");

			PlayerOuttedAction();

		}



		/// <summary>
		/// Folding plays the selected cards marked as folded. Leading, it sets the round to one
		/// card; following, it is refused whenever searchCard finds an answer, which is then
		/// selected with the buttons reshown after OUT_TIME.
		/// </summary>
		public void OnClick_Fold(){

			player.CreatOuts();

			int[] tmp=new int[PaiEngine.BASE_OUT_CARD];

			int fold=0;

			if(curMaxUser.userData.isFold){

				fold=1;

			}

			if(player==curFirstUser){

				engine.curOutNum=1;

				engine.maxOut=player.userData.outCards;

			}else{

				if(engine.searchCard(engine.maxOut,player.userData.cards,tmp,fold,engine.curOutNum)>0){

					ShowTipError("EC_NEED_BIGGEST");

					InvokeCall("ShowPlayerButton",OUT_TIME);

					AutoPlayerSelect(tmp,engine.curOutNum);

					KAudio.PlaySFX("error");

					return;

				}

			}

			if(player.GetSelectedNum()!=engine.curOutNum){

				Debug.Log("SHIT.....");

			}

			player.userData.isFold=true;

			PlayerOuttedAction();

			KAudio.PlaySFX("fold");

		}



		public void OnClickHelp(){

			int[] tmp=new int[PaiEngine.BASE_OUT_CARD];

			int fold=0;

			// curMaxUser is read below, so help does nothing without it.
			if(curMaxUser==null){

				return;

			}

			if(curMaxUser.userData.isFold){

				fold=1;

			}



			ShowHelp(false);

			bool has36=player.userData.has36(player.userData.cards,player.userData.cardRemain);

			// Leading, only a tip is shown; following with one card left also only a tip;
			// otherwise searchCard's answer is selected and Out enabled, or a no-help tip is
			// shown.
			if(curFirstUser==player){

				if(has36){

					ShowTipError("p9.help36");

				}else{

					ShowTipError("p9.firstTip");

				}

				

			}else{

				if(player.userData.cardRemain==1){

					ShowTipError("p9.help1");

				}else if(engine.searchCard(engine.maxOut,player.userData.cards,tmp,fold,engine.curOutNum)>0){

					if(player.userData.score>200){

						hcnt++;

					}

					AutoPlayerSelect(tmp,engine.curOutNum);

					ShowButton(false,true);

					if(hcnt==MAX_HELP){

						ShowTipError("p9.help_disappear",1.5f);

					}

				}else if(has36){

					ShowTipError("p9.nohelp36");

				}else{

					ShowTipError("p9.nohelp");

				}

			}

		}



		public void OnExitClick(){

			OnBackPress();

		}



		//测试

		public void OnClick_Test(){

			

		}



		//轮流出牌

		protected void GameLoop1(){

			// Computer seats move one per OUT_TIME: the leader picks the round's size and target
			// and its cards are cleared from bFlags and rFlags; others answer through GameAIOut.
			// The loop stops at the human seat, enabling selection and help, and resumes in
			// GameLoop2 after the human acts.
			if(curUser!=player){

				if(curUser==curFirstUser){

					engine.curOutNum=curUser.userData.AIFirstOut();

					engine.maxOut=curUser.userData.outCards;



					curUser.AIcreatOutCards(engine.curOutNum);

					engine.clearCardFlag(engine.bFlags,PaiEngine.BASE_CARD,curUser.userData.outCards,PaiEngine.BASE_OUT_CARD);

					engine.clearCardFlag(engine.rFlags,PaiEngine.TOTAL_CARD-PaiEngine.BASE_CARD,curUser.userData.outCards,PaiEngine.BASE_OUT_CARD);

				}else{

					GameAIOut();

				}



				if(curUser.userData.isFold){

					KAudio.PlaySFX("fold");

				}else{

					KAudio.PlaySFX("out");

				}



				curUser=curUser.next;

				KCoroutines.SetTimeout(GameLoop1,OUT_TIME*1000);

			}else{

				curUser.isTurn=true;

				if(curUser==player){

					ShowHelp(true);

					dragContainer.SetSelectAble(true);

				}

				

			}

			GameUpdate();

		}



		//电脑出牌

		protected void GameAIOut(){

			// The seat counts as folded unless AIOut returns a positive result, which makes it the
			// round's best and its cards the new target; either way curOutNum cards are laid out.
			int rel=curUser.userData.AIOut(engine.maxOut,engine.curOutNum,curMaxUser.userData.isFold);

			curUser.userData.isFold=true;

			if(rel>0){

				curMaxUser=curUser;

				engine.maxOut=curUser.userData.outCards;

				curUser.userData.isFold=false;

			}



			curUser.AIcreatOutCards(engine.curOutNum);

		}



		//第二轮

		protected void GameLoop2(){

			// Plays the seats after the human until the turn returns to the leader; the winner
			// then earns curOutNum ticks, plus one for a full BASE_OUT_CARD play or when has36
			// holds for maxOut, and LoopEnd runs.
			if(curUser!=curFirstUser){

				GameAIOut();

				GameUpdate();



				if(curUser.userData.isFold){

					KAudio.PlaySFX("fold");

				}else{

					KAudio.PlaySFX("out");

				}



				curUser=curUser.next;

				KCoroutines.SetTimeout(GameLoop2,OUT_TIME*1000);

			}else{

				curFirstUser=curMaxUser;

				curMaxUser.userData.curTick+=engine.curOutNum;

				if(engine.curOutNum==PaiEngine.BASE_OUT_CARD || engine.has36(engine.maxOut,2)){

					curMaxUser.userData.curTick+=1;

				}



				LoopEnd();



			}

		}



		//一轮结束

		protected void LoopEnd(){

			// The winner leads next; if the winner's hand is empty the hand ends.
			east.clearOutted(engine.curOutNum);

			player.clearOutted(engine.curOutNum);

			west.clearOutted(engine.curOutNum);

			curFirstUser=curMaxUser;

			curUser=curFirstUser;



			if(curFirstUser.userData.cardRemain==0){

				TurnEnd();

			}else{

				GameNextLoop(false);

			}

		}



		//一局结束

		protected void TurnEnd(){

			btn_start.SetActive(true);

			ShowTipError(null);

			GameCalcScore(1);

			GameUpdate();



			KADS.Instance.ShowInterstitialADTime(KPluginController.GetUMFloat("ad_time",180f));



		}



		protected void GameNextLoop(bool test=false){

			GameLoop1();

		}



		/// <summary>
		/// Scans the ring once from the player for the most ticks; strict greater-than keeps the
		/// earliest seat on ties. Below 5 ticks nobody scores and land passes to the next seat.
		/// Otherwise score = SCORE_BASE^(ticks-4); e.g. base 2, 6 ticks gives 4: a land winner gets
		/// +8 and the others -4 each; another winner gets +6, land -4, the third -2, and the winner
		/// becomes land.
		/// </summary>
		protected void GameCalcScore(int calc){

			UserItem chooItem=player;

			UserItem target=player;

			int cnt=0;

			int maxT=0;

			while(calc>0){

				//寻找目标

				while(cnt<3){

					cnt++;

					if(chooItem.userData.curTick>maxT){

						maxT=chooItem.userData.curTick;

						target=chooItem;

					}

					chooItem=chooItem.next;

				}



				//流局

				if(maxT<5){

					target.userData.lastWinScore=0;

					target.next.userData.lastWinScore=0;

					target.prev.userData.lastWinScore=0;

					landUser=landUser.next;

					break;

				}



				int score=(int)Mathf.Pow(Pai9User.SCORE_BASE,maxT-4);

				if(target==landUser){

					target.userData.lastWinScore=score*2;

					target.next.userData.lastWinScore=-score;

					target.prev.userData.lastWinScore=-score;

				}else{

					target.userData.lastWinScore=(int)(1.5*score);

					target.next.userData.lastWinScore=-score/2;

					target.prev.userData.lastWinScore=-score/2;

					landUser.userData.lastWinScore=-score;

				}

				landUser=target;

				break;

			}



			cnt=0;

			// Applies each seat's result through calcScore and refreshes its labels, then saves
			// and submits the player's score.
			while(cnt<3){

				cnt++;

				target.userData.calcScore();

				target.updateInfo();

				target=target.next;

			}

			dataProxy.userVO.SetP9Score(player.userData.score);

			dataProxy.SaveData();

			KGameSocial.GetInstance().UpdateScore(player.userData.score,"p9_score");



		}



		/// <summary>
		/// A real play clears its cards from the engine flags, a fold does not; then the human's
		/// cards go to the table, selection is locked and GameLoop2 plays the remaining seats.
		/// </summary>
		protected void PlayerOuttedAction(){

			if(!player.userData.isFold){

				engine.clearBFlags(player.userData.outCards);

				engine.clearRFlags(player.userData.outCards);

			}

			player.isTurn=false;

			ShowHelp(false);

			ShowTipError(null);

			player.CreatOutCards();



			curUser=curUser.next;



			dragContainer.SetSelectAble(false);

			KCoroutines.SetTimeout(GameLoop2,OUT_TIME*1000);

		}



		/// <summary>
		/// Toggles the clicked card, or just rechecks when item is null, then sets buttons: more
		/// than BASE_OUT_CARD is refused; a leader may fold or play one card, or play a valid
		/// combination; a follower must pick exactly curOutNum cards, valid ones enabling Out and
		/// others Fold.
		/// </summary>
		protected void playerCardSelectedChanged(PaiItem item){

			if(!player.isTurn){

				return;

			}

			if(item!=null){

				item.selected=!item.selected;

			}

			int cnt=player.GetSelectedNum();



			ShowHelp(cnt==0);

			if(cnt>PaiEngine.BASE_OUT_CARD){

				ShowTipError("EC_CARD_LIMIT");

				return;

			}else if(cnt==0){

				ShowTipError(null);

				return;

			}



			int[] tmp=new int[PaiEngine.BASE_OUT_CARD];

			player.CreatOuts(tmp);



			if(curFirstUser==player){

				if(cnt==1){

					ShowButton(true,true);

				}else if(engine.cardCan_out(tmp)>0){

					ShowButton(false,true);

				}else{

					ShowTipError("EC_WRONG_COM");

				}

			}else{

				if(cnt>engine.curOutNum){

					ShowTipError("EC_OUT_MORE");

				}else if(cnt==engine.curOutNum){

					if(engine.cardCan_out(tmp)>0){

						ShowButton(false,true);

					}else{

						ShowButton(true,false);

					}

				}else{

					ShowTipError(null);

				}

			}

		}





		protected void AutoPlayerSelect(int[] touts,int cn){

			player.AutoPlayerSelect(touts,cn);

		}





		/// <summary>
		/// Holds the last name given to InvokeCall so cancenInvokeCall can cancel it.
		/// </summary>
		protected string _curInvokeMethod;



		public void InvokeCall(string name,float delay){

			_curInvokeMethod=name;

			Invoke(name,delay);

		}



		public void cancenInvokeCall(){

			CancelInvoke(_curInvokeMethod);

		}



		public void handleAction(string type,object data,object sender){

			switch(type){

			case "pai_click":

				playerCardSelectedChanged(sender as PaiItem);

				break;

			case "select_change":

				playerCardSelectedChanged(null);

				break;

			}

		}

		//返回

		public override bool OnBackPress(){

			// Asks for confirmation; only OK replaces this menu with the main menu.
			GConfirmController.ConfirmData data=new GConfirmController.ConfirmData();

			data.title="exit.title".LocaleString();

			data.content="exit.content".LocaleString();

			data.callBack=delegate(bool ok){

				if(ok){

					ReplaceMenu("main",null,true,0);

				}

			};

			PushMenu("gconfirm",data,true,0);

			return true;

		}

	}



	public class PAbout:GBaseController{





		protected override void OnPush(object d){

			base.OnPush(d);

		}





		/// <summary>
		/// Opens a mail link, then closes the page.
		/// </summary>
		public void ClickMail(){

			Application.OpenURL("mailto:support@mail.example");

			Close();

		}



	}

/// <summary>
/// A card button: setting paiId loads the matching sprite and mirrors the value into TEST_PAI_ID,
/// and a positive TEST_PAI_ID sets the card at Start.
/// </summary>
public class PGPaiItem : MonoBehaviour {
    public System.Action<PGPaiItem> ClickAction;

    private bool _clickAble;

    protected Button button;
    protected KTweenVector3 tweenPos;
    private int cid;
    public Vector3 localV3;
    public int TEST_PAI_ID;
    public int paiIndex;

	// Use this for initialization
	void Start () {
        if (this.TEST_PAI_ID > 0)
        {
            this.paiId = TEST_PAI_ID;
        }
        localV3 = this.transform.localPosition;
	}

    public int paiId
    {
        get
        {
            return cid;
        }
        set 
        {
            this.TEST_PAI_ID = cid = value;
            var img = this.GetComponent<Image>();
            if (img != null)
            {
                img.sprite = Resources.Load<Sprite>("Art/sprite/pai/" + this.cid);
            }
        }
    }

    public void OnClick()
    {
        if (this.clickAble && ClickAction!=null)
        {
            ClickAction(this);
        }
    }

    public bool clickAble
    {
        get 
        {
            return this._clickAble;
        }
        set 
        {
            this._clickAble = value;
            this.CheckClickAble();
        }
    }

    /// <summary>
    /// Only when clickable does it find or add a 0.25 s position tween; MoveTo does nothing until
    /// that tween exists.
    /// </summary>
    protected void CheckClickAble()
    {
        if (!this.clickAble) return;
        tweenPos = this.GetComponent<KTweenVector3>();
        if (tweenPos == null)
        {
            this.tweenPos = this.gameObject.AddComponent<KTweenVector3>();
            this.tweenPos.duration = 0.25f;
        }

    }

    /// <summary>
    /// Tweens from the current local position to (x, y, 0).
    /// </summary>
    public void MoveTo(float x, float y = 0)
    {
        if (tweenPos == null) return;
        Vector3 end = Vector3.zero;
        this.tweenPos.start = this.transform.localPosition;
        end.x = x;
        end.y = y;
        this.tweenPos.end = end;
        this.tweenPos.StartTween((Vector3 pos)=>{
            this.transform.localPosition = pos;
        });
    }

}
