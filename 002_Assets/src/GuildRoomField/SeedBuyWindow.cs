/*
 * Lets the player pick a seed from a scrolling bar list, shows the picked seed's name,
 * description, cost and growing time, and reports whether they bought it or closed the window.
 * Awake builds one SelectSeedSet over the detail labels and hands it to the bar list's command, so
 * the bars and the select_seed property share the same selection. The caller fills the list with
 * SetSeeds, which can pre-select a seed, and sets the gold shown with SetPossessionG. The close or
 * buy button, or the back key, invokes the callback with true only for buy and then destroys the
 * window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	// 種購入ウィンドウ
	public class SeedBuyWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoomField/SeedBuyWindow";

		#region editor members

		// 左のタイトルラベル
		[SerializeField]
		private UILabel m_left_title_label;

		// 閉じるボタンのラベル
		[SerializeField]
		private UILabel m_close_button_label;

		// 右のタイトルラベル
		[SerializeField]
		private UILabel m_right_title_label;

		// アイテム名ラベル
		[SerializeField]
		private UILabel m_item_name_label;

		// アイテム説明ラベル
		[SerializeField]
		private UILabel m_description_label;

		// コストラベル
		[SerializeField]
		private UILabel m_cost_label;

		// コスト値ラベル
		[SerializeField]
		private UILabel m_cost_value_label;

		// 所持ゴールドラベル
		[SerializeField]
		private UILabel m_possession_g_label;

		// 所持ゴールド値ラベル
		[SerializeField]
		private UILabel m_possession_g_value_label;

		// 時間ラベル
		[SerializeField]
		private UILabel m_time_label;

		// 時間値ラベル
		[SerializeField]
		private UILabel m_time_value_label;

		// 購入ボタンのラベル
		[SerializeField]
		private UILabel m_buy_button_label;

		// バーリスト管理クラス
		[SerializeField]
		private BarListManager m_bar_list;

		// スクロールコライダーオブジェクト
		[SerializeField]
		private GameObject m_scroll_collider;

		#endregion

		#region members

		// 選択種情報セットクラス
		private SelectSeedSet m_select_seed_set;

		#region call back

		// 左ボタンコールバック
		private System.Action<bool> m_callback;

		#endregion

		#region other

		// フォーカス格納
		private UIFocusableComponent m_focus;

		#endregion

		#endregion

		#region properties

		// 左タイトル文章
		public string left_title_text { set {  m_left_title_label.text = value; } }

		// 右タイトル文章
		public string right_title_text { set {  m_right_title_label.text = value; } }

		// コールバック 
		public System.Action<bool> callback { set { this.m_callback = value; } }

		// 選択した種
		public int select_seed { get { return this.m_select_seed_set.select_seed_id; } }

		#endregion

		#region unity methods

		/// <summary>
		/// The SelectSeedSet must exist before SetSeeds runs, because clicking a bar there goes
		/// through the command that holds it.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// 選択種情報セットクラス生成
			this.m_select_seed_set = new SelectSeedSet( this.m_item_name_label,
			                                           this.m_description_label,
			                                           this.m_cost_value_label,
			                                           this.m_time_value_label );

			// バーコマンド
			this.m_bar_list.bar_command	= new SeedBuyBarCommand( this.m_select_seed_set );
		}

		void Start () 
		{
			// マウスオーバー
			this.m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			// Each button is the parent of its label, and UiComponentControl links that parent to
			// this panel; OnChildClick and UpdateFocus compare and list the same parent objects.
			this.m_buy_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			// Static captions come from the string table once, at Start; the title texts are left
			// to the caller through the properties.
			this.m_close_button_label.text   	 = StringTable.GetStringTable( StringTable.TableData.UI_COMMON_CLOSE );
			this.m_cost_label.text				 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_COST );
			this.m_possession_g_label.text 		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_POSSESSION_G );
			this.m_time_label.text		   		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_TIME );
			this.m_buy_button_label.text   		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_ROOM_SEED_BUY_BUY_BUTTON );

			// フォーカス更新
			this.UpdateFocus();
		}

		#endregion

		#region private methods

		// フォーカス更新
		private void UpdateFocus()
		{
			// Cursor order is the seed bars first, then close, the scroll collider and buy.
			List<GameObject> focus_objects = new List<GameObject>();
			focus_objects.AddRange( this.m_bar_list.GetFocusObjects() );
			focus_objects.Add( this.m_close_button_label.transform.parent.gameObject );
			focus_objects.Add( this.m_scroll_collider );
			focus_objects.Add( this.m_buy_button_label.transform.parent.gameObject );

			// フォーカスを生成
			if( this.m_focus != null )
				Destroy( this.m_focus.gameObject );

			// The previous focus object is destroyed first so that only one focus set drives the
			// cursor; SetSeeds calls this again because the bars, and so their focus objects,
			// change with the seeds.
			this.m_focus = UIFocusableComponent.CreateAndSetFocus( focus_objects.ToArray(), 
			                                                      UIFocusableComponent.OperationMode.Cursor,
			                                                      this.gameObject );
		}

		#endregion

		#region public methods

		// 所持ゴールド変更
		public void SetPossessionG( int value )
		{
			// The table text has its double quotes trimmed and is then used as a format string
			// with the gold amount as its argument.
			this.m_possession_g_value_label.text = string.Format( StringTable.TrimDoubleQuotes( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_POSSESSION_G_VALUE ) ).ToString(), value );
		}

		// 種セット
		public void SetSeeds( int[] seed_ids, int default_select_seed )
		{
			// There is one meta entry per seed id, in the same index order, so bar i stands for
			// seed_ids[i]; an empty array gives an empty list.
			SeedBuyBar.BarMetaData[] meta_datas = new SeedBuyBar.BarMetaData[ seed_ids.Length ];
			for( int i = ( meta_datas.Length - 1 ) ; i >= 0 ; i-- )
			{
				meta_datas[i] = new SeedBuyBar.BarMetaData();
				meta_datas[i].seed_id = seed_ids[i];
			}
			this.m_bar_list.meta_datas = meta_datas;

			// 表示する種あり
			int idx = System.Array.FindIndex( seed_ids, ( seed ) => { return ( seed == default_select_seed ); } );
			// FindIndex returns -1 when the default seed is not in the list, and then nothing is
			// pre-selected; with ids {5, 8, 9} and default 8, idx is 1 and bar 1 is clicked.
			if( 0 <= idx )
			{
				// 表示する種をクリック
				this.m_bar_list.BarClick( idx );
			}

			// フォーカス更新
			this.UpdateFocus();
		}

		// クリック
		public override void OnChildClick( GameObject component )
		{
			// Clicks on any other child are ignored here.
			if( component == this.m_close_button_label.transform.parent.gameObject ||
			   component == this.m_buy_button_label.transform.parent.gameObject )
			{
				// The argument is true only for the buy button; the callback is cleared before
				// Destroy, which Unity runs at the end of the frame, so a second click in that
				// frame does not invoke it again.
				if( this.m_callback != null )
					this.m_callback( component == this.m_buy_button_label.transform.parent.gameObject );

				this.m_callback = null;

				// 破棄
				Destroy( this.gameObject );
			}
		}

		// BACKキー
		public override void OnBackKey() 
		{
			// The back key behaves like the close button, so the callback receives false.
			this.OnChildClick( this.m_close_button_label.transform.parent.gameObject );
		}

		#endregion

		#region public classes

		// 選択種情報セットクラス
		public class SelectSeedSet : ISelectSeedSet
		{
			// 選択種ID
			private int m_select_seed_id;

			// アイテム名ラベル
			private UILabel m_item_name_label;

			// アイテム説明ラベル
			private UILabel m_description_label;

			// コスト値ラベル
			private UILabel m_cost_value_label;

			// 時間値ラベル
			private UILabel m_time_value_label;

			// コンストラクタ
			public SelectSeedSet( UILabel item_name_label, UILabel description_label, UILabel cost_value_label, UILabel time_value_label )
			{
				this.m_item_name_label		= item_name_label;
				this.m_description_label	= description_label;
				this.m_cost_value_label		= cost_value_label;
				this.m_time_value_label		= time_value_label;
			}

			// 選択種ID
			public int select_seed_id { get { return this.m_select_seed_id; } }

			// 種情報セット
			public void SetSeedInfo( int seed_id )
			{
				// The id is stored even when the lookup fails, and in that case the labels keep
				// their previous text.
				this.m_select_seed_id = seed_id;

				GuildRoomSeedItemElement seed = GlobalResources.instance.guildRoomSeedItemData.Find( seed_id );
				TimeSpan min_time = default( TimeSpan ), max_time = default( TimeSpan );
				if( seed != null )
				{
					this.m_item_name_label.text		= seed.name;
					this.m_description_label.text	= seed.description;
					// Cost uses the same trimmed format string as the possessed gold.
					this.m_cost_value_label.text	= string.Format( StringTable.TrimDoubleQuotes( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_POSSESSION_G_VALUE ) ), seed.cost );

					// 釣り種
					if( seed.kind == GuildRoomSeedItemElement.kindIdFish )
					{
						// Fishing seeds show a minute range taken from the lottery data; the cast
						// to int truncates, so 90.9 minutes shows as 90.
						GlobalResources.instance.guildRoomSeedLotteryData.GetFishTime( seed.lottery_id_field_fish, out min_time, out max_time );
						this.m_time_value_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_FISH_TIME ), (int)min_time.TotalMinutes, (int)max_time.TotalMinutes );
					}
					else
					{
						// Other seeds show a single harvest time in whole minutes.
						this.m_time_value_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_HARVEST_TIME ), (int)seed.harvest_time.TotalMinutes );
					}
				}
			}
		}

		#endregion
	}
}
