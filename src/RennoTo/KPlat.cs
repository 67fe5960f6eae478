using System;

namespace RennoTo.Util
{
	public enum KDisPlat
	{
		google,
		qq,
		wechat,
		qh360,
		baidu,
	}

	public static class KPlat
	{
		/// <summary>
		/// The platform named by SSBuild.platString (read by SSBuild.LoadInApp).
		/// </summary>
		public static KDisPlat curPlat
		{
			get { return (KDisPlat)Enum.Parse(typeof(KDisPlat), SSBuild.platString); }
		}

		public static bool isCNPlat
		{
			get { return curPlat != KDisPlat.google; }
		}
	}
}
