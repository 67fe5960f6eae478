using System;
using System.Collections.Generic;

namespace KMono
{
	public interface INotice
	{
		string Name { get; }
		object Body { get; }
		string Type { get; }
	}

	public class Notice : INotice
	{
		public string Name { get; private set; }
		public object Body { get; private set; }
		// Nothing sends a notice with a type.
		public string Type { get; }

		public Notice(string name, object body = null)
		{
			Name = name;
			Body = body;
		}
	}

	public class MenuAction
	{
		public string name;
		public object data;

		public MenuAction(string name, object data)
		{
			this.name = name;
			this.data = data;
		}
	}

	public class KSimpleCmd
	{
		public virtual void Execute(INotice notice)
		{
		}
	}

	/// <summary>
	/// Shared data; registered under its name, which defaults to its type's name.
	/// </summary>
	public class KProxy
	{
		public string Name { get; private set; }

		public KProxy(string name)
		{
			Name = name ?? GetType().Name;
		}

		public virtual void OnRegister()
		{
		}

		protected T GetProxy<T>() where T : KProxy
		{
			return KFacade.GetInstance().GetProxy<T>();
		}
	}

	/// <summary>
	/// A mediator: hears the notices NoticeList names.
	/// </summary>
	public class KViewController
	{
		public string Name { get; private set; }

		public KViewController(string name)
		{
			Name = name ?? GetType().Name;
		}

		public virtual void OnRegister()
		{
		}

		public virtual void OnRemove()
		{
		}

		public virtual IList<string> NoticeList()
		{
			return new string[0];
		}

		public virtual void HandleNotice(INotice notice)
		{
		}
	}

	/// <summary>
	/// The one hub: notices go synchronously to every interest in the order they were added.
	/// </summary>
	public class KFacade
	{
		private static KFacade instance;

		private class Observer
		{
			public string name;
			public object owner;
			public Action<INotice> cb;
		}

		private readonly List<Observer> observers = new List<Observer>();
		private readonly List<KProxy> proxies = new List<KProxy>();

		public static KFacade GetInstance()
		{
			return instance ?? (instance = new KFacade());
		}

		public static void InitMono()
		{
			GetInstance();
		}

		public void SendNotice(string name, object body = null)
		{
			INotice notice = new Notice(name, body);
			foreach (Observer o in observers.FindAll((o) => o.name == name))
			{
				// One removed by an earlier handler of this notice no longer hears it.
				if (observers.Contains(o))
				{
					o.cb(notice);
				}
			}
		}

		internal void AddObserver(string name, object owner, Action<INotice> cb)
		{
			observers.Add(new Observer { name = name, owner = owner, cb = cb });
		}

		internal void RemoveObservers(object owner)
		{
			observers.RemoveAll((o) => o.owner == owner);
		}

		public void RegisterMediator(KViewController vc)
		{
			foreach (string name in vc.NoticeList())
			{
				AddObserver(name, vc, vc.HandleNotice);
			}
			vc.OnRegister();
		}

		/// <summary>
		/// One of the same name is replaced in its place.
		/// </summary>
		public void RegisterProxy(KProxy proxy)
		{
			int i = proxies.FindIndex((p) => p.Name == proxy.Name);
			if (i < 0)
			{
				proxies.Add(proxy);
			}
			else
			{
				proxies[i] = proxy;
			}
			proxy.OnRegister();
		}

		/// <summary>
		/// The first registered proxy that is a T, or null.
		/// </summary>
		public T GetProxy<T>() where T : KProxy
		{
			return proxies.Find((p) => p is T) as T;
		}
	}
}
