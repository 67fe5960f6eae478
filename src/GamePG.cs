/*
 * Runs the rounds of a four-seat card game. PGPlayController moves a status value from waiting to
 * dealing, opening and result. On each step it calls the PGEngine first, then passes the same
 * status to every PGUserItem seat. Each seat reads its PGUser from the engine and shows, hides,
 * reorders or reveals its cards for that phase. Only the non-AI seat records card positions and
 * accepts clicks, and a click reorders its hand in both the data and the view. The player's total
 * is loaded from the data proxy when the screen opens and saved after each result screen closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using RennoTo.Util;
using RennoTo.Core;

/// <summary>
/// One seat's view: the card items found under con1 and con2, two value images c1 and c2, the score
/// text and a banker marker, all driven by SetStatus.
/// </summary>
public class PGUserItem : KMono.KMono
{
    /// <summary>
    /// Seat's distance from the banker, 0 for the banker itself, written by the controller before
    /// each SetStatus.
    /// </summary>
    public int bankerIndex;
    /// <summary>
    /// Multiplies the reveal delay in C_OpenCards, so seats open one after another starting from
    /// the banker.
    /// </summary>
    public int showTimeIndex;
    public bool isAI;
    public Image pic;
    public Image c1, c2;
    public RectTransform con1, con2;
    public Text goldText;
    public PicItem picItem;
    public GameObject goBanker;

    private PGPaiItem[] paiList;
    private PGUser _userData;
    /// <summary>
    /// Rest x positions captured in Awake and filled only for the non-AI seat, so MoveCardWithIndex
    /// and the reset in GameWillStart depend on that seat.
    /// </summary>
    private float[] cardsX;

    public PGUser userData
    {
        set
        {
            // The seat's inspector isAI flag is copied onto whatever PGUser is assigned.
            this._userData = value;
            this._userData.isAI = this.isAI;
        }
        get
        {
            return this._userData;
        }
    }

    void Awake()
    {
        this.GenPaiList();

        if (!isAI)
        {
            // Captured before any card moves, so slot i keeps the x its card had in the scene.
            cardsX = new float[paiList.Length];
            for (int i = 0; i < cardsX.Length; i++)
            {
                cardsX[i] = paiList[i].transform.localPosition.x;
            }
        }
    }

    void Start()
    {
        this.SetStatus(GConstant.PGStatus.WILL_START);
    }

    public void UpdateScore()
    {
        if(this.userData != null)
        {
            this.goBanker.SetActive(this.userData.isBanker);
            this.goldText.text = this.userData.totalScore.ToString();
        }
    }

    public void HelpUser(PGEngine engine)
    {
        // engine.sort gives, for each slot, the current index of the card to put there; the
        // controller has already deducted the help cost, so UpdateScore shows the new total.
        int[] arr = engine.sort(this.userData.cards, false);
        MoveCardWithIndex(arr);
        this.UpdateScore();
    }

    /// <summary>
    /// Slot i takes the card now at idxList[i], gets paiIndex i and slides to cardsX[i]; with
    /// [2,0,1,3] the third card goes first and the first two shift right. A new array is filled
    /// because writing into paiList while reading it would overwrite cards not yet moved. Assumes
    /// exactly four cards.
    /// </summary>
    void MoveCardWithIndex(int[] idxList)
    {
        int idx;

        PGPaiItem[] _paiList = new PGPaiItem[4];
        PGPaiItem item;
        for (int i = 0; i < 4; i++)
        {
            idx = idxList[i];
            item = paiList[idx];

            item.paiIndex = i;
            item.name = "PaiItem" + i;

            _paiList[i] = item;
            item.MoveTo(cardsX[i], 0f);
        }
        this.paiList = _paiList;
    }

    public void SetStatus(int status)
    {
        switch (status)
        {
            case GConstant.PGStatus.WILL_START:
                this.GameWillStart();
                break;
            case GConstant.PGStatus.STARTED:

                // Copies the seat picture id into the data when play begins.
                userData.imgId = this.picItem.picId;
                this.GameStarted();
                break;
            case GConstant.PGStatus.OPENED:
                this.OpenCards();
                break;
            case GConstant.PGStatus.RESULT:
                this.ShowResult();
                break;
        }

        // Runs after every phase so the banker marker and total follow the data.
        this.UpdateScore();
    }

    protected void GameWillStart()
    {
        this.c1.gameObject.SetActive(false);
        this.c2.gameObject.SetActive(false);

        // Hides every card; for the player, slots go back to their recorded x and paiIndex resets,
        // undoing last round's swaps.
        for (int i = 0; i < paiList.Length; i++)
        {
            this.paiList[i].gameObject.SetActive(false);

            if (!isAI)
            {
                this.paiList[i].transform.localPosition = new Vector3(cardsX[i], 0, 0);
                this.paiList[i].paiIndex = i;
            }
        }
    }

    protected void GameStarted()
    {
        PGPaiItem pi;
        for (int i = 0; i < paiList.Length; i++)
        {
            pi = paiList[i];

            // AI cards carry id 0 until C_OpenCards writes the real ids; the player's cards get
            // their ids and click handling now.
            if (isAI)
            {
                pi.paiId = 0;
            }
            else
            {
                pi.clickAble = true;
                pi.ClickAction = this.OnItemClick;
                pi.paiId = this.userData.cards[i];
            }

            pi.gameObject.SetActive(true);
        }
    }

    protected void OpenCards()
    {
        StartCoroutine(C_OpenCards());
    }

    private IEnumerator C_OpenCards()
    {
        float timeGap = 1f / 3f;
        // Waits 2/3 s per showTimeIndex plus 0.01 s: the banker (0) waits 0.01 s, index 2 about
        // 1.34 s.
        yield return new WaitForSeconds(timeGap * 2f * this.showTimeIndex + 0.01f);
        for (int i = 0; i < paiList.Length; i++)
        {
            if (isAI)
            {
                PGPaiItem item = paiList[i];
                item.paiId = this.userData.cards[i];
            }

            // When the second AI id is set, c1 shows; after a third of a second and a sound the
            // last two ids are set and c2 shows.
            if (i == 1)
            {
                this.SetCV(c1, this.userData.cardV1, this.userData.flagV1);

                yield return new WaitForSeconds(timeGap);
                RennoTo.KAudio.PlaySFX("open_card");
            }
        }
        this.SetCV(c2, this.userData.cardV2, this.userData.flagV2);

        yield return 1;
    }

    /// <summary>
    /// Shows both values at once, without the staged delay.
    /// </summary>
    protected void ShowResult()
    {
        this.SetCV(this.c1, this.userData.cardV1, this.userData.flagV1);
        this.SetCV(this.c2, userData.cardV2, this.userData.flagV2);
    }

    protected void GenPaiList()
    {
        List<PGPaiItem> piList = new List<PGPaiItem>();
        // con1 children come first, then con2; position i here is read as userData.cards[i] in
        // GameStarted and C_OpenCards.
        var arr = this.con1.GetComponentsInChildren<PGPaiItem>();
        piList.AddRange(arr);
        arr = this.con2.GetComponentsInChildren<PGPaiItem>();
        piList.AddRange(arr);
        this.paiList = piList.ToArray();
    }

    protected void SetCV(Image img, int v, int flag)
    {
        // flag 1 is red, 0 yellow, -1 green; any other value leaves white.
        Color col = Color.white;
        switch (flag)
        {
            case 1:
                col = Color.red;
                break;
            case 0:
                col = Color.yellow;
                break;
            case -1:
                col = Color.green;
                break;
        }
        img.color = col;
        KMono.KMonoTool.SetSpriteWithSize(img, "Art/Sprite/pai/b:b_" + v, true);
        img.gameObject.SetActive(true);
    }

    void OnItemClick(PGPaiItem item)
    {
        this.SwapPaiWithIndex(item.paiIndex);
    }

    /// <summary>
    /// Builds a permutation that moves card idx to the front and shifts the cards before it right
    /// by one: idx 2 gives [2,0,1,3], idx 0 gives [0,1,2,3]. The same array goes to the data and to
    /// the view, keeping them in step.
    /// </summary>
    void SwapPaiWithIndex(int idx)
    {
        int[] setArr = new int[4];
        for (int i = 0; i < 4; i++)
        {
            if (i == 0)
            {
                setArr[i] = idx;
            }
            else if (i <= idx)
            {
                setArr[i] = i - 1;
            }
            else
            {
                setArr[i] = i;
            }
        }

        this.userData.ChangeCards(setArr);
        this.MoveCardWithIndex(setArr);
    }

}
/// <summary>
/// Draws cards c1 and c2 and the value sprite from PGEngine.calcV, once in Start; later changes to
/// c1 or c2 are not redrawn.
/// </summary>
public class PHelpItem : MonoBehaviour
{
    public Image img1, img2, imgB;
    public int c1;
    public int c2;

    void Start()
    {
        KMono.KMonoTool.SetSpriteWithSize(this.img1, "Art/sprite/pai/" + c1, false);
        KMono.KMonoTool.SetSpriteWithSize(this.img2, "Art/sprite/pai/" + c2, false);

        int value = PGEngine.calcV(c1, c2);
        KMono.KMonoTool.SetSpriteWithSize(this.imgB, "Art/Sprite/pai/b:b_" + value, false);
    }
}
public class PGPlayController : GBaseController
{
    /// <summary>
    /// Seats in engine user order, index 0 being the player; the modulo-4 banker rotation in
    /// SetPGStatus expects four.
    /// </summary>
    public PGUserItem[] userList;
    public GameObject goBtn;
    public GameObject goHelp;
    public GameObject goFTE;
    public GameObject goMenu;
    public Image bg;
    public Text btnText;

    private PGEngine engine;
    private int status;
    private PGUser playerData;
    private PGUserItem playerItem;

    protected override void InitNoticeList()
    {
        base.InitNoticeList();
        // Popped menus drive the next step after the result and help screens.
        this.AddInterest("torveno.notice.menu_poped", this.OnMenuPoped);
    }

    protected override void OnPush(object d)
    {
        base.OnPush(d);

        // A new engine each push; seats are bound to users by index before UpdateBanker.
        this.engine = new PGEngine();
        for (int i = 0; i < this.userList.Length; i++)
        {
            this.userList[i].userData = this.engine.GetUser(i);
        }

        this.engine.UpdateBanker();

        playerData = this.engine.GetUser(0);
        // The saved score seeds both lastScore and totalScore.
        playerData.lastScore = playerData.totalScore = dataProxy.userVO.pgScore;

        KADS.Instance.loopShow = false; // 暂停广告
        KADS.Instance.ShowAD(false, 15f);

        this.playerItem = this.userList[0];
        this.SetPGStatus(GConstant.PGStatus.WILL_START);

        this.RandBG();
    }

    protected void RandBG()
    {
        // The modulo plus one maps non-negative draws to pg1..pg3; Invoke by name then calls
        // RandBG again after 30 s plus a random extra.
        int r = KRand.RandInt(999) % 3 + 1;
        KMono.KMonoTool.SetSpriteWithSize(bg, "Art/Sprite/bg/pg" + r, false);
        Invoke("RandBG", 30 + KRand.RandInt(10));
    }

    public override bool OnBackPress()
    {
        GConfirmController.ConfirmData data = new GConfirmController.ConfirmData();
        data.title = KLocale.LocaleString("exit.title");
        data.content = KLocale.LocaleString("exit.content");
        // Only a confirmed dialog leaves for the main menu.
        data.callBack = (ok) =>
        {
            if (ok)
            {
                ReplaceMenu("main");
            }
        };

        PushMenu("gconfirm", data);

        return true;
    }

    private void OnMenuPoped(string name, object data, string type)
    {
        // After the result screen: next banker, a new round, then the total is stored, reported
        // under "pgMax" and saved.
        if (data == (object)"pgresult")
        {
            this.engine.CalcNextBanker();
            this.SetPGStatus(GConstant.PGStatus.WILL_START);

            dataProxy.userVO.SetPGScore(this.playerData.totalScore);
            RennoTo.Social.KGameSocial.GetInstance().UpdateScore(this.playerData.totalScore, "pgMax");
            this.dataProxy.SaveData();

            KADS.Instance.ShowInterstitialADTime(120f);
        }

        // && means ReFill runs only when the help menu pops, and the ad only when it returns true.
        if (data == (object)"pghelp" && this.playerData.ReFill())
        {

            KADS.Instance.ShowInterstitialADTime(10);
        }
    }

    /// <summary>
    /// WILL_START → STARTED → OPENED → (5 s) RESULT, and closing the result menu returns to
    /// WILL_START. Each phase's engine work runs before the seat loop, so seats read fresh data,
    /// e.g. cards are dealt before GameStarted reads them.
    /// </summary>
    protected void SetPGStatus(int status)
    {
        this.status = status;

        // Hidden on every change; WILL_START shows it at once and STARTED after 2 s.
        goBtn.SetActive(false);
        
        switch (this.status)
        {
            case GConstant.PGStatus.WILL_START:

                this.ShowMenu(true);

                goBtn.SetActive(true);
                goHelp.SetActive(false);

                btnText.text = KLocale.LocaleString("pg.START");

                // A negative total opens the help menu at the start of a round.
                if (this.playerData.totalScore < 0)
                {
                    this.OnHelpClick();
                }

                ShowButton();

                break;
            case GConstant.PGStatus.STARTED:

                btnText.text = KLocale.LocaleString("pg.OPEN");
                ShowButtonDelay(2);

                CheckShowFTE();

                // The help button appears after 4 s only when the tutorial is not up.
                if (!goFTE.activeSelf)
                {
                    DelayShowHelpBtn(4);
                }

                this.engine.SendUserCards();

                this.engine.AutoCalcAI();

                break;
            case GConstant.PGStatus.OPENED:
                ShowMenu(false);
                HideFTE();
                goHelp.SetActive(false);

                this.engine.CalcResult();
                // OnHelpClick cancels this pending call.
                Invoke("ShowResult", 5);
                break;
            case GConstant.PGStatus.RESULT:
                this.engine.RecordResult();
                this.PushMenu("pgresult", this.engine);
                break;
        }

        this.engine.UpdateBanker();

        for (int i = 0; i < this.userList.Length; i++)
        {
            PGUserItem item = this.userList[i];
            // Rotates seats so the banker gets 0: with bankerIdx 1, seats 0–3 get 3,0,1,2.
            item.bankerIndex = (i + 4 - engine.bankerIdx) % 4;
            item.showTimeIndex = item.bankerIndex;

            item.SetStatus(this.status);
        }

    }

    void ShowMenu(bool show)
    {
        goMenu.SetActive(show);
    }

    void CheckShowFTE()
    {
        // pgFTE counts rounds the tutorial has shown; from 2 on it stays hidden.
        if(dataProxy.userVO.pgFTE < 2)
        {
            goFTE.SetActive(true);
            dataProxy.userVO.pgFTE += 1;
        }
        else
        {
            goFTE.SetActive(false);
        }
    }

    void HideFTE()
    {
        goFTE.SetActive(false);
    }

    void DelayShowHelpBtn(float delay = 2f)
    {
        Invoke("ShowHelpBtn", delay);
    }

    void ShowHelpBtn()
    {
        goHelp.SetActive(true);
    }

    void ShowButtonDelay(float delay = 1f)
    {
        Invoke("ShowButton", delay);
    }

    void ShowButton()
    {
        goBtn.SetActive(true);
    }

    public void OnBackClick()
    {
        this.OnBackPress();
    }

    public void OnHelpClick()
    {
        // Stops a result still scheduled from the OPENED phase.
        CancelInvoke("ShowResult");
        this.PushMenu("pghelp", this.playerData);
    }

    public void OnToggle(bool toggle)
    {
    }

    public void OnPlayerHelpClick()
    {
        goHelp.SetActive(false);

        // Half of engine.scoreX is taken before the seat reorders and redraws its score.
        this.playerData.totalScore -= this.engine.scoreX / 2;
        this.playerItem.HelpUser(this.engine);

        Umeng.Analytics.Event("EVT_PG_HELP");
    }

    public void OnStartClick()
    {
        // Only WILL_START and STARTED advance; any other status leaves nState equal to it and
        // SetPGStatus re-runs the current phase.
        int nState = status;
        switch (status)
        {
            case GConstant.PGStatus.WILL_START:
                nState = GConstant.PGStatus.STARTED;
                Umeng.Analytics.Event("EVT_PG_START");

                RennoTo.KAudio.PlaySFX("open1");
                break;
            case GConstant.PGStatus.STARTED:
                RennoTo.KAudio.PlaySFX("open2");
                // Opening before the 4 s delay cancels the pending help button.
                CancelInvoke("ShowHelpBtn");
                nState = GConstant.PGStatus.OPENED;
                break;
        }
        this.SetPGStatus(nState);
    }

    private void ShowResult()
    {
        this.SetPGStatus(GConstant.PGStatus.RESULT);
    }
}
