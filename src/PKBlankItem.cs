/*
 * Keeps a resting local position, basePos, separate from a tween destination, targetPos: Start
 * snaps the item to basePos, and StartMove tweens it to targetPos over 0.1 seconds.
 */
using UnityEngine;
using DG.Tweening;
using RennoTo.Core;

public class PKBlankItem : BaseTouchItem
{
    protected Vector3 targetPos;
    protected RectTransform rectTransform;

    public Vector3 basePos { get; protected set; }

    protected virtual void Start()
    {
        SetLocalPos(basePos);
    }

    public void SetScale(float scale)
    {
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void SetLocalPos(Vector3 pos)
    {
        gameObject.transform.localPosition = pos;
    }

    public void RecordToBasePos()
    {
        basePos = gameObject.transform.localPosition;
    }

    public void SetBasePos(Vector3 pos, bool update = false)
    {
        basePos = pos;
        // Without update only the stored base changes, and the item stays where it is until Start
        // or a later call moves it.
        if (update)
        {
            SetLocalPos(pos);
        }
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

    public void StartMove(bool record = false)
    {
        gameObject.transform.DOLocalMove(targetPos, 0.1f);
        if (record)
        {
            // The 110 delay lets basePos take the position the tween reached.
            KCoroutines.SetTimeout(RecordToBasePos, 110);
        }
    }
}
