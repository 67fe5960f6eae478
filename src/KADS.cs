/*
 * Ad manager singleton. Start picks an ad backend by distribution platform and initialises it. It
 * forwards native callbacks: type 1 becomes a back-press notice and every other type goes to
 * adClickAction. When the banner timings allow, it also starts a repeating banner loop. Ads can be
 * switched off for adOffMaxTime hours: setting adEnable false stores the UTC time in PlayerPrefs,
 * and LoadEnable in Awake compares the current time against it. Interstitials are gated by elapsed
 * time or by call count and shown after a delay. Banners hide themselves after a timeout, and in
 * the editor they are drawn as an OnGUI button.
 */
using System;
using UnityEngine;
using RennoTo.AD;
using RennoTo.Core;
using RennoTo.Util;
using KMono;

public class KADS : MonoBehaviour
{
	protected static KADS _instance;
	
	public bool topAd = true;
	public float adOffMaxTime = 12f;

	private bool _adEnable = false;
	public bool adEnable
	{
		get{ return _adEnable;}
		set{ _adEnable = value; SaveEnable();}
	}

	public bool adTmpEnable
	{
		// This only ANDs, so it can turn ads off for the session but never on. Unlike the adEnable
		// setter, it stores no off time.
		set{ _adEnable &= value;}
	}

	public bool useIAD = false;
	
	protected Rect rect = new Rect(0,0,100,40);
	
	public int banner_LoopTime = 31;
	public int banner_ShowTime = 30;
	public bool loopShow = false;

	public Action<int,string> adClickAction = null;

	protected object cancelObject = null;

	public static KADS Instance
	{
		get {return _instance;}
	}
	
	protected RennoTo.AD.KAD_Base adBase = null;
	
	void Awake()
	{
		_instance = this;

		LoadEnable();
	}
	
	private int inADCnt = 0;
	private float inAdTime = 0f;


	void Start()
	{
		switch(KPlat.curPlat)
		{
		case KDisPlat.google:
			adBase = new RennoTo.AD.KAD_AGoogle();
			break;
		case KDisPlat.qq:
		case KDisPlat.wechat:
			adBase = new RennoTo.AD.KAD_AQQ();
			break;
		case KDisPlat.qh360:
			adBase = new RennoTo.AD.KAD_A360();
			break;
		case KDisPlat.baidu:
			adBase = new RennoTo.AD.KAD_ABaiDu();
			break;
		}
		adBase.InitAD();

		if (adBase.adsMgr != null)
		{
			adBase.adsMgr.nativeCallBackAction = (int type,string content)=>
			{
				if (type == 1)
				{
					KFacade.GetInstance().SendNotice("kmoo.notice.backPress");
				}
				else if (adClickAction != null)
				{
					adClickAction(type,content);
				}
			};
		}

		// The product is positive when both timings are non-zero with the same sign. With the
		// defaults 31 and 30, LoopCheck runs every 31 seconds, starting after 2.
		if (banner_LoopTime * banner_ShowTime > 0)
		{
			InvokeRepeating("LoopCheck",2f,banner_LoopTime);
		}
	}

	protected void LoadEnable()
	{
		long utc = RennoTo.Util.KUtil.getUTCTime ();
		int saveTime = PlayerPrefs.GetInt("AD_OFF_TIME",0);
		// adOffMaxTime converted to seconds: 12 hours gives 43200.
		long deltTime = (long)(adOffMaxTime * 3600);

		long timeGap = utc - saveTime;
		// Ads come back on once the off time is older than the window, or when it lies in the
		// future (negative gap). With no stored time, saveTime is 0, so the gap is the whole UTC
		// value and ads are on.
		if (timeGap > deltTime || timeGap < 0)
		{
			_adEnable = true;
		}
		else
		{
			_adEnable = false;
		}

		KDebug.Log ("LoadEnalbe timeGap:{0} ,saveTime:{1}  deltTime:{2},  adEnable:{3}",timeGap,saveTime,deltTime,_adEnable);
	}

	protected void SaveEnable()
	{
		// A time is written only when ads are switched off; switching them on leaves the old
		// stamp, which LoadEnable then finds expired or still inside the window.
		if (!adEnable)
		{
			long utc = RennoTo.Util.KUtil.getUTCTime ();
			PlayerPrefs.SetInt("AD_OFF_TIME",(int)utc);
		}
	}
	
	private float lastTime = 0f;
	
	protected void LoopCheck()
	{
		if (loopShow)
		{
			ShowAD(true,banner_ShowTime);
		}
	}
	
	public void ShowSplashAD()
	{
		if (adEnable)
		{
			adBase.ShowSplash();
		}
	}
	
	public bool ShowInterstitialADTime(float timespan)
	{
		KDebug.Log("ShowInterstitialADTime cur:{0}, last:{1}, span:{2}",Time.realtimeSinceStartup,inAdTime,timespan);
		if (Time.realtimeSinceStartup - inAdTime > timespan)
		{
			// The span only decides whether an ad is due; it then shows after a fixed 250 ms delay.
			Real_ShowInterstitial (250f);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The call counter is shared by all callers. r is clamped to n - 1, and an ad is due when the
	/// count mod n equals r. With n 3 and r 2, calls 2, 5 and 8 show one.
	/// </summary>
	public bool ShowInterstitialAD(int n=3,int r=2)
	{
		inADCnt++;
		if (r >= n)
		{
			r = n - 1;
		}
		
		if (inADCnt % n == r)
		{
			Real_ShowInterstitial (250f);
			return true;
		}
		return false;
	}

	protected void Real_ShowInterstitial(float delay=250f)
	{
		// The stamp is set even when ads are disabled, so the time-based gate still waits a full
		// span after a skipped ad.
		inAdTime = Time.realtimeSinceStartup;
		if (!adEnable)
		{
			return;
		}

		KDebug.Print ("Show Interstitial AD");
		// The delay is in milliseconds, as with the other SetTimeout calls here.
		KCoroutines.SetTimeout(()=>{
			adBase.ShowInterstitial();
		}
		,delay);
	}

	public void ShowAD(bool show=true,float time=15f)
	{
		// Any pending auto-hide is cancelled first, so each call restarts the banner timeout.
		KCoroutines.ClearTimeout(cancelObject);
		if (Application.isEditor)
		{
			Vector2 wh = KCanvas.cavasSize;
			// In the editor the banner is a strip 60 canvas units high across the top or bottom of
			// the canvas, converted to screen coordinates for OnGUI.
			int th = 60;
			if (topAd)
			{
				this.rect = new Rect(0,0,wh.x,th);
			}
			else
			{
				this.rect = new Rect(0,wh.y - th,wh.x,th);
			}

			this.rect.position = KCanvas.Instance.CanvasToScreen(this.rect.position);
			this.rect.size = KCanvas.Instance.CanvasToScreen(this.rect.size);

			this.editShow = show;
		}
		else if (adEnable)
		{
			adBase.ShowBanner(show,topAd);
		}

		// time is in seconds; the hide call passes a negative time so it does not schedule another
		// hide.
		if (show && time > 0)
		{
			cancelObject = KCoroutines.SetTimeout(()=>{
				ShowAD(false,-11f);
				cancelObject = null;
			}
			,time * 1000);
		}
	}
	
	protected bool editShow = false;
	
	void OnGUI()
	{
		if (adEnable && editShow && Application.isEditor)
		{
			if (GUI.Button(rect, "Unity KADS"))
			{
				// A click sends type 11, which is not 1, so it reaches adClickAction. This
				// requires adsMgr to be set.
				adBase.adsMgr.nativeCallBack(11,"banner");
			}
		}
	}

	void OnApplicationPause(bool pause) {
		if(pause) {
			On_Pause();
		}else {
			On_Resume();
		} 
	}
	
	protected virtual void On_Pause() {
		lastTime = Time.realtimeSinceStartup;
	}
	
	protected void On_Resume() {
		float nt = Time.realtimeSinceStartup;
		// lastTime is stamped in On_Pause. A splash ad is shown only after more than 1368 seconds
		// of real time paused.
		if ((nt - lastTime) > 1368f)
		{
			ShowSplashAD();
		}
	}
}
