/*
 * Runs a three-seat card game screen in which the human seat and two others form a ring through
 * their next fields, player to right to left. StartGame shuffles cards for the chosen level, deals
 * to each seat and starts MainLoop after a short delay. Each turn, WaitUserOut deals to the
 * current seat and then either lets the AI search for a play or shows the Pass and Out buttons.
 * The user manager's change callback sets userChanged, which MainLoop polls before calling
 * UserHadOutCard. gameEnd is the shared stop flag, checked by the loop and by every delayed
 * callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using RennoTo;
using RennoTo.Util;
using RennoTo.Core;

public class PKPlayController : GBaseController
{
    public PKUserItem userLeft, userRight, userPlayer;
    public Button btnOut;
    public GameObject goStart;
    public Slider slider;
    public Text tStartCards, tStartTip, tScore;
    public Button btnPass;
    public GameObject playShow;
    public Text tipText;
    public GameObject tipContainer;
    public KTyingText scoreText;
    public Text t_Number;

    public int cardParis = 2;

    protected PKEngine engine;
    protected PKUserMgr userMgr;
    protected bool gameEnd;
    public Button btnAdd, btnMinus;
    /// <summary>
    /// Chosen level, kept between 1 and userVO.pkLevel by the add and minus handlers; StartGame
    /// uses it as the number of card pairs.
    /// </summary>
    protected int curLevel = 1;
	public KDragContainer dragContainer;
    protected override void OnPush(object d)
    {
        base.OnPush(d);
        engine = new PKEngine();
        userMgr = new PKUserMgr();
        // The callback only raises a flag; MainLoop picks it up on its next poll.
        userMgr.userChangedAction = UserChangeAction;
        userPlayer.next = userRight;
        userRight.next = userLeft;
        userLeft.next = userPlayer;
        userMgr.curUser = userPlayer;
        // ResetToStart sets gameEnd to true, so nothing runs until the Start button starts a game.
        ResetToStart();
		dragContainer.actionHandler = HandleAction;

		KADS.Instance.ShowAD(true);
    }



    public void OnClickAdd()
    {
        // Example: with pkLevel 3 and curLevel 3, Min(3, 4) keeps the level at 3.
        curLevel = Mathf.Min(dataProxy.userVO.pkLevel, curLevel + 1);
        UpdateCurLevel();
        UpdateSelectButtonStatus();
    }


    public void OnClickMinus()
    {
        curLevel = Mathf.Max(1, curLevel - 1);
        UpdateCurLevel();
        UpdateSelectButtonStatus();
    }

    protected void UpdateSelectButtonStatus()
    {
        // Add works only below the unlocked level, and Minus only above 1.
        btnAdd.enabled = curLevel < dataProxy.userVO.pkLevel;
        btnMinus.enabled = curLevel > 1;
    }

    public void OnClickStart()
    {
		KADS.Instance.ShowAD(true);
        // A click during a running game does nothing beyond showing the ad.
        if(gameEnd)
        {
            StartGame();
        }
    }

    public void OnClickPass()
    {
        userPlayer.OutPass();
        userMgr.CurUserPass();
        ShowUserActionButton(false,false,false);
    }

    public void OnClickOut()
    {
        CombineResult result =  userPlayer.CalcPlayerSelected();

        // The play must first form a valid combination and then beat the combination on the table;
        // each failure shows a tip and plays the error sound.
        if(result == null || !result.isValid())
        {
            ShowTipError("PK_ERROR_COMBINE", -1);
            KAudio.PlaySFX("error");
            return;
        }

        if(!result.isBiggerThan(userMgr.curCombineResult))
        {
            ShowTipError("PK_CARD_SAMLLER", -1);
            KAudio.PlaySFX("error");
            return;
        }

        PlayUserOutCard();
        // The new combination is stored before CurUserOut, so the next seat must beat it.
        userMgr.curCombineResult = result;
        userMgr.CurUserOut();
        ShowUserActionButton(false,false,false);
    }

    public void OnExitClick()
    {
        ReplaceMenu("main");
    }

    protected void UpdateCurLevel()
    {
        tStartCards.text = curLevel.ToString();
        tScore.text =  dataProxy.userVO.GetPKScore(curLevel).ToString();
    }

	/// <summary>
	/// Called on drag container actions and from ShowUserActionButton; its arguments are ignored.
	/// </summary>
	protected void HandleAction(string action, object data, object sender)
	{
		// update button

		int cnt = userPlayer.GetSelectCount();

        // Out works only when at least one card is selected.
        btnOut.enabled = cnt > 0;


            ShowTipError(null);
	}

    #region Engine
    protected void UserChangeAction()
    {
        userChanged = true;
    }

    protected bool userChanged;

    /// <summary>
    /// One pass per turn: deal or prompt, poll every 0.1 s until the user manager reports a change,
    /// apply it, then pause 1 s. ForceStop ends it by setting gameEnd; a game's end stops it before
    /// the pause, so a Start within that second cannot resume it beside the new game's loop.
    /// </summary>
    protected IEnumerator MainLoop()
    {
        while(!gameEnd)
        {
            WaitUserOut();
            while(!userChanged && !gameEnd)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if(!gameEnd)
            {
                userChanged = false;
                UserHadOutCard();
            }
            if(gameEnd)
            {
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }
        yield return 0;
    }


    protected void WaitUserOut()
    {
        // The seat is captured now, but its cards and pass are read from userMgr.curUser when the
        // timeout fires.
        PKUserItem uItem = userMgr.curUser;
        SendCardToUser(uItem);

        // AI seats wait 200 and the human seat 100 before acting.
        float delay = uItem.isAI ? 200.0f: 100;
        KCoroutines.SetTimeout(()=>
        {
            // The timeout can fire after the game has ended or the screen has been popped, so it
            // does nothing then.
            if(gameEnd)
            {
                return;
            }

            if(uItem.isAI)
            {
                SearchResult res = null;
                int[] cards = userMgr.curUser.userData.cards.ToArray();
                // The first play of a turn uses AIFirstOut; otherwise the AI must beat the current
                // combination, and a null result means it passes.
                if(userMgr.isFirstOut())
                {
                    res = PKTool.AIFirstOut(cards);
                }
                else
                {
                    res = PKTool.AISearchOut(userMgr.curCombineResult, cards);
                }
                AIUserOutCard(uItem,res);
                if(res == null)
                {
                    userMgr.curUser.OutPass();
                    userMgr.CurUserPass();
                }
                else 
                {
                    // The same cards array given to the search is used to build the combination,
                    // so the result matches the hand it came from.
                    userMgr.curCombineResult = res.ConverToCombineResult(cards);
                    userMgr.CurUserOut();
                }
            }
            else
            {
                ShowUserActionButton(false,true,true);
            }
        }, delay);
    }


    protected void UserHadOutCard()
    {
        UpdateUIShow();

        ShowTipError(null);

        // When a turn is over, the points gathered in curScore go to the seat set as the new
        // starter, and the counter and its display are reset.
        if(userMgr.isTurnOver())
        {
            userMgr.SetCurUserStartTurn();
            userMgr.curUser.AddScore(userMgr.curScore);
            userMgr.curScore = 0;
            scoreText.ResetTargetInt(0);
        }

        // The game ends only when the deck is empty and the current seat has no cards left.
        if(engine.cardRemain == 0 && userMgr.curUser.userData.cards.Count == 0)
        {
            GameEnd();
        }


        // Clears the table cards of the seat that is now current, before WaitUserOut deals to it.
        ClearOutCard(userMgr.curUser);
    }

    #endregion

    protected void ResetToStart()
    {
        // The tip shows the highest unlocked level, not the chosen one.
        tStartTip.text = KLocale.LocaleString("pk.selectCard", dataProxy.userVO.pkLevel, 0);
        ShowUserActionButton(true);
        gameEnd = true;
        UpdateCurLevel();
        UpdateSelectButtonStatus();
    }

    protected void StartGame()
    {
        Umeng.Analytics.Event("EVT_PK_START");
        gameEnd = false;

        // Level 3 and levels of 4 or more send different analytics events.
        int pCnt = engine.pairs = Mathf.Max(1, curLevel);
        if(pCnt == 3) Umeng.Analytics.Event("PK_3");
        else if(pCnt >= 4) Umeng.Analytics.Event("PK_4");
        
        engine.RandCards();

        ShowUserActionButton(false,false,false);

        userPlayer.Reset();
        userLeft.Reset();
        userRight.Reset();

        // Cards are dealt in the order left, player, right.
        SendCardToUser(userLeft);
        SendCardToUser(userPlayer);
        SendCardToUser(userRight);

        userMgr.SetCurUserStartTurn();
        userMgr.curScore = 0;
        scoreText.ResetTargetInt(0);
        UpdateUIShow();

        KCoroutines.SetTimeout(()=>
        {
            StartCoroutine(MainLoop());
        },100);

        KAudio.PlaySFX("start");
    }


    #region SimpleOpr
    protected void SendCardToUser(PKUserItem uItem)
    {
        uItem.SendCard(engine);
    }

    /// <summary>
    /// With no arguments, only the start panel is shown; whenever bStart is true, Pass and Out are
    /// hidden.
    /// </summary>
    protected void ShowUserActionButton(bool bStart = false, bool bPass = true , bool bOut = true)
    {
        goStart.gameObject.SetActive(bStart);
        playShow.SetActive(!bStart);
        btnPass.gameObject.SetActive(bPass && !bStart);
        btnOut.gameObject.SetActive(bOut && !bStart);
        // Refreshes the Out button and clears any tip.
        HandleAction(null,null,null);
    }

    /// <summary>
    /// A null key hides the tip. Each call cancels a pending hide, and a time of zero or less keeps
    /// the tip up until the next call.
    /// </summary>
    protected void ShowTipError(string key,float time = -1.0f)
    {
        CancelInvoke("HideTipError");
        tipContainer.SetActive(key != null);
        if(key != null)
        {
            tipText.text = KLocale.LocaleString(key);
        }
        if(time > 0)
        {
            Invoke("HideTipError", time);
        }
    }

    protected void HideTipError()
    {
        ShowTipError(null);
    }



    protected void UpdateUIShow()
    {
        scoreText.targetInt = userMgr.curScore;
        t_Number.text = engine.cardRemain.ToString();
    }


    protected void PlayUserOutCard()
    {
        userPlayer.OutCard(null);
    }

    protected void AIUserOutCard(PKUserItem uItem, SearchResult sr)
    {
        uItem.OutCard(sr);
    }


    protected void ClearOutCard(PKUserItem uItem)
    {
        uItem.ClearOutCard();
    }

    protected void GameEnd()
    {
        gameEnd = true;

        userLeft.GameEnd();
        userPlayer.GameEnd();
        userRight.GameEnd();

        bool newScore = false;
        // Ties count as a win: with scores of 30 for the player, 30 for left and 10 for right, the
        // next level unlocks and the score is recorded.
        if(userPlayer.score >= userLeft.score && userPlayer.score >= userRight.score)
        {
            dataProxy.UnLockNextLevel(curLevel);
            newScore = dataProxy.LogPKScore(curLevel, userPlayer.score);
            dataProxy.SaveData();

            RennoTo.Social.KGameSocial.GetInstance().UpdateScore(userPlayer.score, "pk_score");
        }

        KADS.Instance.ShowInterstitialADTime(KPluginController.GetUMFloat("ad_time",180.0f));
        ResetToStart();
        // Shown after ResetToStart, which clears the tip.
        if(newScore)
            ShowTipError("pk.surprise", 1.5f);
    }


    #endregion

    protected void ForceStop()
    {
        gameEnd = true;
    }

    /// <summary>
    /// Leaving the screen stops the loop and any pending AI or prompt callbacks.
    /// </summary>
    protected override void OnPop(object d)
    {
        base.OnPop(d);
        ForceStop();
    }

    public override bool OnBackPress ()
    {
        GConfirmController.ConfirmData data = new GConfirmController.ConfirmData();
        data.title = KLocale.LocaleString("exit.title");
        data.content = KLocale.LocaleString("exit.content");
        // The main menu opens only when the dialog is confirmed; returning true marks the back
        // press as handled.
        data.callBack = (ok)=>
        {
            if(ok)
            {
                ReplaceMenu("main");
            }
        };

        PushMenu("gconfirm",data);
        return true;
    }
}
