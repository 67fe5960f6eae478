/*
 * Shows a confirm dialog from the ConfirmData passed on push and reports the answer through its
 * callback: true for OK, false for cancel or the back key.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTo.Tween;
using DG.Tweening;
using System;
using KMono;
using RennoTo.Util;

public class GConfirmController : GBaseController
{
    public Text t_title;
    public Text t_content;

    protected ConfirmData cd;

    protected override void OnPush(object d)
    {
        base.OnPush(d);
        cd = d as ConfirmData;
        UpdateData();
    }

    protected void UpdateData()
    {
        t_title.text = cd.title;
        t_content.text = cd.content;
    }

    public void OnOkClick()
    {
        // With popWhileOK false the dialog stays open after OK; the menu is popped before the
        // callback runs.
        if (cd.popWhileOK)
            PopMenu();
        if (cd.callBack != null)
            cd.callBack.Invoke(true);
    }

    public void OnCancelClick()
    {
        PopMenu();
        if (cd.callBack != null)
            cd.callBack.Invoke(false);
    }

    /// <summary>
    /// Back acts as cancel and returns true to mark the press handled.
    /// </summary>
    public override bool OnBackPress()
    {
        OnCancelClick();
        return true;
    }


    public class ConfirmData
    {
        public string title;  //默认提示
        public string content;//提示内容
        public Action<bool> callBack;//确定返回
        public bool popWhileOK = true;//出栈 当确定弹出后
    }
}
