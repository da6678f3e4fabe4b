/*
 * Shows a live countdown to a finish time and a list of items, set up by the caller, with a cancel
 * button. Awake creates one ShorteningItemBarCommand and shares it with the scroll panel; the
 * factory and shorten manager setters forward to that command. Update recomputes the remaining
 * time every frame, clamped at zero. The back key runs the cancel button's command.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GuildRoom
{
	public class ShorteningItemSelectWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoom/ShorteningItemSelectWindow";
		[SerializeField]
		private UILabel				m_title_label;
		[SerializeField]
		private UILabel				m_time_label;
		[SerializeField]
		private UILabel				m_message_label;
		[SerializeField]
		private UILabel				m_cancel_button_label;
		[SerializeField]
		private BarListManager		m_scroll_panel;

		private	UIFocusableComponent	m_focus;
		private DateTime				m_finish_time;
		/// <summary>
		/// Created in Awake; the shorten_manager setter and SetWindowFactory write into it, so they
		/// must be called after Awake.
		/// </summary>
		ShorteningItemBarCommand		m_bar_command;

		public IShortenManager		shorten_manager { set { m_bar_command.shorten_manager = value; } }
		public DateTime				finish_time { set { m_finish_time = value; } }

		protected override void Awake()
		{
			base.Awake();

			//キャンセルボタンを押したら元の画面へ戻る
			m_cancel_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(
				window_object: gameObject,
				next_window_type: 19
			);
			// Until finish_time is set, the countdown reads zero.
			m_finish_time = DateTime.Now;

			m_bar_command = new ShorteningItemBarCommand();
			m_bar_command.window_object = gameObject;
			m_scroll_panel.bar_command = m_bar_command;
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			m_cancel_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			// The bar command needs the factory too, since it leads to another window when an item
			// is picked.
			m_bar_command.factory = factory;
		}

		public void SetShorteningItems(int[] items)
		{
			var meta_datas = new ShorteningItemBar.BarMetaData[items.Length];

			//順番に入る（新しい順番に並ぶ※サーバーからそうなっている）
			for( int i= meta_datas.Length - 1; i >= 0; --i )
			{
				// Filled from the end, but each entry keeps its index, so the item order is
				// unchanged.
				meta_datas[i] = new ShorteningItemBar.BarMetaData()
				{
					item_no = items[i]
				};
			}

			m_scroll_panel.meta_datas = meta_datas;

			// Rebuilt because the scroll panel's focus objects change with the new list.
			UpdateFocusObjects();
		}

		// Use this for initialization
		private void Start()
		{
			m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			//各テキスト設定
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.GRD_SHORTEN_TITLE);
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.GRD_SHORTEN_MESSAGE);
			m_cancel_button_label.text = StringTable.GetStringTable(StringTable.TableData.ORG_CANCEL);

			UpdateFocusObjects();
		}

		// Update is called once per frame
		private void Update()
		{
			//作成完了予定までの時間を計算して進んだら0にする
			TimeSpan time = m_finish_time - DateTime.Now;
			// A finish time already passed is shown as zero rather than negative. Example: 90
			// seconds past gives 0, 0, 0.
			if(time.TotalSeconds <= 0.0d)
			{
				// TotalHours is used so days roll into hours: 1 day 2 h 5 min shows as 26, 5 and
				// the seconds.
				time = new TimeSpan(0, 0, 0);
			}
			//残り時間を時間、分、秒を表示にする
			m_time_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GRD_SHORTEN_TIME), (int)time.TotalHours, time.Minutes, time.Seconds);

			//時間を描画して終わり
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();

			if(command_component != null)
			{
				command_component.Execute();
			}
		}

		//ボタンクリックと同じ
		public override void OnBackKey()
		{
			// Runs the cancel button's command, so the back key and the button act the same.
			m_cancel_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		//フォーカスをセットアップする
		private void UpdateFocusObjects()
		{
			//フォーカスするものを登録
			var focus_object = new List<GameObject>(m_scroll_panel.GetFocusObjects());
			focus_object.Add(m_cancel_button_label.transform.parent.gameObject);

			if(m_focus != null)
			{
				// Destroyed immediately so only one focus component exists under this panel.
				DestroyImmediate(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(
				partsObj: focus_object.ToArray(),
				mode: UIFocusableComponent.OperationMode.Cursor,
				parentObj: gameObject
			);
		}
	}
}
