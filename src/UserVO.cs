/*
 * Serialized player record kept by GDataProxy. It holds the unlocked PK level, starting at 2, the
 * best score per PK level, the current and best scores for two other modes, and a one-time
 * surprised flag. FixData raises current scores below 50 to 50 after loading. SetPKScore keeps the
 * best score per level and sets surprised the first time a score of at least 1119 is reached on
 * level 3 or above.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserVO
{
	public int pkLevel;
	public Dictionary<int,int> pkScore;
	public int p9MaxScore;
	public bool surprised;
	public int pgMaxScore;
	public int pgFTE;
	public int p9Score = 200;
	public int pgScore = PGUser.START_SCORE;

	public UserVO()
	{
		pkLevel = 2;
		pkScore = new Dictionary<int, int>();
	}

	public void FixData()
	{
		if (p9Score < 50)
		{
			p9Score = 50;
		}
		if (pgScore < 50)
		{
			pgScore = 50;
		}
	}

	public int GetPKScore(int lv)
	{
		int sc = 0;
		pkScore.TryGetValue(lv,out sc);
		return sc;
	}

	public bool SetPKScore(int score,int lv)
	{
		int sc = GetPKScore(lv);
		sc = Mathf.Max(sc,score);
		pkScore[lv] = sc;
		if (!surprised)
		{
			// Once surprised is true, later calls always return false.
			surprised = lv >= 3 && score >= 1119;
			return surprised;
		}
		return false;
	}

	public void SetP9Score(int score)
	{
		p9Score = score;
		p9MaxScore = Mathf.Max(p9MaxScore,score);
	}

	public void SetPGScore(int score)
	{
		pgScore = score;
		// A negative score resets pgFTE to 0; pgMaxScore never decreases.
		if (score < 0)
		{
			pgFTE = 0;
		}
		pgMaxScore = Mathf.Max(pgMaxScore,score);
	}
}
