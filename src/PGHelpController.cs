/*
 * Help page that scrolls its content tweenPos in 240-unit steps between y -240 and 240, and closes
 * on the exit button or back key.
 */
using RennoTo.Tween;
using UnityEngine;


/// <summary>
/// 公主记帮助页面
/// </summary>
public class PGHelpController : GBaseController
{
    public KTweenVector3 tweenPos;
    protected override void OnPush(object d)
    {
        base.OnPush(d);
        KADS.Instance.loopShow = false;
    }

    public void OnExitClick()
    {
        PopMenu();
    }

    public void OnUpClick()
    {
        TweenWithDeleta(-240);
    }

    public void OnDowClick()
    {
        TweenWithDeleta(240);
    }

    protected void TweenWithDeleta(float dy = 240)
    {
        // Starts from the current position, so a tap mid-tween continues from where the content
        // is; y 120 plus 240 gives 360, clamped to 240.
        Vector3 v = tweenPos.transform.localPosition;
        tweenPos.start = v;
        v.y += dy;
        if (v.y <= -240)
            v.y = -240;
        if (v.y > 240)
            v.y = 240;
        tweenPos.end = v;
        tweenPos.duration = 0.5f;
        tweenPos.StartTween(delegate(Vector3 pos)
        {
            tweenPos.transform.localPosition = pos;
        });
    }

    public override bool OnBackPress()
    {
        PopMenu();
        return true;
    }
}
