/*
 * Shows a scrollable list of target items, shows details for the one the player picks, and asks
 * the server to apply an element upgrade that uses a consumed item. Create instantiates the prefab
 * and passes data to Init, which relies on the lookup dictionaries that Awake built when the
 * prefab was instantiated. Start then builds one bar per target, auto-selects the first selectable
 * bar and sets up two focus groups: the item list on the left and the detail panel on the right.
 * Confirming the upgrade runs UpgradeTask, which reports OK through the stored callback once the
 * result dialog closes. Closing or pressing back reports CANCEL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementUpgradeWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_LeftTitleLabel				= null;
	[SerializeField]
	private UILabel m_RightTitleLabel				= null;
	[SerializeField]
	private UILabel m_CloseButtonLabel				= null;
	[SerializeField]
	private UILabel m_UpgradeButtonLabel			= null;
	[SerializeField]
	private UILabel m_TextLabel						= null;
	[SerializeField]
	private UILabel m_MessageTextLabel				= null;
	[SerializeField]
	private DispItemBarBase m_DispItemBar			= null;
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel			= null;
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel	= null;

	private List<ItemInfoBar> m_BarList				= null;
	private GameObject m_BarPrefab					= null;
	private ItemInfoBar m_SelectBar					= null;
	[SerializeField]
	private UIViewport	m_UIEffectCamera		= null;

	private InventoryListResponsePacket.Bag m_UsedItem;
	private InventoryListResponsePacket.Bag[] m_TargetItems = null;
	/// <summary>
	/// Stays null until a bar is first selected; UpgradeTask reads its Value, so an upgrade needs a
	/// selection.
	/// </summary>
	private InventoryListResponsePacket.Bag? m_SelectItem = null;
	private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList		= null;
	private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList		= null;
	private ItemDescription.ItemDescInfo m_ItemDescInfo;
	/// <summary>
	/// Elapsed time for the attribute display; DetailUpdate resets it to zero whenever a new
	/// description arrives.
	/// </summary>
	private float m_AttDeltaTime = 0f;
	private EquipListResponsePacket m_eqListPacket = null;

	private readonly string SELECT_METHOD_NAME		= "SelectExec";
	private readonly Vector3 DEFAULT_DETAIL_PANEL_POS	= new Vector3(260, 35, 0f);
	private readonly Vector4 DEFAULT_DETAIL_PANEL_CLIPRANGE	= new Vector4(0f, 0f, 450, 260f);
	private UIFocusableComponent m_LeftFocusCom	= null;
	private UIFocusableComponent m_RightFocusCom	= null;

	public static ElementUpgradeWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag usedItem, InventoryListResponsePacket.Bag []targets,
		CommonUtilBase.WeaponUniqueInfos []weapons, CommonUtilBase.ClothUniqueInfos []cloths, EquipListResponsePacket eqListPacket    ) {

		// The window is parented under the 2D UI root, the same root Awake searches for the
		// camera.
		ElementUpgradeWindow window = CommonApiBase.CreateUi("UI Root (2D)",
			"ui/ElementGranrWindow/ElementUpgradeWindow").GetComponent<ElementUpgradeWindow>();

		window.Init(res, usedItem, targets, weapons, cloths, eqListPacket );
		return window;
	}

	private Action<GameConstants.WindowResult> m_Result = null;

	private void Init(Action<GameConstants.WindowResult> res,
		InventoryListResponsePacket.Bag usedItem, InventoryListResponsePacket.Bag []targets,
		CommonUtilBase.WeaponUniqueInfos []weapons, CommonUtilBase.ClothUniqueInfos []cloths, EquipListResponsePacket eqListPacket )
	{

		m_Result				= res;
		m_UsedItem				= usedItem;
		m_TargetItems			= targets;
		m_eqListPacket			= eqListPacket;

		// Each target is searched among the weapons by unique number and, if not found, among the
		// cloths. Both dictionaries are keyed by that unique number, which InfoUpdate uses later
		// to read them back.
		for (int i = 0; i < m_TargetItems.Length; i++) {
			var weaponitem	= Array.FindIndex (weapons, item => m_TargetItems [i].itemUniqueNo == item.wepPacket.inUniqueNo);
			if (weaponitem >= 0) {
				m_WeaponUniqueInfoList.Add( m_TargetItems [i].itemUniqueNo, weapons [weaponitem]);
			} else {
				weaponitem	= Array.FindIndex (cloths, item => m_TargetItems [i].itemUniqueNo == item.clothPacket.inUniqueNo);
				m_ClothUniqueInfoList.Add(m_TargetItems [i].itemUniqueNo, cloths [weaponitem]);
			}
		}
	}


	protected override void Awake(){
		base.Awake();

		// Initialize
		m_BarList				= new List<ItemInfoBar>();
		// The bar prefab is loaded once here and instantiated per target in InfoUpdate.
		m_BarPrefab				= Resources.Load( "ui/ElementGranrWindow/ElementGranrItemBar") as GameObject;

		m_WeaponUniqueInfoList	= new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList	= new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		m_LeftTitleLabel.text		= StringTable.GetStringTable(  
			StringTable.TableData.ELEMENT_UI_AME01_05  );
		m_RightTitleLabel.text		= StringTable.GetStringTable(  
			StringTable.TableData.SYS_GENERAL_BUTTON_CHOICE);

		m_CloseButtonLabel.text		= StringTable.GetStringTable(  
			StringTable.TableData.SYS_GENERAL_BUTTON_BACK);
		m_UpgradeButtonLabel.text	= StringTable.GetStringTable(  
			StringTable.TableData.ELEMENT_UI_AME01_05);
		m_TextLabel.text			= StringTable.GetStringTable(  
			StringTable.TableData.ELEMENT_UI_AME01_08);

		m_MessageTextLabel.text		= StringTable.GetStringTable(  
			StringTable.TableData.ELEMENT_UI_AME01_12);

		GameObject obj				= GameObject.Find( "UI Root (2D)"  );
		if( obj != null ){
			Transform cameraTransform	= obj.transform.Find( "Camera"  );
			if( cameraTransform != null ){
				Camera baseCamera			= cameraTransform.gameObject.GetComponent< Camera >();
				m_UIEffectCamera.sourceCamera	= baseCamera;
				// Scales the effect viewport to the base camera's visible extent. For example,
				// orthographicSize 1 with a viewport height of 0.5 gives a fullSize of 2.
				m_UIEffectCamera.fullSize	= baseCamera.orthographicSize / baseCamera.rect.height;
			}

		}

		// Clicks reported by the scroll panel take the same path as selecting a bar directly.
		m_ScrollBarPanel.BarClickFunc	= ( GameObject bar ) => {
			ClickBar( bar );
		};
	}

	private void Start(){

		// InfoUpdate must run before SetFocus, because GetLeftFocusObjList builds the left focus
		// group from m_BarList.
		InfoUpdate();
		SetFocus();

		UIFocusManager.RequestFocus( m_LeftFocusCom );
    }

	private void Update() {
		// Advances the attribute display each frame, using the info stored by the latest
		// DetailUpdate callback.
		ItemDescription.AttributeTimeUpdate( ref m_ItemDescInfo, ref m_AttDeltaTime, m_ItemDescPanel.Desc );
	}

	private void InfoUpdate(){

		foreach (var bag in m_TargetItems) {
			var bar	= CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab , true);
			if (bar != null) {
				ItemInfoBar script			= bar.GetComponent<ItemInfoBar>();
				ItemElement itemEle = GlobalResources.instance.itemData.find(bag.itemNo);
	
				bar.transform.SetLocalPosZ(0.0f);
				script.SetBag( bag );
	
				// Weapons and armor draw their details from the dictionaries filled in Init. Other
				// kinds show only their name.
				if( itemEle.itemKind == (int)ItemElementBase.NewItemKind.WEAPON ){
					script.IsEquip		= true;
					script.BuffEffectLayer	= AvabelLayerMask.inst.UI_EFFECT;
	
					script.SetWeaponInfo (m_WeaponUniqueInfoList[bag.itemUniqueNo], true);
				} else if( itemEle.itemKind == (int)ItemElementBase.NewItemKind.ARMOR ){
					script.IsEquip		= true;
					script.BuffEffectLayer	= AvabelLayerMask.inst.UI_EFFECT;
	
					script.SetArmorInfo (m_ClothUniqueInfoList[bag.itemUniqueNo], true);
				} else {
					script.SetLabel( itemEle.jpName, string.Empty );
				}

				m_ScrollBarPanel.AddBar( bar.gameObject );

				m_BarList.Add( script );

				// The first bar that ClickBar accepts becomes the initial selection. Off-mode bars
				// are rejected, so m_SelectItem stays null and the check repeats on the next bar.
				if (m_SelectItem == null) {
					ClickBar (bar);
				}
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}

	private void ClickBar( GameObject obj ){

		if( obj == null ){
			return;
		}
		ItemInfoBar script	= obj.GetComponent<ItemInfoBar>();
		// Bars in off mode cannot be selected.
		if( script == null || script.IsOffMode ){
			return;
		}

		// Removes the highlight from the previous selection so that only one bar is highlighted.
		if (m_SelectBar != null) {
			m_SelectBar.ChangeColor (false);
		}
		script.ChangeColor (true);
		m_SelectItem	= script.Bag;
		m_SelectBar		= script;
		DetailUpdate (script.Bag);
	}

	private void DetailUpdate( InventoryListResponsePacket.Bag item ){
		// The connect dialog stays up until the description callback below deletes it.
		CommonUtilBase.CreateConnectDialog();
		ItemElement ele	= GlobalResources.instance.itemData.find(item.itemNo);

		ItemElementBase.NewItemKind type	= (ItemElementBase.NewItemKind)ele.itemKind;

		// OnChildClick reuses this title as the target name in the confirmation message.
		m_RightTitleLabel.text	= ele.jpName;

		//装備比較用にする
		if (m_eqListPacket != null) {

			// Array.FindIndex returns -1 when the selected item is not in the equip list, so the
			// comparison index is -1 for unequipped items.
			int eqListItemIndex = Array.FindIndex( m_eqListPacket.inEquipItemList, eq_uid => item.itemUniqueNo == eq_uid );
			ItemDescription.CompareEquipSite = eqListItemIndex;
		}

		StartCoroutine ( ItemDescription.SetDescription (item, 0, 
			(ItemDescription.ItemDescInfo arg1) =>
				{

					m_ItemDescInfo 						= arg1;
					m_AttDeltaTime 						= 0.0f;
					m_ItemDescPanel.DescText 			= arg1.desc;
					m_DispItemBar.NameLabel.text		= arg1.name;
					m_DispItemBar.ParamLabel.text		= arg1.param;
					m_DispItemBar.ElementIconPath		= arg1.attIconName;
					m_DispItemBar.CommonParts.SetDescription (arg1);
					m_DispItemBar.SetItemIcon( ele );
					CommonUtilBase.DeleteConnectDialog();
				}, false, true) );
	}
	private IEnumerator UpgradeTask(){
		CommonUtilBase.CreateConnectDialog();
		// Defaults to NET_ERROR, so the failure messages are shown if the callback never sets a
		// result.
		ServerApiResult s_res	= ServerApiResult.NET_ERROR;
		// Sends the selected target's unique number together with the item number of the consumed
		// item.
		yield return CommonApi.WeaponElementStr( ( ServerApiResult res ) => {
			s_res	= res;
		},  m_SelectItem.Value.itemUniqueNo, 
			m_UsedItem.itemNo );

		CommonUtilBase.DeleteConnectDialog();

		// Success and failure show different messages, but both report OK and destroy the window
		// when the dialog is dismissed.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK) {
			OkWindowExec.Create ((bool res) => {

				m_Result( GameConstants.WindowResult.OK );
				Destroy (gameObject);
			}, StringTable.GetStringTable (StringTable.TableData.ELEMENT_UI_AME01_14),
				StringTable.GetStringTable (StringTable.TableData.ELEMENT_UI_AME01_15));
		} else {
			OkWindowExec.Create ((bool res) => {
				m_Result (GameConstants.WindowResult.OK);
				Destroy (gameObject);
			}, StringTable.GetStringTable (StringTable.TableData.ELEMENT_UI_AME01_16),
				StringTable.GetStringTable (StringTable.TableData.ELEMENT_UI_AME01_17));
		}

		// Hides the window while the result dialog is open; the dialog callback destroys it
		// afterwards.
		gameObject.SetActive (false);
	}

	public override void OnChildClick(GameObject component){
		switch (component.name) {
		case "UpgradeButton":
			// The confirmation text includes the consumed item's name and the selected target's
			// name. The upgrade starts only if the player answers yes.
			ItemElement ele = GlobalResources.instance.itemData.find(m_UsedItem.itemNo);
			YesNoExec.Create ((bool y_res) => {
				if (y_res) {
					StartCoroutine (UpgradeTask ());
				}
			}, StringTable.GetStringTable (StringTable.TableData.ELEMENT_UI_AME01_05), 
				string.Format(StringTable.GetStringTable (StringTable.TableData
				.ELEMENT_UI_AME01_11), ele.jpName, m_RightTitleLabel.text))
				.SetPivot( UIWidget.Pivot.Left );
			break;
		case "CloseButton":
			m_Result( GameConstants.WindowResult.CANCEL );
			Destroy (gameObject);
			break;
		default:
			break;
		}
	}

	public override void OnBackKey(){
		// Back is ignored while an overlay is open, such as the confirmation or result dialog, so
		// the window isn't closed underneath it.
		if( OverlayUiPanelControl.isExist ){
			return;
		}
			
		m_Result( GameConstants.WindowResult.CANCEL );
		Destroy (gameObject);
	}

	private void SetFocus()
	{
		m_LeftFocusCom	= UIFocusableComponent.CreateAndSetFocus( GetLeftFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, gameObject );
		// Submitting on an item bar moves focus to the detail panel. Submitting on other left-side
		// objects, such as the close button, does not move focus.
		m_LeftFocusCom.onSubmitKeyAction	= ( GameObject obj ) =>
		{
			if( obj != null && obj.name == "ElementGranrItemBar" )
			{
				UIFocusManager.RequestFocus( m_RightFocusCom );
			}
		};

		m_RightFocusCom	= UIFocusableComponent.CreateAndSetFocus( GetRightFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor, gameObject );
		// Cancelling on the right side returns focus to the list and places the cursor back on the
		// selected bar.
		m_RightFocusCom.onCancelKeyAction	= () =>
		{
			UIFocusManager.RequestFocus( m_LeftFocusCom );
			if( m_SelectBar != null )
			{
				m_LeftFocusCom.SelectObject( m_SelectBar.gameObject, false );
			}
		};
	}

	public List<GameObject> GetLeftFocusObjList()
	{
		List<GameObject>	list	= new List<GameObject>();

		foreach( var script in m_BarList )
		{
			list.Add( script.gameObject );
		}
		// The close button is the label's parent object, placed after all item bars in the focus
		// order.
		list.Add( m_CloseButtonLabel.transform.parent.gameObject );

		return list;
	}

	public List<GameObject> GetRightFocusObjList()
	{
		List<GameObject>	list	= new List<GameObject>();

		// The description panel's focusable objects come first and the upgrade button last, again
		// taken as the label's parent.
		list.AddRange( m_ItemDescPanel.GetFocusObjList() );
		list.Add( m_UpgradeButtonLabel.transform.parent.gameObject );

		return list;
	}
}
