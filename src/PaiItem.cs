/*
 * A UI card that loads its sprite by id, enables or blocks taps through its Button and tweens its
 * local position. When selection changes, OnSelectedChanged lifts the card MOVE_UP units above
 * basePos or returns it there, so SetBasePos must be called first. Taps are passed to the handler
 * as AC_CLICK.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PaiItem : BaseTouchItem
{

    public const string AC_CLICK = "pai_click";
    public const int MOVE_UP = 40;
    public const int CARD_WIDTH = 80;
    public const int CARD_HEIGHT = 160;

    public const int OUT_Y = 60;
    public Vector3 basePos { get; protected set; }
    protected bool enableTweenColor;
    protected Vector3 targetPos;
    protected RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetCardId(int id)
    {
        Image cImg = GetComponent<Image>();
        if(cImg != null)
        {
            // The path ends in the id, so id 5 loads "Art/sprite/pai/5".
            cImg.sprite= Resources.Load<Sprite>("Art/sprite/pai/"+id);
        }
    }

    public void Reset()
    {
        // This does not move the card back to basePos.
        _selected = false;
        SetEnableTouch(true);
    }

    public void SetEnableColor(bool enable)
    {

    }

    public void SetEnableTouch(bool enable)
    {
        Button btn = GetComponent<Button>();
        if(btn != null)
        {
            btn.enabled = enable;
        }
    }

    public void SetLocalPos(Vector3 pos)
    {
        rectTransform.localPosition = pos;
    }

    public void SetBasePos(Vector3 pos)
    {
        basePos = pos;
    }

    public void SetTargetPos(Vector3 pos)
    {
        targetPos = pos;
    }

    public void MoveToPos(Vector3 pos)
    {
        targetPos = pos;
        StartMove();
    }

    public void StartMove()
    {
        // Tweens over 0.1 seconds to whatever targetPos holds, so SetTargetPos can be called
        // before this.
        transform.DOLocalMove(targetPos, 0.1f);
    }

    protected override void OnSelectedChanged(bool selected)
    {
        base.OnSelectedChanged(selected);
        if (_selected)
        {
            // For example, basePos (100, 0, 0) becomes (100, 40, 0).
            MoveToPos(basePos+ new Vector3(0, MOVE_UP, 0));
        }
        else
        {
            MoveToPos(basePos);
        }

    }

    public void OnCardClick()
    {
        SendActionToHander(AC_CLICK, null, null);
    }
}
