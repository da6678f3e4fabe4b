/*
 * A scrollable list of shop categories where the player picks one and confirms with OK, or leaves
 * with Close or the back key. The manager passed to SetManager supplies the captions and the
 * category-to-items map. Start builds one ShopCategoryBar per category key, highlights the first,
 * and registers the bars and buttons for focus navigation. Clicking a bar moves the highlight, and
 * OK writes the highlighted bar's category and label text back to the manager. Callers poll IsEnd
 * and SelectKind, and Boot resets the choice so the window can be reused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopCategorySelectWindow : UiPanelControl {

	public enum eSelect
	{
		Invalid,
		Ok,
		Cancel
	}

	private eSelect		m_Select;
	private ShopWindowManager		m_Mane;
	private GameObject	m_SelectBar;

	[SerializeField]
	private ScrollBarPanel_lambda   m_ScrollPanel;
    [SerializeField]
    private UILabel m_CategoryTitleLabel;
    [SerializeField]
    private UILabel m_DecideLabel;
    [SerializeField]
    private UILabel m_CloseLabel;

	private List< ShopCategoryBar > m_BarList;

	private UIFocusableComponent m_FocusCom;   // フォーカス処理用コンポーネント

	public bool IsEnd
	{
		get
		{
			return ( m_Select != eSelect.Invalid );
		}
	}
	public eSelect SelectKind
	{
		get
		{
			return m_Select;
		}
	}

	public void SetManager( ShopWindowManager _manager )
	{
		m_Mane = _manager;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<ShopCategoryBar>();

		GameObject bar = CommonApiBase.CreateUi( "UI Root (2D)/ShopCategorySelectWindow/BarDisp/Target",
			                                     "ui/ShopWindow/ShopCategoryBar");
		GameObject.DestroyImmediate(bar);

		// Bar clicks from the scroll panel are routed to ClickBar, which moves the highlight.
		m_ScrollPanel.BarClickFunc = ( GameObject obj ) => { ClickBar( obj ); };
		
		// m_BarList is still empty here, so focus first holds only the Decide and Close buttons.
		// CreateBar registers the full list once the bars exist.
		SetFocus();   // 最初にライトの位置を設定しておく
	}

	// Use this for initialization
	void Start () {
		m_CategoryTitleLabel.text = m_Mane.m_TextDict[ 0 ];
		m_DecideLabel.text = m_Mane.m_TextDict[ 9 ];
		m_CloseLabel.text = m_Mane.m_TextDict[ 10 ];
		CreateBar();
	}

	public override void OnChildClick( GameObject component )
	{
		if ( IsEnd) {
			return;
		}
		switch ( component.name )
		{
		case "OKButton":
			m_Select = eSelect.Ok;
			// Relies on m_SelectBar, which CreateBar sets to the first bar, so confirming without
			// clicking picks that first category.
			ShopCategoryBar bar = m_SelectBar.GetComponent<ShopCategoryBar>();
			m_Mane.m_NowSelectCategory = bar.Category;
			m_Mane.m_SelectCategoryName = m_SelectBar.GetComponent< ShopCategoryBar >().NameLabel.text;
			break;
		case "CloseButton":
			m_Select = eSelect.Cancel;
			break;
		}
	}

	private void ClickBar( GameObject obj )
	{
		// The previous bar is un-highlighted before the clicked one is highlighted, so at most one
		// bar looks selected.
		m_SelectBar.GetComponent< ShopCategoryBar >().NonSelect();
		obj.GetComponent< ShopCategoryBar >().Select();
		m_SelectBar = obj;
	}

	public override void OnBackKey()
	{
		m_Select = eSelect.Cancel;
	}

	private void CreateBar()
	{
		var tmplist = new List<ShopWindowManager.ShopCategoryInfo>();

		// The bar order follows the enumeration order of the dictionary's keys.
		foreach( ShopWindowManager.ShopCategoryInfo category in m_Mane.m_CategoryItemDic.Keys )
		{
			tmplist.Add( category );
		}

		m_ScrollPanel.CreateAndSetBar< ShopCategoryBar >( ( ShopCategoryBar bar, int idx ) => {
			bar.transform.SetLocalPosZ(-1);
			bar.Mane = m_Mane;
			bar.Category = tmplist[ idx ];
			// The icon comes from the first item id listed for the category, so every category's
			// list needs at least one item.
			bar.SetIconPath(GlobalResources.instance.itemData.find( m_Mane.m_CategoryItemDic[ bar.Category ][ 0 ]).iconPath );
		}, ( List< ShopCategoryBar > list ) => { m_BarList = list; }, tmplist.Count, "ui/ShopWindow/ShopCategoryBar");

		m_ScrollPanel.ScrollReset();

		// Assumes the list callback has filled m_BarList by this point, and that the manager has
		// at least one category.
		m_SelectBar = m_BarList[ 0 ].gameObject;
		m_BarList[ 0 ].Select();

		// [追加] フォーカスパーツの登録
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	public void Boot()
	{
		CommonUtilBase.SetActiveRecursively( gameObject, true );
		m_Select = eSelect.Invalid;
	}

	public void End()
	{
		CommonUtilBase.SetActiveRecursively( gameObject, false );
	}

	#region ------------------------ [追加] UIFocusableComponent生成 ------------------------
	// フォーカスパーツ周りの設定
	private void SetFocus()
	{
		// ノードリスト作成
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(),
		                                                      UIFocusableComponent.OperationMode.Default,
		                                                      this.gameObject );
		// Submitting on a category bar moves focus to the Decide button instead of confirming
		// directly. Other objects get no extra handling here.
		m_FocusCom.onSubmitKeyAction = (obj) => {
			if( obj != null )
			{
				switch( obj.name )
				{
				// カテゴリバー決定時は決定ボタンへ
				case "ShopCategoryBar":
					m_FocusCom.SelectObject( m_DecideLabel.transform.parent.gameObject, false );
					break;
				default:
					break;
				}
			}
		};
	}
	
	// リストにセットして返す( フォーカスマネージャにセットするパーツリストを作成 )
	private List<GameObject> GetFocusObjList()
	{
		var result = new List<GameObject>();
		// Bars come first, then the Decide and Close buttons, each taken as its caption label's
		// parent.
		foreach(ShopCategoryBar hukuro in m_BarList)
		{
			result.Add( hukuro.gameObject );
		}
		result.Add( m_DecideLabel.transform.parent.gameObject );
		result.Add( m_CloseLabel.transform.parent.gameObject );
		return result;
	}
	#endregion
}
