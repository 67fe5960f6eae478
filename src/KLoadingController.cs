/*
 * Loading view that listens for the menu-pushed notice. It stays active only while the pushed menu
 * name is "main", and hides for any other name or a body that is not a string.
 */
using RennoTo.AD;
using RennoTo.Core;
using RennoTo.Util;
using RennoTo.Social;

using KMono.Feature;
using KMono;

public class KLoadingController : GBaseController
{
	public KLoadingController():base()
	{
	}
	
	protected override void InitNoticeList ()
	{
		base.InitNoticeList ();

		AddInterest("kmoo.notice.menu_pushed",OnMenuPushed);	
	}

	protected void OnMenuPushed(string name,object body,string type)
	{
		string ss = body as string;
		KDebug.Print("OnMenuPush:",ss);
		this.gameObject.SetActive(ss == "main");
	}
}
