namespace RennoTo.Util
{
	/// <summary>
	/// A version "major.minor.build"; missing parts count as 0.
	/// </summary>
	public class KVersion
	{
		private int[] v = new int[3];

		public KVersion(string s)
		{
			ResetWithString(s);
		}

		public KVersion(int major, int minor, int build)
		{
			v = new int[] { major, minor, build };
		}

		/// <summary>
		/// A null or unparsable string leaves the version as it is.
		/// </summary>
		public void ResetWithString(string s)
		{
			if (s == null)
			{
				return;
			}
			string[] parts = s.Trim().Split('.');
			if (parts.Length > 3)
			{
				return;
			}
			int[] nv = new int[3];
			for (int i = 0; i < parts.Length; i++)
			{
				if (!int.TryParse(parts[i], out nv[i]) || nv[i] < 0)
				{
					return;
				}
			}
			v = nv;
		}

		public bool IsBiggerThan(KVersion other)
		{
			for (int i = 0; i < 3; i++)
			{
				if (v[i] != other.v[i])
				{
					return v[i] > other.v[i];
				}
			}
			return false;
		}

		public override string ToString()
		{
			return string.Join(".", v);
		}
	}
}
