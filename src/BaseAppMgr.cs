/*
 * Base controller for the app. Pushing it defers StartApp by one frame, which initialises DOTween
 * with errors-only logging and pushes mainMenu unless testMenu is set or mainMenu is empty. While
 * enabled it logs the stack trace of Unity errors and exceptions. It turns application pause and
 * resume into the overridable On_Pause and On_Resume hooks.
 */
using UnityEngine;
using KMono;
using DG.Tweening;
using RennoTo.Util;
using RennoTo.Core;
using Umeng;

public class BaseAppMgr : GBaseController
{
	public bool testMenu = false;
	public string mainMenu = "main";
	

	protected override void OnPush (object obj)
	{
		base.OnPush (null);

		KCoroutines.NextFrame(StartApp);
	}

	protected virtual void StartApp()
	{
		DOTween.Init(false,true,LogBehaviour.ErrorsOnly);
		if (!testMenu && !string.IsNullOrEmpty(mainMenu))
		{
			PushMenu(mainMenu);
		}
	}

	protected virtual void HandleLog(string log,string stackTrace,LogType type)//处理log
	{
		switch (type)
		{
		case LogType.Exception:
		case LogType.Error:
			KDebug.Log(stackTrace);
			break;
		}
	}

	protected virtual void OnEnable()
	{
		// The subscription is paired with the removal in OnDisable so the delegate is not left
		// registered after the object is disabled.
		Application.logMessageReceived += HandleLog;
	}

	protected virtual void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	private void OnApplicationPause(bool pause) {
		if(pause) {
			On_Pause();
		}else {
			On_Resume();
		} 
	}
	
	protected virtual void On_Pause() {

	}
	
	protected virtual void On_Resume() {
	}
}
