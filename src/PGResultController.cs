/*
 * Result popup for a PGEngine round: it fills a row for each of four users and plays a win or fail
 * sound for user 0. It counts down from autoHideCloseTime and closes itself at zero or on click.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTo.Core;


public class PGResultController : GBaseController
{
	public Text tTime;
	public PGResultItem[] rItemList;
    private float curTime;

    public float autoHideCloseTime = 9;

    protected override void OnPush(object d)
	{
        base.OnPush(d);

        this.curTime = this.autoHideCloseTime;
		// First tick at 0.5 s, then every second; the default 9 closes it at about 8.5 s.
		InvokeRepeating("OnTick", 0.5f, 1f);
		UpdateTime();

		SetData(d as PGEngine);

        KADS.Instance.ShowAD(true, 15f);
	}

    protected void SetData(PGEngine engine)
    {

        for (int i = 0; i < 4; i++)
        {
            this.rItemList[i].SetPGUser(engine.GetUser(i));
        }

        PGUser user = engine.GetUser(0);
        if (user.isWin)
        {
            RennoTo.KAudio.PlaySFX("win");
        }
        else
        {
            RennoTo.KAudio.PlaySFX("fail");
        }
    }

	protected void OnClose()
	{
        KADS.Instance.ShowAD(false, 15f);

		CancelInvoke("OnTick");
		PopMenu();
	}

	protected void UpdateTime()
	{
		tTime.text = "(" + ((int)curTime) + ")";
	}

    public void OnClick()
	{
		OnClose();
    }

	private void OnTick()
	{
		curTime -= 1f;
		UpdateTime();

		if(curTime <= 0.001f)
		{
			this.OnClose();
		}
	}
}
