/*
 * Builds the faction status window and wires its buttons. Create loads the window from a UI prefab
 * path. Awake attaches an ActionCommandComponent to five buttons and fills every label from the
 * string table. The Set methods then fill the daily and total point panels and store an action for
 * each of those buttons. Clicks and the Back key both go through OnChildClick, which runs the
 * ButtonCommandComponent on the clicked object, and Start builds cursor focus over a subset of the
 * buttons.
 */
using System;
using UnityEngine;

// 争奪戦勢力情報ウィンドウ
namespace WvWMenu
{
	public class ForceStatusWindow : UiPanelControl
	{
		/// <summary>
		/// Instantiates the prefab under the UI root and returns its ForceStatusWindow component,
		/// on which callers then set points and commands.
		/// </summary>
		public static ForceStatusWindow Create()
		{
			var obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvW/WvWMenu/ForceStatusWindow" );
			return obj.GetComponent<ForceStatusWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// Each command-carrying button needs its ActionCommandComponent here, because the
			// Set...ButtonCommand methods fetch it with GetComponent and would throw on a null
			// result if called before Awake; the influence status button gets none, so it only
			// shows a label.
			m_occupation_button.gameObject.AddComponent<ActionCommandComponent>();
			m_simple_command_button.gameObject.AddComponent<ActionCommandComponent>();

			m_recent_log_button.gameObject.AddComponent<ActionCommandComponent>();

			m_rank_info_button.gameObject.AddComponent<ActionCommandComponent>();

			m_close_button.gameObject.AddComponent<ActionCommandComponent>();

			m_title_label.text                   = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_TITLE );
			m_influence_status_button.label_text = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_BUTTON );
			m_occupation_button.label_text       = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_OCCUPATION_BUTTON );
			m_simple_command_button.label_text   = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_SIMPLE_COMMAND_BUTTON );
			m_daily_status_panel.SetNameText( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_DAILY_STATUS ) );
			m_total_status_panel.SetNameText( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_STATUS_TOTAL_STATUS ) );
			m_recent_log_button.label_text       = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_RECENT_LOG_BUTTON );
			m_rank_info_button.label_text        = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_RANK_INFO_BUTTON );
			m_close_button.label_text            = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_CLOSE_BUTTON );
		}



		/// <summary>
		/// Passes the three faction scores straight to the daily panel in red, blue, green order;
		/// SetTotalForcePoint does the same for the total panel.
		/// </summary>
		public void SetDailyForcePoint( int red, int blue, int green )
		{
			m_daily_status_panel.SetPoint( red, blue, green );
		}

		public void SetTotalForcePoint( int red, int blue, int green )
		{
			m_total_status_panel.SetPoint( red, blue, green );
		}
		
		/// <summary>
		/// Replaces any action stored earlier; the three setters below follow the same pattern for
		/// their own buttons.
		/// </summary>
		public void SetOccupationButtonCommand( Action command )
		{
			m_occupation_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetSimpleCommandButtonCommand( Action command )
		{
			m_simple_command_button.GetComponent<ActionCommandComponent>().action = command;
		}
		
		public void SetRecentLogButtonCommand( Action command )
		{
			m_recent_log_button.GetComponent<ActionCommandComponent>().action = command;
		}
		
		public void SetRankInfoButtonCommand( Action command )
		{
			m_rank_info_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetCloseButtonCommand( Action command )
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}



		private void Start()
		{
			// フォーカス作成
			UpdateFocus();
		}

		public override void OnChildClick( GameObject component )
		{
			// バトンが押されたときのアクションを呼び出す
			var button = component.GetComponent<ButtonCommandComponent>();
			// Objects without a ButtonCommandComponent are ignored, so a click on them does
			// nothing.
			if( button != null )
			{
				button.Execute();
			}
		}

		// Backキー押した時の演出
		public override void OnBackKey()
		{
			// Routes the Back key through the same path as a click on the close button, so both
			// trigger the same close handling.
			OnChildClick( m_close_button.gameObject );
		}

		// フォーカス更新
		private void UpdateFocus()
		{
			// 0.既存のフォーカスが存在する場合は、破棄する
			if( m_focus != null )
			{
				// Removing the old focus object first keeps repeated calls from leaving two focus
				// controllers on the window.
				Destroy( m_focus.gameObject );
			}

			// 1.新しいフォーカスを作り直す
			m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			// Only these four buttons receive cursor focus; the influence status and rank info
			// buttons are not in the list, and subclasses can override this to supply another set.
			return new GameObject[]{ m_occupation_button.gameObject, m_simple_command_button.gameObject, m_recent_log_button.gameObject,
				m_close_button.gameObject };
		}

		// ウィンドウ削除
		public void Delete()
		{
			Destroy( gameObject );
		}



		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UITextButton m_influence_status_button;
		[SerializeField]
		private UITextButton m_occupation_button;
		[SerializeField]
		private UITextButton m_simple_command_button;
		[SerializeField]
		private UITextButton m_recent_log_button;
		[SerializeField]
		private UITextButton m_rank_info_button;
		[SerializeField]
		private UITextButton m_close_button;

		[SerializeField]
		private ForcePanel m_daily_status_panel;
		[SerializeField]
		private ForcePanel m_total_status_panel;
		/// <summary>
		/// Holds the focus created in UpdateFocus so that the next call can destroy it.
		/// </summary>
		UIFocusableComponent m_focus;
	}
}
