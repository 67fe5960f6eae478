using System;
using UnityEngine;

namespace KMono
{
	/// <summary>
	/// Base of the game's views: passes actions up to whoever set actionHandler. No Unity messages here.
	/// </summary>
	public class KMono : MonoBehaviour
	{
		public Action<string,object,object> actionHandler;

		public void SendActionToHander(string type, object data = null, object sender = null)
		{
			if (actionHandler != null)
			{
				actionHandler(type, data, sender ?? this);
			}
		}
	}

	/// <summary>
	/// A screen's controller. A scene controller starts with OnPush(null) from Start; a menu the
	/// menu controller pushes is set up by it at once and gets OnPush(data).
	/// </summary>
	public class KMonoController : KMono
	{
		protected object data;
		private bool inited;
		private bool pushed;

		protected void Start()
		{
			if (!pushed)
			{
				Init();
				OnPush(null);
			}
		}

		protected void OnDestroy()
		{
			KFacade.GetInstance().RemoveObservers(this);
		}

		private void Init()
		{
			if (inited)
			{
				return;
			}
			inited = true;
			PreMonoStart();
			InitNoticeList();
		}

		internal void Pushed(object d)
		{
			pushed = true;
			data = d;
			Init();
			OnPush(d);
		}

		internal void Popped()
		{
			OnPop(data);
		}

		protected virtual void PreMonoStart()
		{
		}

		protected virtual void InitNoticeList()
		{
		}

		protected virtual void OnPush(object d)
		{
		}

		protected virtual void OnPop(object d)
		{
		}

		/// <summary>
		/// The back key while this menu is on top; true when handled.
		/// </summary>
		public virtual bool OnBackPress()
		{
			return false;
		}

		/// <summary>
		/// Without a handler the notice goes to MonoHandleNotice.
		/// </summary>
		protected void AddInterest(string name, Action<string,object,string> handler = null)
		{
			KFacade.GetInstance().AddObserver(name, this, (n) =>
			{
				if (handler != null)
					handler(n.Name, n.Body, n.Type);
				else
					MonoHandleNotice(n);
			});
		}

		protected virtual void MonoHandleNotice(INotice notice)
		{
		}

		protected void PushMenu(string name, object data = null, bool anim = true, int idx = 0)
		{
			KFacade.GetInstance().SendNotice("kmoo.notice.push_menu", new MenuAction(name, data));
		}

		protected void PopMenu()
		{
			KFacade.GetInstance().SendNotice("kmoo.notice.pop_menu");
		}

		protected void ReplaceMenu(string name, object data = null, bool anim = true, int idx = 0)
		{
			KFacade.GetInstance().SendNotice("kmoo.notice.replace_menu", new MenuAction(name, data));
		}
	}
}
