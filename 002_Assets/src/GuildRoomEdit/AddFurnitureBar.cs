/*
 * Shows a bar with how many more furniture items can be placed and greys its name label when none
 * remain. The paired command switches windows only while that count is above zero. The serialized
 * labels must be assigned before MetaData is set, and Start sets the add-button text once.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class AddFurnitureBar : BarBase
	{
		// 画像パス
		public static readonly string kResourcePath = "ui/GuildRoomEdit/AddFurnitureBar";

		/// <summary>
		/// バーのメタデータ
		/// </summary>
		public class BarMetaData
		{
			public int rest_amount;		// 残り配置数
		}

		[SerializeField]
		UILabel	m_name_label;			// 名称ラベル

		[SerializeField]
		UILabel	m_rest_amount_label;	// 残り配置可能数ラベル

		BarMetaData	m_meta_data;		// メタデータバックアップ

		/// <summary>
		/// メタデータプロパティ
		/// </summary>
		public override object MetaData
		{
			get{ return m_meta_data; }
			set
			{
				// The cast throws if the value is not a BarMetaData, and the label updates below
				// read the new count straight away.
				m_meta_data = (BarMetaData)value;
				m_name_label.color = m_meta_data.rest_amount>0 ? Color.white : Color.gray;
				m_rest_amount_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.kGuildEdit_AddFurnitureBarRestAmount), m_meta_data.rest_amount );
			}
		}

		private void Start()
		{
			m_name_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_AddButton);
		}
	}   


	public class AddFurnitureBarCommand : ChangeWindowBarCommand
	{
		public AddFurnitureBarCommand(){}
		public AddFurnitureBarCommand( GameObject window_object, int next_window_type )
			: base( window_object, next_window_type )
		{
		}

		/// <summary>
		/// 行動
		/// </summary>
		/// <param name="bar"></param>
		public override void Execute( BarBase bar )
		{
			AddFurnitureBar.BarMetaData md = (AddFurnitureBar.BarMetaData)bar.MetaData;
			// At zero or below, the click is ignored and no window change happens.
			if( md.rest_amount > 0 )
			{
				base.Execute(bar);
			}
		}	
	}
}
