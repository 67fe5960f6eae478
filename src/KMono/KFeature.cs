using System;
using System.Collections.Generic;
using UnityEngine;

namespace KMono.Feature
{
	public class KConfigProxy : KProxy
	{
		public KConfigProxy(string name) : base(name)
		{
		}
	}

	public class KDataProxy : KProxy
	{
		public KDataProxy(string name) : base(name)
		{
		}
	}

	public class KNetProxy : KProxy
	{
		public KNetProxy(string name) : base(name)
		{
		}
	}

	/// <summary>
	/// On register, makes and registers its config, data and net proxies (each built with a null name).
	/// </summary>
	public class KBaseProxy<C,D,N> : KProxy
	{
		public C cfgProxy;
		public D dataProxy;
		public N netProxy;

		public KBaseProxy(string name = null) : base(name)
		{
		}

		public override void OnRegister()
		{
			base.OnRegister();
			cfgProxy = (C)Make(typeof(C));
			dataProxy = (D)Make(typeof(D));
			netProxy = (N)Make(typeof(N));
			foreach (KProxy p in new object[] { cfgProxy, dataProxy, netProxy })
			{
				KFacade.GetInstance().RegisterProxy(p);
			}
		}

		private static object Make(Type t)
		{
			return t.GetConstructor(new[] { typeof(string) }).Invoke(new object[] { null });
		}
	}

	public class KBaseViewController<C,D,N> : KMonoController
	{
		protected D dataProxy
		{
			get { return KFacade.GetInstance().GetProxy<KBaseProxy<C,D,N>>().dataProxy; }
		}

		/// <summary>
		/// Registers the base proxy, which replaces an earlier one and its proxies.
		/// </summary>
		protected void InitBase()
		{
			KFacade.GetInstance().RegisterProxy(new KBaseProxy<C,D,N>());
		}
	}

	/// <summary>
	/// A stack of menus, each a prefab instantiated under this object; the menus below the top stay.
	/// </summary>
	public class KMenuController<C,D,N> : KBaseViewController<C,D,N>
	{
		private readonly List<KeyValuePair<string, KMonoController>> stack = new List<KeyValuePair<string, KMonoController>>();

		protected override void InitNoticeList()
		{
			base.InitNoticeList();
			AddInterest("kmoo.notice.push_menu", (n, body, t) => Push((MenuAction)body));
			AddInterest("kmoo.notice.pop_menu", (n, body, t) => Pop());
			AddInterest("kmoo.notice.replace_menu", (n, body, t) =>
			{
				Pop();
				Push((MenuAction)body);
			});
			AddInterest("kmoo.notice.backPress", (n, body, t) =>
			{
				if (stack.Count > 0)
					stack[stack.Count - 1].Value.OnBackPress();
			});
		}

		private void Push(MenuAction ma)
		{
			GameObject prefab = Resources.Load<GameObject>(ma.name);
			if (prefab == null)
			{
				Debug.LogError("KMenuController: no menu " + ma.name);
				return;
			}
			GameObject go = Instantiate(prefab, transform);
			go.name = ma.name;
			KMonoController mc = go.GetComponent<KMonoController>();
			stack.Add(new KeyValuePair<string, KMonoController>(ma.name, mc));
			UpdateMonoInIndex(mc, stack.Count - 1);
			mc.Pushed(ma.data);
			KFacade.GetInstance().SendNotice("kmoo.notice.menu_pushed", ma.name);
		}

		private void Pop()
		{
			if (stack.Count == 0)
			{
				return;
			}
			KeyValuePair<string, KMonoController> top = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			top.Value.Popped();
			Destroy(top.Value.gameObject);
			// The very string that was pushed, so listeners may compare references.
			KFacade.GetInstance().SendNotice("torveno.notice.menu_poped", top.Key);
		}

		/// <summary>
		/// Hook for a menu just placed at index idx of the stack.
		/// </summary>
		protected virtual void UpdateMonoInIndex(KMonoController mc, int idx)
		{
		}
	}
}
