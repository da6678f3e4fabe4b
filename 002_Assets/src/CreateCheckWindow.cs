/*
 * Shows a confirmation window before crafting: the recipe's products with quantity ranges and
 * probabilities, the cost next to the player's money, and one bar per material with its needed and
 * owned counts. Create instantiates the prefab, stores the result callback and calls SetInfo,
 * which relies on Awake having already created barList, the bar prefab and the companion detail
 * window. Tapping a bar calls SelectExec, which fills the detail window with that material. Yes
 * asks for confirmation, then ItemCreateExec sends the chosen material IDs to the server and, on
 * success, opens a success window whose answer goes to the callback. No, the back key and the
 * success window each report to the callback and destroy both this window and the detail window.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/**************************************************************
* 生成を行う直前の確認ウィンドウUI
* 素材と生成物の確認行う
* 素材は所持数も表示する
* 
* バーをタッチすると、素材のStetus表示する横ポップが出てくる
* 下のYES、NOボタンで生成開始か、それとも生成しないでメニューに戻るか決める
* 
**************************************************************/
public class CreateCheckWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel; //ウィンドウの先頭にあるタイトルラベル
	[SerializeField]
	private UILabel CostLabel; //生成に必要なコスト
	[SerializeField]
	private UILabel YesLabel; //YESのラベル部分
	[SerializeField]
	private UILabel NoLabel; //NOのラベル部分
	[SerializeField]
	private UILabel CostTextLabel; //生成コストのテキスト
	[SerializeField]
	private UILabel UnitLabel; //生成コストの単位
	[SerializeField]
	private UILabel NeedMaterialTextLabel; //必要素材テキストのラベル
	[SerializeField]
	private UIGrid Grid; //素材バーを並べるグリッド
	[SerializeField]
	private UIDraggablePanel parentDragablePanel; //ドラック親のパネル
	[SerializeField]
	private UILabel ProductItemLabel; //生成物のテキストラベル
	[SerializeField]
	private UILabel ProbabilityLabel; //生成物の確率テキスト
	[SerializeField]
	private UILabel ProductItemTextLabel; //生成物
	[SerializeField]
	private UILabel ProbabilityTextLabel; //確率
	[SerializeField]
	private GameObject ProductDetailWindow; //生成物の詳細を表示するポップ
	[SerializeField]
	private UILabel playerMoneyLabel;
	[SerializeField]
	private UILabel playerMoneyTextLabel; //所持金の左にあるテキスト
	[SerializeField]
	private UILabel playerMoneyUnitLabel;
	private List<CreateMaterialBar> barList; //素材バーのリスト
	private GameObject MaterialBarPrefab; //素材バー
	private ClientRecipesElement m_recipe; //生成レシピ
	private ItemElement[] productItemElements; //生成物のアイテム要素
	/// <summary>
	/// Set to true while ItemCreateExec runs and reset when it finishes, so OnBackKey cannot close
	/// the window during the server request.
	/// </summary>
	private bool isBackKey;

	/// <summary>
	/// One entry per recipe material, in the same order as m_recipe.createMaterialInfos and the
	/// bars, so the same index addresses all three.
	/// </summary>
	private List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;

	/// <summary>
	/// Handed to each bar together with this object so that a bar can call SelectExec by name with
	/// its own index.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly float WINDOW_HALF_SIZE = 200f;

	/// <summary>
	/// Created in Awake as a separate object, so every path that closes this window also destroys
	/// it.
	/// </summary>
	private CreateSelectedItemDetailWindow detailWindow;
	private System.Action<GameConstants.WindowResult> result;
	private UIFocusableComponent m_FocusCom;

	public static CreateCheckWindow Create(System.Action<GameConstants.WindowResult> res, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ClientRecipesElement in_recipeEle, ItemElement[] productItems)
	{
		CreateCheckWindow retMono = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateNpcCheckWindow").GetComponent<CreateCheckWindow>();
		retMono.result = res;
		// result is assigned before SetInfo runs, so every closing path can call it.
		retMono.SetInfo(materialItemize, in_recipeEle, productItems);
		return retMono;
	}

	protected override void Awake()
	{
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateCheckWindow);
		YesLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateCheckYes);
		NoLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateCheckNo);
		ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CheckCreateItem);
		ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CheckProbability);
		NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CheckNeedMaterial);
		playerMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ShopKeeperHad);

		// The prefab is loaded once here and instantiated by CreateMaterialBar for each material.
		MaterialBarPrefab = Resources.Load("ui/CreateWindow/CreateMaterialBar") as GameObject;
		barList = new List<CreateMaterialBar>();

		// detailWindow must exist before SetFocus, which adds its focus objects; barList is still
		// empty at this point, so the focus list gets the product popup and the Yes and No buttons
		// but no bars.
		detailWindow = CreateSelectedItemDetailWindow.Create();
		SetFocus();
	}

	//渡された情報から表示設定
	public void SetInfo(List<CreateItemDetailWindow.MaterialItemize> materialItemize, ClientRecipesElement in_recipe, ItemElement[] in_productItems)
	{
		// Removing the old bars first means a repeated SetInfo call replaces the bars instead of
		// appending to them.
		DeleteBar();

		m_recipe = in_recipe;
		MaterialItemizeList = materialItemize;

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateCheckWindow);
		YesLabel.text = StringTable.GetStringTable(StringTable.TableData.CreateCheckYes);
		CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CreatorCost);
		UnitLabel.text = "G";
		CostLabel.text = CommonUtil.GetTextOfMoneyAmount(m_recipe.create_cost);

		// 所持金セット
		var playerChara = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>();
		int playerMoney = playerChara.playerStatus.money;
		playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(playerMoney);

		// Both labels are cleared because SetProductLabels builds them up with +=.
		ProductItemLabel.text = string.Empty;
		ProbabilityLabel.text = string.Empty;
		productItemElements = in_productItems;
		SetProductLabels();
		for (int ii = 0; ii < materialItemize.Count; ++ii)
		{
			CreateMaterialBar(MaterialItemizeList[ii].materialItemElement, MaterialItemizeList[ii].allNum, ii);
		}

		Grid.Reposition();
		// Selects the first material so the detail window and bar colours start in a consistent
		// state; an empty material list makes index 0 throw.
		SelectExec(0);
	}

	/// <summary>
	/// Returns the rank caption plus itemLv for weapons and for armour that is neither accessory
	/// nor jewel; every other item gets an empty string, so no rank appears after its name.
	/// </summary>
	private string GetItemRankText(ItemElement material)
	{
		if ((ItemElementBase.NewItemKind)material.itemKind == ItemElementBase.NewItemKind.WEAPON ||
			((ItemElementBase.NewItemKind)material.itemKind == ItemElementBase.NewItemKind.ARMOR &&
			(ItemElementBase.NewItemSubKind)material.itemsubKind != ItemElementBase.NewItemSubKind.ACCESSORY &&
			(ItemElementBase.NewItemSubKind)material.itemsubKind != ItemElementBase.NewItemSubKind.JEWEL))
		{
			return StringTable.GetStringTable(StringTable.TableData.CreateItemGenerationRank) + material.itemLv;
		}
		return string.Empty;
	}

	//生成物のラベルをリサイズしながらセットする
	private void SetProductLabels()
	{
		// Products are paired by index with m_recipe.createProductInfos, so both arrays must be in
		// the same order.
		for (int ii = 0; ii < productItemElements.Length; ++ii)
		{
			int baseHeight = Mathf.FloorToInt(ProductItemLabel.relativeSize.y);

			var itemInfo = GlobalResources.instance.itemData.find(productItemElements[ii].itemNo);
			var createInfo = m_recipe.createProductInfos[ii];
			// A fixed amount shows a single number (min 2, max 2 gives "2"); otherwise a range
			// (min 1, max 3 gives "1～3").
			var minMaxTxt = createInfo.min_num == createInfo.max_num ? createInfo.min_num.ToString() : createInfo.min_num + "～" + createInfo.max_num;

			ProductItemLabel.text += productItemElements[ii].jpName + GetItemRankText(itemInfo) + "×" + minMaxTxt + "\n";
			ProbabilityLabel.text += createInfo.probability + "%\n"; //同じサイズ分、TextをつけるとLabelが同じサイズになるので見た目が整然とする

			// rel is how many lines the product label grew. If a long name wraps so the label
			// grows by 3, rel is 3 and rel - 1 = 2 extra newlines are added; together with the
			// probability's own newline, the next probability lines up with the next product.
			int rel = Mathf.FloorToInt(ProductItemLabel.relativeSize.y) - baseHeight;
			if (rel >= 2) //2行は追加しないと1行ずつ増えて見づらい
			{
				for (int jj = 0; jj < rel - 1; ++jj)
				{
					ProbabilityLabel.text += "\n"; //改行ずつつけると確率が下にずれる
				}
			}
		}

		// The popup's collider is enabled only when the scaled text height is more than the
		// popup's y scale minus 10; otherwise the popup cannot be touched.
		if (ProductItemLabel.relativeSize.y * ProductItemLabel.transform.localScale.y <= ProductDetailWindow.transform.localScale.y - 10)
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	//素材のバーを生成
	private void CreateMaterialBar(ItemElement ele, int havItemNum, int index)
	{
		GameObject obj = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);
		if (obj != null)
		{
			// Attaching UIDragPanelContents lets a drag that starts on a bar scroll the parent
			// draggable panel.
			UIDragPanelContents contents = obj.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = parentDragablePanel;

			var mActionBar = obj.GetComponent<CreateMaterialBar>();
			var neededNum = GetMaterialNeedCount(index);
			// Unique info is always taken from the first listed entry of this material; nextID is
			// nullable and can be null.
			var nextID = CreateWindowManager.m_inst.GetItemInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
			// The bar is marked as an unlock item when the item has a character name for an
			// equip-level unlock or counts as enhanced.
			var isUnLockItem = nextID != null && (CommonUtil.GetUnlockEquipLvItemCharaName(nextID.Value) != string.Empty || CommonUtil.GetItemTypeEnhanced(nextID.Value));
			mActionBar.SetInfo(this.gameObject, this.SELECT_METHOD_NAME, ele, index, neededNum, havItemNum, WINDOW_HALF_SIZE, isUnLockItem);

			// Only weapons and armour also get their unique effect info and the number of listed
			// entries; other kinds just keep the basic bar.
			if ((ItemElementBase.NewItemKind)ele.itemKind == ItemElementBase.NewItemKind.WEAPON)
			{
				var weaponCrip = new CreateMaterialSelectWindow.WeaponItemInfo();
				weaponCrip.bag = nextID.Value;
				weaponCrip.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
				mActionBar.SetWeaponInfo(weaponCrip, ele, MaterialItemizeList[index].materialInfos.Count);
			}
			else if ((ItemElementBase.NewItemKind)ele.itemKind == ItemElementBase.NewItemKind.ARMOR) 
			{
				var armorCrip = new CreateMaterialSelectWindow.ArmorItemInfo();
				armorCrip.bag = nextID.Value;
				armorCrip.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(MaterialItemizeList[index].materialInfos[0].uniqueID);
				mActionBar.SetArmorInfo(armorCrip, ele, MaterialItemizeList[index].materialInfos.Count);
			}
			barList.Add(mActionBar);
		}
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			for (int ii = 0; ii < barList.Count; ++ii)
			{
				// DestroyImmediate takes the old bars out of Grid's children right away, so the
				// Reposition in SetInfo lays out only the new bars.
				DestroyImmediate(barList[ii].gameObject);
			}
			barList.Clear();
		}
	}

	private int GetMaterialNeedCount(int index)
	{
		return m_recipe.createMaterialInfos[index].need_count;
	}

	//渡されたインデックスで選択対象を変更する
	public void SelectExec(int in_no)
	{
		ItemElement no = MaterialItemizeList[in_no].materialItemElement;

		// Weapons and armour are shown with the unique ID of their first listed entry, so their
		// individual stats appear; other kinds are shown by item type alone.
		if (no.itemKind == (uint)ItemElementBase.NewItemKind.WEAPON || no.itemKind == (uint)ItemElementBase.NewItemKind.ARMOR)
		{
			detailWindow.SetInfo(no, MaterialItemizeList[in_no].materialInfos[0].uniqueID);
		}
		else
		{
			detailWindow.SetInfo(no);
		}

		foreach (var mBar in barList)
		{
			// Each bar gets the selected index and sets its own background colour from it.
			mBar.BackColorCheck(in_no);
		}
	}

	//生成に必要な素材IDを集めたリストを返す
	private long[] UsedMaterialID()
	{
		var retIDList = new List<long>();
		// For each material, unique IDs are taken in list order until the summed num reaches
		// need_count. With need 5 and stacks of 3, 3 and 4, the first gives 3, the second gives 6,
		// and the loop stops before the third, so two IDs are sent. A need_count of 0 adds no IDs.
		for (int ii = 0; ii < MaterialItemizeList.Count; ++ii)
		{
			var needCount = 0;
			foreach (var info in MaterialItemizeList[ii].materialInfos)
			{
				if (needCount >= m_recipe.createMaterialInfos[ii].need_count)
				{
					break;
				}
				needCount += info.num;
				retIDList.Add(info.uniqueID);
			}
		}
		return retIDList.ToArray();
	}

	//生成開始
	private IEnumerator ItemCreateExec()
	{
		isBackKey = true;
		CreationResponsePacket resPacket = null;
		var usedID = UsedMaterialID();
		CommonUtilBase.CreateConnectDialog();

		// resPacket is filled by the callback, and the switch below relies on that having happened
		// before the yield returns.
		yield return CommonApi.CreationStart((res) => resPacket = res, m_recipe.recipe_no, usedID, new int[0]);
		switch (resPacket.result)
		{
			case ServerApiResult.GAMEAPIRESULT_OK:
				//生成に使った素材の中に、ショートカットに登録していたものがあるかチェック
				var ele = GlobalResources.instance.itemData.find(resPacket.item_no);
				List<long> itemNoList = new List<long>();
				// Collects every listed entry of any material flagged as a shortcut, not just the
				// entries actually sent, so the shortcut data can be refreshed.
				foreach (var material in MaterialItemizeList)
				{
					if (material.materialItemElement.isShortCut == 1)
					{
						foreach (var info in material.materialInfos)
						{
							itemNoList.Add(info.uniqueID);
						}
					}
				}
				//アイテム情報をメモリ上から削除したので更新する
				if (itemNoList.Count > 0)
				{
					yield return ShortCutManager.m_inst.ItemShortCutUpdate(itemNoList.ToArray());
				}

				if (ele != null)
				{
					// The crafting manager is reinitialised before the window is hidden, so the
					// one-more check below uses fresh data.
					yield return CreateWindowManager.m_inst.InitExec();
					CommonUtilBase.DeleteConnectDialog();
					detailWindow.gameObject.SetActive(false);
					// The window is hidden rather than destroyed because the success window's
					// callback still calls result and destroys it later.
					gameObject.SetActive(false);

					var winData = CreateSuccessWindow.Create((res) =>
					{
						if (res == GameConstants.WindowResult.YES)
						{
							// A YES answer is forwarded as YES; any other answer is reported as
							// NONREACTIVE, and both close the window.
							result(GameConstants.WindowResult.YES);
							Destroy(detailWindow.gameObject);
							Destroy(gameObject);
						}
						else
						{
							result(GameConstants.WindowResult.NONREACTIVE);
							Destroy(detailWindow.gameObject);
							Destroy(gameObject);
						}
					});
					if (resPacket.created_in_garage)
					{
						// For garage crafting a second tip is added after a blank line, in red
						// through the [FF0000] colour tag.
						winData.LabelSet(StringTable.GetStringTable(StringTable.TableData.CreateSuccessWindow),
						StringTable.GetStringTable(StringTable.TableData.CreateSuccessTip) + "\n\n" + "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.CreateSuccessTip2), ele, resPacket.amount);
						winData.WindowReposition();
					}
					else
					{
						// Quest progress counts the products and subtracts each recipe need; a
						// need_count of 3 is recorded as -3.
						SceneManager.questProgressManager.AddTargetItemInfo(resPacket.item_no, resPacket.amount);
						for (int ii = 0; ii < m_recipe.createMaterialInfos.Length; ++ii)
						{
							var material = m_recipe.createMaterialInfos[ii];
							SceneManager.questProgressManager.AddTargetItemInfo(material.item_no, material.need_count * -1);
						}

						winData.LabelSet(StringTable.GetStringTable(StringTable.TableData.CreateSuccessWindow),
							StringTable.GetStringTable(StringTable.TableData.CreateSuccessTip), ele, resPacket.amount);
						winData.WindowReposition();
					}
					var isOneMore = CreateWindowManager.m_inst.CheckOnMoreCreate(m_recipe);

					if (!isOneMore)
					{
						// The one-more button is hidden when CheckOnMoreCreate reports that the
						// recipe cannot be run again.
						winData.OneMoreButtonOff();
					}

					CreateWindowManager.m_inst.isCreateItem = true; //生成終了フラグセット
				}
				else
				{
					// A success result whose item number is not in the item data is still shown as
					// an unknown error.
					CommonUtilBase.DeleteConnectDialog();
					yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.CommonCreate),StringTable.GetStringTable(StringTable.TableData.UnknowErr));
				}
				break;
			// A missing item and missing materials share the same message.
			case ServerApiResult.RESULT_NON_ITEM:
			case ServerApiResult.RESULT_NON_MATERIALS:
				CommonUtilBase.DeleteConnectDialog();
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.CommonCreate),StringTable.GetStringTable(StringTable.TableData.NonMaterials));
				break;
			case ServerApiResult.CREATE_NET_OVER:
				CommonUtilBase.DeleteConnectDialog();
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.CommonCreate), StringTable.GetStringTable(StringTable.TableData.Text_CreateOver_Error));
				break;
			default:
				CommonUtilBase.DeleteConnectDialog();
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.CommonCreate), StringTable.GetStringTable(StringTable.TableData.UnknowErr));
				break;
		}
		// Reached after every result, so the back key works again; on success the window is
		// already hidden.
		isBackKey = false;
	}

	private void WindowOnOff(bool enable)
	{
		// Each direct child, and everything under it, is switched on or off; the root object
		// itself is left as it is.
		for (int ii = 0; ii < transform.childCount; ++ii)
		{
			GameObject obj = transform.GetChild(ii).gameObject;
			CommonUtilBase.SetActiveRecursively(obj, enable);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// A coroutine is used so that the Yes path can wait for the dialog and for the server
		// request.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "YesButton":
				string diaMsg = StringTable.GetStringTable(StringTable.TableData.CreateAsk);
				// Recipes with taking set ask with the practice message instead of the normal
				// creation message.
				if (m_recipe.taking)
				{
					diaMsg = StringTable.GetStringTable(StringTable.TableData.CraftPracticeAsk);
				}
				var yes_no_Flag = false;
				yield return GuildManager.CreateYesNoWindowTask((flag)=>yes_no_Flag = flag,StringTable.GetStringTable(StringTable.TableData.CreateCheckWindow),diaMsg);
				// Creation starts only when the player confirms; declining leaves the window open.
				if(yes_no_Flag)
				{
					yield return ItemCreateExec();
				}
				break;
			case "NoButton":
				result(GameConstants.WindowResult.CANCEL);
				Destroy(detailWindow.gameObject);
				Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay is open or a creation request is running.
		if (OverlayUiPanelControl.isExist || isBackKey)
		{
			return;
		}

		result(GameConstants.WindowResult.CANCEL);
		Destroy(detailWindow.gameObject);
		Destroy(gameObject);
	}

	/// <summary>
	/// フォーカスオブジェクトをセットする
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> focusObjs = new List<GameObject>();
		focusObjs.AddRange(GetFocusObjList());
		focusObjs.AddRange(detailWindow.GetFocusObjList());
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjs.ToArray(),
			UIFocusableComponent.OperationMode.Cursor, gameObject);

		// The cancel key moves the cursor to the No button instead of closing the window, so
		// closing always goes through an explicit No press.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject, isScroll: false);
		};
	}

	/// <summary>
	/// フォーカスオブジェクトリスト
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the product popup, then the bars, then Yes and No; the buttons are the
		// parents of their labels.
		var obj = new List<GameObject>();
		obj.Add(ProductDetailWindow);
		foreach (var bar in barList)
		{
			obj.Add(bar.gameObject);
		}
		obj.Add(YesLabel.transform.parent.gameObject);
		obj.Add(NoLabel.transform.parent.gameObject);

		return obj;
	}
}
