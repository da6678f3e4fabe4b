/*
 * Confirms a crafting recipe before it is sent to the server. The window lists each product with
 * its quantity and probability, shows one bar per material, and shows a separate detail window for
 * the selected material. Create stores the result callback and calls SetInfo. SetInfo rebuilds the
 * bars, selects the first material and builds the cursor focus list. Pressing Yes asks for
 * confirmation, then ItemCreateExec sends the recipe number with the chosen material unique IDs
 * and shows a message for each result code. Afterwards the callback gets OK and both windows are
 * destroyed. No and the back key report CANCEL and destroy them too.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CreateSkillCheckWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel YesLabel;
	[SerializeField]
	private UILabel NoLabel;
	[SerializeField]
	private UILabel	NeedMaterialTextLabel;
	[SerializeField]
	private UIGrid Grid;
	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;
	[SerializeField]
	private UILabel ProductItemLabel;
	[SerializeField]
	private UILabel ProbabilityLabel;
	[SerializeField]
	private UILabel ProductItemTextLabel;
	[SerializeField]
	private UILabel ProbabilityTextLabel;
	[SerializeField]
	private GameObject ProductDetailWindow;
	
	/// <summary>
	/// This string is passed to every bar together with this GameObject, and it names SelectExec,
	/// so renaming that method means changing this string too.
	/// </summary>
	readonly string SELECT_METHOD_NAME = "SelectExec";
	readonly float WINDOW_HALF_SIZE = 200.0f;
	List<CreateMaterialBar> barList;
	GameObject MaterialBarPrefab;
	ClientRecipesElement	m_recipe;			// 目標のレシピ
	ItemElement[]	productItemElements;
	/// <summary>
	/// This is true while ItemCreateExec runs, and OnBackKey ignores the back key during that time.
	/// </summary>
	bool isBackKey = false;
	
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// These are indexed in parallel with m_recipe.createMaterialInfos: entry i's need count is
	/// read at index i in both GetMaterialNeedCount and UsedMaterialID.
	/// </summary>
	List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;
	private CreateSelectedItemDetailWindow detailWindow;
	
	Action<GameConstants.WindowResult> result;

	public static CreateSkillCheckWindow Create( Action<GameConstants.WindowResult> res,
	                                             List<CreateItemDetailWindow.MaterialItemize> materialItemize,
	                                             ClientRecipesElement	in_recipeEle, 
	                                             ItemElement[]	productItems )
	{
		CreateSkillCheckWindow createWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/CreateWindow/CreateSkillCheckWindow").GetComponent<CreateSkillCheckWindow>();
		createWindow.result = res;
		// SetInfo uses barList and detailWindow, which Awake creates, so the prefab must come back
		// from CreateUi already active.
		createWindow.SetInfo(materialItemize, in_recipeEle, productItems);

		return createWindow;
	}

	protected override void Awake()
	{
		base.Awake ();

		TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2304 );
		YesLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2305 );
		NoLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2306 );
		ProductItemTextLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2320 );
		ProbabilityTextLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2321 );

		NeedMaterialTextLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2298 );

		MaterialBarPrefab = (GameObject)Resources.Load("ui/CreateWindow/CreateMaterialBar");

		barList = new List<CreateMaterialBar>();
		
		// The detail window is a separate UI object, so each closing path destroys it explicitly
		// alongside this window.
		detailWindow = CreateSelectedItemDetailWindow.Create();
	}

	public void SetInfo(List<CreateItemDetailWindow.MaterialItemize> materialItemize,
	                    ClientRecipesElement in_recipe, 
	                    ItemElement[] in_productItems )
	{
		// Old bars are removed and both labels are cleared because SetProductLabels appends with
		// +=. Without this, calling SetInfo again would duplicate the bars and the product text.
		DeleteBar();
		ProductItemLabel.text = string.Empty;
		ProbabilityLabel.text = string.Empty;
		
		m_recipe = in_recipe;
		MaterialItemizeList = materialItemize;
		productItemElements = in_productItems;

		// 製作アイテムの情報設定
		SetProductLabels();
		
		// Index i becomes the bar's index, which SelectExec receives back and uses to read both
		// MaterialItemizeList and createMaterialInfos.
		for( int i = 0 ; i < materialItemize.Count ; ++ i )
		{
			CreateMaterialBar(MaterialItemizeList[i].materialItemElement, MaterialItemizeList[i].allNum, i);
		}
		
		Grid.Reposition();

		// Selecting material 0 fills the detail window and sets the bar highlight before the user
		// acts.
		SelectExec(0);

		// Focus is built after the bars exist, because the focus list includes every bar.
		SetFocus();
	}

	private void SetProductLabels()
	{
		// Product entries are read in parallel with createProductInfos. A fixed quantity shows as
		// "5", and a range from 3 to 5 shows as "3～5".
		for( int i = 0 ; i < productItemElements.Length ; ++ i )
		{
			int height = Mathf.FloorToInt (this.ProductItemLabel.relativeSize.y);
			ClientRecipesElement.CreateProductInfo product = m_recipe.createProductInfos[i];
			string num = product.min_num == product.max_num ? product.min_num.ToString() : (product.min_num + "～" + product.max_num);

			ProductItemLabel.text += productItemElements[i].jpName + "×" + num + "\n";
			ProbabilityLabel.text += product.probability + "%\n";

			// heightDiff is the number of lines this entry added to the name label. If a name
			// wraps onto 3 lines, heightDiff is 3, so 2 extra newlines are appended to the
			// probability label. Its next percentage then lines up with the next name, and a
			// one-line entry adds none.
			int heightDiff = Mathf.FloorToInt (this.ProductItemLabel.relativeSize.y) - height;
			if (heightDiff >= 2)
			{
				for (int i2 = 0; i2 < heightDiff - 1; ++i2)
				{
					ProbabilityLabel.text += "\n";
				}
			}
		}
		
		// The collider uses the same rule as the detail window: it is enabled only when the text
		// exceeds the window height minus 10.
		if (this.ProductItemLabel.relativeSize.y * this.ProductItemLabel.transform.localScale.y <= this.ProductDetailWindow.transform.localScale.y - 10.0f)
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	private void CreateMaterialBar(ItemElement ele, int haveItemNum, int index)
	{
		GameObject obj = CommonApiBase.CreatePreUI (MaterialBarPrefab, this.Grid.transform);
		
		// If instantiation fails, no bar is created or added to barList.
		if (obj != null)
		{
			// This links the bar to the scroll view, so dragging a bar scrolls the material list.
			UIDragPanelContents contents = obj.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = this.parentDraggablePanel;
			CreateMaterialBar bar = obj.GetComponent<CreateMaterialBar>();
			
			int needCount = GetMaterialNeedCount(index);
			// Only the first chosen entry of each material is looked up. The unlock flag is set
			// when that entry exists and either names a character for an equip-level unlock or
			// counts as enhanced.
			var bag = CreateWindowManager.m_inst.GetItemInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
			var hasUnlock = 
				bag != null &&
				(CommonUtil.GetUnlockEquipLvItemCharaName(bag.GetValueOrDefault()) != String.Empty || CommonUtil.GetItemTypeEnhanced(bag.GetValueOrDefault()));
			bar.SetInfo( this.gameObject, SELECT_METHOD_NAME, ele, index, needCount, haveItemNum, WINDOW_HALF_SIZE, hasUnlock);

			// Weapon and armor bars also get per-item unique info for that first entry, plus how
			// many entries were chosen.
			if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
			{
				CreateMaterialSelectWindow.WeaponItemInfo info = new CreateMaterialSelectWindow.WeaponItemInfo();
				info.bag = bag.Value;
				info.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
				bar.SetWeaponInfo(info, ele, MaterialItemizeList[index].materialInfos.Count);
			}
			else if (ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
				CreateMaterialSelectWindow.ArmorItemInfo info = new CreateMaterialSelectWindow.ArmorItemInfo();
				info.bag = bag.Value;
				info.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
				bar.SetArmorInfo(info, ele, MaterialItemizeList[index].materialInfos.Count);
			}
			barList.Add(bar);
		}
	}

	private void DeleteBar()
	{
		if(barList != null)
		{
			for(int i = 0 ; i < barList.Count ; i++)
			{
				// DestroyImmediate removes the old bars at once, so Grid.Reposition in the same
				// SetInfo call lays out only the new ones.
				DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	private int GetMaterialNeedCount(int index)
	{
		return m_recipe.createMaterialInfos[index].need_count;
	}
	
	/// <summary>
	/// Weapons and armor are shown through the unique-ID lookup, so the specific owned piece is
	/// described. Other materials are shown from master data. Each bar then updates its background
	/// for the selected index.
	/// </summary>
	public void SelectExec(int in_no)
	{
		ItemElement ele = MaterialItemizeList[in_no].materialItemElement;
		if (ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || 
		    ele.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			detailWindow.SetInfo(ele, MaterialItemizeList[in_no].materialInfos[0].uniqueID);
		}
		else
		{
			detailWindow.SetInfo(ele);
		}

		foreach (var bar in barList)
		{
			bar.BackColorCheck(in_no);
		}
	}
	
	/// <summary>
	/// For each material, chosen entries are taken in order until their summed counts reach the
	/// need count. For example, with a need of 5 and entry counts of 3, 3 and 2, the sum runs 3
	/// then 6, so only the first two IDs are sent.
	/// </summary>
	private long[] UsedMaterialID()
	{
		var ret = new List<long>();
		for( int i = 0 ; i < MaterialItemizeList.Count ; ++ i )
		{
			var num = 0;
			foreach (var materialInfo in MaterialItemizeList[i].materialInfos)
			{
				if (num >= m_recipe.createMaterialInfos[i].need_count)
				{
					break;
				}
				num += materialInfo.num;
				ret.Add(materialInfo.uniqueID);
			}
		}
		return ret.ToArray();
	}

	/// <summary>
	/// The request callback fills resPacket, which is read only after CreationStart has been
	/// awaited. Any result without its own case falls to the default branch and its generic OK
	/// window.
	/// </summary>
	private IEnumerator ItemCreateExec()
	{
		isBackKey = true;
		CreationResponsePacket resPacket = null;
		long[]	usedID = UsedMaterialID();
		yield return CommonApi.CreationStart(
			(CreationResponsePacket res) => { resPacket = res; },
		                                     false,
		                                     m_recipe.recipe_no,
		                                     usedID);

		switch( resPacket.result )
		{
		case ServerApiResult.ServerCreationProductionFailure: // 合成に失敗した場合
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2302 ),
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2319 )
			);
			break;


		case ServerApiResult.ServerCreationFastFailure: // 早い物勝ちのアイテムとして自分が作成に失敗した場合
			ItemElement ele = GlobalResources.instance.itemData.find(resPacket.item_no);
			if(ele != null)
			{
				Chat.AddSystemMessage(string.Format( StringTable.GetStringTable( StringTable.TableData.SystemMessage2317 ),  ele.jpName));
			}
			else
			{
				Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.SystemMessage1176));
			}
			
			// The unique IDs of every chosen entry from materials flagged as shortcut items are
			// gathered for one shortcut update. The update is skipped when none are flagged.
			List<long> itemNoList = new List<long>();
			
			foreach (var itemize in MaterialItemizeList)
			{
				if (itemize.materialItemElement.isShortCut == 1)
				{
					foreach (var info in itemize.materialInfos)
					{
						itemNoList.Add(info.uniqueID);
					}
				}
			}
			
			if (itemNoList.Count > 0)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(itemNoList.ToArray());
			}
			break;

		case ServerApiResult.ServerCreationStockLack: // 早い物勝ちのアイテムとして材料が足りない場合
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2302 ),
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2319 )
			);
			break;

		case ServerApiResult.ServerCreationStockOver: // 時間切れで作成できない
			// This is the only case that removes the connect dialog before showing its message.
			CommonUtilBase.DeleteConnectDialog();
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2302 ),
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2356 )
			);
			break;

		default:
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable( StringTable.TableData.SystemMessage2302 ),
				StringTable.GetStringTable( StringTable.TableData.SystemMessage1176 )
			);
			break;
		}

		// The back key is accepted again only after every message window has been dismissed.
		isBackKey = false;
		yield break;
	}
	
	/// <summary>
	/// The active state is set on each direct child and its descendants, while this object's own
	/// active state is left as it was.
	/// </summary>
	private void WindowOnOff(bool enable)
	{
		for (int i = 0; i < this.transform.childCount; i++) 
		{
			GameObject childObject = this.transform.GetChild(i).gameObject;
			
			
			CommonUtilBase.SetActiveRecursively (childObject, enable);
		}
	}
	
	public override void OnChildClick (GameObject component)
	{	

		// The click runs as a coroutine because the Yes path waits on a dialog and on the server
		// request.
		StartCoroutine( OnClickTask( component ) );
	}
	
	
	private IEnumerator OnClickTask(GameObject component)
	{
		// Only these two button names are handled. A click on any other child does nothing.
		switch(component.name)
		{
		case "YesButton" :
				{
					bool yes_no_Flag = false;
					string msg = StringTable.GetStringTable (StringTable.TableData.SystemMessage2313);

					// The confirmation text changes when the first product is an equippable item.
					// Otherwise the default message stays.
					if (m_recipe.createProductInfos.Length > 0)
					{
						var item = GlobalResources.instance.itemData.find(m_recipe.createProductInfos[0].item_no);
						if (item != null && item.isEquipItem)
						{
							msg = StringTable.GetStringTable( StringTable.TableData.SystemMessage2345 );
						}
					}

					yield return GuildManager.CreateYesNoWindowTask((bool flag) => { yes_no_Flag = flag; }
					                        , StringTable.GetStringTable( StringTable.TableData.SystemMessage2304 )
					                        , msg
	                     );
					
					if(yes_no_Flag)
					{
						// OK is reported once ItemCreateExec finishes, whatever result code the
						// server returned. Declining the yes/no dialog leaves this window open.
						yield return ItemCreateExec();
						
						result( GameConstants.WindowResult.OK );
						
						Destroy(detailWindow.gameObject);
						Destroy(this.gameObject);
						
					}
				}
			break;
		case "NoButton" :
				result( GameConstants.WindowResult.CANCEL );
				
				Destroy(detailWindow.gameObject);
				Destroy(this.gameObject);
	
			break;
		}
		
		yield break;
	}
	
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists or a creation request is running.
		// Otherwise it acts like the No button.
		if (OverlayUiPanelControl.isExist || isBackKey)
		{
			return;
		}

		result (GameConstants.WindowResult.CANCEL);
		
		Destroy(detailWindow.gameObject);
		Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		List<GameObject> focusList = new List<GameObject>();

		// The cursor order is the product window, each material bar, then Yes and No, followed by
		// the detail window's info panel.
		focusList.AddRange( GetFocusObjList() );
		focusList.AddRange( detailWindow.GetFocusObjList() );
		
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( 
			focusList.ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			gameObject
		);
		
		// The cancel key moves the cursor to the No button instead of closing the window directly.
		m_FocusCom.onCancelKeyAction = () => 
		{
			m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject, false);
		};
	}
	
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusList = new List<GameObject>();
		
		focusList.Add(this.ProductDetailWindow);

		foreach (CreateMaterialBar bar in barList)
		{
			focusList.Add(bar.gameObject);
		}
		
		focusList.Add(this.YesLabel.transform.parent.gameObject);
		focusList.Add(this.NoLabel.transform.parent.gameObject);
		
		return focusList;
	}
}
