/*
 * Lists facilities in a scrolling bar panel, shows the selected one in a detail view and offers
 * back and rental buttons. SetRentalManager installs a RentalBarCommand holding the detail view
 * and the rental manager, which handles bar clicks. CreateBar fills the list and clicks its first
 * bar. The detail view reports rental days, needed GP and held GP through CounterCallBack, which
 * stores the days in the manager and enables the rental button only when the held GP covers the
 * cost. The back key runs the close button's command, so both leave the panel the same way.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoom
{
	public class RentalWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoom/RentalWindow";

		[SerializeField] UILabel				m_left_title_label;
		[SerializeField] UILabel				m_close_button_label;
		[SerializeField] UILabel				m_rental_button_label;

		/// <summary>
		/// Bar clicks go to the command set in SetRentalManager.
		/// </summary>
		[SerializeField] BarListManager			m_scroll_panel;

		[SerializeField] FacilityDetailUI		m_facility_detail;

		UIFocusableComponent					m_focus;
		/// <summary>
		/// Kept so CounterCallBack can write the chosen day count into it.
		/// </summary>
		IRentalManager m_rental_manager;

		/// <summary>
		/// Both buttons get their ChangeWindowComponent here, so SetWindowFactory and OnBackKey
		/// must run after Awake.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			//戻るボタンにChangeWindowComponent追加
			m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set
			(
				window_object:			gameObject,
				next_window_type:				0
			);

			//レンタルボタンにChangeWindowComponent追加
			m_rental_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set
			(
				window_object:			gameObject,
				next_window_type:				9
			);

			//画面表示に必要なrental_managerが更新したらこの画面の
			//CounterCallBack関数が呼ばれるように設定する
			m_facility_detail.call_back	= CounterCallBack;
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			//前の戻るボタンの飛ぶ先を設定
			m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory	= factory;
			//次への遷移ボタンの飛ぶ先を設定
			m_rental_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory	= factory;
		}

		//レンタルの情報格納クラスの設定
		//Barをクリックしたら、このクラスへ選択したidを格納して
		//レンタル画面はこのid情報を元に画面描画する
		public void SetRentalManager(IRentalManager rental_manager)
		{
			//レンタルバーのコマンドクラスを作成して、リストに登録
			m_scroll_panel.bar_command	= new RentalBarCommand(m_facility_detail, rental_manager);
			// CounterCallBack uses this field, so this must be called before the detail view
			// starts reporting.
			m_rental_manager	= rental_manager;
		}

		private void Start()
		{
			//戻るボタンと次へ遷移用のボタンにUiComponentControlを設定して
			//ボタンの操作を受け取れるように設定
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
			m_rental_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;

			//各文字設定
			m_left_title_label.text					= StringTable.GetStringTable(StringTable.TableData.GRD_RENTAL_TITLE);
			m_close_button_label.text				= StringTable.GetStringTable(StringTable.TableData.ORG_BACK);
			m_rental_button_label.text				= StringTable.GetStringTable(StringTable.TableData.GRD_RENTAL);

			//フォーカスオブジェクトのセットアップをする
			UpdateFocusObjects();
		}

		//レンタル中の施設情報で、レンタルバーを作成
		public void CreateBar(Facility[] facilities)
		{
			// An empty array gives an empty list.
			var meta_datas	= new RentalBar.BarMetaData[facilities.Length];

			//格納
			for (int i = meta_datas.Length-1; i >= 0; --i)
			{
				// The loop runs backward, but each entry keeps its own index, so the list order
				// matches the input.
				meta_datas[i]	= new RentalBar.BarMetaData()
				{
					facility_info	= facilities[i]
				};
			}

			//レンタル施設バーのメタデータに格納
			m_scroll_panel.meta_datas	= meta_datas;
			//一番上のバーをクリックする
			m_scroll_panel.FirstBarClick();
			//フォーカスオブジェクトのセットアップをする
			UpdateFocusObjects();
		}

		//自分の持っているgp数を格納する
		public void SetGP(long gp)
		{
			// The detail view uses this GP as the now_gp it reports back to CounterCallBack.
			m_facility_detail.SetGP(gp);
		}

		//レンタル日数と、施設のレンタルに必要なgp情報が更新されたらこの
		//コールバック関数へ呼ばれる
		void CounterCallBack(int rental_day, int need_gp, long now_gp)
		{
			//選択した施設をレンタルするのに必要なレンタル日数を
			//リクエストクラスへセットする
			m_rental_manager.day	= rental_day;

			//レンタルに必要なgpが、自分の持っているGPより多ければ、ボタンを押せないように設定
			m_rental_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled
			=	need_gp <= now_gp;
			// Example: needing 1200 GP while holding 1000 disables the rental button and greys its
			// label.
			m_rental_button_label.color
			=	need_gp <= now_gp ? Color.white : Color.gray;
		}

		//フォーカスオブジェクトのセットアップをする
		private void UpdateFocusObjects()
		{
			//フォーカスするものを登録
			var focus_object	= new List<GameObject>(m_scroll_panel.GetFocusObjects());
			// The focus list is rebuilt after CreateBar because the bar list's focus objects
			// change with the data.
			focus_object.Add(m_close_button_label.transform.parent.gameObject);
			focus_object.AddRange(m_facility_detail.GetFocusObjects());
			focus_object.Add(m_rental_button_label.transform.parent.gameObject);

			// Destroyed immediately so the old and new focus components never overlap.
			if (m_focus != null) { DestroyImmediate(m_focus.gameObject); }
			m_focus				 = UIFocusableComponent.CreateAndSetFocus
			(
				partsObj:	 focus_object.ToArray(),
				mode:				 UIFocusableComponent.OperationMode.Cursor,
				parentObj:	 gameObject
			);
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component	= component.GetComponent<ButtonCommandComponent>();

			if (command_component != null) { command_component.Execute(); }
		}

		//ボタンクリックと同じ
		public override void OnBackKey()
		{
			// Runs whatever ButtonCommandComponent is on the close button, so the back key behaves
			// like pressing it.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

	}
}
