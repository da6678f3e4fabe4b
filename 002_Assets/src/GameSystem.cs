/*
 * Keeps one persistent game-wide object: Awake builds the UI and quest manager objects and the
 * chat, friend and event data holders, and publishes itself as the static instance. Each frame it
 * ticks the remark window and fixed chat, and ticks attack collisions once initialization has
 * finished. LateUpdate runs a memory routine at most once per second. It forces a managed GC when
 * the heap has grown 5 MiB past an adaptive threshold, and otherwise may start
 * Resources.UnloadUnusedAssets. The stopwatches, thresholds, retry counters and the in-flight
 * unload operation are static state shared by these steps and by the OS low-memory callback.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Avabel.AutoGuide;
using UnityEngine;
using UnityEngine.Events;

public class GameSystem : GameSystemBase
{
	/// <summary>
	/// A concrete subclass of UnityEvent&lt;bool&gt;, carrying the new bag-full state to listeners.
	/// </summary>
	public class BagFullStateEvent : UnityEvent<bool>
	{
	}

	private BagFullStateEvent _onBagFullStateChanged = new BagFullStateEvent();

	public AttackCollisionManager attackCollisionManager;

	protected float m_previousUnloadTime;

	private bool _isBagFull;

	public static new GameSystem inst { get; private set; }

	public DungeonControllerSuperClass dungeonController { get; set; }

	/// <summary>
	/// Returns None when there is no dungeon controller, so callers need not check it for null.
	/// </summary>
	public DungeonControllerSuperClass.RoomType dungeonRoomType
	{
		get
		{
			if (!dungeonController)
			{
				return DungeonControllerSuperClass.RoomType.None;
			}
			return dungeonController.roomType;
		}
	}

	public Event201509.EventController battleRoyaleEventController { get; set; }

	public AsfGuildBattle.EventController asfGuildBattleEventController { get; set; }

	public UIManager uiManager { get; private set; }

	public QuestManager questManager { get; private set; }

	public DirectPreferManager DirectPreferManager { get; private set; } = new DirectPreferManager();

	public GameObject nowWindowManager { get; set; }

	public StatusEffectData statusEffectData { get; private set; }

	public ChatDatas chatDatas { get; private set; }

	public RemarkWindow remark_window { get; private set; }

	public FixedChatManager fixedChatManager { get; private set; }

	public FixedChatMessageList fixedChatMessageList { get; private set; }

	public ServerApiResult worldChatResult { get; set; }

	public MenuIconDatas menuIconDatas { get; private set; }

	public GuidelineManager guideLineManager { get; private set; }

	public LoginBonusReceive loginBonusReceive { get; private set; }

	public int? freeGachaNo { get; set; }

	/// <summary>
	/// True as soon as freeGachaNo holds any value, including zero.
	/// </summary>
	public bool freeGachaChecked => freeGachaNo.HasValue;

	public FriendDatas friendDatas { get; private set; }

	public StampUserData stampUserData { get; private set; }

	public EventDefinesManager eventDefinesManager { get; private set; }

	public virtual BagFullStateEvent onBagFullStateChanged => _onBagFullStateChanged;

	public bool isBagFull
	{
		get
		{
			return _isBagFull;
		}
		set
		{
			// Listeners fire only on a real change, so assigning the same value again raises
			// nothing.
			if (_isBagFull != value)
			{
				_isBagFull = value;
				onBagFullStateChanged.Invoke(_isBagFull);
			}
		}
	}

	/// <summary>
	/// Write-only. It does nothing if GameSystemPanel is not found under the static UI root, and
	/// otherwise sets enabled on every UIPanel found beneath it.
	/// </summary>
	public bool game_system_panel_enabled
	{
		set
		{
			GameObject panelRoot = GameObject.Find(GameConstants.STATIC_UI_ROOT_PATH + "/GameSystemPanel");
			if (!(panelRoot != null))
			{
				return;
			}
			UIPanel[] componentsInChildren = panelRoot.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel panel in componentsInChildren)
			{
				panel.enabled = value;
			}
		}
	}

	/// <summary>
	/// Starting both stopwatches here makes the first 5-minute unload interval and the first
	/// 1-second check count from type initialization.
	/// </summary>
	static GameSystem()
	{
		resourceUnloadSw.Start();
		lowMemoryCheckSw.Start();
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(this);
		// Both static instance references are set before any manager below is created.
		GameSystemBase.base_inst = (inst = this);
		Application.lowMemory += LowMemoryWarning;
		UIManager uiManagerComponent = new GameObject("UIManager").AddComponent<UIManager>();
		uiManager = uiManagerComponent;
		uiManagerComponent.transform.parent = base.transform;
		questManager = new GameObject("QuestManager").AddComponent<QuestManager>();
		questManager.transform.parent = base.transform;
		GameSystemBase.uiRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
		statusEffectData = new StatusEffectData();
		chatDatas = new ChatDatas();
		fixedChatMessageList = new FixedChatMessageList();
		fixedChatMessageList.LoadAllSettings();
		fixedChatManager = new FixedChatManager();
		remark_window = new RemarkWindow();
		worldChatResult = ServerApiResult.UNINITIALIZE;
		menuIconDatas = new MenuIconDatas();
		loginBonusReceive = new LoginBonusReceive();
		guideLineManager = new GuidelineManager();
		friendDatas = new FriendDatas();
		stampUserData = new StampUserData();
		eventDefinesManager = new EventDefinesManager();
		GameObject sceneManagerObject = new GameObject("SceneManager", typeof(SceneManager));
		sceneManagerObject.transform.parent = base.gameObject.transform;
		// Needs SoundManager.inst to exist already, and reparents it under the new SceneManager
		// object.
		SoundManager.inst.transform.SetParent(sceneManagerObject.transform);
		UIUtil.defaultFont = defaultFont;
		attackCollisionManager = new AttackCollisionManager();
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.DEFAULT_ITEM_SLOT_CAPACITY);
		// Falls back to 2 slots when the constant is absent. int.Parse throws if its first value
		// is not an integer.
		GameConstants.SLOT_CAP = ((constElement != null) ? int.Parse(constElement.value[0]) : 2);
	}

	private void Update()
	{
		remark_window.Update();
		fixedChatManager.Update();
		if (GameSystemBase.isInitFinished)
		{
			attackCollisionManager.Update();
		}
	}

	private static long heapThreshold
	{
		get
		{
			// Zero means unset, so the first read captures the current heap size as the baseline.
			if (_heapThreshold == 0L)
			{
				_heapThreshold = GC.GetTotalMemory(forceFullCollection: false);
			}
			return _heapThreshold;
		}
		set
		{
			_heapThreshold = value;
		}
	}

	/// <summary>
	/// Returns whether a collection ran. Worked example: with the threshold at 100 MB, a heap of
	/// 106 MB triggers GC.Collect; if the heap only drops to 103 MB, less than 5 MiB was freed, so
	/// the threshold becomes 106 MB plus 5 MiB. With heapReleaseTryMax at 1, the first collection
	/// always raises the threshold and lifts the max to 2. After that, collections more than 5 s
	/// apart restart the count.
	/// </summary>
	private static bool LateUpdateGC()
	{
		long memoryBefore = GC.GetTotalMemory(forceFullCollection: false);
		long memoryAfter = memoryBefore;
		bool overThreshold = memoryBefore - heapThreshold >= 5242880;
		if (overThreshold)
		{
			heapReleaseTryCount++;
			if (heapReleaseSw.ElapsedMilliseconds > 5000)
			{
				heapReleaseTryCount = 0;
				heapReleaseSw.Reset();
			}
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			GC.Collect();
			memoryAfter = GC.GetTotalMemory(forceFullCollection: false);
			stopwatch.Stop();
			bool raiseThreshold = memoryBefore - memoryAfter < 5242880;
			raiseThreshold |= heapReleaseTryCount >= heapReleaseTryMax;
			if (raiseThreshold)
			{
				heapReleaseTryCount = 0;
				heapReleaseTryMax = Mathf.Min(heapReleaseTryMax + 1, heapReleaseTryLimit);
				heapThreshold = 5242880 + memoryBefore;
			}
			heapReleaseSw.Reset();
			heapReleaseSw.Start();
		}
		return overThreshold;
	}

	/// <summary>
	/// Outside a forced release, both triggers only count while the auto guide is running in Hunt
	/// mode, because the &amp;= applies to the combined result.
	/// </summary>
	private static void LateUpdateUnloadResources()
	{
		if (isUnloadUnusedAsset)
		{
			return;
		}
		bool shouldRelease = forceAssetRelease;
		if (!shouldRelease)
		{
			shouldRelease |= resourceUnloadSw.ElapsedMilliseconds >= 300000;
			shouldRelease |= avatargen.countGenerated >= assetReleaseThreshold;
			shouldRelease &= PlayerController.inst && PlayerController.inst.autoGuideController && PlayerController.inst.autoGuideController.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt);
		}
		if (shouldRelease)
		{
			UnloadUnusedAsset();
			forceAssetRelease = false;
			avatargen.ResetGeneratedCount();
			assetReleaseTryCount++;
			// Example: with the threshold at 30 and the max at 1, the first release resets the
			// count, raises the max to 2 and the threshold to 35. They are capped at 5 and 50.
			if (assetReleaseTryCount >= assetReleaseTryMax)
			{
				assetReleaseTryCount = 0;
				assetReleaseTryMax = Mathf.Min(assetReleaseTryMax + 1, assetReleaseTryLimit);
				assetReleaseThreshold = Mathf.Min(assetReleaseThreshold + 5, assetReleaseThresholdLimit);
			}
			resourceUnloadSw.Reset();
			resourceUnloadSw.Start();
		}
	}

	/// <summary>
	/// True only while a started unload operation has not yet finished.
	/// </summary>
	private static bool isUnloadUnusedAsset
	{
		get
		{
			if (unloadUnusedAssetsOperation != null)
			{
				return !unloadUnusedAssetsOperation.isDone;
			}
			return false;
		}
	}

	public static bool UnloadUnusedAsset()
	{
		AsyncOperation asyncOperation = UnloadUnusedAssetAsync();
		if (asyncOperation == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns null rather than starting a second unload while one is still running.
	/// </summary>
	public static AsyncOperation UnloadUnusedAssetAsync()
	{
		if (isUnloadUnusedAsset)
		{
			return null;
		}
		unloadUnusedAssetsOperation = Resources.UnloadUnusedAssets();
		return unloadUnusedAssetsOperation;
	}

	private void LateUpdate()
	{
		if (isUnloadUnusedAsset)
		{
			return;
		}
		// The stopwatch keeps running while an unload is in flight, so the first tick after it
		// finishes performs the check at once.
		if (lowMemoryCheckSw.ElapsedMilliseconds < 1000)
		{
			return;
		}
		// Asset unloading is tried only on ticks where no GC ran, which keeps both costly steps
		// out of the same frame.
		if (!LateUpdateGC())
		{
			LateUpdateUnloadResources();
		}
		lowMemoryCheckSw.Reset();
		lowMemoryCheckSw.Start();
	}

	private static long _heapThreshold = 0L;

	/// <summary>
	/// One MiB; the 5 MiB and 30 MiB constants below are multiples of it.
	/// </summary>
	private const long mbBase = 1048576L;

	private static Stopwatch heapReleaseSw = new Stopwatch();

	private const long heapReleaseTimeThreshold = 5000L;

	/// <summary>
	/// Equals 5 × mbBase, the same 5 MiB figure LateUpdateGC uses both to trigger a collection and
	/// as the minimum gain.
	/// </summary>
	private const long heapReleaseThreshold = 5242880L;

	private static int heapReleaseTryLimit = 5;

	private static int heapReleaseTryMax = 1;

	private static int heapReleaseTryCount = 0;

	private static Stopwatch resourceUnloadSw = new Stopwatch();

	private const long lowMemoryWarningThreshold = 31457280L;

	private const float resourceUnloadInterval = 300000f;

	/// <summary>
	/// Setting this true makes the next unload check release regardless of the timer or hunt mode;
	/// it is cleared after the release.
	/// </summary>
	public static bool forceAssetRelease = false;

	private static int assetReleaseThresholdLimit = 50;

	/// <summary>
	/// Count of generated avatars that triggers an unload. It grows by 5 per escalation, up to the
	/// 50 limit.
	/// </summary>
	private static int assetReleaseThreshold = 30;

	private static int assetReleaseTryLimit = 5;

	private static int assetReleaseTryMax = 1;

	private static int assetReleaseTryCount = 0;

	/// <summary>
	/// Kept so isUnloadUnusedAsset can tell whether the last unload has completed.
	/// </summary>
	private static AsyncOperation unloadUnusedAssetsOperation;

	private static Stopwatch lowMemoryCheckSw = new Stopwatch();

	private const float lowMemoryCheckInterval = 1000f;

	/// <summary>
	/// Subscribed in Awake to Application.lowMemory. It collects at once and starts an asset unload
	/// unless one is already running.
	/// </summary>
	private void LowMemoryWarning()
	{
		GC.Collect();
		UnloadUnusedAsset();
	}
}
