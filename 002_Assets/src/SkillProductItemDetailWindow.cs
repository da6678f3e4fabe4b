/*
 * Shows a recipe's product items as a scrollable list of bars, with a detail panel or a 3D preview
 * for the selected item. Create instantiates the window, stores the close callback and calls
 * InfoUpdate, which builds one bar per item and selects the first. Selecting a bar goes through
 * SelectExec to DetailUpdate, which fills the labels, decides whether preview is allowed, and then
 * calls DispUpdate to switch between the detail and preview objects. The Back button and the back
 * key both report YES through the stored callback and destroy the window.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SkillProductItemDetailWindow : UiPanelControl {
	private enum Mode {
		Detail,
		Preview,
	}

	#region variable
	[SerializeField]
	private UILabel LeftTitleLabel;
	[SerializeField]
	private UILabel RightTitleLabel;
	[SerializeField]
	private UILabel DetailButtonLabel;
	[SerializeField]
	private UILabel PreviewButtonLabel;
	[SerializeField]
	private UILabel BackButtonLabel;
	[SerializeField]
	private UISlicedSprite DetailButtonBack;
	[SerializeField]
	private UISlicedSprite PreviewButtonBack;
	[SerializeField]
	private GameObject PreviewButtonObj;
	[SerializeField]
	private UIGrid Grid;
	[SerializeField]
	private UIDraggablePanel ParentDraggablePanel;
	[SerializeField]
	private GameObject DetailModeObj;
	[SerializeField]
	private GameObject DetailWindow;
	[SerializeField]
	private UILabel ItemNameLabel;
	[SerializeField]
	private UILabel ItemEffectLabel;
	[SerializeField]
	private UILabel ItemDetailLabel;
	[SerializeField]
	private UIGrid RankRoot;

	[SerializeField]
	private GameObject PreviewModeObj;
	[SerializeField]
	private AvatarPreview PreviewControl;
	[SerializeField]
	private Camera PreviewCam;
	[SerializeField]
	private UISlicedSprite PreviewBack;
	[SerializeField]
	private Transform itemIconRoot;

	/// <summary>
	/// Filled in InfoUpdate in creation order; it feeds both the selection highlight loop and the
	/// focus list.
	/// </summary>
	private List<ProductItemBar> BarList;
	private GameObject BarPrefab;

	private ItemElement[] productItems;
	/// <summary>
	/// Stays null until the first bar is selected, which InfoUpdate uses to auto-select the first
	/// bar it creates.
	/// </summary>
	private ItemElement selectEle;

	protected ItemBarCommonParts CommonParts = new ItemBarCommonParts();

	private Action<GameConstants.WindowResult> result = null;

	/// <summary>
	/// Passed to every bar together with this window's GameObject, and it names SelectExec, so the
	/// two must stay in step.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	/// <summary>
	/// Keeps its value across selections; DetailUpdate only forces it back to Detail for items that
	/// cannot be previewed.
	/// </summary>
	private Mode dispMode = Mode.Detail;

	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, -85.0f, 0.00f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 450f, 380f);

	private UIFocusableComponent m_FocusCom;
	private ItemIcon itemIcon;
	#endregion

	#region Creation
	/// <summary>
	/// The callback is stored before InfoUpdate runs, and InfoUpdate needs BarList and BarPrefab
	/// from Awake to exist already.
	/// </summary>
	public static SkillProductItemDetailWindow Create(Action<GameConstants.WindowResult> res, ItemElement[] in_productItems, string recipe_name)
	{
		SkillProductItemDetailWindow win = CommonApiBase.CreateUi("UI Root (2D)", "ui/CreateWindow/SkillProductItemDetailWindow").GetComponent<SkillProductItemDetailWindow>();

		win.result = res;

		win.InfoUpdate(in_productItems, recipe_name);

		return win;
	}
	#endregion

	#region MonoBehavior
	protected override void Awake()
	{
		base.Awake();

		this.BarList = new List<ProductItemBar>();
		this.BarPrefab = (GameObject)Resources.Load("ui/CreateWindow/ProductItemBar");
		this.BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_00_ALL_MODORU);
		this.DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_SKILLPRODUCTITEM_DETAIL_BUTTON);
		this.PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_SKILLPRODUCTITEM_PREVIEW_BUTTON);
		this.CommonParts.GetRankIcon(this.RankRoot);

		this.itemIcon = ItemIcon.Create(this.itemIconRoot);
	}

	/// <summary>
	/// Moves the preview model under PreviewModeObj and fits the preview camera to the background
	/// sprite's position and scale, then hides preview mode again after any DispUpdate from
	/// InfoUpdate.
	/// </summary>
	private void Start()
	{
		this.PreviewControl.transform.parent = this.PreviewModeObj.transform;
		this.PreviewControl.ResetRootPos();
		this.PreviewControl.ResetModelTransform();
		this.PreviewControl.ResetPreviewCamera();
		
		CommonUtil.SetPreviewCameraSetting(PreviewCam, this.PreviewControl.transform.parent.localPosition + this.PreviewBack.transform.localPosition, this.PreviewBack.transform.localScale);
		CommonUtilBase.SetActiveRecursively(this.PreviewModeObj, false);
		this.PreviewControl.UpdateDefaultCameraLocalPos();
	}
	#endregion

	#region Update
	public void InfoUpdate(ItemElement[] in_productItems, string recipe_name)
	{
		this.productItems = in_productItems;

		this.LeftTitleLabel.text = recipe_name;

		// If CreatePreUI returns null for an item, no bar is made for it, but later bars still
		// receive their array index i.
		for (int i = 0; i < this.productItems.Length; i++)
		{
			GameObject gameObject = CommonApiBase.CreatePreUI(this.BarPrefab, this.Grid.transform);

			if (gameObject != null)
			{
				// Links the bar to the parent draggable panel, so dragging a bar scrolls the list.
				UIDragPanelContents contents = gameObject.AddComponent<UIDragPanelContents> ();
				contents.draggablePanel = this.ParentDraggablePanel;
				ProductItemBar BarControll = gameObject.GetComponent<ProductItemBar>();
				BarControll.InfoUpdate(this.gameObject, SELECT_METHOD_NAME, this.productItems[i], i);
				this.BarList.Add(BarControll);
				// Only the first bar created is auto-selected; a later call keeps the current
				// selection.
				if (this.selectEle == null)
				{
					this.SelectExec(BarControll);
				}
			}
		}
		// Runs after the loop so that every new bar is in the focus list.
		this.SetFocus();
	}

	/// <summary>
	/// GetInfos reports the bar's element and index through the callback. Each bar then receives
	/// the index, for example 2 for the third bar, so it can update its background through
	/// BackColorCheck.
	/// </summary>
	private void SelectExec(ProductItemBar bar)
	{
		int index = 0;
		bar.GetInfos((ItemElement ele, int i) =>
		{ 
			this.selectEle = ele;
			index = i;
		});

		this.DetailUpdate(this.selectEle);

		foreach (ProductItemBar item in this.BarList)
		{
			item.BackColorCheck(index);
		}
	}

	public void DetailUpdate(ItemElement ele)
	{
		this.selectEle = ele;
		this.RightTitleLabel.text = ele.jpName;
		ItemNameLabel.text = ele.jpName;
		itemIcon.SetItemInfo(ele);
		this.ItemEffectLabel.text = string.Empty;
		this.ItemEffectLabel.text += ItemBagUIManager.ItemEffectGet(ele);
		string description = ele.jpDescription;
		if (description != string.Empty)
		{
			this.ItemDetailLabel.text = description + "\n";
		}
		else
		{
			this.ItemDetailLabel.text = string.Empty;
		}
		// Uses a local ItemInfo built from the element's itemNo, only to produce the status text.
		ItemInfo info = new ItemInfo(0, ele.itemNo, 1);
		this.ItemDetailLabel.text += "\n" + ItemBagUIManager.ItemStatusText(ele, info, default(ItemBagUIManager.EquipStatus), CreateWindowManager.m_inst.GetEquipElementData(), null, 0);
		// The collider is enabled only when the scaled label height exceeds the window height
		// minus 10. For example, a label 300 high in a 320-high window gives 300 <= 310, so the
		// collider stays off.
		if (this.ItemDetailLabel.relativeSize.y * this.ItemDetailLabel.transform.localScale.y <= this.DetailWindow.transform.localScale.y - 10)
		{
			this.DetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			this.DetailWindow.GetComponent<Collider>().enabled = true;
		}
		this.CommonParts.SetInfo(ele, false);

		bool is_detail_only = false;
		// Item kinds in this list get the detail view only and cannot be previewed.
		is_detail_only = (ele.itemKind == (byte)ItemElementBase.NewItemKind.USE || ele.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION ||
					 ele.itemKind == (byte)ItemElementBase.NewItemKind.QUEST || ele.itemKind == (byte)ItemElementBase.NewItemKind.ASTERISK ||
					 (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && (ele.itemsubKind == 4 || ele.itemsubKind == 42)));
		// The preview button's collider is disabled and the button is greyed with
		// OFF_BUTTON_COLOR, and the mode falls back to Detail.
		if (is_detail_only)
		{
			this.dispMode = Mode.Detail;
			this.PreviewButtonObj.GetComponent<Collider>().enabled = false;
			this.PreviewButtonBack.color = this.OFF_BUTTON_COLOR;
			this.PreviewButtonLabel.color = this.OFF_BUTTON_COLOR;
		}
		else
		{
			this.PreviewButtonObj.GetComponent<Collider>().enabled = true;
			this.PreviewButtonBack.color = Color.white;
			this.PreviewButtonLabel.color = Color.white;
		}
		this.DispUpdate();
	}

	/// <summary>
	/// The active tab gets SELECT_COLOR and the white frame sprite, and the other tab gets white
	/// and the black frame. Only one of the two mode objects is active at a time.
	/// </summary>
	private void DispUpdate()
	{
		switch (this.dispMode)
		{
		case Mode.Detail:
			this.DetailButtonBack.color = this.SELECT_COLOR;
			this.DetailButtonBack.spriteName = this.SELECT_SPRITE;
			this.PreviewButtonBack.color = Color.white;
			this.PreviewButtonBack.spriteName = this.NON_SELECT_SPRITE;
			CommonUtilBase.SetActiveRecursively(this.DetailModeObj, true);
			CommonUtilBase.SetActiveRecursively(this.PreviewModeObj, false);
			break;
		case Mode.Preview:
			this.DetailButtonBack.color = Color.white;
			this.DetailButtonBack.spriteName = this.NON_SELECT_SPRITE;
			this.PreviewButtonBack.color = this.SELECT_COLOR;
			this.PreviewButtonBack.spriteName = this.SELECT_SPRITE;
			CommonUtilBase.SetActiveRecursively(this.DetailModeObj, false);
			CommonUtilBase.SetActiveRecursively(this.PreviewModeObj, true);
			// Runs on every switch into Preview and after each new selection made while in
			// Preview, so the model always matches selectEle.
			this.PreviewControl.PreviewStart(this.selectEle);

			break;
		}
	}
	#endregion

	#region Callback
	/// <summary>
	/// Dispatch depends on the child GameObject's name, so these strings must match the object
	/// names in the prefab.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "DetailButton":
			this.dispMode = Mode.Detail;
			this.DispUpdate();
			break;
		case "PreviewButton":
			this.dispMode = Mode.Preview;
			this.DispUpdate();
			break;
		case "BackButton":
			// Throws if result is null, which only happens when the window was not built through
			// Create.
			this.result(GameConstants.WindowResult.YES);
			Destroy(this.gameObject);
			break;
		}

	}

	/// <summary>
	/// Unlike the Back button, which uses Destroy, this removes the window immediately with
	/// DestroyImmediate.
	/// </summary>
	public override void OnBackKey()
	{
		this.result(GameConstants.WindowResult.YES);
		DestroyImmediate(this.gameObject);
	}
	#endregion

	#region SetFocus
	void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(),
													UIFocusableComponent.OperationMode.Cursor,this.gameObject);

		// Pressing cancel only moves the cursor to the Back button; it does not close the window.
		this.m_FocusCom.onCancelKeyAction = () => {        
			this.m_FocusCom.SelectObject(this.BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// The order is the bars first, then the Back, Detail and Preview buttons, then the detail
	/// window. Each button is taken as its label's parent object.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> target_list = new List<GameObject>();
		foreach(ProductItemBar i in this.BarList)
		{
			target_list.Add(i.gameObject);
		}

		target_list.Add(this.BackButtonLabel.transform.parent.gameObject);
		target_list.Add(this.DetailButtonLabel.transform.parent.gameObject);
		target_list.Add(this.PreviewButtonLabel.transform.parent.gameObject);
		target_list.Add(this.DetailWindow);


		return target_list;
	}
	#endregion
}
