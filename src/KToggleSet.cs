using System;
using UnityEngine;
using DG.Tweening;
using RennoTo;
using KMono;
using UnityEngine.UI;
using RennoTo.Util;
using RennoTo.Core;

public class KToggleSet : KMono.KMono
{
	public Toggle u_Toggle;

	public Transform u_Container;

	public int startAngle = 0;
	public int endAngle = 90;
	public int radius = 100;

	public bool autoHide = true;
	public float hideTime = 5f;
	public float duration = 0.1f;

	protected object autoHideObject = null;

	void Start()
	{
		// Children start collapsed at the centre and hidden until the first Show.
		DoEveryChild((i,ct)=>{
			ct.localPosition = Vector3.zero;
			ct.gameObject.SetActive(false);
		});
	}
	
	public void OnClick()
	{
		Show(!isShow);
	}

	protected bool _show = false;
	/// <summary>
	/// Gets a value indicating whether this instance is show.
	/// </summary>
	/// <value><c>true</c> if this instance is show; otherwise, <c>false</c>.</value>
	public bool isShow
	{
		get{return _show;}
	}

	public void Show(bool show)
	{
		_show = show;
		if (show)
		{
			_Show();
		}
		else
		{
			_Hide();
		}
	}
	
	protected void _Show()
	{
		KCoroutines.ClearTimeout(autoHideObject);
		int cc = u_Container.childCount;
		Vector3 pos = Vector3.zero;
		DoEveryChild((i,ct)=>{
			ct.gameObject.SetActive(true);

			// Spreads children evenly from startAngle to endAngle; with 3 children and 0 to 90
			// they sit at 0, 45 and 90 degrees. A single child sits at startAngle.
			float ang = startAngle + (endAngle - startAngle) * 1f / Mathf.Max(cc - 1, 1) * i;
			ang = (float)(ang * Math.PI / 180);
			pos.y = radius *Mathf.Sin(ang);	
			pos.x = radius * Mathf.Cos(ang);
			
            ct.DOLocalMove(pos, duration);
		});
		
		if (autoHide)
		{
			// Each Show restarts the timer, so the menu stays open for hideTime seconds after the
			// last open.
			autoHideObject = KCoroutines.SetTimeout(()=>{Show(false);},hideTime * 1000);
		}
	}
	
	protected void _Hide()
	{
		KCoroutines.ClearTimeout(autoHideObject);
		autoHideObject = null;
		
		Vector3 pos = Vector3.zero;
		DoEveryChild((i,ct)=>{
			// Children stay active while moving back to the centre and are turned off only once
			// the move has finished.
			ct.gameObject.SetActive(true);
			ct.DOLocalMove(pos,duration);
		});
		
		// Kept as the pending timer, so a Show or a destroy before it fires cancels it.
		autoHideObject = KCoroutines.SetTimeout(()=>{
			DoEveryChild((i,ct)=>{
				ct.gameObject.SetActive(false);
			});
		},duration * 1000);
	}

	protected void DoEveryChild(Action<int,Transform> cb)
	{
		int i = 0;
		int cc = u_Container.childCount;
		for (i = 0;i < cc; i++)
		{
			Transform ct = u_Container.GetChild(i);
			if (cb != null)
			{
				cb(i,ct);
			}
		}
	}
	
	void OnDestroy()
	{
		// Stops a pending auto-hide or hide so it cannot run on a destroyed object.
		KCoroutines.ClearTimeout(this.autoHideObject);
	}
}
