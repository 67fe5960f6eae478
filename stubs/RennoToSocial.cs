// Stand-in for game-centre sign-in and leaderboards (RennoTo.Social): keeps the best score per board and logs each call.
using System.Collections.Generic;
using UnityEngine;

namespace RennoTo.Social
{
	public class KGameSocial
	{
		private static KGameSocial _instance;

		public readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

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
			int best;
			if (!bestScores.TryGetValue(board, out best) || score > best)
			{
				bestScores[board] = best = score;
			}
			Debug.Log("GameSocial score " + score + " on " + board + ", best " + best);
		}

		public void ShowGamecenter()
		{
			Debug.Log("GameSocial show leaderboards");
		}
	}
}
