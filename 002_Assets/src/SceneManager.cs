/*
 * A persistent MonoBehaviour singleton that creates most of the game's manager components on its
 * own GameObject in Awake and exposes them, along with per-field state, through static fields and
 * a set of config objects. While logged in, Update polls debug switch conditions and ticks field
 * objects each frame. When the inventory is reported full, it shows a one-time warning. No more
 * often than a configured number of days, it also runs a coroutine chain that checks bag slots and
 * weight, asks the player, opens the paid shop and uses the bought item, with the static
 * IsOpenGuideInventoryACShop flag guarding that chain. It also keeps map animations aligned with
 * server time, including across an app pause.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Config;

public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke most recently.
	/// </summary>
	public static SceneManager inst = null;

	public static NetManager netManager;
	public static FieldPlayerManager fieldPlayerManager;
	public static MobManager mobManager;
	public static OPCManager opcManager;
	public static NPCManager npcManager;
	public static EffectManager effectManager;
	public static PortalManager portalManager;
	public static SoundManager soundManager;
	public static ObjectManager objectManager;
	public static VoiceSoundManager voiceSoundMnaager;
	public static DebugSwitchConditionManager switchConditionManager;
	public static FieldObjectManager fieldObjectManager;
	public static WvWForceObjectManager wvwForceObjectManager;
	public static ServerTimeManager serverTimeManager;
	public static DownloadAssetBundle dlAssetBundle;
	public static NoticeSaleExec noticeSaleExec;
	public static QuestProgressManager questProgressManager;
	public static UISoundManager uiSoundManager;

	/// <summary>
	/// Read by isDualFloorField, isFixedShortcutField and CheckChannelDisp, and set back to null by
	/// Reset.
	/// </summary>
	public static FieldElement currentField = null;
	public static bool hasWater = false;
	public static bool hasMoveFloor = false;
	public static PvpRoomDetailInfo? roomDetailInfo = null;	// pvpのルーム情報を保持する	

	/// <summary>
	/// Set once the full-inventory message has been shown, so it appears only once until
	/// ResetInventoryNotifyFullMessage clears the flag, which Reset calls.
	/// </summary>
	private static bool finishingInventoryNotifyFull = false;
	private static bool IsOpenGuideInventoryACShop = false;			// インベントリが満杯だったら、ACショップでインベントリックスを購入して良いかを表示している状態か（表示中ならtrue）
	/// <summary>
	/// Set while the shop menu and the item-use result window are open, together with hiding the
	/// main UI.
	/// </summary>
	public static bool invalidGamePlay = false;						// 撮影の時にこの変数を利用しています。プレーヤー操作を制限

	public Config.GraphicConfig graphicConfig
	{
		get;
		private set;
	}

	public Config.MainUIConfig mainUIConfig
	{
		get;
		private set;
	}

	/// <summary>
	/// Not stored here: each read goes to the SoundManager singleton's config.
	/// </summary>
	public Config.SoundConfig soundConfig
	{
		get
		{
			return SoundManager.inst.soundConfig;
		}
	}

	public Config.VoiceConfig voiceConfig
	{
		get;
		private set;
	}

	public Config.UISoundConfig uiSoundConfig
	{
		get;
		private set;
	}

	public Config.VoiceChatConfig voiceChatConfig
	{
		get;
		private set;
	}

	public Config.ControlConfig controlConfig
	{
		get;
		private set;
	}

	public Config.NotifyConfig notifyConfig
	{
		get;
		private set;
	}

	public Config.UIConfig uiConfig
	{
		get;
		private set;
	}

	public Config.EtcConfig etcConfig
	{
		get;
		private set;
	}

	/// <summary>
	/// Master switch for the four getters below, each of which ANDs it with one per-kind flag; for
	/// example, enableRaidNotify true with NotifyEnable false gives a RaidNotifyEnable of false.
	/// </summary>
	public bool NotifyEnable { get; set; }

	public bool RaidNotifyEnable
	{
		get { return (notifyConfig.enableRaidNotify && NotifyEnable); }
	}

	public bool GuerrillaNotifyEnable
	{
		get { return (notifyConfig.enableGuerrillaNotify && NotifyEnable); }
	}

	public bool SiegeNotifyEnable
	{
		get { return (notifyConfig.enableTowerAttackNotify && NotifyEnable); }
	}

	public bool InspectionChangeNotifyEnable
	{
		get { return (notifyConfig.powerChangeNotify && NotifyEnable); }
	}

	public SyncTimeAnimation syncTimeAnimation { get; set; }
	private float sleepStartTime { get; set; }
	private DateTime sleepStartDateTime { get; set; }

	/// <summary>
	/// Zero means the guild room map number has not been loaded yet, so CheckChannelDisp tries to
	/// read it again.
	/// </summary>
	private int m_GuildRoomConst = 0;
	/// <summary>
	/// Starts true and keeps that value until CheckChannelDisp runs; ReserveMapNamePlateShow reads
	/// it to decide whether to append the channel.
	/// </summary>
	private bool m_isChannelDisp = true;
	public bool IsChannelDisp
	{
		get { return m_isChannelDisp; }
	}

	public bool isRoomEdit { get; set; }

	private bool _dbg_own_eff_low = false;
	public bool dbg_own_eff_low
	{
		get { return _dbg_own_eff_low; } set { _dbg_own_eff_low = value; }
	}

	public bool IsOpenACShop
	{
		get { return IsOpenGuideInventoryACShop; }
	}

	void Awake()
	{
		// Keeps this object, along with the managers attached to it, alive across scene loads.
		DontDestroyOnLoad(this);

		inst = this;

		fieldPlayerManager = gameObject.AddComponent<FieldPlayerManager>();
		mobManager = gameObject.AddComponent<MobManager>();
		opcManager = gameObject.AddComponent<OPCManager>();
		npcManager = gameObject.AddComponent<NPCManager>();
		effectManager = gameObject.AddComponent<EffectManager>();
		portalManager = gameObject.AddComponent<PortalManager>();
		// Sound and voice managers are taken from their existing singletons, not added as
		// components here.
		soundManager = SoundManager.inst;
		netManager = gameObject.AddComponent<NetManager>();
		objectManager = gameObject.AddComponent<ObjectManager>();
		serverTimeManager = gameObject.AddComponent<ServerTimeManager>();
		noticeSaleExec = gameObject.AddComponent<NoticeSaleExec>();
		questProgressManager = gameObject.AddComponent<QuestProgressManager>();
		uiSoundManager = gameObject.AddComponent<UISoundManager>();
		switchConditionManager = new DebugSwitchConditionManager();
		fieldObjectManager = new FieldObjectManager();
		wvwForceObjectManager = new WvWForceObjectManager ();

		voiceSoundMnaager = VoiceSoundManager.instance;
		GameObject vsObj = GameObject.Find ("VoiceSoundManager");
		if(vsObj != null)
		{
			// Parenting the voice object under this persistent object lets it survive scene loads
			// as well.
			vsObj.transform.parent = this.transform;
		}

		// Each config starts from whatever its constructor gives.
		graphicConfig = new Config.GraphicConfig();
		mainUIConfig = new Config.MainUIConfig();
		voiceConfig = new Config.VoiceConfig();
		uiSoundConfig = new Config.UISoundConfig();
		voiceChatConfig = new Config.VoiceChatConfig();
		controlConfig = new Config.ControlConfig();
		notifyConfig = new Config.NotifyConfig();
		uiConfig = new Config.UIConfig();
		etcConfig = new Config.EtcConfig();

	}

	void Update()
	{
		// Nothing is polled before login; any switch id whose condition is met is sent to the
		// server as a "switch" command.
		if (netManager.isLogin)
		{
			switchConditionManager.CheckCondition((switch_id)=>{
				GameCommandApi.RequestCommand("switch", switch_id);
			});
			fieldObjectManager.Update ();
		}
	}

	void OnApplicationPause(bool isPause)
	{
		// Lets the synced map animation be re-seeked to the right time after the app resumes.
		SyncAnimationPause(isPause);
	}

	/// <summary>
	/// インベントリが満杯だったら、
	/// </summary>
	public static System.Collections.IEnumerator ACShopOpenInventoryFullOnTask()
	{
		// Coroutine started from ShowInventoryNotifyFullMessage. It only proceeds when the bag has
		// no free slots or is at or over its weight limit.
		int  item_id = 0;
		bool isYes = false;
		string message = string.Empty;

		// Re-entry guard, so a second full notice while the guide is already open does nothing.
		if (IsOpenGuideInventoryACShop)
			yield break;

		IsOpenGuideInventoryACShop = true;

		int bagFrameMax = 0;
		int bagFrameUse = 0;
		int bagWeight = 0;

		// Total weight is the sum of weight times count over the bag items; for example, stacks of
		// weight 3 x 4 and weight 1 x 10 give 22.
		yield return CommonApi.GetInventoryItemListStart((obj) => {
			bagFrameMax = obj.inBagFrameCount;
			bagFrameUse = obj.inBagItemCount;

			for (int i = 0; i < obj.inBagItemCount; i++)
			{
				ItemElement bagItemElem = GlobalResources.instance.itemData.find(obj.inBag[i].itemNo);
				bagWeight += bagItemElem.weight * obj.inBag[i].itemCount;
			}
		});

		int bagWeightMax = 0;

		// The weight limit comes from the character status response, not from the inventory list.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
		{
			bagWeightMax = obj.inMaxWeight;
		}, new ChrStatRequestPacket());

		bool isFrameMax  = false;
		bool isWeightMax = false;

		// １ フレームマックス,	２ ウエイト マックス
		if (bagFrameMax <= bagFrameUse)
		{
			// Slots are checked first, so a bag that is full on both counts offers the
			// slot-expansion item.
			isFrameMax = true;
			item_id    = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame;
			message    = StringTable.GetStringTable(StringTable.TableData.ACSHOP_BAG_FRAME);

		}
		else if (bagWeightMax <= bagWeight)
		{
			isWeightMax = true;
			item_id     = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight;
			message     = StringTable.GetStringTable(StringTable.TableData.ACSHOP_BAG_WEIGHT);
		}
		else
		{
			// Neither limit is reached, so the guard is released and no dialog appears.
			IsOpenGuideInventoryACShop = false;
			yield break;
		}

		if (isFrameMax && isWeightMax)
		{
			message  = StringTable.GetStringTable(StringTable.TableData.ACSHOP_BAG_FRAME);
			item_id  = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame;
		}

		// Looks up the platform's offer item, whose name is inserted into the dialog message.
		ItemElement itemElem = GlobalResources.instance.itemData.find(item_id);

		// バッグの種類がnullになる可能性があるのでnullチェック
		if (itemElem == null)
		{
			IsOpenGuideInventoryACShop = false;
			yield break;
		}

		// Waits until the player answers; isYes stays false unless the buy button is chosen.
		yield return CommonUtilBase.StartCoroutine (CommonApiBase.YesNoDialogTask ((obj) => {
			isYes = obj;
		},
			StringTable.GetStringTable (StringTable.TableData.SYS_WARNING),
			StringTable.GetStringTable(StringTable.TableData.ACSHOP_BAG_FULL) + "\n" + string.Format(message, itemElem.jpName),
			"[FFFF00]" + StringTable.GetStringTable (StringTable.TableData.SHOP_BUY_HERE),
			StringTable.GetStringTable (StringTable.TableData.ADV_CANCEL)));
		
		if (!isYes)
		{
			IsOpenGuideInventoryACShop = false;
			yield break;
		}

		// プレーヤー操作を無効に
		invalidGamePlay = true;
		// Player input and the main UI stay off until the purchase is cancelled or the result
		// window is closed.
		UIManager.MainUIVisible = false;
		AcShopItemBuyMenu.Create((result, materialAccessories) =>
		{
			// On a purchase, ItemUseTask takes over and restores the flags later; on a cancel they
			// are restored right here.
			if (result)
			{
				CommonUtilBase.StartCoroutine(ItemUseTask(materialAccessories));
			}
			else
			{
				IsOpenGuideInventoryACShop = false;
				// プレーヤー操作を有効に戻す
				invalidGamePlay = false;
				UIManager.MainUIVisible = true;
			}

		}, item_id, IndividualWebItemBuyDialog.ProductSituationCodeType.inventory_expand, StringTable.GetStringTable(StringTable.TableData.ACSHOP_BAG_TITLE));
	}

	/// <summary>
	/// バッグ拡張アイテム使用
	/// </summary>
	/// <returns>The item use task.</returns>
	/// <param name="bag">Bag.</param>
	private static IEnumerator ItemUseTask(InventoryListResponsePacket.Bag bag)
	{
		// Shows a connecting dialog, sends a use request for the bought item's unique number, and
		// turns the result code into a message.
		InventoryUseResponsePacket inventoryUseResPacket = null;

		ItemElement item_element = GlobalResources.instance.itemData.find(bag.itemNo);

		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>((dst) =>
		{
			inventoryUseResPacket = dst;
		}, new InventoryUseRequestPacket(bag.itemUniqueNo));

		string message = string.Empty;

		// Any result code not listed here falls through to the generic failure text.
		switch (inventoryUseResPacket.inResult)
		{
			case InventoryUseResponsePacket.Result.OK:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.EFFECT_EXPIRE_END), item_element.jpName);
				break;

			case InventoryUseResponsePacket.Result.NG:				// 失敗
				message = StringTable.GetStringTable(StringTable.TableData.FAILURE);
				break;

			case InventoryUseResponsePacket.Result.NG_NON:				// 個数0
				message = StringTable.GetStringTable(StringTable.TableData.FAILURE_COUNT_ZERO);
				break;

			case InventoryUseResponsePacket.Result.NG_BUFFEX_LIMIT_VALUE:				// 元に持っている効果よりも弱い場合
				message = StringTable.GetStringTable(StringTable.TableData.EFFECT_WEEK);
				break;

			default:
				message = StringTable.GetStringTable(StringTable.TableData.FAILURE);
				break;
		}
			 
		CommonUtilBase.DeleteConnectDialog();

		// The flags and UI come back only when the player dismisses this window.
		OkWindowExec.Create((res) =>
		{
			// プレーヤー操作を有効に戻す
			invalidGamePlay = false;
			UIManager.MainUIVisible = true;
			IsOpenGuideInventoryACShop = false;
		}, StringTable.GetStringTable(StringTable.TableData.SYS_CHAT_NOTIFY_TITLE), message);
	}

	/// <summary>
	/// Clears field-scoped state in several managers and the static field and PvP room info.
	/// </summary>
	public static void Reset()
	{
		fieldPlayerManager.Reset();
		npcManager.Reset();
		effectManager.Reset();
		portalManager.Reset();
		objectManager.Reset();
		AssetBundleManager.inst.Reset ();

		currentField = null;
		roomDetailInfo = null;
		// Allows the full-inventory message to be shown again after the reset.
		ResetInventoryNotifyFullMessage();
		GameSystem.inst.guideLineManager.Reset();
		serverTimeManager.Reset();
		noticeSaleExec.ResetIcon();
	}

	public void ReserveMapNamePlateShow(string in_mapName, float startTime)
	{
		// フィールドﾏｯﾌﾟの名前の後ろにチャンネル数を表記する
		if(m_isChannelDisp)
		{
			// For example, "Town" on channel 3 becomes "Town ch3".
			in_mapName = in_mapName + " ch" + NetManager.inst.channelNo;
		}

		GameObject window = UGUI.UIUtil.CreateUI("UGUI/MapNamePlate/MapNamePlate", UGUI.CanvasManager.Layer.Notify);
		window.GetComponentInChildren<UnityEngine.UI.Text>().text = UGUI.UIUtil.GetModifiedMessage(in_mapName);// 改行対応
		uTools.Tweener tweener = window.GetComponent<uTools.Tweener>();
		tweener.PlayForward();
		// The plate is destroyed after its delay plus duration, so it lasts just as long as its
		// tween.
		Destroy(window, tweener.delay + tweener.duration);
	}

	/// <summary>
	/// インベントリ満杯メッセージ表示
	/// </summary>
	public static void ShowInventoryNotifyFullMessage()
	{
		// The warning, the bag-full flag and the movie request happen only the first time until
		// the flag is reset.
		if (!finishingInventoryNotifyFull)
		{
			UGUI.InformTextWindow.ShowText(
			"[FF6060]" + StringTable.SystemUI13 + "\n" +
			StringTable.SystemUI14, false);

			finishingInventoryNotifyFull = true;
			GameSystem.inst.isBagFull = true;

			AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.BagFull);
		}

		// A value of zero or less turns the shop guide off completely.
		int guideDays = AvabelSetting.Instance.GetDataOnPlatform().ACShopGuideDaysInventory;

		if (!IsOpenGuideInventoryACShop && guideDays > 0)
		{
			bool isShow = false;
			// A missing or unparsable stored date counts as due. diff.Days counts whole days, so
			// with guideDays 3, a date stored three days earlier shows the guide.
			string prevTime = PlayerPrefs.GetString("GuideInventoryACShopTime");

			DateTime prevTimeDate;
			if (DateTime.TryParse(prevTime, out prevTimeDate))
			{
				TimeSpan diff = (DateTime.Now - prevTimeDate);
				if (diff.Days >= guideDays)
					isShow = true;
			}
			else
			{
				isShow = true;
			}

			if (isShow)
			{
				// Today's date is saved even when IgnoreACShop blocks the shop, so the interval
				// still restarts.
				PlayerPrefs.SetString("GuideInventoryACShopTime", DateTime.Today.ToString());
			}

			if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && isShow)
			{
				CommonUtilBase.StartCoroutine(ACShopOpenInventoryFullOnTask());
			}
		}
	}

	public static void ResetInventoryNotifyFullMessage()
	{
		finishingInventoryNotifyFull = false;
	}

	public static bool isDualFloorField
	{
		get
		{
			// False when no field is set.
			return (currentField != null) ? currentField.is_dual_floor : false;
		}
	}

	public static bool isFixedShortcutField
	{
		get
		{
			// True when the field has a nonzero fixedShortcutNo or a fixed-shortcut settings
			// entry; false when no field is set.
			return (currentField != null) ? (
				currentField.fixedShortcutNo != 0
				|| GlobalResources.instance.fixedShortcutSettingsData.find(currentField.field_no) != null
			) : false;
		}
	}

	/// <summary>
	/// フィールドUI描画チャンネル描画判定
	/// trueの時に可視化する機能
	/// </summary>
	public void CheckChannelDisp()
	{
		// If the constant is empty or unparsable, the value stays 0 and is read again on the next
		// call.
		if (m_GuildRoomConst == 0)
		{
			var constElement = GlobalResources.instance.constData.Find("GuildRoomMapNo");
			if ((!string.IsNullOrEmpty(constElement.value[0]) && !int.TryParse(constElement.value[0], out m_GuildRoomConst)) == true)
			{
				m_GuildRoomConst = 0;
			}
		}

		// The channel is shown only on PvM fields numbered below 30000 that are not siege,
		// after-siege, WvW-server, my-room or guild-room fields.
		if(netManager.channelFieldNo < 30000
			&& currentField.field_rule == FieldVsRule.PvM
			&& !TowerAttackController.CheckSiegeField(netManager.channelFieldNo)
			&& !TowerAttackController.CheckAfterSiegeField(netManager.channelFieldNo)
			&& !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo)
			&& !MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(netManager.channelFieldNo)
			&& GuildRoomFarmController.instance == null
			&& m_GuildRoomConst != netManager.channelFieldNo)
		{
			m_isChannelDisp = true;
		}
		else
		{
			m_isChannelDisp = false;
		}
	}

	/// <summary>
	/// フィールドに配置されている同期対象のAnimationを探す
	/// </summary>
	/// <param name="mapObject"></param>
	public void SyncMapAnimation(GameObject mapObject)
	{
		// 時間同期Animation初期化
		syncTimeAnimation = mapObject.GetComponentInChildren<SyncTimeAnimation>();

		if(syncTimeAnimation)
		{
			// A component with no period or no animations is dropped, so pause handling skips it
			// later.
			if (syncTimeAnimation.timeSec <= 0 || syncTimeAnimation.animations.Length <= 0)
			{
				syncTimeAnimation = null;
				return;
			}

			// Seeks the animations to the point in their cycle that matches the current server
			// time.
			var now = serverTimeManager.EmulationTime;
			float time = GetSyncTime(now, syncTimeAnimation.timeSec);
			SyncMapAnimation(syncTimeAnimation, time);
		}
	}

	///
	/// 同期対象のAnimationの経過時間を同期する
	/// 
	private	void SyncMapAnimation(SyncTimeAnimation component, float time)
	{
		CommonUtil.SeekToAnimations(component.animations, time);
	}

	/// <summary>
	/// 現在時刻から経過時間を求める
	/// </summary>
	/// <param name="baseDateTime"></param>
	/// <param name="length"></param>
	private float GetSyncTime(DateTime baseDateTime, float length)
	{
		// Only minutes, seconds and milliseconds are used. For example, 12:34:56.500 gives 2096.5,
		// and with a length of 100 that becomes 96.5.
		var point = (float)(baseDateTime.Minute * 60f + baseDateTime.Second + baseDateTime.Millisecond * 0.001f);
		return point % length;
	}

	private void SyncAnimationPause(bool isPause)
	{
		if (!syncTimeAnimation)
		{
			return;
		}

		if (isPause)
		{
			// Saves both the real clock and the emulated server time, so that resuming can work
			// without a fresh server time.
			sleepStartTime = Time.realtimeSinceStartup;
			sleepStartDateTime = serverTimeManager.EmulationTime;
		}
		else
		{
			// 停止している間の経過時間
			var elapsedTime = Time.realtimeSinceStartup - sleepStartTime;

			// SleepStartからの経過時間を求める
			var now = sleepStartDateTime.AddSeconds(elapsedTime);

			SyncMapAnimation(syncTimeAnimation, GetSyncTime(now, syncTimeAnimation.timeSec));
		}
	}
}
