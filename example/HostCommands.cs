using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start's command language (README "Start"), one command a line; each runs one frame after
/// it. Paths are object names joined by '/'; the k-th later sibling of the same name is NAME#k.
/// </summary>
public static class HostCommands
{
	public const float FrameTime = 0.05f;

	public static void Exec(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
		{
			return;
		}
		try
		{
			Run(w);
		}
		catch (Exception e)
		{
			Exception x = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			Console.WriteLine("error: " + line + ": " + x.GetType().Name + ": " + x.Message + " " + x.StackTrace?.Split('\n')[0].Trim());
		}
		UnityHost.Frame(FrameTime);
	}

	static void Run(string[] w)
	{
		switch (w[0])
		{
			case "show":
				Show(UnityHost.Roots.Select(g => g.transform).ToList(), "");
				break;
			case "call":
				Call(Find(w[1]), w[2], w.Skip(3).ToArray());
				break;
			case "set":
				SetValue(Find(w[1]), w[2]);
				break;
			case "tap":
				Tap(Find(w[1]), Find(w.Length > 2 ? w[2] : w[1]));
				break;
			case "wait":
				UnityHost.Run(Num(w[1]));
				break;
			case "pause":
				UnityHost.Pause(Num(w[1]));
				break;
			case "back":
				RennoTo.AD.KAdsMgr.Instance.nativeCallBack(1, "back");
				break;
			case "push":
				KMono.KFacade.GetInstance().SendNotice("kmoo.notice.push_menu", new KMono.MenuAction(w[1], null));
				break;
			default:
				Console.WriteLine("error: unknown command " + w[0]);
				break;
		}
	}

	/// <summary>
	/// The object at a path as `show` prints it, or null.
	/// </summary>
	public static GameObject Find(string path)
	{
		var level = UnityHost.Roots.Select(g => g.transform).ToList();
		Transform t = null;
		foreach (string seg in path.Split('/'))
		{
			t = level.FirstOrDefault(c => Name(c, level) == seg);
			if (t == null)
			{
				throw new ArgumentException("no object " + path);
			}
			level = Children(t);
		}
		return t.gameObject;
	}

	static List<Transform> Children(Transform t)
	{
		return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();
	}

	static string Name(Transform t, List<Transform> siblings)
	{
		int k = siblings.TakeWhile(s => s != t).Count(s => s.name == t.name);
		return k > 0 ? t.name + "#" + k : t.name;
	}

	static void Show(List<Transform> level, string prefix)
	{
		foreach (Transform t in level.Where(c => c.gameObject.activeSelf))
		{
			string path = prefix + Name(t, level);
			Vector2 p = Pos(t);
			StringBuilder sb = new StringBuilder(path).Append(" @").Append(F(p.x)).Append(',').Append(F(p.y));
			foreach (Component c in t.GetComponents<Component>())
			{
				if (c is Text tx) sb.Append(" text=\"").Append(tx.text).Append("\" ").Append(Hex(tx.color));
				else if (c is Image im) sb.Append(" sprite=").Append(im.sprite == null ? "none" : im.sprite.name).Append(' ').Append(Hex(im.color));
				else if (c is Toggle tg) sb.Append(" isOn=").Append(tg.isOn);
				else if (c is Slider sl) sb.Append(" value=").Append(F(sl.value));
				else if (c is Button b) sb.Append(" button=").Append(b.enabled ? "on" : "off");
			}
			Console.WriteLine(sb);
			Show(Children(t), path + "/");
		}
	}

	static string F(float v)
	{
		return v.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Hex(Color c)
	{
		return "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
	}

	// Screen position: the localPositions summed up the parents.
	static Vector2 Pos(Transform t)
	{
		Vector2 p = Vector2.zero;
		for (; t != null; t = t.parent)
		{
			p += new Vector2(t.localPosition.x, t.localPosition.y);
		}
		return p;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// A public method (instance or static) on a component of the object, as its button would call
	// it; a generic one with object for its type parameters. A missing delegate argument is one that
	// prints its arguments on a line; other missing arguments are the parameter's default, else null.
	static void Call(GameObject go, string name, string[] args)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
				.FirstOrDefault(x => x.Name == name && x.GetParameters().Length >= args.Length);
			if (m == null)
			{
				continue;
			}
			if (m.IsGenericMethodDefinition)
			{
				m = m.MakeGenericMethod(m.GetGenericArguments().Select(_ => typeof(object)).ToArray());
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] a = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				a[i] = i < args.Length ? (pt == typeof(string) ? args[i] : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture))
					: typeof(Delegate).IsAssignableFrom(pt) ? Printer(pt) : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
			}
			object r = m.Invoke(m.IsStatic ? null : c, a);
			if (m.ReturnType != typeof(void))
			{
				Console.WriteLine(r ?? "null");
			}
			return;
		}
		Console.WriteLine("error: no method " + name + " on " + go.name);
	}

	static Delegate Printer(Type t)
	{
		ParameterExpression[] ps = t.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
		Expression args = Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object))));
		return Expression.Lambda(t, Expression.Call(typeof(HostCommands).GetMethod(nameof(Print), BindingFlags.NonPublic | BindingFlags.Static), args), ps).Compile();
	}

	static void Print(object[] args)
	{
		Console.WriteLine(string.Join(" ", args.Select(a => a ?? "null")));
	}

	// Sets a Slider or Toggle and calls the handler the scene wires to it, found up the parents.
	static void SetValue(GameObject go, string v)
	{
		Slider s = go.GetComponent<Slider>();
		Toggle tg = go.GetComponent<Toggle>();
		if (s != null)
		{
			s.value = Num(v);
			Handler(go, s.value, "OnSliderChange");
		}
		else if (tg != null)
		{
			tg.isOn = bool.Parse(v);
			Handler(go, tg.isOn, "OnAutoChanged", "OnSFXChange");
		}
		else
		{
			Console.WriteLine("error: no Slider or Toggle on " + go.name);
		}
	}

	static void Handler(GameObject go, object v, params string[] names)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			foreach (Component c in t.GetComponents<Component>())
			{
				MethodInfo m = names.Select(n => c.GetType().GetMethod(n)).FirstOrDefault(x => x != null);
				if (m != null)
				{
					m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { v });
					return;
				}
			}
		}
	}

	// Press at a's screen position, drag to b's and release there, delivered to the nearest enabled
	// pointer handler from a up its parents.
	static void Tap(GameObject a, GameObject b)
	{
		MonoBehaviour h = null;
		for (Transform t = a.transform; t != null && h == null; t = t.parent)
		{
			h = t.GetComponents<MonoBehaviour>().FirstOrDefault(c => c is IPointerDownHandler && c.enabled);
		}
		if (h == null)
		{
			Console.WriteLine("error: nothing takes pointer events at " + a.name);
			return;
		}
		((IPointerDownHandler)h).OnPointerDown(new PointerEventData(EventSystem.current) { position = Pos(a.transform) });
		PointerEventData e = new PointerEventData(EventSystem.current) { position = Pos(b.transform) };
		if (a != b)
		{
			(h as IDragHandler)?.OnDrag(e);
		}
		(h as IPointerUpHandler)?.OnPointerUp(e);
	}
}
