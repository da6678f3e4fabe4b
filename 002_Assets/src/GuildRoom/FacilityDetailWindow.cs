/*
 * Shows one facility's rental details and lets the player confirm a rental or go back. Awake
 * attaches window switchers to the rental and back buttons and hooks the detail UI's callback, so
 * SetWindowFactory must run after Awake. The rental_manager setter must run before
 * SetFacilityInfo. The facility id and the reported day count are written into the shared rental
 * manager. CounterCallBack enables the rental button only while the player's GP covers the cost.
 */
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;

namespace GuildRoom
{
	public class FacilityDetailWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FacilityDetailWindow";

		/// <summary>
		/// ウィンドウ。
		/// </summary>
		[SerializeField] FacilityDetailUI m_facility_detail;

		/// <summary>
		/// 賃貸ボタンのラベル。
		/// </summary>
		[SerializeField] UILabel m_rental_button_label;

		/// <summary>
		/// もどるボタンのラベル。
		/// </summary>
		[SerializeField] UILabel m_back_button_label;

		UIFocusableComponent m_focus;
		
		IRentalManager m_rental_manager;

		/// <summary>
		/// 家具のレンタル情報を設定する。
		/// </summary>
		public IRentalManager rental_manager { set { m_rental_manager = value; } }

		/// <summary>
		/// 初期化直後に呼び出される処理。
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// Each button's parent object gets its own window switcher: the rental button opens
			// the yes/no rental window, and the back button returns to the facility window.
			m_rental_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.YES_NO_RENTAL);
			m_back_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.GO_FACILITY_WINDOW);
			m_facility_detail.call_back = CounterCallBack;
		}
		
		/// <summary>
		/// ウィンドウを生成するファクトリを設定する。
		/// </summary>
		/// <param name="factory">ウィンドウ生成ファクトリ。</param>
		public void SetWindowFactory(IWindowFactory factory)
		{
			// Relies on the components added in Awake; before Awake, GetComponent returns null and
			// this assignment throws.
			m_rental_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_back_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		void Start()
		{
			m_rental_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_back_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_rental_button_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_DETAIL_WINDOW_RENTAL_BUTTON_LABEL);
			m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.SF_COMMON_BACKBUTTON);
			UpdateFocusObjects();
		}
		
		/// <summary>
		/// 家具の情報を設定する。
		/// </summary>
		/// <param name="facility_info">設定する家具情報。</param>
		public void SetFacilityInfo(Facility facility_info)
		{
			// m_rental_manager is null until the rental_manager setter runs, so that setter must
			// be called first.
			m_rental_manager.id = facility_info.id;
			m_facility_detail.SetFacilityInfo(facility_info);
		}

		/// <summary>
		/// GPを表示する。
		/// </summary>
		/// <param name="gp">プレイヤーの現在所持量。</param>
		public void SetGP(long gp)
		{
			m_facility_detail.SetGP(gp);
		}

		void CounterCallBack(int rental_day, int need_gp, long now_gp)
		{
			// The day count is stored on every report, even when the player cannot afford it.
			m_rental_manager.day = rental_day;

			// Example: need_gp 500 with now_gp 300 halves the label alpha and disables the button,
			// while 500 against 500 keeps it enabled.
			if (need_gp > now_gp)
			{
				m_rental_button_label.alpha = 0.5f;
				m_rental_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				m_rental_button_label.alpha = 1f;
				m_rental_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
			}
		}

		void UpdateFocusObjects()
		{
			List<GameObject> focus_objects = new List<GameObject>(m_facility_detail.GetFocusObjects());
			focus_objects.Add(m_rental_button_label.transform.parent.gameObject);
			focus_objects.Add(m_back_button_label.transform.parent.gameObject);
				
			
			// The old focus object is destroyed before a new one is built from the detail UI's
			// objects followed by the two buttons.
			if (m_focus != null)
			{
				GameObject.DestroyImmediate(m_focus.gameObject);
			}
			
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}
		
		/// <summary>
		/// 子コンポーネントのクリック処理。
		/// </summary>
		/// <param name="component">クリックされたゲームオブジェクト。</param>
		public override void OnChildClick(GameObject component)
		{
			
			
			ButtonCommandComponent btn_command_comp = component.GetComponent<ButtonCommandComponent>();
			if (btn_command_comp != null)
			{
				btn_command_comp.Execute();
			}
		}
		
		/// <summary>
		/// バックキー押した時に呼ばれる関数。
		/// </summary>
		public override void OnBackKey()
		{
			// Runs the back button's command, the same path a click on that button takes through
			// OnChildClick.
			m_back_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}
	}
}
