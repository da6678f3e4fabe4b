using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 家具一覧ウィンドウ（カテゴリのプルダウン、家具バーのリスト、ステータスプレビュー）
	/// </summary>
	public class FurnitureListWindow : UiPanelControl
	{
		[SerializeField] UILabel m_left_title_label;

		[SerializeField] UILabel m_category_label;

		[SerializeField] UILabel m_back_button_label;

		[SerializeField] PullDownListButton m_pull_down;

		[SerializeField] PullDownBarList m_scroll_panel;

		[SerializeField] BarPageControl m_bar_page_control;

		[SerializeField] StatusPreviewUI m_status_preview;

		UIFocusableComponent m_focus;

		public string left_title_label_text
		{
			set { m_left_title_label.text = value; }
		}

		public string back_button_label_text
		{
			set { m_back_button_label.text = value; }
		}

		protected GameObject back_button
		{
			get { return m_back_button_label.transform.parent.gameObject; }
		}

		protected PullDownListButton pull_down
		{
			get { return m_pull_down; }
		}

		protected PullDownBarList scroll_panel
		{
			get { return m_scroll_panel; }
		}

		protected StatusPreviewUI status_preview
		{
			get { return m_status_preview; }
		}

		protected GameObject[] pull_down_focus_objects
		{
			get { return m_pull_down.GetFocusObjList().ToArray(); }
		}

		protected GameObject[] scroll_panel_focus_objects
		{
			get { return m_scroll_panel.GetFocusObjects(); }
		}

		protected GameObject[] bar_page_control_focus_objects
		{
			get { return m_bar_page_control.GetFocusObjList().ToArray(); }
		}

		protected GameObject[] status_preview_focus_objects
		{
			get { return m_status_preview.GetFocusObjects(); }
		}

		protected override void Awake()
		{
			base.Awake();
			back_button.AddComponent<ChangeWindowComponent>();
			back_button.AddComponent<UiComponentControl>().panelControll = this;
			m_category_label.text = StringTable.GetStringTable(StringTable.TableData.GuildRoomCategory);
			m_scroll_panel.bar_command = new SelectFurnitureSetStatusPreviewBarCommand(m_status_preview);
		}

		protected virtual void Start()
		{
			FurnitureData.PlacementInfo[] infos = FurnitureData.placements;
			ScrollBarPagePanel.FilterInfo[] filter_infos = new ScrollBarPagePanel.FilterInfo[infos.Length];
			for (int i = filter_infos.Length - 1; i >= 0; --i)
			{
				FurnitureData.PlacementInfo info = infos[i];
				filter_infos[i] = new ScrollBarPagePanel.FilterInfo()
				{
					labelText = info.name,
					condition = obj => FurnitureBar.CategoryFilter(obj, (byte)info.category)
				};
			}
			m_scroll_panel.list_chagne_event = UpdateFocusObjects;
			m_scroll_panel.PullDownInit(filter_infos);
			UpdateFocusObjects();
		}

		/// <summary>
		/// 戻るボタンで生成するウィンドウのファクトリを設定する
		/// </summary>
		public void SetWindowFactory(IWindowFactory factory)
		{
			back_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		/// <summary>
		/// 戻るボタンで生成するウィンドウの種別を設定する
		/// </summary>
		public void SetBackWindow(int window_type)
		{
			back_button.GetComponent<ChangeWindowComponent>().Set(gameObject, window_type);
		}

		/// <summary>
		/// 一覧に表示する家具を設定する
		/// </summary>
		public void SetFurnitures(FurnitureBar.BarMetaData[] meta_datas)
		{
			m_scroll_panel.meta_datas = meta_datas;
			m_scroll_panel.FirstBarClick();
			UpdateFocusObjects();
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			var focus_objects = new List<GameObject>(pull_down_focus_objects);
			focus_objects.AddRange(scroll_panel_focus_objects);
			focus_objects.AddRange(bar_page_control_focus_objects);
			focus_objects.Add(back_button);
			focus_objects.AddRange(status_preview_focus_objects);
			return focus_objects.ToArray();
		}

		protected void UpdateFocusObjects()
		{
			GameObject[] focus_objects = GetFocusObjects();
			if (m_focus == null)
			{
				m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects, UIFocusableComponent.OperationMode.Cursor, gameObject);
			}
			else
			{
				m_focus.SetParts(new List<GameObject>(focus_objects), false);
			}
			m_scroll_panel.SetForcusComponent(m_focus);
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			if (command_component != null)
			{
				command_component.Execute();
			}
		}

		public override void OnBackKey()
		{
			OnChildClick(back_button);
		}
	}
}
