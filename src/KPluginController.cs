/*
 * Plugin bootstrap controller. Before its mono start it reads the Umeng app key from lab_config,
 * starts Umeng analytics with the build platform string as channel and requests the online config.
 * When pushed, it reads a boolean for this platform and version from that config, which can only
 * switch ads off for the session through KADS.adTmpEnable. The static helpers read online config
 * values and fall back to defaults when a value is missing or does not parse.
 */
using UnityEngine;
using RennoTo.Util;
using Umeng;

public class KPluginController : GBaseController {
	
	protected string um_AppKey = string.Empty;

	protected override void PreMonoStart ()
	{
		base.PreMonoStart ();

		PreInitPlugin ();
	}

	protected void PreInitPlugin()
	{
		this.um_AppKey = KConfig.GetInstance("lab_config").GetString("um_AppKey",null);
		string channelId = RennoTo.SSBuild.platString;
		Umeng.Analytics.StartWithAppKeyAndChannelId(this.um_AppKey, channelId);
		Umeng.Analytics.UpdateOnlineConfig();
	}

	protected override void OnPush (object d)
	{
		base.OnPush (d);

		// The key has the form AD_<platform>@<version>. The default is true, so a missing key
		// leaves ads as they are, and "false" turns them off.
		string key = "AD_" + RennoTo.SSBuild.platString +"@"+ RennoTo.SSBuild.gameVersion;
		KADS.Instance.adTmpEnable = KPluginController.GetUMBool(key,true);
	}

	
	#region UMeng config = 友盟配置获取  
	
	public static int GetUMInt(string key,int defv=0)
	{
		string ste = Umeng.Analytics.GetConfigParamForKey (key);
		int o = defv;
		// On failure TryParse sets o to 0, so the default has to be restored; a null value also
		// fails to parse and yields the default.
		if (!int.TryParse (ste, out o)) {
			o = defv;
		}
		return o;
	}
	
	public static float GetUMFloat(string key,float defv=0)
	{
		string ste = Umeng.Analytics.GetConfigParamForKey (key);
		float o = defv;
		if (!float.TryParse (ste, out o)) {
			o = defv;
		}
		return o;
	}
	
	public static bool GetUMBool(string key,bool defv=false)
	{
		string ste = Umeng.Analytics.GetConfigParamForKey (key);
		bool o = defv;
		if (!bool.TryParse (ste, out o)) {
			o = defv;
		}
		return o;
	}

	/// <summary>
	/// The value is read as JSON. An empty value, or any exception during deserialising, yields
	/// default(T).
	/// </summary>
	public static T GetUM<T>(string key)
	{
		string ste = Umeng.Analytics.GetConfigParamForKey (key);
		T o = default(T);
		try
		{
			if (!string.IsNullOrEmpty(ste))
			{
				o = RennoTo.Util.KJSON.Deserialize<T>(ste);
			}
		}
		catch (System.Exception)
		{

		}
		return o;
	}
	#endregion

}
