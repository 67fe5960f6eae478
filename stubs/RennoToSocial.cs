// Stand-in for game-centre sign-in and leaderboards (RennoTo.Social): logs each call.
using UnityEngine;

namespace RennoTo.Social
{
	public class KGameSocial
	{
		private static KGameSocial _instance;

		public static KGameSocial GetInstance()
		{
			if (_instance == null)
			{
				_instance = new KGameSocial();
			}
			return _instance;
		}

		public void Authenticate()
		{
			Debug.Log("GameSocial authenticate");
		}

		public void UpdateScore(int score, string board)
		{
			Debug.Log("GameSocial score " + score + " on " + board);
		}

		public void ShowGamecenter()
		{
			Debug.Log("GameSocial show leaderboards");
		}
	}
}
