/*
 * Confirms using one time-shortening item on a running timer by showing the remaining time before
 * and after the item, both counting down every frame. The caller sets finish_time before
 * SetShorteningItem, because the shortened finish is computed from it once at that point. Cancel,
 * use or the back key calls the callback (true only for use) and destroys the window.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	// 短縮アイテム使用ウィンドウ
	public class ShorteningItemUseWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoomField/ShorteningItemUseWindow";

		#region editor members

		// タイトルラベル
		[SerializeField]
		private UILabel m_title_label;

		// 前バー名ラベル
		[SerializeField]
		private UILabel m_befor_bar_name_label;

		// 前時間ラベル
		[SerializeField]
		private UILabel m_befor_bar_time_label;

		// メッセージラベル1
		[SerializeField]
		private UILabel m_message_label1;

		// メッセージラベル2
		[SerializeField]
		private UILabel m_message_label2;

		// 後バー名ラベル
		[SerializeField]
		private UILabel m_after_bar_name_label;

		// 後時間ラベル
		[SerializeField]
		private UILabel m_after_bar_time_label;

		// キャンセルボタンラベル
		[SerializeField]
		private UILabel m_cancel_button_label;

		// 使用ボタンラベル
		[SerializeField]
		private UILabel m_use_button_label;

		#endregion

		#region members

		#region call back

		// 左ボタンコールバック
		private System.Action<bool> m_callback;

		#endregion

		#region other

		// 完了時間
		private DateTime m_finish_time;

		// 短縮完了時間
		private DateTime m_shortening_finish_time;

		// フォーカス格納
		private UIFocusableComponent m_focus;

		#endregion

		#endregion

		#region properties

		// バー名
		public string bar_name_text { set {  this.m_befor_bar_name_label.text = this.m_after_bar_name_label.text = value; } }

		// 使用ボタン名
		public string use_button_text { set {  this.m_use_button_label.text = value; } }

		// コールバック 
		public System.Action<bool> callback { set { this.m_callback = value; } }

		// 完了時間
		public DateTime finish_time { set { m_finish_time = value; } }

		#endregion

		#region callback methods

		// 短縮アイテムセット
		public void SetShorteningItem( int item_no )
		{
			// The item's generalValue1 is taken as minutes: with a finish at 12:30 and a value of
			// 10, the shortened finish becomes 12:20; if the item is not found, the message and
			// shortened time stay unset.
			ItemElement item = GlobalResources.instance.itemData.find( item_no );
			if( item != null )
			{
				this.m_message_label1.text = string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SHORTEN_TIME ), item.jpName );
				this.m_shortening_finish_time = this.m_finish_time - new TimeSpan( 0, item.generalValue1, 0 );
			}
		}

		#endregion

		#region unity methods

		void Start () 
		{
			this.m_title_label.text   		 	 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_ITEM_USE );
			this.m_message_label2.text 		 	 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_RESULT_USE );
			this.m_cancel_button_label.text   	 = StringTable.GetStringTable( StringTable.TableData.UI_COMMON_CANCEL );

			// フォーカス更新
			this.UpdateFocus();
		}

		void Update()
		{
			// Remaining times are recomputed from the clock every frame.
			TimeSpan rest_time = m_finish_time - DateTime.Now;
			// Once the original finish has passed, the use button is grayed and disabled; nothing
			// in this class enables it again.
			if( rest_time.TotalSeconds <= 0.0f )
			{
				rest_time = new TimeSpan( 0, 0, 0 );

				this.m_use_button_label.color = Color.gray;
				this.m_use_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
			}
			this.m_befor_bar_time_label.text = CommonApi.GetRestTimeText( rest_time, false );

			// The shortened time is clamped at zero, so it shows zero once the shortened finish
			// has passed.
			rest_time = this.m_shortening_finish_time - DateTime.Now;
			if( rest_time.TotalSeconds < 0f )
				rest_time = new TimeSpan( 0, 0, 0 );
			this.m_after_bar_time_label.text = CommonApi.GetRestTimeText( rest_time, false );
		}

		// クリック
		public override void OnChildClick( GameObject component )
		{
			if( this.m_cancel_button_label.transform.parent.gameObject == component || 
			   this.m_use_button_label.transform.parent.gameObject == component )
			{
				// The callback is cleared after its first call, so it runs at most once.
				if( this.m_callback != null )
				{
					this.m_callback( component == this.m_use_button_label.transform.parent.gameObject );
					this.m_callback = null;
				}

				// 破棄
				Destroy( this.gameObject );
			}
		}

		// BACKキー
		public override void OnBackKey() 
		{
			this.OnChildClick( this.m_cancel_button_label.transform.parent.gameObject );
		}

		#endregion

		#region private methods

		// フォーカス更新
		private void UpdateFocus()
		{
			// Only the two buttons take the cursor, cancel first.
			GameObject[] focus_objects = new GameObject[] 
			{ 
				this.m_cancel_button_label.transform.parent.gameObject,
				this.m_use_button_label.transform.parent.gameObject
			};

			// フォーカスを生成
			if( this.m_focus != null )
				Destroy( this.m_focus.gameObject );

			this.m_focus = UIFocusableComponent.CreateAndSetFocus( focus_objects, 
			                                                      UIFocusableComponent.OperationMode.Cursor,
			                                                      this.gameObject );
		}
		#endregion
	}
}
