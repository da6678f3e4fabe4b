/*
 * Lets the player pick a new type for one weapon bag item and shows the cost and material for the
 * change. Init stores the item, sets the cost to half the item's cost rounded down, shows the
 * player's money in red when it is below that cost, and rebuilds one bar per allowed type value.
 * Choosing a bar, first automatically and then through ClickBar, refreshes the left detail bar and
 * the material display. The material display also sets the shortage flag that ClickOK reads. Focus
 * uses two cursor components: the left one covers the bars and back button, and the right one
 * covers the material panel and OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateWepTypeSelectWindow : UiPanelControl {
	/// <summary>
	/// Type value that CreateBar never offers as a choice.
	/// </summary>
	const int TYPE_WEAK = 1;	// 弱点
	/// <summary>
	/// Exclusive loop bound: bars are numbered 1 to 4, and each bar stands for type value number
	/// minus one, so 0 to 3.
	/// </summary>
	const int MAX_TYPE_NUM = 5;

	/// <summary>
	/// Each bar calls back into this window by this method name, so it must match ClickBar exactly.
	/// </summary>
	const string SELECT_METHOD_NAME = "ClickBar";
	const float WINDOW_HALF_SIZE = 150f;

	//インスペクタで設定するもの -----------------------
	[SerializeField]
	private UILabel		m_LeftTitleLabel;		// 左上のタイトルのラベル
	[SerializeField]
	private UILabel		m_RightTitleLabel;		// 右上のタイトルのラベル
	[SerializeField]
	private UILabel		m_LeftMsgLabel;			// 左側のメインのラベル
	[SerializeField]
	private UILabel		m_BackButtonLabel;		// 戻るボタンのラベル
	[SerializeField]
	private UILabel		m_OKButtonLabel;		// OKボタンのラベル
	[SerializeField]
	private UILabel		m_CostLabel;			// 必要コストのラベル
	[SerializeField]
	private UILabel		m_CostValLabel;			// 必要コスト値のラベル
	[SerializeField]
	private UILabel		m_NeedMatLabel;			// 必要素材のラベル
	[SerializeField]
	private UILabel		m_HaveCountLabel;		// 所持の項目ラベル
	[SerializeField]
	private ScrollBarPanel		m_ScrollBarPanel;	// スクロールパネル
	[SerializeField]
	private UIDraggablePanel	m_ParentPanel;		// 親パネル
	[SerializeField]
	private MatDispPanel		m_MatDispPanel;		// 素材表示パネル
	[SerializeField]
	private DispItemBarBase		m_DispBar;			// 左詳細バー
	[SerializeField]
	private UILabel 			m_playerMoneyTextLabel;		// プレイヤー所持金の枠テキスト用ラベル
	[SerializeField]
	private UILabel 			m_playerMoneyLabel;		// プレイヤー所持金（Gの直前のやつ）
	[SerializeField]
	private UILabel 			m_playerMoneyUnitLabel;		// プレイヤー所持金の単位（G）

	/// <summary>
	/// Divisor for the displayed cost: an item cost of 1001 gives 500.5, floored to 500.
	/// </summary>
	readonly float COST_DIVISION_INDEX = 2f;

	//----------------------------
	List<CreateMaterialBar>	m_MatBarList;
	CreateMaterialBar		m_SelBar;
	/// <summary>
	/// Holds the chosen bar number minus one, which is the uneven_reduce value that bar carries.
	/// </summary>
	int						m_SelType;

	/// <summary>
	/// Set by SetDispInfo from the change material count, not from the money check in Init.
	/// </summary>
	bool					m_isLowCostItem = false;	// 必要素材が不足しているか
	/// <summary>
	/// Kept between Init calls; with isUpdate false the previous item is reused, so the first Init
	/// must pass true.
	/// </summary>
	InventoryListResponsePacket.Bag	m_SelItem;

	// 選択用
	UIFocusableComponent	m_FocusCom;
	/// <summary>
	/// Starts disabled and is switched on only by submitting on a bar.
	/// </summary>
	UIFocusableComponent	m_RightFocusCom;	// マジックアイとボタン用

	protected override void Awake() {
		base.Awake();    // 親クラスの処理
		m_MatBarList		= new List< CreateMaterialBar >();

		//テキスト設定
		m_LeftTitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.CREATE_WEP_TYPE_TITLE );
		m_LeftMsgLabel.text			= StringTable.GetStringTable( StringTable.TableData.CREATE_WEP_TYPE_MSG );
		m_BackButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.COMMON_BACK );
		m_OKButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.CREATE_WEP_TYPE_OK );
		m_NeedMatLabel.text			= StringTable.GetStringTable( StringTable.TableData.CREATE_NEED_MATERIAL );
		m_HaveCountLabel.text		= StringTable.GetStringTable( StringTable.TableData.CREATE_HAVE_COUNT );
		m_CostLabel.text			= StringTable.GetStringTable( StringTable.TableData.CREATE_COST );
		m_playerMoneyTextLabel.text		= StringTable.GetStringTable( StringTable.TableData.PLAYER_MONEY );	// プレイヤー所持金テキスト

		// Runs before any bar exists, so the left focus list holds only the back button until Init
		// calls SetParts.
		SetFocus();
	}

	public void Init( InventoryListResponsePacket.Bag item, bool isUpdate )
	{
		if (isUpdate) {
			m_SelItem		= item;
		}

		//コストの計算
		ItemElement data = GlobalResources.instance.itemData.find( m_SelItem.itemNo );
		// The same floored cost is used for both the cost label and the money comparison below.
		int cost = Mathf.FloorToInt( data.cost / COST_DIVISION_INDEX );
		m_CostValLabel.text		= CommonUtil.GetTextOfMoneyAmount(cost, false);

		// プレイヤー所持金を更新
		int money = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
		// 必要金額が足りない場合は赤字
		if (money < cost) {
			// Square-bracket hex codes are color tags in the label text; here they turn the amount
			// red.
			m_playerMoneyLabel.text		= "[FF0000]" + CommonUtil.GetTextOfMoneyAmount(money, false);
			m_playerMoneyUnitLabel.text	= "[FF0000]G[FFFFFF]";
		}
		else {
			m_playerMoneyLabel.text		= CommonUtil.GetTextOfMoneyAmount(money, false);
			m_playerMoneyUnitLabel.text	= "G";
		}

		// Rebuilding selects the first bar and sets the shortage flag through SetDispInfo.
		CreateBar();

		// Gives the left cursor the newly built bars, because the list it got in Awake had none.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	void CreateBar()
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_MatBarList.Clear();

		// Example: an item whose uneven_reduce is 0 skips bar 1 (same type) and bar 2 (type 1),
		// leaving bars 3 and 4 with types 2 and 3.
		for( int iLoop=1; iLoop<MAX_TYPE_NUM; iLoop++ )
		{
			//同じ属性、属性無効は作成できない
			if( m_SelItem.uneven_reduce != iLoop-1 && iLoop-1 != TYPE_WEAK ) {
				InventoryListResponsePacket.Bag tmpItem	= m_SelItem;
				tmpItem.uneven_reduce = iLoop-1;
				ItemElement data = GlobalResources.instance.itemData.find( tmpItem.itemNo );
				CreateMaterialBar( data, iLoop, tmpItem );
			}
		}
		//一番上にBarに色を付ける
		foreach( CreateMaterialBar bar in m_MatBarList ) {
			// Highlights the first bar by passing its number to every bar's color check.
			bar.BackColorCheck( m_MatBarList[0].MyNo );
		}

		// At least one bar must have been created here, or index 0 is out of range.
		m_SelBar				= m_MatBarList[0];
		m_SelType				= m_MatBarList[0].MyNo-1;
		SetDispInfo( m_SelBar.BagItem );
		m_ScrollBarPanel.ScrollReset( false );
	}

	override public void OnChildClick( GameObject component ) {
		switch( component.name ) {
		case "OKButton":		StartCoroutine( ClickOK() );			break;
		case "BackButton":		CreateWepTypeManager.inst.ChangeWepSelect();		break;
		}
	}

	override public void OnBackKey() {
		CreateWepTypeManager.inst.ChangeWepSelect();
	}

	IEnumerator ClickOK()
	{
		// Shows a notice instead of confirming when the owned material is below the change cost.
		if( m_isLowCostItem )
		{
			OKWindow	okw		= OKWindow.Create();
			okw.SetText(
					StringTable.GetStringTable( StringTable.TableData.CREATE_LACK_MATERIAL_TITLE ),
					StringTable.GetStringTable( StringTable.TableData.CREATE_LACK_MATERIAL_MSG )
			);
			okw.SetModal();
			// Waits frame by frame until the dialog deactivates itself, then destroys it.
			while( okw.gameObject.activeSelf ) {
				yield return null;
			}
			GameObject.Destroy( okw.gameObject );
		}else{
			// Empty bag used if no bar matches the selected type.
			InventoryListResponsePacket.Bag item		= new InventoryListResponsePacket.Bag();

			foreach( CreateMaterialBar bar in m_MatBarList )
			{
				// Finds the bar whose number matches the stored choice and takes its bag as the
				// target item.
				if( bar.MyNo == (m_SelType+1) )
				{
					item	= bar.BagItem;
				}
			}

			CreateWepTypeManager.inst.ChangeConfirm( m_SelItem, item );
		}
	}

	void CreateMaterialBar( ItemElement ele, int index, InventoryListResponsePacket.Bag item )
	{
		CommonUtilBase.WeaponUniqueInfos info;
		ItemInfoWeaponResponsePacket wep	= CreateWindowManager.m_inst.GetWeaponUniqueInfo( item.itemUniqueNo );
		info				= new CommonUtilBase.WeaponUniqueInfos();
		// The callback fills info; only its unlimitLvCharaName is read below, to pass a flag to
		// the bar.
		CommonUtil.GetWeaponUniqueInfo(item, wep, arg1 => info = arg1, true);

		GameObject barPrefab	= CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateMaterialBar", true );
		if( barPrefab != null ){
			UIDragPanelContents dragCom	= barPrefab.AddComponent< UIDragPanelContents >();
			dragCom.draggablePanel		= m_ParentPanel;

			CreateMaterialBar newBar	= barPrefab.GetComponent< CreateMaterialBar >();
			newBar.SetInfo( gameObject, SELECT_METHOD_NAME, ele, index, item.itemCount, WINDOW_HALF_SIZE, info.unlimitLvCharaName != "", item );
			CreateMaterialSelectWindow.WeaponItemInfo selectEx	= new CreateMaterialSelectWindow.WeaponItemInfo();
			selectEx.bag		= item;
			selectEx.effect		= wep;
			newBar.SetWeaponInfo( selectEx, ele, item, true );

			m_MatBarList.Add( newBar );
			m_ScrollBarPanel.AddBar( barPrefab, null );
			// Deactivating then reactivating makes Unity run the object's OnDisable and OnEnable
			// again after it has been added to the scroll panel.
			barPrefab.SetActive( false );
			barPrefab.SetActive( true );
		}
	}

	void ClickBar( int in_no )
	{
		// Every bar gets the clicked number so that only the matching bar is highlighted; only
		// that bar's item is shown.
		m_SelType		= in_no-1;
		foreach( CreateMaterialBar bar in m_MatBarList )
		{
			bar.BackColorCheck( in_no );
			if( bar.MyNo == in_no )
			{
				SetDispInfo( bar.BagItem );
			}
		}
	}

	void SetDispInfo( InventoryListResponsePacket.Bag item )
	{
		//左の詳細を登録
		ItemInfoWeaponResponsePacket wepPacket	= CreateWindowManager.m_inst.GetWeaponUniqueInfo( item.itemUniqueNo );
		ItemElement data			= GlobalResources.instance.itemData.find( item.itemNo );
		m_DispBar.SetItemIcon( data );
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, arg =>
		{
			m_RightTitleLabel.text				= arg.nameWithType;
			m_DispBar.NameLabel.text			= arg.name;
			m_DispBar.ElementIconPath			= arg.ElementIconPath;
			CommonUtil.WepTypeParamCalc(item, wepPacket, arg2 => m_DispBar.ParamLabel.text = arg2);
			m_DispBar.CommonParts.SetInfoEx( item, wepPacket.slot_cap, wepPacket.slot_cnt, wepPacket.slot_item_no );
		}, true);

		//右の素材、所持数を表示
		int count							= CreateWindowManager.m_inst.GetPossessionNum( GlobalResources.instance.wepTypeData.changeItemNo );
		ItemElement itemData		= GlobalResources.instance.itemData.find( GlobalResources.instance.wepTypeData.changeItemNo );
		// Example: owning 2 with a change cost of 3 sets the flag, and the count and description
		// turn red.
		m_isLowCostItem						= count < GlobalResources.instance.wepTypeData.changecost;
		if( m_isLowCostItem )
		{
			m_MatDispPanel.CountLabel.text			= "[FF0000]" + count.ToString() + "[FFFFFF]";
			m_MatDispPanel.DescText					= "[FF0000]" + itemData.jpName
					+ "x" + GlobalResources.instance.wepTypeData.changecost + "[FFFFFF]";
		}else{
			m_MatDispPanel.CountLabel.text			= "[FFFFFF]" + count.ToString() + "[FFFFFF]";
			m_MatDispPanel.DescText					= "[FFFFFF]" + itemData.jpName
					+ "x" + GlobalResources.instance.wepTypeData.changecost + "[FFFFFF]";
		}
	}

	private void SetFocus() {
		// 左側の選択
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
		// Submitting on a bar moves input to the right side by enabling its cursor component.
		m_FocusCom.onSubmitKeyAction = delegate( GameObject obj ) {
			if( obj != null ) {
				switch( obj.name ) {
				// 決定された時にオブジェクトの子要素（マジックアイ＋所持金ボタン）に飛ぶ
				case "CreateMaterialBar":		// これに"(Clone)"がつく場合もあるけど、ゲームが始まってから変わることはないので、そのままとする
					m_RightFocusCom.enabled	= true;
					break;
				}
			}
		};

		// 右側の選択
		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus( GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
		// ×ボタンで左側に戻る
		m_RightFocusCom.onCancelKeyAction = delegate() {
			m_RightFocusCom.enabled	= false;
		};
		// Disabled at start so that the left list has input first.
		m_RightFocusCom.enabled	= false;
		// 左側で×を押すと元の画面に戻る
		m_FocusCom.onCancelKeyAction = delegate() {
			// Cancel on the left side moves the cursor to the back button rather than leaving the
			// window.
			m_FocusCom.SelectObject( m_BackButtonLabel.transform.parent.gameObject, false );
		};
	}
	private List<GameObject> GetFocusObjList() {
		List<GameObject> objList = new List<GameObject>();
		foreach( CreateMaterialBar mb in m_MatBarList ) {
			objList.Add( mb.gameObject );
		}

		// The back button is always the last entry, after the bars in build order.
		objList.Add( m_BackButtonLabel.transform.parent.gameObject );		// 戻るボタン

		return objList;
	}

	private List<GameObject> GetRightFocusObjList() {
		List<GameObject> objList = new List<GameObject>();

		// 右側のパネルと全く同じ順で格納する
		objList.AddRange( m_MatDispPanel.GetFocusObjList() );
		// OK comes after the material panel's own entries.
		objList.Add( m_OKButtonLabel.transform.parent.gameObject );	// OKボタン

		return objList;
	}
}
