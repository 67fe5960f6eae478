/*
 * Plays a card game over a ring of seats. PKCardItem draws one card from an id that PKTool splits
 * into pid and tid, and sends clicks to its handler. PKUserItem owns a seat's hand and played
 * cards. It keeps the views under cardContainer in userData.cards order, so a child's index is its
 * card's index. PKUserMgr walks the seats through next links and tracks who played last and the
 * running score. Played cards add the sum of their pids to the seat's score.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using KMono;
using RennoTo.Core;


public class PKCardItem : PKBlankItem
{
    /// <summary>
    /// MOVE_UP lifts a selected card; half of ITEM_WIDHT is the spacing in layouts.
    /// </summary>
    public const int MOVE_UP = 30;
    public const int ITEM_WIDHT = 120;
    public const int ITEM_HEIGHT = 180;
    
    public const string AC_CLICK = "pai_click";

    public const float SCALE_NORMAL = 0.6f;
    public Image imgBg;
    public Image imgCenter;
    public Image imgTip1, imgTip2;
    private int cid;

    protected Button button;

    void Awake()
    {
        this.button = GetComponent<Button>();
        this.rectTransform = GetComponent<RectTransform>();

        this.touchTarget = this.imgBg;
    }

    protected override void Start()
    {
        base.Start();
        SetScale(SCALE_NORMAL);
    }

    public int cardId
    {
        set
        {
            cid = value;
            UpdateCard();
        }
        get
        {
            return cid;
        }
    }

    protected void UpdateCard()
    {
        int pid = PKTool.GetPID(cid);
        int tid = PKTool.GetTID(cid);

        // pid 0 shows the back and hides the faces; otherwise sprites come from tid and pid.
        if (pid == 0)
        {
            this.imgCenter.gameObject.SetActive(false);
            this.imgTip1.gameObject.SetActive(false);
            this.imgTip2.gameObject.SetActive(false);
            this.imgBg.sprite = Resources.Load<Sprite>("Art/Sprite/pk/bg");
        }
        else
        {
            this.imgCenter.gameObject.SetActive(true);
            this.imgTip1.gameObject.SetActive(true);
            this.imgTip2.gameObject.SetActive(true);

            this.imgBg.sprite = Resources.Load<Sprite>("Art/Sprite/pk/front");

            Sprite s = Resources.Load<Sprite>("Art/Sprite/pk/" + tid);
            this.imgCenter.sprite = s;
            // Sizes the image to the sprite's texture; a missing sprite keeps the old size.
            if (s != null) this.imgCenter.GetComponent<RectTransform>().sizeDelta = s.textureRect.size;

            s = Resources.Load<Sprite>("Art/Sprite/pk/p" + pid);
            this.imgTip1.sprite = s;
            this.imgTip2.sprite = s;
            if (s != null)
            {
                Vector2 size = s.textureRect.size;
                this.imgTip1.GetComponent<RectTransform>().sizeDelta = size;
                this.imgTip2.GetComponent<RectTransform>().sizeDelta = size;
            }

            // Other tids keep the previous tint.
            switch (tid)
            {
                case 0x01:
                case 0x04:
                case 0x05:
                    this.imgTip1.color = this.imgTip2.color = Color.black;
                    break;
                case 0x02:
                case 0x03:
                case 0x06:
                    this.imgTip1.color = this.imgTip2.color = Color.white;
                    break;
            }
        }
    }

    public void SetTouchEnable(bool b)
    {
        this.button.enabled = b;
    }

    protected override void OnSelectedChanged(bool selected)
    {
        if(selected)
        {
            // Selection lifts the card 30 units above basePos; deselecting returns it.
            MoveToPos(basePos + new Vector3(0, MOVE_UP, 0));
        }
        else
        {
            MoveToPos(basePos);
        }
    }

    public void OnlySetSelect(bool b)
    {
        // Sets the backing field directly; ReSortCardItems uses it to clear selection while it
        // moves the card itself.
        this._selected = b;
    }

    public void OnClick()
    {
        SendActionToHander(AC_CLICK, null);
    }
}
public class PKUserItem : KMono.KMono
{
	public bool isAI;
    
    protected PKUserItem _next;
    protected PKUserItem _prev;

    public Vector3 outCardBasePos;
    public PKCardItem cardItemPrefab;
    public GameObject cardBackPrefab;
    public GameObject goPass;
    public RectTransform outConatainer;
    public RectTransform cardContainer;
    
    public KTyingText t_Score;

    protected List<PKCardItem> selectedCardItem = new List<PKCardItem>();

    /// <summary>
    /// Assigning next also sets that seat's prev, so one assignment links both ways.
    /// </summary>
    public PKUserItem next
    {
        set
        {
            this._next = value;
            if (this._next != null)
            {
                this._next._prev = this;
            }
        }
        get
        {
            return this._next;
        }
    }

	public PKUserItem prev
    {
        set
        {
            this._prev = value;
            if (this._prev != null)
            {
                this._prev._next = this;
            }
        }
        get
        {
            return this._prev;
        }
    }

	public PKUser userData
    {
        set; get;
    }

    public bool isTurn
    {
        set; get;
    }

    public SearchResult selectResult
    {
        protected set; get;
    }

    public int score
    {
        protected set; get;
    }

    public bool selectAble
    {
        protected set; get;
    }

    void Start()
    {
        this.userData = new PKUser();
        this.Reset();
    }

    public void Reset()
    {
        // A new game starts with an empty hand; the last game's cards stay otherwise.
        this.userData = new PKUser();
        this.goPass.SetActive(false);

        // Zeroed, then AddScore(0) pushes 0 to t_Score.
        score = 0;
        AddScore(0);

        this.selectAble = true;
    }

    public void ClearOutCard()
    {
        this.goPass.SetActive(false);

        // Selection stays off until SendCard turns it back on.
        KMonoTool.DoInChild<PKCardItem>(outConatainer, (item) =>
        {
            GameObject.Destroy(item.gameObject);
        });

        this.selectAble = false;
    }

    public int GetSelectCount()
    {
        int count = 0;
        PKCardItem[] arr = cardContainer.GetComponentsInChildren<PKCardItem>();
        foreach (var item in arr)
        {
            if (item.selected) count += 1;
        }

        return count;
    }

    public CombineResult CalcPlayerSelected()
    {
        // Relies on child order matching userData.cards; the selected indexes let OutCard move
        // exactly these views and remove these cards.
        PKCardItem[] arr = cardContainer.GetComponentsInChildren<PKCardItem>();
        List<int> outCards = new List<int>();
        List<int> listIndex = new List<int>();
        this.selectedCardItem.Clear();
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i].selected)
            {
                outCards.Add(this.userData.cards[i]);
                listIndex.Add(i);
                this.selectedCardItem.Add(arr[i]);
            }
        }

        CombineResult cr = PKTool.CalcCombineResult(outCards.ToArray());

        this.selectResult = new SearchResult(outCards.Count);
        this.selectResult.basePid = cr.basePid;

        this.selectResult.AddIndex(listIndex.ToArray());

        return cr;
    }

    public void OutPass()
    {
        this.goPass.SetActive(true);
        this.selectResult = null;
        this.selectAble = false;

        RennoTo.KAudio.PlaySFX("fold");
    }

    public void OutCard(SearchResult sr = null)
    {
        if (sr == null)
        {
            sr = this.selectResult;
        }

        // After OutPass selectResult is null, so a call without an argument does nothing.
        if(sr == null) return;

        this.selectAble = false;
        // UpdateOutCards reads cards and children by the original indexes, so it must run before
        // RemoveCardByIdx shifts them; UpdateCards then rebuilds the hand.
        UpdateOutCards(sr.indexs);
        this.userData.RemoveCardByIdx(sr.indexs);
        UpdateCards();

        RennoTo.KAudio.PlaySFX("out");
    }

    public void SendCard(PKEngine engine)
    {
        // Tops up to five, capped by the deck: 2 in hand and 10 left pops 3; 2 in hand and 1 left
        // pops 1; zero or less pops none.
        int sendCount = 5 - this.userData.cards.Count;
        sendCount = Mathf.Min(sendCount, engine.cardRemain);
        while (sendCount-- > 0)
        {
            int card = engine.PopCard();
            this.userData.AddCard(card);
        }
        this.userData.SortCards();

        UpdateCards();

        // Selection is enabled again after 120 ms (SetTimeout takes milliseconds).
        KCoroutines.SetTimeout(()=>{
            this.selectAble = true;
        }, 120f);
    }

    public void AddScore(int score)
    {
        this.score += score;

        this.t_Score.targetInt = this.score;
    }

    public void GameEnd()
    {
        KMonoTool.DoInChild<PKBlankItem>(cardContainer, (item) =>
        {
            GameObject.Destroy(item.gameObject);
        });

        this.ClearOutCard();
    }

    /// <summary>
    /// Two passes: views are gathered by index while cardContainer is untouched, then reparented
    /// and laid out. The local score sums each card's pid.
    /// </summary>
    protected void UpdateOutCards(int[] indexs)
    {
        PKCardItem item;
        List<PKCardItem> itemList = new List<PKCardItem>();

        int i = 0;
        int score = 0;

        foreach (var idx in indexs)
        {
            int pid = PKTool.GetPID(this.userData.cards[idx]);
            score += pid;

            if (this.isAI)
            {
                // The AI hand holds only backs, so a face-up view is made from the prefab.
                item = GameObject.Instantiate<PKCardItem>(this.cardItemPrefab);
                item.transform.SetParent(outConatainer);
                KMonoTool.CopyGameObjectProperties(cardItemPrefab.gameObject, item.gameObject);
                item.cardId = this.userData.cards[idx];

                item.SetBasePos(outCardBasePos);
            }
            else
            {
                // The player's existing view is reused and moved out.
                item = cardContainer.transform.GetChild(idx).GetComponent<PKCardItem>();
            }

            itemList.Add(item);
        }

        this.AddScore(score);

        Vector3 v3 = Vector3.zero;
        foreach (var blank in itemList)
        {
            blank.transform.SetParent(outConatainer);

            blank.RecordToBasePos();

			// Centred on zero at 60 apart: three cards go to -60, 0, 60; two to -30, 30.
			v3.x = (i - (itemList.Count - 1) * 1.0f / 2f) * PKCardItem.ITEM_WIDHT / 2;

            i += 1;
            blank.SetTargetPos(v3);
            blank.SetTouchEnable(false);
            blank.StartMove(false);
        }
    }

    protected void UpdateCards()
    {
        this.AddOrRemoveCards();
        this.ReSortCardItems();
    }

    protected void AddOrRemoveCards()
    {
        int cIdx;
        if (this.isAI)
        {
            // AI trailing backs are destroyed down to hand size; the player's played views were
            // already moved out, so only additions happen.
            PKBlankItem[] blanks = cardContainer.GetComponentsInChildren<PKBlankItem>();
            cIdx = blanks.Length;
            for (; cIdx > this.userData.cards.Count; cIdx--)
            {
                GameObject.Destroy(blanks[cIdx - 1].gameObject);
            }
        }
        else
        {
            cIdx = cardContainer.childCount;
        }

        for (; cIdx < this.userData.cards.Count; cIdx++)
        {
            GameObject item;
            GameObject prefab;
            if (isAI)
            {
                prefab = this.cardBackPrefab;
            }
            else
            {
                prefab = this.cardItemPrefab.gameObject;
            }

            item = GameObject.Instantiate<GameObject>(prefab);
            item.transform.SetParent(cardContainer);
            KMonoTool.CopyGameObjectProperties(prefab, item);
        }
    }

    protected void ReSortCardItems()
    {
        PKBlankItem[] bList = cardContainer.GetComponentsInChildren<PKBlankItem>();

        int count = bList.Length;
        Vector3 v3 = Vector3.zero;

        int i = 0;
        foreach (PKBlankItem blank in bList)
        {
			// Same centred spacing as the played cards.
			v3.x = (i - (count - 1) * 1.0f / 2f) * PKCardItem.ITEM_WIDHT / 2;

            blank.SetTargetPos(v3);
            blank.StartMove(!this.isAI);

            if (this.isAI)
            {
                i += 1;
                continue;
            }

            // Player views get ids by position, lose selection and share this seat's
            // actionHandler.
            PKCardItem cItem = blank.GetComponent<PKCardItem>();
            cItem.OnlySetSelect(false);

            cItem.cardId = this.userData.cards[i];
            cItem.actionHandler = base.actionHandler;

            i += 1;
        }
    }
}

/// <summary>
/// Tracks whose turn it is on the ring of seats linked by next.
/// </summary>
public class PKUserMgr
{
    public Action userChangedAction;

    public PKUserItem firstUser;
    public PKUserItem lastMaxUser;
    public PKUserItem curUser;

	protected CombineResult _combineResult;
    public CombineResult curCombineResult
    {
        set
        {
            this._combineResult = value;

            // A non-null result adds GetScore to curScore and stores it in lastAdd; null adds
            // nothing and keeps curScore.
            if (this._combineResult != null)
            {
                lastAdd = this._combineResult.GetScore();
                this.curScore += lastAdd;
            }
        }
        get
        {
            return this._combineResult;
        }
    }

    public int lastAdd;
    public int curScore;

	protected bool passed;

    /// <summary>
    /// Returns true when play reaches the last seat that played. Ring A→B→C: A plays, B passes
    /// (false), C passes (true, current is A again).
    /// </summary>
    public bool CurUserPass()
    {
        this.curUser = this.curUser.next;
        this.passed = true;

        this.UserChanged();

        return this.curUser == this.lastMaxUser;
    }

    public void CurUserOut()
    {
        this.passed = false;

        this.lastMaxUser = this.curUser;
        this.curUser = this.curUser.next;

        this.UserChanged();
    }

    public bool isTurnOver()
    {
        return this.passed && this.curUser == this.lastMaxUser;
    }

    /// <summary>
    /// The current seat leads; clearing lastMaxUser makes isFirstOut true until CurUserOut.
    /// </summary>
    public void SetCurUserStartTurn()
    {
        this.firstUser = this.curUser;
        this.lastMaxUser = null;

        this.curCombineResult = null;
    }

    public bool isFirstOut()
    {
        return this.lastMaxUser == null;
    }

    protected void UserChanged()
    {
        // Fires after every change of curUser.
        if(userChangedAction != null) 
        {
            userChangedAction();
        }
    }
}
