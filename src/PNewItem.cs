/*
 * Card view with selection and movement: setting cardID or showCard reloads its sprite, and
 * selecting lifts the card MOVE_UP above basePos while deselecting returns it, each through a 0.1
 * s DOTween move. Seats set basePos and targetPos on layout, so the selection offset stays
 * relative to the card's slot.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PNewItem : BaseTouchItem {
	//发送的动作枚举
	public const string AC_CLICK = "pnew_click";

	//
	public const int MOVE_UP = 40;
	public const int CARD_WIDTH = 80;
	public const int CARD_HEIGHT = 160;
	public const int OUT_Y = 60;

	protected int _cardID;
	protected bool _showCard;
	protected Vector3 targetPos;
	protected RectTransform rectTransform;

	public int cardID{
		get{return _cardID;}
		set{
			_cardID = value;
			UpdateCardShow();
		}
	}

	public bool showCard{
		get{return _showCard;}
		set{ _showCard = value; UpdateCardShow();}
	}

	//基本移动 关键点
	public Vector3 basePos {get; protected set;}
	//是否允许点击.
	public void SetEnableTouch(bool enable){
		Button btn = GetComponent<Button> ();
		if (btn != null) {
			btn.enabled = enable;
		}
	}
	//-----------
	public void SetLocalPos(Vector3 pos)
	{
		rectTransform.localPosition = pos;
	}
	public void SetBasePos(Vector3 pos){
		basePos = pos;
	}
	public void SetTargetPos(Vector3 pos){
		targetPos = pos;
	}
	//
	//怎么移动。。
	public void MoveToPos(Vector3 pos){
		targetPos = pos;
		StartMove ();
	}

	public void StartMove(){
		transform.DOLocalMove(targetPos,0.1f);
	}
	//设置中心方向
	public void StartRotateTo(float dAngle=0){
		Vector3 targetAngle = Vector3.zero;
		targetAngle.z = dAngle;
		// FastBeyond360 turns through the full given angle rather than the shortest way.
		transform.DOLocalRotate (targetAngle,0.1f,RotateMode.FastBeyond360);
	}
	//OnSelectedChanged 组件的角标位置
	protected override void OnSelectedChanged(bool selected){
		base.OnSelectedChanged(selected);
		//被选中我在移动
		if (_selected) {
			//选中向上
			MoveToPos(basePos+new Vector3(0,MOVE_UP,0));
		} else {
			//否则我回到原位
			MoveToPos(basePos);
		}
	}

	public void OnCardClick(){
		SendActionToHander (AC_CLICK);
	}
	//-------

	protected void UpdateCardShow()
	{
		// Face-up cards load the sprite named after the card ID under Art/sprite/pai; hidden cards
		// load the sprite named 0.
		Image img = GetComponent<Image> ();
		if (img != null) {
			if(showCard)
			{
				img.sprite = Resources.Load<Sprite>("Art/sprite/pai/"+_cardID);
			}
			else
			{
				img.sprite = Resources.Load<Sprite>("Art/sprite/pai/0");
			}
		}
	}


}
