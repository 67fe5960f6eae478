/*
 * Manual test for the KMono notice framework. Start initialises the facade, registers a VC1
 * mediator, logs how many KMonoController children exist and starts a coroutine. The coroutine
 * waits one frame and sends a push_menu notice for the Loading menu with test data. Three seconds
 * later it sends "vc2", which VC1 logs and which any KVC controller handles by popping its menu.
 * Cmd1 and Data1 are minimal command and proxy examples.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using KMono;
using KMono.Feature;
using RennoTo.Util;

////单元测试类的
public class KMonoTest : MonoBehaviour {

	private KFacade fd;
	void Start () {
		KFacade.InitMono();
		fd = KFacade.GetInstance();
		fd.RegisterMediator(new VC1());

		KMonoController[] kmcs = GetComponentsInChildren<KMonoController>();
		// Logs -1 when the lookup returns null, otherwise the number of controllers found.
		KDebug.Log("Mono Count:{0}",kmcs == null ? -1:kmcs.Length);

		StartCoroutine(Test());
	}

	IEnumerator Test()
	{
		yield return 1;
		MenuAction ma = new MenuAction("Loading","TESTDATA");
		fd.SendNotice("kmoo.notice.push_menu",ma);

		yield return new WaitForSeconds(3);
		KDebug.Log("remove ...");
		fd.SendNotice("vc2");
	}
}

//使用下来这些方法,以及和D中的所有方法都是属于virtual函数.能复写的就复写

//命令类
public class Cmd1:KSimpleCmd
{
	public override void Execute (INotice notice)
	{
		KDebug.Log(notice.ToString());
	}	
}

//数据类
public class Data1:KProxy
{
	public Data1():base("d1")
	{
	}
}

//视图控制器
public class VC1:KViewController
{
	public VC1():base("vc1")
	{
	}
	
	//注册
	public override void OnRegister ()
	{
		KDebug.Log("VC1 OnRegister");
	}
	
	//删除
	public override void OnRemove ()
	{
		KDebug.Log("VC OnRemove");
	}
	
	//设置要监听的通知队列
	public override IList<string> NoticeList ()
	{
		//监听2个通知 vc1 和vc2
		return new List<string>(){"vc1","vc2"};
	}
	
	//处理通知
	public override void HandleNotice (INotice notice)
	{
		base.HandleNotice (notice);
		KDebug.Log("VC1 Handle Notice:" + notice.Name);
	}
}

namespace KMono
{
	/// <summary>
	/// Test controller that pops its menu on the "vc2" notice; its push and pop overrides only log.
	/// </summary>
	public class KVC : global::GBaseController
	{
		private global::Data1 d1;

		protected override void InitNoticeList ()
		{
			AddInterest("vc2",Ac2);
		}

		protected override void MonoHandleNotice (INotice notice)
		{
			KDebug.Log("VC2 MonoHandleNotice:" + notice.ToString());
		}

		private void Ac2(string name,object body,string type)
		{
			KDebug.Log("VC2 AC2:{0}",name);
			PopMenu();
		}

		protected override void OnPush (object d)
		{
			KDebug.Log(" push data:" + data);
		}

		protected override void OnPop (object d)
		{
			KDebug.Log("Pop data:" + data);
			base.OnPop (null);
		}
	}
}
