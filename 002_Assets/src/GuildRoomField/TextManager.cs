/*
 * Supplies the display strings for the guild room field screens, each read from StringTable on
 * every access, so nothing is cached. The IStatusManager given to the constructor supplies the
 * level merged into the mightiness line. The two seed-message methods look the seed up in the
 * guild room seed data by id and merge its name into a message; when no entry matches they return
 * an empty string.
 */
using UnityEngine;

namespace GuildRoomField
{
	/// <summary>
	/// テキスト管理
	/// </summary>
	public class TextManager : ITextManager
	{

		/// <summary>
		/// Read only by mightiness_info, so it must be non-null before that getter runs.
		/// </summary>
		private IStatusManager m_status_manager;

		public TextManager(IStatusManager status_manager)
		{
			m_status_manager = status_manager;
		}
		
		/// <summary>
		/// 総力情報
		/// </summary>
		public override string mightiness_info
		{
			get
			{
				// The MENU entry is the format pattern: the total effort label is argument 0 and
				// the current status level is argument 1.
				return string.Format(StringTable.GetStringTable(StringTable.TableData.MENU), StringTable.GetStringTable(StringTable.TableData.LABEL_TOTAL_EFFORT), m_status_manager.level);
			}
		}
		
		/// <summary>
		/// 総力名
		/// </summary>
		public override string mightiness_name
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.LABEL_TOTAL_EFFORT);
			}
		}

		/// <summary>
		/// アイテム選択画面テキスト
		/// </summary>
		public override string item_select_text
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.LABEL_SEED_SELECT);
			}
		}
		
		/// <summary>
		/// アイテム購入タイトル
		/// </summary>
		public override string item_buy_title
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.FARM_SEED_SELECT_TITLE);
			}
		}
		
		/// <summary>
		/// アイテム詳細タイトル
		/// </summary>
		public override string item_detail
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.FARM_SEED_DETAIL_TITLE);
			}
		}

		/// <summary>
		/// アイテムセットの確認メッセージ
		/// </summary>
		public override string GetItemCheckMessage(int seed_id)
		{
			string result = string.Empty;
			// A seed_id with no entry leaves result empty instead of throwing, so callers get an
			// empty string for an unknown seed.
			GuildRoomSeedItemElement element = GlobalResources.instance.guildRoomSeedItemData.Find(seed_id);
			if(element != null)
			{
				result = string.Format(StringTable.GetStringTable(StringTable.TableData.FARM_SEED_CONFIRM_MESSAGE), element.name);
			}
			return result;
		}

		/// <summary>
		/// アイテムセット成功メッセージ
		/// </summary>
		public override string GetItemSetSuceesMessage(int seed_id)
		{
			string result = string.Empty;
			GuildRoomSeedItemElement element = GlobalResources.instance.guildRoomSeedItemData.Find(seed_id);
			if(element != null)
			{
            	// Same lookup as the confirm message, but the seed name goes into the success
            	// text.
            	result = string.Format(StringTable.GetStringTable(StringTable.TableData.FARM_SEED_RESULT_OK_MESSAGE), element.name);
			}
            return result;
		}
      
		/// <summary>
		/// アイテムセット失敗メッセージ
		/// </summary>
		public override string item_set_filure_message
		{
			get
			{
            	// The failure text carries no item name, so it needs no seed lookup.
            	return StringTable.GetStringTable(StringTable.TableData.FARM_SEED_RESULT_NG_MESSAGE);
			}
		}

		/// <summary>
		/// 素材が入っていない時のメッセージ
		/// </summary>
		public override string not_item_message
		{
			get
			{
				// Uses the frame label; the fishing version uses the zone label for the same
				// member.
				return StringTable.GetStringTable(StringTable.TableData.LABEL_NOT_RETRIEVE_FRAME);
			}
		}

		/// <summary>
		/// 短縮タイトル
		/// </summary>
		public override string shortening_title
		{
			get
			{
				return StringTable.GetStringTable(StringTable.TableData.FARM_TIME);
			}
		}		
	}
}
