/*
 * Lists candidate pets read from a comma-separated constant, lets the user pick one and requests
 * it from the server as a gift. Create stores the result callback and the MonoBehaviour that runs
 * the request. Awake sets the fixed texts and wires the bar clicks and the status window actions.
 * Start builds the bars and selects the first valid one. Enter opens a second PetStatusWindow for
 * confirmation and hides this window; OK there runs PetGainTask, which always ends by reporting
 * CANCEL and destroying this window. Closing directly reports OK instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ペット譲渡ウィンドウ
/// </summary>
public class PetGiftWindow : UiPanelControl 
{
	// タイトルラベル
	[SerializeField] private UILabel m_TitleLabel;
	// テキストラベル
	[SerializeField] private UILabel m_TextLabel;
	// キャンセルボタンラベル
	[SerializeField] private UILabel m_CancelButtonLabel;
	// スクロールバーパネル
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	// ステータスウィンドウ
	[SerializeField] private PetStatusWindow m_StatusWindow;

	// 各Barが入っているリスト
	private List<PetBar> m_PetBarList;
	// Barプレハブ
	private GameObject m_BarPrefab;
	// 現在選択中のBar
	private PetBar m_SelectBar;
	// 親モノビヘイビア
	private MonoBehaviour m_ParentMono;
	// 閉じた時の汎用処理
	private System.Action<GameConstants.WindowResult> m_Result;
	// フォーカス機能
	private UIFocusableComponent m_FocusCom;
	// クリック処理用
	private bool m_isClickTask = false;
	// 閉じれるかどうか
	bool isCanClose = true;

	/// <summary>
	/// ウィンドウ生成
	/// </summary>
	/// <param name="result">閉じた時の汎用処理</param>
	/// <param name="parent_mono">親モノビヘイビア</param>
	public static PetGiftWindow Create(System.Action<GameConstants.WindowResult> result, MonoBehaviour parent_mono)
	{
		PetGiftWindow pg = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetGiftWindow").GetComponent<PetGiftWindow>();
		pg.m_Result = result;
		// This object is hosting the coroutine because this window is inactive while the
		// confirmation is open, and an inactive object cannot start coroutines.
		pg.m_ParentMono = parent_mono;
		CommonApiBase.AddDeleteUIObject(pg.gameObject);
		return pg;
	}

	protected override void Awake()
	{
		base.Awake();
		m_PetBarList = new List<PetBar>();
		m_BarPrefab = Resources.Load<GameObject>("ui/PetWindow/PetBar");

		// 固定文言代入
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Title);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Text);
		m_StatusWindow.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.All_Confirm);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.All_Close);
		// Links the close button's parent object to this panel through a UiComponentControl.
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// お礼メッセージ
		m_StatusWindow.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Thanks);

		// CallBack登録
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			// Clicks are ignored until the status window's InitAction clears the flag, so a second
			// bar click cannot start while the details are still being set up.
			if (m_isClickTask)
			{
				return;
			}
			m_isClickTask = true;
			ClickBar(bar);
		};
		// 詳細ウィンドウの決定押下時
		m_StatusWindow.Action = delegate(string action)
		{
			if (action == "EnterButton")
			{
				// 決定処理呼び出し
				this.EntarTask();
			}
			else if (action == "CancelButton")
			{
				// キャンセル処理呼び出し
				this.CloseWindow();
			}
		};
		// 詳細ウィンドウのアクションのセットが終わった時の処理
		m_StatusWindow.InitAction = delegate()
		{
			// This runs once the status window has finished applying its setup, which re-allows
			// bar clicks.
			m_isClickTask = false;
		};
	}

	void Start()
	{
		Init();
	}

	/// <summary>
	/// 生成時の初期化処理
	/// </summary>
	private void Init()
	{
		// 定数値の取得
		ConstElement ce = GlobalResources.instance.constData.Find(GameConstants.FIRST_GIFT_PET_NO);
		// If the constant is missing, the list stays empty and no focus is set.
		if (ce == null)
		{
			return;
		}
		// Only the first value is used; "101,102,105" gives three candidate pet numbers.
		string[] array = ce.value[0].Split(new char[] { ',' });

		// スクロールリストの生成
		foreach (string s in array)
		{
			int petNo = 0;
			// パース出来なかった時点で終了
			if (!int.TryParse(s, out petNo))
			{
				// A parse failure ends the whole build, skipping ScrollReset and SetFocus;
				// "101,x,102" yields a bar only for 101.
				return;
			}

			PetsElement pe = GlobalResources.instance.petsData.find(petNo);
			if (pe == null)
			{
				// Pet numbers without pet data are skipped without creating a bar.
				continue;
			}

			PetBar tempBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();
			// Adding drag contents lets dragging a bar scroll the panel.
			UIDragPanelContents cont = tempBar.gameObject.AddComponent<UIDragPanelContents>();
			cont.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(tempBar.gameObject);
			m_PetBarList.Add(tempBar);
			// The PetData is built locally at level 1 for display, and the level, taking and key
			// indicators are hidden.
			PetData data = new PetData();
			data.pet_no = petNo;
			data.st_lv = 1;
			tempBar.PetData = data;
			tempBar.LvLabel.enabled = false;
			tempBar.TakingLabel.enabled = false;
			tempBar.KeySprite.enabled = false;

			// The first valid bar is selected automatically so the details show at once.
			if (m_SelectBar == null)
			{
				ClickBar(tempBar.gameObject);
			}
		}
		m_ScrollBarPanel.ScrollReset();
		this.SetFocus();
	}

	/// <summary>
	/// Barが押された時の処理
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		PetBar temp = obj.GetComponent<PetBar>();
		if (temp == null)
		{
			return;
		}

		// The previous bar is un-highlighted before the new one is highlighted, so at most one bar
		// is coloured.
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		temp.ChangeColor(true);
		m_SelectBar = temp;

		// 詳細表示
		m_StatusWindow.Init(temp.PetData);
	}

	/// <summary>
	/// 決定押下時の処理
	/// </summary>
	private void EntarTask()
	{
		// The variable is declared before Create so the callback can destroy the window it belongs
		// to.
		PetStatusWindow status = null;
		status = PetStatusWindow.Create(delegate(string action)
		{
			Destroy(status.gameObject);
			if (action == "OkButton") // OKボタンの場合
			{
				// ペットの譲渡API発行
				m_ParentMono.StartCoroutine(this.PetGainTask());
			}
			else
			{
				// Any action other than "OkButton" brings this window back.
				this.gameObject.SetActive(true);
			}
		}, m_SelectBar.PetData, m_SelectBar.Element);

		status.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Confirm_Title);
		status.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.All_Confirm);
		status.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm_Cancel);
		status.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Thanks);

		status.ToFeedButtonObj.SetActive(false);
		status.SetFocus();
		// This window is hidden while the confirmation is open and shown again only on a non-OK
		// action.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// ペットの譲渡API発行
	/// </summary>
	private IEnumerator PetGainTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// Clearing the flag makes CloseWindow and the back key do nothing while the request runs.
		this.isCanClose = false;
		yield return CommonApi.PetDrawFromSpecialEventStart(delegate(ServerApiResult res)
		{
			CommonUtilBase.DeleteConnectDialog();
			// Both outcomes report CANCEL and destroy the window once the message is dismissed;
			// only the message text differs.
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				OkWindowExec.Create(delegate(bool resOk)
				{
					// okを押された場合、ウィンドウを閉じる
					m_Result.Invoke(GameConstants.WindowResult.CANCEL);
					UnityEngine.Object.Destroy(this.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Window_Over_Title), StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Window_Over_Message));
			}
			else
			{
				OkWindowExec.Create(delegate(bool resOk)
				{
					// okを押された場合、ウィンドウを閉じる
					m_Result.Invoke(GameConstants.WindowResult.CANCEL);
					UnityEngine.Object.Destroy(this.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Window_Over_Title), StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Window_Error_Message));
			}
		}, m_SelectBar.Element.pet_no);
		// Closing is allowed again once the request coroutine has finished.
		this.isCanClose = true;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CancelButton":
			CloseWindow();
			break;
		}
	}

	/// <summary>
	/// ウィンドウを閉じる時の処理
	/// </summary>
	private void CloseWindow()
	{
		if (isCanClose)
		{
			// A direct close reports OK, while the gift path reports CANCEL.
			m_Result.Invoke(GameConstants.WindowResult.OK);
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	public override void OnBackKey()
	{
		this.CloseWindow();
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	/// <summary>
	/// フォーカスリスト取得
	/// </summary>
	/// <returns>フォーカスリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> outList = new List<GameObject>();
		foreach (PetBar pb in m_PetBarList)
		{
			outList.Add(pb.gameObject);
		}
		outList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		// Focus order is the bars first, then the close button, then the status window's objects.
		outList.AddRange(m_StatusWindow.GetFocusObjList());

		return outList;
	}
}
