/*
 * Keeps the ordered set of menu icon kinds now shown and reports each change through UnityEvents,
 * so display code can subscribe instead of polling. AddIcon and DeleteIcon fire onIconAdd or
 * onIconDelete only when membership really changes, and DeleteAllIcon clears the set and fires
 * onAllIconDelete. It also carries a first-use flag for the emotion shortcut description and the
 * field and quest numbers that MenuIconExec reads when the Quest icon is clicked.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

public class MenuIconDatas
{
	public enum IconKind : byte
	{
		Mail = 0,
		Apply,
		Achieve,
		FreeGacha,
		Sale,
		WvWReturn,
		WvWCircumstances,
		WvWFixedChat,
		LevelUp,
		Quest,
		GuildRoomEdit,
		EmotionShortCutOn,
		EmotionShortCutOff,
		TutorialVideo,
		Description,
		HomeReturn,
		QuestAccept,
		MyRoomEdit,
		PortraitChat,
		LoginBonus,
		QuestReport,
		All,
		Return
	}

	public class IconEvent : UnityEvent<IconKind>{}
	public class IconSwitchEvent : UnityEvent<IconKind, IconKind>{}
	public class AllIconEvent : UnityEvent{}

	private IconEvent _onIconAdd = new IconEvent();
	private IconEvent _onIconDelete = new IconEvent();
	private AllIconEvent _onAllIconDelete = new AllIconEvent();
	private IconSwitchEvent _onIconImageSwitch = new IconSwitchEvent();

	//  アイコン追加イベント
	public virtual IconEvent onIconAdd {
		get { return _onIconAdd; }
	}
	
	//  アイコン削除イベント
	public virtual IconEvent onIconDelete {
		get { return _onIconDelete; }
	}

	//  全アイコン削除イベント
	public virtual AllIconEvent onAllIconDelete {
		get { return _onAllIconDelete; }
	}
	
	//  アイコン画像切替イベント
	public virtual IconSwitchEvent onIconImageSwitch {
		get { return _onIconImageSwitch; }
	}

	  /// <summary>
	  /// 表示しているアイコン一覧データ
	  /// </summary>
	private List<IconKind> iconExistData {
		get; set;
	}

	/// <summary>
	/// 表示しているアイコン一覧データリスト
	/// </summary>
	/// <returns>クローンリストを返す</returns>
	public List<IconKind> iconExistDataList {
		// Returns a fresh copy in insertion order, so callers may sort or edit it without touching
		// the stored list or firing events.
		get { return new List<IconKind>(iconExistData); }
	}
	
	public MenuIconDatas() {
		iconExistData = new List<IconKind>();
		// PlayerPrefs gives 0 when the key is absent, so on a fresh install the flag is true; once
		// MenuIconExec stores 1, later sessions start with false.
		isShowEmotionShortcutDesc = PlayerPrefs.GetInt("ShowEmotionShortcutDesc", 0) == 0;
	}
	
	/// <summary>
	/// エモーション初回説明フラグ
	/// </summary>
	public bool isShowEmotionShortcutDesc{
		get; set;
	}

	/// <summary>
	/// フィールドNo
	/// </summary>
	public int fieldNo{
		get; set;
	}

	/// <summary>
	/// クエストNo
	/// </summary>
	public int questNo{
		get; set;
	}

	/// <summary>
	  /// アイコンの追加
	  /// </summary>
	  /// <param name="kind">アイコンの種類</param>
	public void AddIcon(IconKind kind) {
		// The existence check keeps each kind at most once, so adding Mail twice gives one entry
		// and one onIconAdd event.
		if( IsExistIcon(kind) == false ) {
			iconExistData.Add(kind);
		
			onIconAdd.Invoke(kind);
		}
	}

	  /// <summary>
	  /// アイコンの削除
	  /// </summary>
	  /// <param name="kind">アイコンの種類</param>
	public void DeleteIcon(IconKind kind) {
		if( IsExistIcon(kind) ) {
			// Since AddIcon never stores duplicates, removing the first match removes the kind
			// completely.
			iconExistData.Remove(kind);
			
			onIconDelete.Invoke(kind);
		}
	}

	  /// <summary>
	  /// 指定アイコンの存在チェック
	  /// </summary>
	  /// <param name="kind">アイコンの種類</param>
	  /// <returns>アイコンが存在するならtrue、しないならfalse</returns>
	public bool IsExistIcon(IconKind kind) {
		return iconExistData.Contains(kind);
	}

	  /// <summary>
	  /// 全アイコンの削除
	  /// </summary>
	public void DeleteAllIcon() {
		// onAllIconDelete fires even when the list was already empty.
		iconExistData.Clear();
		
		onAllIconDelete.Invoke();
	}
}
