/*
 * Static helpers that feed chat text into the game's chat log, fill chat-tab button labels from
 * the string table, and open a per-character menu from a clicked log entry. Every message path
 * ends in the stamp-numbered AddMessage overload. That overload cleans the text, shows
 * announcements in a yellow info window, promotes GM senders to the game-master type, and then
 * appends the message to GameSystem.inst.chatDatas. Button labels are chosen by the name of the
 * label's parent object. OpenDetail hides the main UI while the log menu is open, and the menu's
 * close callback shows it again.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Chat {

	public static readonly string SystemName = "<SYSTEM>";

	public static void AddSystemMessage(string message)
	{
		// System messages use SystemName as the sender and keep the defaults: character number 0,
		// not GM, no target.
		AddMessage(SystemName, message, ChatType.SYSTEM);
	}
	
	/// <summary>テキストメッセージをログに追加</summary>
	public static void AddMessage(string in_name , string in_message, ChatType in_chatType, int in_charaNo = 0, bool in_isGm = false, int in_targetCharaNo = 0)
	{ 
		// The text-only overload passes -1 as the stamp number, so text and stamp messages share
		// one path.
		AddMessage(in_name, in_message, in_chatType, -1, in_charaNo, in_isGm, in_targetCharaNo);
	}
	
	/// <summary>テキストメッセージ、スタンプ番号をログに追加</summary>
	public static void AddMessage(string in_name , string in_message, ChatType in_chatType, int in_stampNo, int in_charaNo = 0 , bool in_isGm = false, int in_targetCharaNo = 0)
	{ 
		// Before GameSystem.inst exists, the message is dropped without being logged or shown.
		if (!GameSystem.inst) { return; }
		
		in_message = CommonUtilBase.ReplaceInvalidChars(in_message);
		// Announcements also fall through to the log append below. Because this branch comes
		// first, the GM check is skipped for them.
		if(in_chatType == ChatType.ANNOUNCE)
		{
			UGUI.InformTextWindow.ShowText(string.Format("{0}「{1}」",in_name, in_message),false,Color.yellow);
		}
		else if(in_isGm)
		{
			// Only a GM sender whose name starts with "GM", in half-width or full-width letters,
			// is retyped. Other GM senders keep their given type. in_name must be non-null here.
			if(in_name.StartsWith("GM") || in_name.StartsWith("ＧＭ"))
			{
				in_chatType = ChatType.GAME_MASTER;
			}
		}
		
		GameSystem.inst.chatDatas.AddTextMessage(in_name , in_message , in_chatType , in_charaNo , in_stampNo , in_isGm , in_targetCharaNo);

	}

	/// <summary>
	/// ボタンラベルにチャットタイプ表示の文字列を設定する
	/// </summary>
	static public void SetLabelButtonList(UILabel[] labels)
	{
		// A null array is ignored, but each element must be non-null and have a parent transform.
		if (labels == null)
			return;
		for (int i = 0; i < labels.Length; i++)
		{
			SetlabelButton(labels[i]);
		}
	}
	static public void SetlabelButton(UILabel labelCom)
	{
		// For example, a label under "GuildButton" gets the MES_BTN_CHAT_CLAN string. Unknown
		// parent names leave the text unchanged.
		switch (labelCom.transform.parent.name)
		{
			case "SayButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_SAY);
				break;
			case "AllianceButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_UNION);
				break;
			case "ShoutButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_SHOUT);
				break;
			case "PartyButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_PARTY);
				break;
			case "GuildButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_CLAN);
				break;
			case "WisperButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_WHISPER);
				break;
			case "WorldButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_WORLD);
				break;
			case "SysButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_CHAT_SYSTEM);
				break;
			case "TwitterButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.PT_PORTAL_TWITTER);
				break;
			case "LineButton":
				labelCom.text = StringTable.GetStringTable(StringTable.TableData.PT_PORTAL_LINE);
				break;
		}
	}

	//私信へ飛ぶ
	public static void OpenDetail(ChatElement data)
	{
		// Nothing opens while the player is dead or while the main UI config disables log clicks.
		if (PlayerController.inst.IsDead)
			return;

		if( !SceneManager.inst.mainUIConfig.isLogClickEnable ) return;

		// Only entries from another character open the menu. Id 0, the local player's own entries
		// and GM entries are ignored.
		if(data.character_id != 0 && data.character_id != PlayerController.inst.fieldPlayer.playerNo && !data.is_gm)
		{
			UIManager.MainUIVisible = false;
			ChatLogMenuWindow window = ChatLogMenuWindow.Create();
			// On close, the callback shows the main UI again and clears
			// SceneManager.invalidGamePlay.
			window.Init(() => {
				UIManager.MainUIVisible = true;
				SceneManager.invalidGamePlay = false;
			} , data.character_id, data.name, data.message);
		}
		
	}
}
