/*
 * Shows one inventory item's description and a count selector, then asks the manager to deposit
 * the chosen amount. Callers assign the manager through Manager or SetManeger and call Init with a
 * bag. Init sets the selector to the bag's full count, shows the lock icon and fills the
 * description panel and item bar in a coroutine. Start writes the labels from the manager's text
 * dictionary and builds cursor focus with explicit neighbour links, so the manager must be set
 * before Start runs. OK starts DepositTask and hides the window. Cancel runs the manager's
 * ChangeToMain(false), and so does back once Init has enabled it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 預ける（引き出す）アイテムの説明と数を表すウィンドウ
/// </summary>
public class WarehouseDepositCountWindow : UiPanelControl
{
	#region private読み取り専用 定数

	private const string BLUE_COLOR = "[4CCCFF]";

	#endregion

	#region private 変数

	// マネージャ
	private WarehouseWindowManager m_Mane;

	// アイテムデータ
	private ItemElement m_ItemInfo;

	// インベントリのアイテム
	private InventoryListResponsePacket.Bag m_Item;
	// アイテム説明
	private string m_Description;

	// 戻るキー
	private bool m_isBackKey = false;

	// 装備品比較対象アイテム番号
	private int	m_CompareItemNo;
	// 最大重量
	private int m_WeightMax;
	// 今の重量
	private int m_NowWeight;

	// 能力詳細情報
	private ItemDescription.ItemDescInfo m_ItemDescInfo;

	// 情報更新カウント
	private float m_attDeltaTime;

	#endregion

	#region プロパティ
	public WarehouseWindowManager Manager
	{
		set { m_Mane = value; }
		get { return m_Mane; }
	}
	#endregion

	#region プレハブから設定

	// アイテムの名前や説明を置く所
	[SerializeField] DispItemBarBase	m_DispItemBar;

	// アイテムの選択個数
	[SerializeField] CountInput 		m_CountInput;

	// アイテム説明の場所
	[SerializeField] ItemDescPanel		m_ItemDescPanel;

	// キー表示
	[SerializeField] UISprite			m_KeyIcon;

	#endregion

	#region private 関数

	//!< テキスト設定
	private void SetText()
	{
		// Each label is read from the manager's text dictionary, keyed by the TEXT_KEY value cast
		// to int. The child paths must exist in the prefab.
		transform.Find("TitleLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPC_TITLE];
		transform.Find("OKButton/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPC_OK];
		transform.Find("CancelButton/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.CANCEL];
		transform.Find("CountLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPC_COUNT];
	}

	#region function Start

	/// <summary>
	/// 初期化処理を行います。
	/// </summary>
	void Start()
	{
		SetText();

		List<GameObject> focusObjList = GetFocusObjList();
		UIFocusableComponent focusComponent = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);

		/**************************************
		* フォーカスリンク設定
		**************************************/
		// [DescPanel] or [CountUpArrow] or [CountDownArrow] or [CountInputField] | [OKButton]
		GameObject cancelButtonObj = transform.Find("CancelButton").gameObject;
		GameObject okButtonObj = transform.Find("OKButton").gameObject;
		// Each count control is linked to the description panel collider and a button, and each
		// button is linked back to the input field; the remaining link slots are null.
		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.DownArrowObj, m_ItemDescPanel.ColObj,    okButtonObj,     null, null));
		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem( m_CountInput.InputObj  , m_ItemDescPanel.ColObj, cancelButtonObj,     null, null));
		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(   m_CountInput.UpArrowObj,  m_ItemDescPanel.ColObj, cancelButtonObj,     null, null));
		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(transform.Find("OKButton").gameObject,  m_CountInput.InputObj,      null,     null, null));
		focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(                         cancelButtonObj,  m_CountInput.InputObj,      null,     null, null));
	}

	#endregion

	#region function GetFocusObjList

	/// <summary>
	/// フォーカスするオブジェクトを取得します。
	/// </summary>
	/// <returns>フォーカスオブジェクトのリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();
		// Focus order: the description panel's objects, then the count input's objects, then OK,
		// then cancel.
		ret.AddRange(m_ItemDescPanel.GetFocusObjList());
		ret.AddRange(m_CountInput.GetFocusObjList());
		ret.Add(transform.Find("OKButton").gameObject);
		ret.Add(transform.Find("CancelButton").gameObject);

		return ret;
	}

	#endregion

	#region アイテムエレメント設定

	/// <summary>
	/// Init later overwrites m_ItemInfo with a lookup by item number, so whichever of the two runs
	/// last decides the value.
	/// </summary>
	public void SetItemElement( ItemElement in_Element )
	{
		m_ItemInfo = in_Element;
	}

	#endregion

	#region ボタン押下

	//!< UIPanelのボタンが押された時
	public override void OnChildClick( GameObject component )
	{
		switch(component.name)
		{
			//!< 決定ボタンが押された時
			case "OKButton":
				// Unity runs PushOK's body as soon as the coroutine starts, up to its yield break,
				// so DepositTask has already started when the window is hidden.
				GameSystem.inst.StartCoroutine(PushOK());
				gameObject.SetActive(false);
				break;
			//!< キャンセルボタンが押された時
			case "CancelButton":
				PushCancel();
				break;
		}
	}
	#region function OnBackKey

	/// <summary>
	/// 戻るキーが押下された時の処理を行います。
	/// </summary>
	public override void OnBackKey()
	{
		// Back is ignored until Init sets m_isBackKey.
		if (m_isBackKey == true)
		{
			PushCancel();
		}
	}

	#endregion

	//!< 決定ボタンが押された時
	private IEnumerator PushOK()
	{
		// Nothing yields between clearing the flag and setting it again, so back stays enabled
		// after this call.
		m_isBackKey = false;

		GameSystem.inst.StartCoroutine(m_Mane.DepositTask(m_Item, m_ItemInfo, m_CountInput.NowCnt));

		m_isBackKey = true;

		yield break;
	}

	private string GetFailText()
	{
		string	ret	= string.Empty;

		// An isDeposit of 0 selects the deposit-failure text; any other value selects the
		// keeping-failure text.
		if( m_ItemInfo.isDeposit == 0 )
		{
			ret		= StringTable.GetStringTable( StringTable.TableData.FAIL_DEPOSIT_ITEM );
		}
		else
		{
			ret		= StringTable.GetStringTable( StringTable.TableData.FAIL_KEEPING_ITEM );
		}

		return ret;
	}

	//!< キャンセルボタンが押された時
	private void PushCancel()
	{
		// Cancel does not hide this window itself; it leaves the switch back to the main view to
		// ChangeToMain.
		GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(false));
	}

	//!< マネージャ設定
	public void SetManeger( WarehouseWindowManager  in_Mane )
	{
		m_Mane	= in_Mane;
	}

	#endregion

	#region function Init

	/// <summary>
	/// 初期化を行います。<para />
	/// 調べる順番の関係でStart関数ではアイテムアイコンのデータが取得できなかったのでInitで対応して見ました。
	/// </summary>
	public void Init( InventoryListResponsePacket.Bag in_item )
	{
		m_ItemDescPanel.ScrollReset();
		m_Item						= in_item;
		// Max and current are both set to the bag's count, so the selector starts full, e.g. 12 of
		// 12 for a bag of 12.
		m_ItemInfo					= GlobalResources.instance.itemData.find(in_item.itemNo);
		int	totalNum	            = in_item.itemCount;//預けられる数
		m_CountInput.MaxCnt			= totalNum;
		m_CountInput.NowCnt			= totalNum;
		// The key icon is shown only for locked bags.
		m_KeyIcon.enabled			= in_item.locked;
		DescSet();
		m_isBackKey	= true;
	}
	#endregion

	#region アイテム説明管理

	//!< 説明設定
	private void DescSet()
	{
		// The coroutine runs on this object, so deactivating the window before the callback fires
		// stops it. The callback stores the info, resets the update timer and passes the text to
		// the panel and the item bar.
		StartCoroutine( ItemDescription.SetDescription( m_Item, 0, arg1 =>
			{
				m_ItemDescInfo		= arg1;
				m_attDeltaTime		= 0.0f;
				m_ItemDescPanel.DescText	= arg1.desc;

				m_DispItemBar.SetItemDescInfo( arg1, m_ItemInfo );
			} ) );
	}

	#endregion

	#region ウィンドウの座標設定
	//!< 座標設定
	public void SetPos( Vector3 in_Pos )
	{
		transform.localPosition	= new Vector3( in_Pos.x, in_Pos.y, in_Pos.z );
	}
	#endregion

	#endregion
}
