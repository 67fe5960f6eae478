/*
 * Lets a finger press one child BaseTouchItem and drag across others: items from the first to the
 * current one, inclusive, are tinted as touched, and on release each flips its selected flag.
 * Items are addressed by their index in GetComponentsInChildren order, and iStart and iLast carry
 * the range between handlers. A press outside every item sets isDraged false, so the following
 * drag and release do nothing.
 */
using KMono;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 某个容器里面有多个item 依次分成多个组 
/// 点击某组时  把该组的状态 由反选变为选择
/// </summary>
public class KDragContainer : KMono.KMono,
        IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public const string SELECT_CHANGE = "select_change";

    protected Vector2 vStart;
    protected Vector2 vCurrent;

    public int iStart;
    public int iLast;

    /// <summary>
    /// 判断是否在按下之前按下选择牌的话
    /// 该次操作应该无效
    /// </summary>
    protected bool isDraged = false;

    /// <summary>
    /// Unity's event system only sends pointer events to enabled components, so disabling this
    /// turns touch selection off.
    /// </summary>
    public void SetSelectAble(bool b)
    {
        this.enabled = b;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDraged)
            return;

        vCurrent = GetLocalPoint(eventData);

        HandleTouch();
    }

    /// <summary>
    /// iLast is not reset here; HandleTouch sets it to iStart right away, since the pressed point
    /// lies on the same item.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        vCurrent = vStart = GetLocalPoint(eventData);
        iStart = CalcIndex(vStart);
        isDraged = iStart >= 0;

        HandleTouch();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isDraged)
        {
            UpdateSelected();
            SendActionToHander(SELECT_CHANGE, null, null);
        }
    }

    protected void HandleTouch()
    {
        int ii = CalcIndex(vCurrent);
        if (ii < 0)
            return;

        iLast = ii;
        UpdateTouched();
    }

    //检查某个坐标 对应那个 item
    protected int CalcIndex(Vector2 pos)
    {
        int result = -1;

        BaseTouchItem[] items = this.GetComponentsInChildren<BaseTouchItem>();
        BaseTouchItem item;
        RectTransform rt;
        // Searching from the last child back means that where rectangles overlap, the item later
        // in hierarchy order is chosen.
        for (int ii = items.Length - 1; ii >= 0; ii--)
        {
            item = items[ii];
            rt = item.GetComponent<RectTransform>();
            if (RectTransformUtility.RectangleContainsScreenPoint(rt, pos,Camera.main))
            {
                result = ii;
                break;
            }
        }

        return result;
    }


    //更新触碰的
    protected void UpdateTouched()
    {
        // The range is inclusive in either drag direction: iStart 5 and iLast 2 touch items 2 to 5
        // and clear all others.
        int max = Mathf.Max(iStart, iLast);
        int min = Mathf.Min(iStart, iLast);

        BaseTouchItem[] items = this.GetComponentsInChildren<BaseTouchItem>();
        BaseTouchItem item;
        for (int ii = 0; ii < items.Length; ii++)
        {
            item = items[ii];
            item.touched = ii >= min && ii <= max;
        }
    }

    //更新选择的
    protected void UpdateSelected()
    {
        int max = Mathf.Max(iStart, iLast);
        int min = Mathf.Min(iStart, iLast);

        BaseTouchItem[] items = this.GetComponentsInChildren<BaseTouchItem>();
        BaseTouchItem item;
        for (int ii = 0; ii < items.Length; ii++)
        {
            item = items[ii];
            // Toggling means dragging over already selected items deselects them.
            if (ii >= min && ii <= max)
                item.selected = !item.selected;

            item.touched = false;
        }
    }

    protected Vector2 GetLocalPoint(PointerEventData eventData)
    {
        Vector2 localPoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(),
            eventData.position, Camera.main, out localPoint);

        // The pointer's screen position is returned, which fits CalcIndex testing it with
        // RectangleContainsScreenPoint.
        localPoint = eventData.position;

        return localPoint;
    }
}
