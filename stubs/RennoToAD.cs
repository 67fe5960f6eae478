// Stand-in for the ad SDK wrappers (RennoTo.AD): each call logs what the ad network would show; the native callback is passed on.
using System;
using UnityEngine;

namespace RennoTo.AD
{
	public class KAdsMgr
	{
		public static readonly KAdsMgr Instance = new KAdsMgr();

		public Action<int, string> nativeCallBackAction;

		/// <summary>
		/// How the native layer reports a click or the back key (type 1).
		/// </summary>
		public void nativeCallBack(int type, string content)
		{
			if (nativeCallBackAction != null)
			{
				nativeCallBackAction(type, content);
			}
		}
	}

	public class KAD_Base
	{
		protected string network = "base";

		public KAdsMgr adsMgr
		{
			get { return KAdsMgr.Instance; }
		}

		public virtual void InitAD()
		{
			Debug.Log("AD " + network + " init");
		}

		public virtual void ShowSplash()
		{
			Debug.Log("AD " + network + " splash");
		}

		public virtual void ShowInterstitial()
		{
			Debug.Log("AD " + network + " interstitial");
		}

		public virtual void ShowBanner(bool show, bool top)
		{
			Debug.Log("AD " + network + " banner " + (show ? "show" : "hide") + (top ? " top" : " bottom"));
		}
	}

	public class KAD_AGoogle : KAD_Base
	{
		public KAD_AGoogle() { network = "google"; }
	}

	public class KAD_AQQ : KAD_Base
	{
		public KAD_AQQ() { network = "qq"; }
	}

	public class KAD_A360 : KAD_Base
	{
		public KAD_A360() { network = "360"; }
	}

	public class KAD_ABaiDu : KAD_Base
	{
		public KAD_ABaiDu() { network = "baidu"; }
	}
}
