/*
 * Creates the monster book windows. Each Create method pairs a director with a builder that
 * receives this factory, so builders can reach operations and finished. The field, race and
 * element selection windows are built once, cached, and shown again on later calls. Menu and
 * monster list windows are built anew on every call. The finished action deletes any cached
 * selection windows and then runs the caller's callback.
 */
using System;
using UnityEngine;

namespace MobBook
{
	public class UIFactory
	{
		private Operations m_operations;
		private System.Action m_finished;

		public UIFactory(
			System.Action finished)
		{
			// The lambda reads the fields when it runs, not at construction, so windows created
			// later are still deleted.
			m_finished = ()=>{
				if (m_field_select_window != null) {
					m_field_select_window.Delete();
				}
				if (m_race_select_window != null) {
					m_race_select_window.Delete();
				}
				if (m_element_select_window != null) {
					m_element_select_window.Delete();
				}
				finished();
			};
		}

		public Operations operations {
			get { return m_operations; }
			set { m_operations = value; }
		}

		public System.Action finished {
			get { return m_finished; }
		}

		// メニューウィンドウの作成
		public MenuWindow CreateMenuWindow()
		{
			MenuWindowDirector director = new MenuWindowDirector();
			return director.Create(new MenuWindowBuilder(this));
		}

		// フィールド選択ウィンドウの作成
		private FieldSelectWindow m_field_select_window;
		/// <summary>
		/// The window is created only when absent, and Show runs on every call, so a cached window
		/// reappears.
		/// </summary>
		public FieldSelectWindow CreateFieldSelectWindow()
		{
			if (m_field_select_window == null) {
				FieldSelectWindowDirector director = new FieldSelectWindowDirector();
				m_field_select_window = director.Create(new FieldSelectWindowBuilder(this));
			}
			m_field_select_window.Show();
			return m_field_select_window;
		}

		// 種族選択ウィンドウの作成
		private RaceSelectWindow m_race_select_window;
		public RaceSelectWindow CreateRaceSelectWindow()
		{
			if (m_race_select_window == null) {
				RaceSelectWindowDirector director = new RaceSelectWindowDirector();
				m_race_select_window = director.Create(new RaceSelectWindowBuilder(this));
			}
			m_race_select_window.Show();
			return m_race_select_window;
		}

		// 属性選択ウィンドウの作成
		private ElementSelectWindow m_element_select_window;
		public ElementSelectWindow CreateElementSelectWindow()
		{
			if (m_element_select_window == null) {
				ElementSelectWindowDirector director = new ElementSelectWindowDirector();
				m_element_select_window = director.Create(new ElementSelectWindowBuilder(this));
			}
			m_element_select_window.Show();
			return m_element_select_window;
		}

		// モンスターリストウィンドウの作成(フィールドフィルター)
		public MobListWindow CreateFieldFilterMobListWindow(int field_id)
		{
			MobListWindowDirector director = new MobListWindowDirector();
			return director.Create(new FieldFilterMobListWindowBuilder(this, field_id));
		}
		// モンスターリストウィンドウの作成(種族フィルター)
		public MobListWindow CreateRaceFilterMobListWindow(byte race_id)
		{
			MobListWindowDirector director = new MobListWindowDirector();
			return director.Create(new RaceFilterMobListWindowBuilder(this, race_id));
		}
		// モンスターリストウィンドウの作成(属性フィルター)
		public MobListWindow CreateElementFilterMobListWindow(ElementType element_type)
		{
			MobListWindowDirector director = new MobListWindowDirector();
			return director.Create(new ElementFilterMobListWindowBuilder(this, element_type));
		}
	}
}
