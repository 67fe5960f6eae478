/*
 * Fills one result row from a PGUser: banker marker, avatar id, two card images with their round
 * scores, and the total. Each card and score is coloured by the sign of its matching flag through
 * GetVColor; the total is coloured by lastWinScore.
 */
using UnityEngine;


using UnityEngine.UI;

using KMono;



public class PGResultItem:MonoBehaviour{

	public PicItem imgPic;

	public Image c1;

	public Image c2;

	public Text tscore1;

	public Text tscore2;

	public Text tscore;

	public GameObject goBanker;

	public void SetPGUser(PGUser user){

		goBanker.SetActive(user.isBanker);

		imgPic.picId=user.imgId;

		SetCV(c1,user.cardV1,user.flagV1);

		SetCV(c2,user.cardV2,user.flagV2);

		SetText(tscore1,user.score1,user.flagV1);

		SetText(tscore2,user.score2,user.flagV2);

		tscore.color=GetVColor(user.lastWinScore);

		tscore.text=user.totalScore.ToString();

	}

	protected void SetCV(Image img, int v, int flag){

		Color c=GetVColor(flag);

		img.color=c;

		img.SetSpriteWithSize("Art/Sprite/pai/b:b_"+v);

		img.gameObject.SetActive(true);

	}



	protected void SetText(Text t,int v,int flag){

		string tx=v.ToString();

		// Only positive scores get a plus sign; zero and negatives print as they are.
		if(v>0){

			tx="+"+tx;

		}

		t.text=tx;

		Color c=GetVColor(flag);

		t.color=c;

	}



	/// <summary>
	/// Reduces flag to its sign, so any positive value gives red, zero yellow and negative green;
	/// e.g. -7 becomes -1 and gives green.
	/// </summary>
	protected Color GetVColor(int flag){

		Color c=Color.white;

		if(flag!=0){

			flag/=Mathf.Abs(flag);

		}

		switch(flag){

		case 1:

			c=Color.red;

			break;

		case 0:

			c=Color.yellow;

			break;

		case -1:

			c=Color.green;

			break;

		}

		return c;

	}

}
