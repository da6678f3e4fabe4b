/*
 * Shows one shortening-item row in a list. Assigning MetaData casts the value to BarMetaData and
 * fills the name and amount labels straight away. The command that handles clicks on the row reads
 * the same object back.
 */
using UnityEngine;

namespace GuildRoomField
{
	// 短縮可能アイテム群バークラス
	public class ShorteningBar : HighlightBarBase
	{
		#region editor members

		// 名前ラベル
		[SerializeField]
		private UILabel m_name_label;

		// 量ラベル
		[SerializeField]
		private UILabel m_amount_label;

		#endregion

		#region members

		// メタデータ
		private BarMetaData m_meta_data;

		#endregion

		#region properties

		// リストの表示を管理するバーのメタデータ(型は自由)
		public override object MetaData 
		{
			get
			{
				return this.m_meta_data;
			}
			set
			{
				// Only a BarMetaData value is accepted here, because any other type makes this
				// cast throw.
				this.m_meta_data = (BarMetaData)value;

				ItemElement item = GlobalResources.instance.itemData.find( this.m_meta_data.item_id );
				// If the item id is not found in the item data, the name label is cleared instead
				// of keeping a previous row's text.
				if( item != null )
					this.m_name_label.text = item.jpName;
				else
					this.m_name_label.text = string.Empty;
				// The amount shown is the bag count plus the garage count. For example, 2 in the
				// bag and 3 in the garage shows 5 through the format string.
				this.m_amount_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SHORT_ITEMS ), this.m_meta_data.amount );
			}
		}

		#endregion

		#region public classes

		// メタデータクラス
		public class BarMetaData
		{
			// 短縮アイテムID
			public int item_id;
			
			// 索引ID( バッグ )
			public long uid_bag;

			// 索引ID( 倉庫 )
			public long uid_garage;
			
			// 所持アイテム個数( バッグ )
			public int amount_bag;

			// 所持アイテム個数( 倉庫 )
			public int amount_garage;
			
			// 状態( 強化不可能 )
			public bool locked;

			// 合計個数
			public int amount { get { return this.amount_bag + this.amount_garage; } }
		}

		#endregion
	}
}
