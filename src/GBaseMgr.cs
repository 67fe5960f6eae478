/// <summary>
/// Game-specific subclasses of the KMono framework types, each bound to the trio GConfigProxy,
/// GDataProxy and GNetProxy. The three proxies look up the shared KBaseProxy for that trio lazily
/// and reach each other's data, config and net proxies through it. GDataProxy owns the player's
/// UserVO: on registration it builds the path user.dat under persistentDataPath and loads the
/// record from JSON or creates defaults, and SaveData writes it back. GBaseController adds Close as
/// a pop of the current menu.
/// </summary>
public class GNetProxy : KMono.Feature.KNetProxy
{
	public GNetProxy (string name = null) : base(name)
	{
	}

	private KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy> _baseProxy;
	protected KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy> baseProxy
	{
		get
		{
			// The lookup result is cached after the first success; while GetProxy returns null it
			// is repeated on every access.
			if (this._baseProxy == null)
			{
				this._baseProxy = GetProxy<KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy>>();
			}
			return _baseProxy;
		}
	}
	
	protected GDataProxy dataProxy
	{
		// These accessors need the base proxy to be registered; a null lookup makes them throw
		// NullReferenceException.
		get { return baseProxy.dataProxy; }
	}
	
	protected GConfigProxy cfgProxy
	{
		get { return baseProxy.cfgProxy; }
	}
	
	protected GNetProxy netProxy
	{
		get { return baseProxy.netProxy; }
	}
}

public class GConfigProxy : KMono.Feature.KConfigProxy
{
	public GConfigProxy (string name = null) : base(name)
	{
	}

	private KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy> _baseProxy;
	protected KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy> baseProxy
	{
		get
		{
			if (this._baseProxy == null)
			{
				this._baseProxy = GetProxy<KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy>>();
			}
			return _baseProxy;
		}
	}
	
	protected GDataProxy dataProxy
	{
		get { return baseProxy.dataProxy; }
	}
	
	protected GConfigProxy cfgProxy
	{
		get { return baseProxy.cfgProxy; }
	}
	
	protected GNetProxy netProxy
	{
		get { return baseProxy.netProxy; }
	}
}

public class GDataProxy : KMono.Feature.KDataProxy
{
	public GDataProxy (string name = null) : base(name)
	{
	}
	
	private KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy> _baseProxy;
	protected KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy> baseProxy
	{
		get
		{
			if (this._baseProxy == null)
			{
				this._baseProxy = GetProxy<KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy>>();
			}
			return _baseProxy;
		}
	}
	
	protected GDataProxy dataProxy
	{
		get { return baseProxy.dataProxy; }
	}
	
	protected GConfigProxy cfgProxy
	{
		get { return baseProxy.cfgProxy; }
	}
	
	protected GNetProxy netProxy
	{
		get { return baseProxy.netProxy; }
	}


	protected string dPath;

	public UserVO userVO{get;protected set;}

	public override void OnRegister ()
	{
		base.OnRegister ();
		// The path has to be set before LoadData, which reads from it.
		dPath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath,"user.dat");
		RennoTo.Util.KDebug.Print ("datapath:",dPath);

		LoadData();
	}

	/// <summary>
	/// Returns whether this score earned the surprise (set once), not whether the score
	/// was a new best.
	/// </summary>
	public bool LogPKScore(int lv,int score)
	{
		return userVO.SetPKScore(score,lv);
	}

	/// <summary>
	/// pkLevel goes up by one only when lv is at or past the current level; with pkLevel 2,
	/// finishing level 2 or 5 gives 3, and level 1 changes nothing. Nothing is saved until
	/// SaveData.
	/// </summary>
	public void UnLockNextLevel(int lv)
	{
		if (lv >= userVO.pkLevel)
		{
			userVO.pkLevel++;
		}
	}


	protected void LoadData()
	{
		// When ReadFile returns null, a fresh UserVO with default values is used; FixData then
		// clamps the loaded or default scores.
		userVO = RennoTo.Util.KJSON.ReadFile<UserVO>(dPath);
		if (userVO == null)
		{
			userVO = new UserVO();
		}

		userVO.FixData();
	}

	/// <summary>
	/// Pretty JSON is logged first, then the file at dPath is overwritten. Changes from LogPKScore
	/// and UnLockNextLevel persist only after this call.
	/// </summary>
	public void SaveData()
	{
		RennoTo.Util.KDebug.Print(RennoTo.Util.KJSON.Serialize(userVO,true));
		RennoTo.Util.KJSON.WriteFile(dPath,userVO);
	}
}

public class GBaseProxy : KMono.Feature.KBaseProxy<GConfigProxy, GDataProxy, GNetProxy>
{
	public GBaseProxy (string name = null) : base(name)
	{	
	}
}

//基于控制器的所有方法
public class GBaseController : KMono.Feature.KBaseViewController<GConfigProxy, GDataProxy , GNetProxy>
{
	public void Close()
	{
		PopMenu();
	}
	
}

public class GMenuController : KMono.Feature.KMenuController<GConfigProxy, GDataProxy, GNetProxy>
{
	public GMenuController()
	{
	
	}

	protected override void UpdateMonoInIndex (KMono.KMonoController mc,int idx)
	{
		base.UpdateMonoInIndex (mc,idx);
	}
}
