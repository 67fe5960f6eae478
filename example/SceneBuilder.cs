/*
 * Builds each menu as an inactive tree with Root, Add and Comp, lets Fill give every unset object
 * field of the game's classes a child of its own, then registers the tree under a path with Asset,
 * which also makes it active. Build resets the host, registers all menu prefabs, and only then
 * makes the chosen scene root, registers it as "scene/NAME" and instantiates it. Fill and
 * FillField call each other: a nested field's parent is filled first, and each new game component
 * is filled in turn, so whole subtrees appear from field declarations alone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using KMono;
using RennoTo.Tween;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the Unity editor's part: the scene and the menu prefabs, with the objects each controller's
/// fields name. Trees are built as assets (no messages) and the scene is loaded with Instantiate.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Given by Comp to the RectTransform of every BaseTouchItem.
	/// </summary>
	static readonly Vector2 TileSize = new Vector2(76, 150);

	public static GameObject Build(string scene = "main")
	{
		UnityHost.Reset();
		Asset("main", MainMenu());
		Asset("play", P9Play());
		Asset("pkplay", PKPlay());
		Asset("pgplay", PGPlay());
		Asset("p5play", P5Play());
		Asset("gconfirm", Fill(Root<GConfirmController>("gconfirm")));
		Asset("pgresult", PGResult());
		Asset("pghelp", PGHelp());
		Asset("p9help", Root<P9HelpController>("p9help"));
		Asset("about", Root<PAbout>("about"));
		Asset("Loading", Root<KVC>("Loading"));
		// An unknown name throws from the default case after every menu prefab above is already
		// registered, and nothing is instantiated.
		Component root;
		switch (scene)
		{
			case "main":
				// On "main" the App object carries KADS and KPluginController itself, with
				// "loading" and "menus" as children.
				AppMgr app = Root<AppMgr>("App");
				app.gameObject.AddComponent<KADS>();
				app.gameObject.AddComponent<KPluginController>();
				Add<KLoadingController>(app, "loading");
				Add<GMenuController>(app, "menus");
				root = app;
				break;
			case "KTest":
				root = Fill(Root<KTest>("KTest"));
				break;
			case "PTest":
				root = Root<PTest>("PTest");
				break;
			case "KAudioTest":
				root = Root<KAudioTest>("KAudioTest");
				break;
			case "KMonoTest":
				root = Root<KMonoTest>("KMonoTest");
				Add<GMenuController>(root, "menus");
				break;
			default:
				throw new ArgumentException("unknown scene " + scene);
		}
		// Loaded as Unity loads a scene: every Awake runs after all fields are set.
		GameObject s = Object.Instantiate(Asset("scene/" + scene, root).gameObject);
		// Instantiate's copy gets its own name, so the root's name is put back; paths such as
		// "App/menus" then find it.
		s.name = root.name;
		return s;
	}

	static Component MainMenu()
	{
		// p9Obj and pgObj are GameObject fields, so the names in the buttons list give them a
		// Button.
		PMainController c = Fill(Root<PMainController>("main"), "", "p9Obj", "pgObj");
		KToggleSet ts = Add<KToggleSet>(c, "toggleSet", 300, -500);
		ts.gameObject.AddComponent<Button>();
		// The u_Container read on the next line exists only because this Fill created it.
		Fill(ts);
		Fill(ts.u_Container.gameObject.AddComponent<KMenuSet>());
		Add<Button>(ts.u_Container, "mail");
		KGCButton gc = Add<KGCButton>(ts.u_Container, "gc");
		gc.gameObject.AddComponent<Button>();
		gc.target = gc.gameObject;
		return c;
	}

	static Component P9Play()
	{
		PPlayController c = Root<PPlayController>("play");
		c.cacheCon = Add<CacheCon>(c, "cacheCon");
		c.cacheCon.itemPrefab = Asset("prefab/PaiItem", Root<PaiItem>("PaiItem"));
		c.player = Add<UserItem>(c, "player", 0, -300);
		c.east = Add<UserItem>(c, "east", 300, 100);
		c.west = Add<UserItem>(c, "west", -300, 100);
		// The card container sits under dragContainer, not under the player. It is set before
		// Fill, which leaves fields that already hold an object.
		c.dragContainer = Add<KDragContainer>(c.player, "dragContainer");
		c.player.cardContainer = Go("cardContainer", c.dragContainer.transform);
		c.east.sideId = 1;
		c.west.sideId = 2;
		c.east.isAI = c.west.isAI = true;
		foreach (UserItem u in new[] { c.player, c.east, c.west })
		{
			Fill(u);
		}
		Fill(c, "go_tip:t_tip");
		// These objects exist only after Fill, so they are hidden afterwards.
		Hide(c.btn_fold, c.btn_out, c.btn_help);
		return c;
	}

	static Component PKPlay()
	{
		PKPlayController c = Root<PKPlayController>("pkplay");
		PKCardItem card = Asset("prefab/PKCardItem", Fill(Root<PKCardItem>("PKCardItem")));
		GameObject back = Asset("prefab/PKBlankItem", Root<PKBlankItem>("PKBlankItem")).gameObject;
		back.GetComponent<Image>().sprite = Resources.Load<Sprite>("Art/Sprite/pk/bg");
		c.userPlayer = Add<PKUserItem>(c, "userPlayer", 0, -300);
		c.userRight = Add<PKUserItem>(c, "userRight", 300, 100);
		c.userLeft = Add<PKUserItem>(c, "userLeft", -300, 100);
		c.userRight.isAI = c.userLeft.isAI = true;
		c.dragContainer = Add<KDragContainer>(c.userPlayer, "dragContainer");
		c.userPlayer.cardContainer = (RectTransform)Go("cardContainer", c.dragContainer.transform).transform;
		foreach (PKUserItem u in new[] { c.userPlayer, c.userRight, c.userLeft })
		{
			u.cardItemPrefab = card;
			u.cardBackPrefab = back;
			Fill(u);
		}
		// For example, tStartCards, tStartTip, tScore, btnAdd, btnMinus and slider all become
		// children of goStart's object.
		return Fill(c, "goStart:tStartCards,tStartTip,tScore,btnAdd,btnMinus,slider;playShow:btnOut,btnPass,scoreText,t_Number;tipContainer:tipText");
	}

	static Component PGPlay()
	{
		PGPlayController c = Root<PGPlayController>("pgplay");
		c.userList = new PGUserItem[4];
		// The seats go counterclockwise from the bottom: bottom, right, top, left. Only seat 0 is
		// not AI.
		Vector2[] seats = { new Vector2(0, -300), new Vector2(300, 0), new Vector2(0, 300), new Vector2(-300, 0) };
		for (int i = 0; i < 4; i++)
		{
			PGUserItem u = c.userList[i] = Add<PGUserItem>(c, "user" + i, seats[i].x, seats[i].y);
			u.isAI = i > 0;
			u.con1 = (RectTransform)Go("con1", u.transform, 0, -80).transform;
			u.con2 = (RectTransform)Go("con2", u.transform, 0, -80).transform;
			for (int k = 0; k < 4; k++)
			{
				// Each container holds two tiles: k = 0..3 gives x = -120, -40, 40 and 120, with
				// the first two under con1 and the last two under con2.
				Add<PGPaiItem>(k < 2 ? u.con1 : u.con2, "PaiItem" + k, -120 + 80 * k);
			}
			Fill(u);
		}
		Fill(c, "goBtn:btnText", "goBtn", "goHelp");
		Hide(c.goFTE);
		return c;
	}

	static Component PGResult()
	{
		PGResultController c = Root<PGResultController>("pgresult");
		c.rItemList = new PGResultItem[4];
		for (int i = 0; i < 4; i++)
		{
			// The rows fall at y = 150, 50, -50 and -150.
			c.rItemList[i] = Fill(Add<PGResultItem>(c, "row" + i, 0, 150 - 100 * i));
			c.rItemList[i].imgPic.autoPic = false;
		}
		// rItemList is an array, not a Component, so Fill skips it and fills only the remaining
		// fields.
		return Fill(c);
	}

	static Component PGHelp()
	{
		PGHelpController c = Root<PGHelpController>("pghelp");
		c.tweenPos = Add<KTweenVector3>(c, "content");
		// By PGEngine.calcV these pairs are worth 11 (the 36 pair), 10 (equal tiles) and
		// (29+19)%10 = 8.
		int[,] pairs = { { 16, 13 }, { 1, 1 }, { 29, 19 } };
		for (int i = 0; i < 3; i++)
		{
			// The rows are children of "content" and sit at y = 240, 0 and -240, so moving it
			// moves them all.
			PHelpItem h = Fill(Add<PHelpItem>(c.tweenPos, "row" + i, 0, 240 - 240 * i));
			h.c1 = pairs[i, 0];
			h.c2 = pairs[i, 1];
		}
		return c;
	}

	static Component P5Play()
	{
		P5PlayController c = Root<P5PlayController>("p5play");
		string[] seats = { "user", "east", "west" };
		Vector2[] pos = { new Vector2(0, -300), new Vector2(300, 100), new Vector2(-300, 100) };
		for (int i = 0; i < 3; i++)
		{
			P5UserItem u = Add<P5UserItem>(c, seats[i], pos[i].x, pos[i].y);
			u.sideId = i;
			u.isAI = i > 0;
			// Set writes fields by name through reflection, non-public ones too.
			Set(c, seats[i], u);
			if (i == 0)
			{
				KDragContainer drag = Add<KDragContainer>(u, "dragContainer");
				Set(c, "dragContainer", drag);
				Set(u, "itemContainer", Go("itemContainer", drag.transform).transform);
			}
			Fill(u);
		}
		P5Sender ps = Add<P5Sender>(c, "pSender", 0, 0);
		Set(c, "pSender", ps);
		Set(ps, "itemPrefab", Asset("prefab/PNewItem", Root<PNewItem>("PNewItem")));
		Set(ps, "textPrefab", Asset("prefab/FloatText", Fill(Root<FloatText>("FloatText"))));
		GameObject info = Go("goInfo", ps.transform, 0, 200);
		Set(ps, "goInfo", info);
		Text[] ticks = new Text[3];
		Transform[] fpos = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			// The offsets cancel: sender (0,0) + goInfo (0,200) + (x, y-200) puts tick i at seat
			// i's own position, for example (0,-300).
			ticks[i] = Add<Text>(info.transform, "tick" + i, pos[i].x, pos[i].y - 200);
			fpos[i] = Go("float" + i, ps.transform, pos[i].x, pos[i].y + 60).transform;
		}
		Set(ps, "tickList", ticks);
		Set(ps, "fPosList", fpos);
		Fill(ps, "goCon:txtCnt");
		Fill(c, "go_start:btn_start,sliderCnt,sliderText;go_tip:t_tip", "btnNext");
		// sliderCnt is read through reflection because Fill created it without a typed reference
		// here.
		Slider s = (Slider)Field(c.GetType(), "sliderCnt").GetValue(c);
		// The player count runs from 1 to 2 and starts at 1.
		s.minValue = 1;
		s.maxValue = 2;
		s.value = 1;
		c.toogleTest.isOn = true;
		Hide(c.btn_fold, c.btn_out, c.btn_help, c.btnNext);
		return c;
	}

	// A root object, inactive while it is built so that no component gets a message yet.
	static T Root<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return Comp<T>(go);
	}

	// Objects that the code shows only when they apply are hidden in their prefabs.
	static void Hide(params GameObject[] gos)
	{
		foreach (GameObject go in gos)
		{
			go.SetActive(false);
		}
	}

	static T Asset<T>(string path, T c) where T : Component
	{
		// Registered while still inactive, then activated; the component is returned so a call can
		// be wrapped inline.
		UnityHost.RegisterPrefab(path, c.gameObject);
		c.gameObject.SetActive(true);
		return c;
	}

	static GameObject Go(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// localPosition is set after parenting, so x and y are relative to the parent.
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(Component parent, string name, float x = 0, float y = 0) where T : Component
	{
		return Comp<T>(Go(name, parent.transform, x, y));
	}

	static T Comp<T>(GameObject go) where T : Component
	{
		return (T)Comp(go, typeof(T));
	}

	// Adds the component, with an Image for the items that draw on their own Image and a Button
	// for those that read it.
	static Component Comp(GameObject go, Type t)
	{
		// These types get their Image before the component itself is added.
		if (t == typeof(PaiItem) || t == typeof(PNewItem) || t == typeof(PKBlankItem) || t == typeof(PGPaiItem) || t == typeof(PicItem))
		{
			go.AddComponent<Image>();
		}
		// A touch item gets a Button and the tile size, and touchTarget takes whatever Image the
		// object carries.
		if (typeof(BaseTouchItem).IsAssignableFrom(t))
		{
			go.AddComponent<Button>();
			((RectTransform)go.transform).sizeDelta = TileSize;
		}
		Component c = go.AddComponent(t);
		if (c is BaseTouchItem b)
		{
			b.touchTarget = go.GetComponent<Image>();
		}
		return c;
	}

	/// <summary>
	/// Gives each unset object field (public or [SerializeField]) of the game's own classes a new
	/// child named after it. nest: "parentField:field,field;..." puts fields under another field's
	/// object; buttons: GameObject fields that get a Button. New game components are filled too.
	/// </summary>
	static T Fill<T>(T c, string nest = "", params string[] buttons) where T : Component
	{
		Dictionary<string, string> parentOf = new Dictionary<string, string>();
		// For example, "a:b,c;d:e" maps b and c to a and e to d; a field named twice keeps the
		// later parent.
		foreach (string g in nest.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] p = g.Split(':');
			foreach (string f in p[1].Split(','))
			{
				parentOf[f] = p[0];
			}
		}
		// The walk climbs base types while they are global-namespace classes of the game's
		// assembly, stopping at BaseTouchItem; DeclaredOnly reads each level's own fields once.
		for (Type t = c.GetType(); t.Namespace == null && t != typeof(BaseTouchItem) && t.Assembly == typeof(AppMgr).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				FillField(c, f, parentOf, buttons);
			}
		}
		return c;
	}

	static object FillField(Component c, FieldInfo f, Dictionary<string, string> parentOf, string[] buttons)
	{
		Type ft = f.FieldType;
		object v = f.GetValue(c);
		bool isObj = ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft);
		// The cast to Object uses Unity's null test, so only an unset or destroyed object counts
		// as missing.
		if (!isObj || ft.IsAbstract || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (Object)v != null)
		{
			return v;
		}
		Transform parent = c.transform;
		string pf;
		if (parentOf.TryGetValue(f.Name, out pf))
		{
			// The parent field is filled first, or its existing value is returned, so the nested
			// object goes under it.
			object p = FillField(c, Field(c.GetType(), pf), parentOf, buttons);
			parent = ((p as GameObject)?.transform) ?? ((Component)p).transform;
		}
		// Children stack downward: the first at y = -40, the second at -80, and so on.
		GameObject go = Go(f.Name, parent, 0, -40 * (parent.childCount + 1));
		if (ft == typeof(GameObject))
		{
			v = go;
			// A GameObject gets a Button when it is in the buttons list or its name starts with
			// "btn".
			if (Array.IndexOf(buttons, f.Name) >= 0 || f.Name.StartsWith("btn"))
			{
				go.AddComponent<Button>();
			}
		}
		else if (ft.IsAssignableFrom(go.transform.GetType()))
		{
			// A Transform or RectTransform field takes the new object's own transform.
			v = go.transform;
		}
		else
		{
			Component nc = Comp(go, ft);
			v = nc;
			// Only the game's own global-namespace types are filled recursively; library
			// components such as Text are not.
			if (ft.Namespace == null)
			{
				Fill(nc);
			}
		}
		f.SetValue(c, v);
		return v;
	}

	static FieldInfo Field(Type t, string name)
	{
		return t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	static void Set(object o, string name, object v)
	{
		Field(o.GetType(), name).SetValue(o, v);
	}
}
