/*
 * Keeps the client's achievement state in one scene-wide instance, m_inst, which Awake sets.
 * ListUpdate fetches status, clear info and server time, then fills a per-category dictionary with
 * the achievements that may be shown; AchievementCategoryMenu reads that dictionary. Server clear
 * notices arrive in PacketEventAchievementNotify; while IsProcessLaterPacket is true they are held
 * in a buffer and replayed when it is set back to false. newCategoryList marks categories with
 * fresh clears. AllDelete and Reset clear the cached data, and AllDelete also shows the main UI
 * again when the menu closes.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; AchievementCategoryMenu reaches the manager through this field.
	/// </summary>
	public static AchievementManager m_inst;

	/// <summary>
	/// Categories with clears not yet viewed; PacketEventAchievementNotify adds each one once, and
	/// opening a category removes it.
	/// </summary>
	[HideInInspector]
	public List<string> newCategoryList;

	public enum Result
	{
		Close,
		Update,
		Back
	}

	// 実績の非表示設定(AchievementElement.hide)
	public static class HideType
	{
		public const byte AFTER_OPEN = 1;		// 達成まで非表示
		public const byte COMPLETE_HIDE = 2;	// 非表示
	}

	/// <summary>
	/// One achievement's master data joined with its server status and clear info; ListUpdate sets
	/// isClear only when it finds a clear info record.
	/// </summary>
	public class AchievementInfo
	{
		public AchieveStatus? status;
		public AchievementElement element;
		public AchieveClearInfo? clearInfo;
		public bool isClear = false;
	}

	/// <summary>
	/// Maps a category name to its visible achievements. ListUpdate fills it and removes categories
	/// that end up empty, so lookups for those return null.
	/// </summary>
	CompactDictionary<string, List<AchievementInfo>> AchievementInfoList;

	/// <summary>
	/// Null means not loaded; GetFriendList and GetGuildInfo fill these, and Reset and AllDelete
	/// set them back to null.
	/// </summary>
	int? FriendCount;
	int? GuildMemberCount;

    /// <summary>
    /// Setting this to false replays at once any notices buffered while it was true.
    /// </summary>
    public bool IsProcessLaterPacket
    {
        get { return _isProcessLaterPacket; }
        set
        {
            _isProcessLaterPacket = value;
            if (!_isProcessLaterPacket)
            {
                ExecuteAchievementBuffer();
            }
        }
    }
    bool _isProcessLaterPacket;

    /// <summary>
    /// Notices received while deferral is on, in arrival order.
    /// </summary>
    List<AchieveNotifyResponsePacket> _achievementNotifyBuffer;

	bool _isGetItem;

    /// <summary>
    /// Write-only; set after a successful claim-all so AllDelete runs a quest progress check.
    /// </summary>
    public bool isGetItrem
	{
		set
		{
			_isGetItem = value;
		}
	}

    public int? GetFriendCount()
	{
		return FriendCount;
	}

	public int? GetGuildMemberCount()
	{
		return GuildMemberCount;
	}

	public List<AchievementInfo> GetAchievementInfoList(string categoryName)
	{
		if (AchievementInfoList.ContainsKey(categoryName))
		{
			return AchievementInfoList[categoryName];
		}
		else
		{
			return null;
		}
	}

	public void AchievementInfoListReset()
	{
		AchievementInfoList.Clear();
	}

	void Awake()
	{
		m_inst = this;
		newCategoryList = new List<string>();
		AchievementInfoList = new CompactDictionary<string,List<AchievementInfo>>();
		this._achievementNotifyBuffer = new List<AchieveNotifyResponsePacket>();
	}

	/// <summary>
	/// When logged out the count becomes 0 at once; otherwise it is the length of the friend list
	/// the server returns.
	/// </summary>
	public IEnumerator GetFriendList(System.Action<bool> loadEnd)
	{
		if (NetManager.inst.isLogin)
		{
			yield return CommonApi.ListingFriend((FriendInfo[] info) =>
			{
				FriendCount = info.Length;
				loadEnd(true);
			}, false);
		}
		else
		{
			FriendCount = 0;
			loadEnd(true);
		}
	}

	public IEnumerator GetGuildInfo(System.Action<bool> loadEnd)
	{
		// The guild count is requested only for a logged-in player with a guild name; otherwise it
		// is set to 0.
		if (PlayerController.inst.guildName != string.Empty && NetManager.inst.isLogin)
		{
			yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] memInfo) =>
			{
				GuildMemberCount = memInfo.Length;
				loadEnd(true);
			}, 0, false);
		}
		else
		{
			GuildMemberCount = 0;
			loadEnd(true);
		}
	}

	/// <summary>
	/// Clears the cached state and always removes the menu icon; unlike AllDelete it leaves the
	/// main UI and quest checks alone.
	/// </summary>
	public void Reset()
	{
		newCategoryList.Clear();
		AchievementInfoListReset();
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
		FriendCount = null;
		GuildMemberCount = null;
	}

	public void AllDelete()
	{
		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;
		AchievementInfoListReset();
		FriendCount = null;
		GuildMemberCount = null;
		// The menu icon stays while any category is still marked new.
		if (newCategoryList.Count <= 0)
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
		}

		// After a claim, queues a quest progress check with no delay, then clears the flag so the
		// check runs once per claim.
		if (_isGetItem)
		{
			SceneManager.questProgressManager.ReservationQuestProgressCheck(0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
			_isGetItem = false;
		}
	}

	/// <summary>「実績」のメニューアイコンを追加
	/// </summary>
	/// <param name="waitTime">追加の待機時間（秒）</param>
	/// <returns></returns>
	public IEnumerator AchieveBookMarkCreate(float waitTime)
	{
		// PvPサーバでは「実績」メニュー使用不可
		// GvGサーバでは「実績」メニュー使用不可
		// 「アリーナサーバ」でも「実績」メニュー使用不可
		if ( UGUI.DungeonController.PvController.m_inst != null || CDgnController.m_inst != null
			|| ( ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
			|| ( ServerInfo.currentServerInfo != null && GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo)))
		{
			// No icon is added while a PvController or CDgnController exists, or on a WvW or sport
			// server.
			yield break;
		}

		yield return new WaitForSeconds(waitTime);
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.Achieve);
	}

	/// <summary>実績BUFF生成
	/// </summary>
	/// <param name="ele">実績情報</param>
	public void AchieveBuffCreate(AchievementElement ele)
	{
		if (ele.buff == string.Empty)
		{
			return;
		}
		// The buff string holds three space-separated parts: kind, a value shown in the message,
		// and a duration. For example, "ExpRateUp 10 30" shows the exp message with 10 and passes
		// 30 * 60 = 1800. Any other kind keeps the empty message and the default target.
		string[] divStr = ele.buff.Split(' ');
		string windowMessage = string.Empty;
		BuffIconElement.Target target = BuffIconElement.Target.letter_4_TargetLabel;
		switch (divStr[0])
		{
			case "StatusAddUp":
				{
					windowMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementBuffStatusUp), divStr[1]);
				}
				break;
			case "ExpRateUp":
				{
					windowMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementBuffExpUp), divStr[1]);
					target = BuffIconElement.Target.letter_2_TargetLabel;
				}
				break;
			case "DropRateUp":
				{
					windowMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementBuffDropUp), divStr[1]);
					target = BuffIconElement.Target.letter_34_TargetLabel;
				}
				break;
		}

		Chat.AddSystemMessage(windowMessage);
		PlayerController.inst.SetLoginBornusBuf(int.Parse(divStr[2]) * 60, true, target);
	}

	/// <summary>実績一覧の取得
	/// </summary>
	public IEnumerator ListUpdate()
	{
		// The connect dialog stays up across all three requests and is removed at the end.
		CommonUtilBase.CreateConnectDialog();
		//アチーブを一旦削除
		AchievementManager.m_inst.AchievementInfoListReset();

		//ステータス取得
		AchieveStatus[] aInfos = new AchieveStatus[0];
		// Each request fills its array through a callback; if a callback does not run, the empty
		// array stays, and for the clock the local time stays.
		yield return CommonApi.AchieveGetStatusListStart((AchieveStatus[] dst) =>
		{
			aInfos = dst;
		});

		// クリア情報
		AchieveClearInfo[] clearAchives = new AchieveClearInfo[0];
		yield return CommonApi.AchieveGetClearInfoListStart((AchieveClearInfo[] dst) =>
			{
				clearAchives = dst;
			});

		// 現在日時の取得
		System.DateTime serverTime = System.DateTime.Now;
		yield return CommonApi.GetServerTimeOnLocale((System.DateTime t) => {
			serverTime = t;
		});

		// 辞書情報の作成
		string[] categoryNames = GlobalResources.instance.achievementData.AllCategoryNames;
		// An entry is made for every category so the indexer below finds one for each element's
		// categoryName.
		foreach (var cn in categoryNames)
		{
			//分類の数で区切る
			AchievementInfoList.Add(cn, new List<AchievementInfo>());
		}

		AchievementElement[] eles = GlobalResources.instance.achievementData.elements;
		// Each element is matched to the first status and the first clear info with the same
		// achive_no.
		foreach (AchievementElement ele in eles)
		{
			var AchieveData = new AchievementInfo();
			AchieveData.element = ele;

			//取得した実績の中で一致しているやつを探す
			foreach (AchieveStatus st in aInfos)
			{
				if (st.achive_no == ele.achive_no)
				{
					AchieveData.status = st;
					break;
				}
			}

			//取得したクリアした実績の中で一致しているやつを探す
			foreach (AchieveClearInfo clear in clearAchives)
			{
				if (clear.achive_no != ele.achive_no)
				{
					continue;
				}

				AchieveData.clearInfo = clear;
				//クリアしているのでクリアフラグを建てておく
				AchieveData.isClear = true;
				break;
			}
			//非表示判定
			if (AchieveData.isClear == false && AchieveData.element.hide == HideType.AFTER_OPEN || AchieveData.element.hide == HideType.COMPLETE_HIDE)
			{
				// && binds tighter than ||, so COMPLETE_HIDE is always skipped, while AFTER_OPEN
				// is skipped only until cleared.
				continue;
			}
			//各国対策一覧への表示対象かどうか
			if (AchieveData.element.isPermitLocale == false)
			{
				continue;
			}

			// 表示判定
			if (ele.isDuringPeriod(serverTime) == false)
			{
				// Outside its period an achievement is kept only while it is cleared with its
				// reward still unclaimed, so that reward can still be collected.
				if (!AchieveData.isClear
					|| !AchieveData.clearInfo.HasValue
					|| AchieveData.clearInfo.Value.gained)
				{
					continue;
				}
			}

			AchievementInfoList[ele.categoryName].Add(AchieveData);
		}

		//受け取れる物が0のカテゴリは削除
		List<string> delList = new List<string>();
		// Empty categories are gathered first and removed after the loop, so the dictionary is not
		// changed while it is being enumerated.
		foreach (var pair in AchievementInfoList.GetEnumerable())
		{
			//受け取れるものが0のカテゴリはリストに削除対象として入れておく
			if (pair.Value.Count <= 0)
			{
				delList.Add(pair.Key);
			}
		}

		//本体削除
		foreach (string s in delList)
		{
			AchievementInfoList.Remove(s);
		}

		CommonUtilBase.DeleteConnectDialog();
	}
    /// <summary>実績メッセージウィンドウ
    /// </summary>
    /// <param name="achieveNo"></param>
    /// <returns></returns>
    public Coroutine AchiveMessageWindow(int achieveNo)
    {
        // Runs on this manager so the caller can wait on the returned Coroutine.
        return StartCoroutine(achiveMessageWindow(achieveNo));
    }
    IEnumerator achiveMessageWindow(int achieveNo)
    {
		// ヘアーサロン画面が開いていたら、強制的に閉じて、タイムアウトを取得させるように取り敢えず対処する
		if (HairSalonManager.Instance != null)
		{
			// 閉じて
			yield return StartCoroutine(HairSalonManager.Instance.Close());

			// 防止の為とりあえずゲームオブジェクトが消えたか？
			while (HairSalonManager.Instance != null)
			{
				// Waits one frame at a time until the salon instance is gone before opening the
				// achievement screens.
				yield return null;
			}
		}
		
        UIManager.MainUIVisible = false;

        //受け取った実績番号情報を基に実績情報を作成する
        var ele = GlobalResources.instance.achievementData.find(achieveNo);

        // Fresh data is needed before looking up the category list and the entry for achieveNo.
        yield return ListUpdate();
        //実績情報表示開始
        //データの検索
        var info = GetAchievementInfoList(ele.categoryName).Find(delegate (AchievementInfo obj)
        {
            return obj.element.achive_no == ele.achive_no;
        });

		// Opens the category menu, goes straight into the achievement's category and then into the
		// achievement itself.
		AchievementCategoryMenu menu = AchievementCategoryMenu.Create();
		AchievementResult result = menu.SelectExec(ele.categoryName);
		AchievementCategory category = result.SelectExec(info);
		// WillCloseAll is set on the category screen, and the category is no longer marked new.
		category.WillCloseAll = true;
		newCategoryList.Remove(ele.categoryName);
    }

    public void PacketEventAchievementNotify(AchieveNotifyResponsePacket response)
    {
        // While deferral is on, the notice is only stored; ExecuteAchievementBuffer later feeds it
        // back through this method.
        if (IsProcessLaterPacket)
        {
            _achievementNotifyBuffer.Add(response);
            return;
        }

        // The notice is ignored when no HelpBookManager exists, on WvW servers, and for
        // achievement numbers missing from master data.
        if (!HelpBookManager.m_inst) return;

		// PvPサーバではダメ
		if ( ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		{
			return;
		}

        var ele = GlobalResources.instance.achievementData.find(response.achive_no);
		if ( ele == null )
		{
			return;
		}

		// Quest, movie and quest-progress hooks run for every accepted clear, completely hidden
		// achievements included; the buff, message, new mark and effect below do not.
		GameSystem.inst.questManager.OnClearAchievement(response.achive_no);
		AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.Achievement, ele.achive_no);

		SceneManager.questProgressManager.ReservationAchieveQuestProgressCheck(0f);

		//隠し実績は達成メッセージはださない
		if (ele.hide == HideType.COMPLETE_HIDE)
			return;

		m_inst.AchieveBuffCreate(ele);
		string message = string.Format(StringTable.GetStringTable(StringTable.TableData.AchievementTitleCom), ele.name);
        TweenMessageManager.Instance.AddAchieveQueue(new AchieveMessage.Info(message, ele.achive_no));
        // Each category is marked new only once, and while marked it keeps AllDelete from removing
        // the menu icon.
        if (!m_inst.newCategoryList.Contains(ele.categoryName))
        {
            m_inst.newCategoryList.Add(ele.categoryName);
        }

		//キャラエフェクト
		if (PlayerController.inst != null)
		{
			PlayerController.inst.AddEffectStock(PlayerController.EffectType.Achieve);
			UISoundManager.PlaySound(UISoundManager.SoundType.Sparkle);
		}

		SceneManager.questProgressManager.SetTargetAchieveInfo(ele.achive_no);
    }

    void ExecuteAchievementBuffer()
    {
        if (_achievementNotifyBuffer == null)
        {
            return;
        }

        // The count is read before the loop. IsProcessLaterPacket is already false when this runs,
        // so replayed notices are handled at once and are not buffered again. The buffer is
        // emptied after all of them.
        var count = _achievementNotifyBuffer.Count;
        if (count <= 0)
        {
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            PacketEventAchievementNotify(_achievementNotifyBuffer[i]);
        }
        _achievementNotifyBuffer.Clear();
    }
}
