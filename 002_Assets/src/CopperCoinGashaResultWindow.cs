/*
 * Displays the items and pets won from one copper coin gacha draw as a scrolling list of bars.
 * Awake fills the labels, links the OK button to this panel and registers the bar click callback.
 * Create then stores the manager and calls CreateBar. CreateBar fills one bar per gained pet and
 * per gained item, highlights the first bar and builds keyboard focus. Clicking a bar moves the
 * highlight and asks the manager to open the status window for that bar's item. The OK button or
 * the back key destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaResultWindow : UiPanelControl
{
	//=========================================================================
	//定数
	//=========================================================================
	// ガチャ結果表示リザルトウインドウのリソースパス
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaResultWindow";

	//=========================================================================
	//プロパティ
	//=========================================================================
	//データ
	//=========================================================================
	[SerializeField] private UILabel m_title_label; //タイトルラベル

	[SerializeField] private UILabel m_message_label; //メッセージラベル

	[SerializeField] private UILabel m_ok_button_label; //OKボタンラベル

	[SerializeField] private ScrollBarPanel_lambda m_scroll_bar_panel; //スクロール用のスクロールバーパネル

	[SerializeField] private UIPanel m_scroll_panel; //スクロールバーの親パネル

	private CopperCoinGashaManager m_gasha_manager;

	private List<CopperCoinGashaLineupBar> m_bar_list; //生成されたスクロールバーのリスト

	private CopperCoinGashaLineupBar m_select_bar; //選択中状態のバー

	private UIFocusableComponent m_focus; //フォーカス管理コンポーネント

	//=========================================================================
	//メソッド
	//=========================================================================
	//--------------------------------------------------------------------------
	//初期化
	//--------------------------------------------------------------------------
	//CopperCoinGashaResultWindow生成
	public static CopperCoinGashaResultWindow Create(GameGachaDoResponse res, CopperCoinGashaManager gasha_manager)
	{
		// The manager must be stored before any bar can be clicked, because ClickBar passes the
		// chosen item number to it.
		CopperCoinGashaResultWindow result_window = CommonApi.CreateUi("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaResultWindow>();
		result_window.m_gasha_manager = gasha_manager;
		result_window.CreateBar(res);
		return result_window;
	}

	protected override void Awake()
	{
		base.Awake();
		//コンポーネント初期化
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.COPPER_COIN_GASHA_RESULT_TITLE);
		m_message_label.text = StringTable.GetStringTable(StringTable.TableData.COPPER_COIN_GASHA_RESULT_MESSAGE);
		m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.OK);

		// The OK button is the parent of its label. Attaching UiComponentControl with this panel
		// links the button to it, and OnChildClick checks for the name OKButton.
		UiComponentControl ctrl = m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>();
		ctrl.panelControll = this;

		//スクロールバーをクリックしたときのコールバック登録
		m_scroll_bar_panel.BarClickFunc = (GameObject bar) =>
		{
			// The scroll panel reports the clicked bar's GameObject, so its
			// CopperCoinGashaLineupBar is fetched before selecting it.
			CopperCoinGashaLineupBar target = bar.GetComponent<CopperCoinGashaLineupBar>();
			ClickBar(target);
		};
	}

	//バー生成
	public void CreateBar(GameGachaDoResponse res)
	{
		// The bar count is pets plus items, and bars are filled in that order. For example, 2 pets
		// and 3 items give 5 bars: pets at indices 0-1 and items at 2-4. The per-bar callback is
		// empty, and all setup happens in the list callback. The code after this call reads
		// m_bar_list, so it relies on that callback having run by then.
		m_scroll_bar_panel.CreateAndSetBar<CopperCoinGashaLineupBar>(
			(CopperCoinGashaLineupBar bar, int idx) =>
			{
			},
			(List<CopperCoinGashaLineupBar> list) =>
			{
				//バー初期化クラス登録
				m_bar_list = list;
				// One initializer per bar kind; each item is matched to one of them below.
				CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer> initializer_dic = new CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer>();
				initializer_dic.Add(CopperCoinGashaWindow.LineupBarKind.USE_ITEM, new CopperCoinGashaUseItemBarInitializer());
				initializer_dic.Add(CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR, new CopperCoinGashaWeaponArmorBarInitializer());
				initializer_dic.Add(CopperCoinGashaWindow.LineupBarKind.AVATER, new CopperCoinGashaAvatarBarInitializer());
				initializer_dic.Add(CopperCoinGashaWindow.LineupBarKind.PET, new CopperCoinGashaPetBarInitializer());

				//獲得ペット情報
				int bar_idx = 0;
				for (int i = 0; i < res.gain_pet_infoS.Length; i++)
				{
					// A pet is looked up by its pet symbol item number, so its bar is filled from
					// an ordinary item element.
					ItemElement element = GlobalResources.instance.itemData.find(res.gain_pet_infoS[i].pet_symbol_item_no);
					initializer_dic[CopperCoinGashaWindow.LineupBarKind.PET].InitializeBar(m_bar_list[bar_idx], element);
					m_bar_list[bar_idx].is_new = false; //NEWマーカーを非表示
					bar_idx++;
				}

				//獲得アイテム情報
				for (int i = 0; i < res.gain_item_infoS.Length; i++)
				{
					ItemElement element = GlobalResources.instance.itemData.find(res.gain_item_infoS[i].item_no);
					CopperCoinGashaLineupBarInitializer initializer = null;
					// Order matters here. The avatar flags are tested first, so avatar gear never
					// reaches the weapon/armor initializer, and anything matching neither test
					// falls through to USE_ITEM.
					if (element.isAvatarWeapon || element.isAvatarArmor) { initializer = initializer_dic[CopperCoinGashaWindow.LineupBarKind.AVATER]; }
					else if (element.isWeapon || element.isArmor) { initializer = initializer_dic[CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR]; }
					else { initializer = initializer_dic[CopperCoinGashaWindow.LineupBarKind.USE_ITEM]; }
					initializer.InitializeBar(m_bar_list[bar_idx], element);
					m_bar_list[bar_idx].is_new = false; //NEWマーカーを非表示
					bar_idx++;
				}
			}, res.gain_item_infoS.Length + res.gain_pet_infoS.Length, CopperCoinGashaLineupBar.BAR_RES_PATH);

		//スクロール描画範囲指定
		m_scroll_panel.clipRange = new Vector4(0.0f, 0.0f, 450f, 450f);

		//最初のバーを選択中状態にする
		foreach (CopperCoinGashaLineupBar bar in m_bar_list)
		{
			// Null entries are skipped. Only the first non-null bar is highlighted and remembered
			// as the current selection.
			if(bar == null)
			{
				continue;
			}
			bar.ChangeColor(true);
			m_select_bar = bar;
			break;
		}

		//フォーカス設定
		SetFocus();
	}

	//--------------------------------------------------------------------------
	//ボタンクリック
	//--------------------------------------------------------------------------
	//バークリック
	private void ClickBar(CopperCoinGashaLineupBar bar)
	{
		//選択前のバーを通常状態に戻す
		if (m_select_bar != bar)
		{
			// The old bar is reset only when a different bar is clicked. Clicking the selected bar
			// again keeps its highlight and still reopens the status window.
			m_select_bar.ChangeColor(false);
		}
		//クリックされたバーを選択中状態にする
		m_select_bar = bar;
		m_select_bar.ChangeColor(true);
		//ステータスウインドウ表示
		m_gasha_manager.ShowStatusWindow(gameObject,bar.element.itemNo);
	}

	//--------------------------------------------------------------------------
	//子供からの呼び出し
	//--------------------------------------------------------------------------
	//子供からの呼び出し
	public override void OnChildClick(GameObject component)
	{
		//OKButtonなら削除
		if (component.name == "OKButton")
		{
			// Removes the whole result window, including its bars and focus children.
			Destroy(this.gameObject);
		}

	}

	//--------------------------------------------------------------------------
	//ウインドウを閉じる
	//--------------------------------------------------------------------------
	//閉じる
	public override void OnBackKey()
	{
		// The back key closes the window the same way as the OK button.
		Destroy(this.gameObject);
	}

	//--------------------------------------------------------------------------
	//フォーカス
	//--------------------------------------------------------------------------
	private void SetFocus()
	{

		// The focus order is every bar in list order, followed by the OK button.
		List<GameObject> focus_objects = new List<GameObject>();

		//スクロールバー
		foreach(CopperCoinGashaLineupBar bar in m_bar_list)
		{
			focus_objects.Add(bar.gameObject);
		}

		//閉じるボタン
		focus_objects.Add(m_ok_button_label.transform.parent.gameObject);

		// Any earlier focus object is destroyed first, so calling CreateBar again does not leave
		// two focus controllers on the window.
		if (m_focus != null)
		{
			Destroy(m_focus.gameObject);
		}
		
		m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		//キャンセルされたときの動き
		m_focus.onCancelKeyAction = () =>
		{
			// Cancel moves the cursor to the OK button instead of closing, so a second confirm is
			// needed to leave.
			m_focus.SelectObject(m_ok_button_label.transform.parent.gameObject, false);
		};
		// The cursor starts on the OK button, not on the highlighted first bar.
		m_focus.SelectObject(m_ok_button_label.transform.parent.gameObject, false);
	}
}
