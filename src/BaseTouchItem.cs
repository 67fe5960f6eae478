/*
 * Base for a tappable UI item with two separate flags: touched, which tints touchTarget gray, and
 * selected; KDragContainer drives both, and subclasses react by overriding the two empty hooks.
 */
using RennoTo.Tween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点击某个基本对象的时候  相应的 状态改变 
/// </summary>
public class BaseTouchItem : KMono.KMono
{
    public Image touchTarget;

    protected bool _touched;
    public bool touched
    {
        get
        {
            return _touched;
        }
        set
        {
            // The hook fires only on a real change, but the tint below is rewritten on every
            // assignment.
            if (_touched != value)
            {
                _touched = value;
                OnTouchedChanged(_touched);
            }

            if (!_touched)
                touchTarget.color = Color.white;
            else
               touchTarget.color = new Color32(200, 200, 200, 255);
        }
    }

    protected bool _selected;
    public bool selected
    {
        get
        {
            return _selected;
        }
        set
        {
            // Unlike touched, the hook runs on every assignment, even when the value is unchanged.
            _selected = value;
            OnSelectedChanged(_selected);
        }
    }

    protected virtual void OnSelectedChanged(bool selected)
    {

    }

    protected virtual void OnTouchedChanged(bool touched)
    {

    }
}
