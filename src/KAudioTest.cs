/*
 * Test screen whose four buttons play or stop one of two music tracks or sound effects, picked at
 * random.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using RennoTo;
using RennoTo.Core;
using RennoTo.Util;

public class KAudioTest : KBaseTest
{

	private int midx;
	private int sidx;

	private string[] MUS = new string[] {"loading","vs_battle"};
	private string[] SFX = new string[] {"SFX_Attack","SFX_Death"};

    protected override void InitBtnDic ()
	{
		base.InitBtnDic ();
		Add("PlayM",PlayM);
		Add("StopM", StopM);
		Add("PlayS",PlayS);
		Add("StopS",StopS);
	}

	private void PlayM()
	{
		// Random.Range with ints excludes 100, so the value is 0 to 99 and the remainder picks
		// index 0 or 1; StopM reuses this index, so it stops the last track played, or index 0
		// before any play.
		midx = UnityEngine.Random.Range(0,100)%2;
		KAudio.PlayMusic(MUS[midx]);
	}

	private void StopM()
	{
		KAudio.StopMusic(MUS[midx]);
	}

	private void PlayS()
	{
		sidx = UnityEngine.Random.Range(0,100)%2;
		KAudio.PlaySFX(SFX[sidx]);
	}

	private void StopS()
	{
		KAudio.StopSFX(SFX[sidx]);
	}
}
