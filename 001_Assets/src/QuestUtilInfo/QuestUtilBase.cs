/*
 * Records, per player number and quest id, whether the acceptance notice for a guerrilla quest has
 * started, and builds sort keys for quests. A game constant picks the store on every call: an
 * in-memory list when it is above zero, otherwise PlayerPrefs keys of the form
 * "GueAcc-player-quest". The two stores do not share data, so entries written under one mode are
 * not seen after the mode changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// クエスト系共通処理
/// ゲーム非依存の処理はこっち
/// </summary>
public class QuestUtilBase
{
	#region クエスト通知
	/// <summary>
	/// 新クエスト通知判定方法か
	/// </summary>
	/// <returns></returns>
	public static bool IsEnableNewGuerrillaNotify()
	{
		ConstElement constel = GlobalResources.instance.constData.Find(GameConstants.USE_NEW_GUERRILLA_QUEST_NOTIFY);
		// A missing constant gives 0 and so the PlayerPrefs mode. A non-numeric first value makes
		// int.Parse throw.
		int value = constel != null ? int.Parse(constel.value[0]) : 0;
		
		return value > 0;
	}
	
	
	/// ===下記新クエスト判定用=====
	class QuestNotifyInfo
	{
		public int player_no;
		public int quest_id;
		public bool notify_start;
		
		public QuestNotifyInfo(int player_no, int quest_id)
		{
			this.player_no = player_no;
			this.quest_id = quest_id;
		}
		
		public override string ToString()
		{
			return string.Format("player_no:{0} quest_id:{1} notify_start:{2}\n",player_no, quest_id, notify_start);
		}
	}
	
	/// <summary>
	/// Static and never saved, so it is lost when the app restarts. AddNotifyInfo updates an
	/// existing pair instead of adding it twice.
	/// </summary>
	static List<QuestNotifyInfo> notifyList = new List<QuestNotifyInfo>();
	
	/// ソートキー文字列取得
	public static string GetQuestSortName( QuestElement _questElement,  params int[] _shop_no)
	{
		// "00" sorts before "01", so world, world boss, raid and colored-genre quests come first
		// within a shop group.
		string encounter = _questElement.isWorldQuest || 
			_questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest || _questElement.HasColoredGenreName  ? "00" : "01";
		string shop_val     = isEqualShopNo( _questElement, _shop_no ) ? "00" : "01";
		
		// A shop match on a world quest with id 42 gives "00-00:0000000042". D10 padding makes
		// text order follow numeric order for non-negative ids.
		return shop_val+"-"+encounter+":"+_questElement.quest_id.ToString("D10");
		
	}

	public static bool isEqualShopNo( QuestElement _questElement, params int[] _shop_no ){
		if ( _shop_no.Length <= 0 ) return false;
		// An empty array never matches. A zero first shop number, or a quest shop_no of 0, always
		// matches. With {3,5}, shop 5 matches and shop 4 does not.
		if ( _shop_no[0] > 0 && _questElement.shop_no > 0 && !Array.Exists(_shop_no, item=>item == _questElement.shop_no) ) return false; 
		return true;
	}

	public static bool isExistGuerrillaAcceptNotifyKey( int _player_no, int _quest_id)
	{
		if(IsEnableNewGuerrillaNotify())
		{
			return FindNotifyInfo(_player_no, _quest_id) != null;
		}
		return PlayerPrefs.HasKey("GueAcc-" + _player_no + "-" + _quest_id);
	}
	
	
	/// <summary>
	/// クエストを受けたかどうかの通知に使う"int"の値を設定する
	/// </summary>
	/// <param name="_player_no"></param>
	/// <param name="_quest_id"></param>
	/// <param name="_num"></param>
	public static void SetIntGuerrillaAccept(int _player_no, int _quest_id, int _num)
	{
		if(IsEnableNewGuerrillaNotify())
		{
			// Only a value of 1 marks the notice as started. Any other value clears it.
			AddNotifyInfo(_player_no, _quest_id, _num);
		}
		else
		{
			PlayerPrefs.SetInt("GueAcc-" + _player_no + "-" + _quest_id, _num);
		}
	}
	
	/// <summary>
	/// クエスト受注の通知がまだか
	/// </summary>
	/// <param name="_player_no"></param>
	/// <param name="_quest_id"></param>
	/// <returns></returns>
	static public bool isGuerrillaAcceptNotify(int _player_no, int _quest_id)
	{
		if(IsEnableNewGuerrillaNotify())
		{
			QuestNotifyInfo info = FindNotifyInfo(_player_no, _quest_id);
			if(info != null)
			{
				return !info.notify_start;
			}
			// With no entry, the notice counts as not yet given.
			return true;
		}
		
		// GetInt returns 0 for a missing key, so unknown quests count as not notified.
		return PlayerPrefs.GetInt("GueAcc-" + _player_no + "-" + _quest_id) == 0;
	}
	
	/// <summary>
	/// クエスト受注通知情報の初期化
	/// </summary>
	/// <param name="_player_no"></param>
	public static void GuerrillaAcceptNotifyClear(int _player_no)
	{
		if(IsEnableNewGuerrillaNotify())
		{
			notifyList.RemoveAll(item=>item.player_no == _player_no);
		}
		else
		{
			foreach (int questElementId in GlobalResources.instance.questData.guerrillaRaidQuestIdArray)
			{
				QuestElement tagQuestData = GlobalResources.instance.questData.find(questElementId);
				if (tagQuestData != null && isExistGuerrillaAcceptNotifyKey(_player_no, tagQuestData.quest_id))
				{
					// Keys are set to 0, not deleted, so isExistGuerrillaAcceptNotifyKey still
					// returns true for them afterward.
					SetIntGuerrillaAccept(_player_no, tagQuestData.quest_id, 0);
				}
			}
		}
	}

	//検索
	static QuestNotifyInfo FindNotifyInfo(int _player_no, int _quest_id)
	{
		QuestNotifyInfo result = null;

		if(IsEnableNewGuerrillaNotify())
		{
			int index = notifyList.FindIndex(info=>info.player_no == _player_no && info.quest_id == _quest_id);
			
			if(index >= 0)
			{
				result = notifyList[index];
			}
		}
		
		return result;
	}
	
	//情報追加
	static void AddNotifyInfo(int _player_no, int _quest_id, int _num)
	{
		if(IsEnableNewGuerrillaNotify())
		{
			bool notify_start = _num == 1;
			
			int index = notifyList.FindIndex(info=>info.player_no == _player_no && info.quest_id == _quest_id);
			
			if(index >= 0)
			{
				notifyList[index].notify_start = notify_start;
			}
			else
			{
				QuestNotifyInfo notifyInfo = new QuestNotifyInfo(_player_no, _quest_id);
				notifyInfo.notify_start = notify_start;
				
				notifyList.Add(notifyInfo);
			}
		}
	}

	#endregion
}

namespace QuestUtilInfo
{
	#region 
	public class WorldItemSendInfo
	{
		public long uniqueID;
		public int itemCount;
		public bool isGarage = false;
	}
	#endregion

}
