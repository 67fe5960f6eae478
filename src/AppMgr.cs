/*
 * Sets up the app at start and on push, checks the game version, and adds a resume hook for ads.
 * Awake stores the singleton and loads build info. It then reads a download URL for the build
 * platform from lab_config and resets the localization language from the device language. On push,
 * the base push schedules StartApp for the next frame, and then InitBase runs. CheckGameVersion
 * compares the built version with a string from the Umeng online config. On resume from pause it
 * asks KADS for an interstitial once more than 150 seconds have passed since the last interstitial
 * attempt.
 */
using UnityEngine;
using KMono;
using DG.Tweening;
using RennoTo.Util;
using RennoTo.Core;
using Umeng;

public class AppMgr : BaseAppMgr
{
	private static AppMgr _instance;
	public static AppMgr Instance
	{
		get { return _instance; }
	}

	public string testLocale;
	public string download_URL = string.Empty;

	void Awake()
	{
		_instance = this;
		RennoTo.SSBuild.LoadInApp();
		// There is one config key per build platform, formed as "DURL_" followed by the platform
		// string; null is passed as the default.
		string dn_key = "DURL_" + RennoTo.SSBuild.platString;
		this.download_URL = KConfig.GetInstance("lab_config").GetString(dn_key,null);
		
		string locale = GetSystemLanuage ();
		KDebug.Print ("AppMgr ... locale:", locale);
		KLocale.ResetLan (locale);
	}

	public static string GetSystemLanuage()
	{
		SystemLanguage sl = Application.systemLanguage;
		
		// Every language except Chinese (generic, simplified or traditional) falls back to "en";
		// "zs" is the locale name KLocale expects for Chinese.
		string locale="en";
		switch (sl) {
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			locale = "zs";
			break;
		}
		return locale;
	}

	protected override void OnPush (object obj)
	{
		base.OnPush (obj);
		this.InitBase ();
	}

	public void CheckGameVersion(System.Action<KVersion,KVersion,bool> cb)
	{
		KVersion curv = new KVersion(RennoTo.SSBuild.gameVersion);
		KVersion newv = new KVersion(0,0,0);
		bool bnew = newv.IsBiggerThan(curv);

		// The time around the online-config lookup is measured in real seconds, for the log line
		// only.
		float btime = Time.realtimeSinceStartup;
		string reVersion = Umeng.Analytics.GetConfigParamForKey("gameVersion");
		float ntime = Time.realtimeSinceStartup - btime;
		KDebug.Log("CheckGameVersion currentVersion:{0}  remoteVersion:{1} useTime:{2}",RennoTo.SSBuild.gameVersion,reVersion,ntime);

		// newv is rebuilt from the remote string, so the comparison below decides the flag passed
		// to the callback.
		newv.ResetWithString(reVersion);
		bnew = newv.IsBiggerThan(curv);

		// The callback gets the built version, the remote version and whether the remote one
		// IsBiggerThan the built one; a null callback makes the check only log.
		if (cb != null)
		{
			cb(curv,newv,bnew);
		}
	}

	protected override void On_Resume ()
	{
		base.On_Resume ();
		KADS.Instance.ShowInterstitialADTime(150f);
	}

	protected override void On_Pause ()
	{
		base.On_Pause ();
	}


}
