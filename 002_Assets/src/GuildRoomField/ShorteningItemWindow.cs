/*
 * Lets the player choose how many time-shortening items to spend on a running timer, with a
 * counter that starts at the smallest count that ends the timer. The caller sets finish_time and
 * then SetShorteningItem, which computes the per-item span and the counter's maximum from it;
 * SetPossessionAmount stores how many items are owned. Each counter change updates the shortened
 * finish time and may re-enable or disable the use button. Update counts both times down every
 * frame, and cancel, use or the back key reports the choice through the callback before the window
 * is destroyed; use_amount gives the chosen count.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	// 短縮アイテム使用ウィンドウ
	public class ShorteningItemWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoomField/ShorteningItemWindow";

		#region editor members

		// タイトルラベル
		[SerializeField]
		private UILabel m_title_label;

		// メッセージラベル
		[SerializeField]
		private UILabel m_message_label;

		// 所持ラベル
		[SerializeField]
		private UILabel m_possession_label;

		// 所持値ラベル
		[SerializeField]
		private UILabel m_possession_value_label;

		// 使用ラベル
		[SerializeField]
		private UILabel m_use_label;

		// 使用値ラベル
		[SerializeField]
		private UILabel m_use_value_label;

		// 前バー名ラベル
		[SerializeField]
		private UILabel m_befor_bar_name_label;

		// 前時間ラベル
		[SerializeField]
		private UILabel m_befor_bar_time_label;

		// 矢印ラベル
		[SerializeField]
		private UILabel m_arrow_label;

		// 後バー名ラベル
		[SerializeField]
		private UILabel m_after_bar_name_label;

		// 後時間ラベル
		[SerializeField]
		private UILabel m_after_bar_time_label;

		// 使用ボタンラベル
		[SerializeField]
		private UILabel m_use_button_label;

		// キャンセルボタンラベル
		[SerializeField]
		private UILabel m_cancel_button_label;

		// カウンター
		[SerializeField]
		private CountUpDown m_counter;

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

		// 短縮時間
		private TimeSpan m_shortening_value;

		// 所持数
		private int m_possession_amount;

		// フォーカス格納
		private UIFocusableComponent m_focus;

		#endregion

		#endregion

		#region properties

		// バー名
		public string bar_name_text { set {  this.m_befor_bar_name_label.text = this.m_after_bar_name_label.text = value; } }

		// コールバック 
		public System.Action<bool> callback { set { this.m_callback = value; } }

		// 完了時間
		public DateTime finish_time { set { m_finish_time = value; } }

		// 使用している数
		public int use_amount { get { return this.m_counter.now_value; } }

		#endregion

		#region unity methods

		protected override void Awake()
		{
			base.Awake();

			// Captions are set in Awake, and the counter callback is hooked here so that the count
			// changes made later in SetShorteningItem reach CounterCallback.
			this.m_title_label.text   		 	 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_ITEM_USE  );
			this.m_possession_label.text 		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_POSSESSION_COUNT );
			this.m_use_label.text 		 		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_USE_COUNT );
			this.m_arrow_label.text 		 	 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_ARROW 	 );
			this.m_use_button_label.text   		 = StringTable.GetStringTable( StringTable.TableData.UI_COMMON_USE      	 );
			this.m_cancel_button_label.text   	 = StringTable.GetStringTable( StringTable.TableData.UI_COMMON_CANCEL    	 );

			// カウンターコールバック
			this.m_counter.call_back 			 = this.CounterCallback;
		}

		void Start () 
		{
			// フォーカス更新
			this.UpdateFocus();
		}

		void Update()
		{
			// The before and after times are recomputed from the clock every frame; when the
			// original finish has passed, the use button is grayed and disabled.
			TimeSpan rest_time = m_finish_time - DateTime.Now;
			if( rest_time.TotalSeconds <= 0.0f )
			{
				rest_time = new TimeSpan( 0, 0, 0 );

				this.m_use_button_label.color = Color.gray;
				this.m_use_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
			}
			this.m_befor_bar_time_label.text = CommonApi.GetRestTimeText( rest_time, false );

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
				if( this.m_callback != null )
				{
					// The argument is true only for the use button; the callback is cleared so
					// that it runs at most once.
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
			// Cursor order is use, cancel, then the counter's own focus objects.
			List<GameObject> focus_objects = new List<GameObject>( new GameObject[]
			{
				this.m_use_button_label.transform.parent.gameObject,
				this.m_cancel_button_label.transform.parent.gameObject
			} );
			focus_objects.AddRange( this.m_counter.GetFocusObjects() );

			// フォーカスを生成
			if( this.m_focus != null )
				Destroy( this.m_focus.gameObject );

			this.m_focus = UIFocusableComponent.CreateAndSetFocus( focus_objects.ToArray(), 
			                                                      UIFocusableComponent.OperationMode.Cursor,
			                                                      this.gameObject );
		}

		// カウンターコールバック
		private void CounterCallback( int now )
		{
			// 数変更
			this.m_use_value_label.text = now.ToString();

			// 完了時間
			this.m_shortening_finish_time = this.m_finish_time - new TimeSpan( ( this.m_shortening_value.Ticks * now ) );

			// The shortened finish set just above is the finish time minus the count times one
			// item's span; three items of 10 minutes take 30 minutes off. The button then follows
			// the new count.
			CheckUseButton ();
		}
		#endregion

		#region public methods

		// 短縮アイテムセット
		public void SetShorteningItem( int item_no )
		{
			// finish_time must be set before this call, because both the shortened finish and the
			// maximum count are derived from it.
			ItemElement item = GlobalResources.instance.itemData.find( item_no );
			if( item != null )
			{
				// アイテムメッセージ
				this.m_message_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_USE_USE_COUNT  ), item.jpName );

				// 短縮時間
				this.m_shortening_value = new TimeSpan( 0, item.generalValue1, 0 );
				this.m_shortening_finish_time = this.m_finish_time;

				// 最高値
				int max = 1;
				// This steps one item's span at a time until the shortened finish reaches the
				// present. With 25 minutes left and 10-minute items, the steps leave 15 and 5
				// minutes and then -5, so max is 3.
				for( int i = 1 ; i <= 999 ; i++ )
				{
					this.m_shortening_finish_time -= this.m_shortening_value;
					if( this.m_shortening_finish_time <= DateTime.Now )
					{
						max = i;
						break;
					}
				}

				// The counter starts at its maximum, the count that ends the timer.
				this.m_counter.max 		 = max;
				this.m_counter.now_value = max;
			}
		}

		// 所持数セット
		public void SetPossessionAmount( int amount )
		{
			this.m_possession_value_label.text = amount.ToString();
			this.m_possession_amount = amount;

			// The use button is rechecked because the owned amount may now be below the selected
			// count.
			CheckUseButton ();
		}
		#endregion

		#region private methods
		private void CheckUseButton ()
		{
			// Possession is checked only when the platform setting IgnoreACShop is true; otherwise
			// the button is not changed here.
			if (AvabelSetting.Instance.GetDataOnPlatform ().IgnoreACShop) {
				// The button is enabled only when the owned items cover the selected count; with 2
				// owned and 3 selected it is grayed and disabled.
				bool enabled = this.m_possession_amount >= this.m_counter.now_value;
				this.m_use_button_label.transform.parent.GetComponent<UIButton> ().isEnabled = enabled;
				this.m_use_button_label.color = enabled ? Color.white : Color.gray;
			}
		}
		#endregion
	}
}
