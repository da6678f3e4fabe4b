/*
 * Runs a pet synthesis screen: the player moves pets from an owned list into a selected-materials
 * list, capped at maxMaterial, and the selected pets feed experience into one enhance pet. Every
 * move between the lists updates both data lists and their scroll bars, swaps in or removes
 * placeholder bars when a list empties or fills, and then calls UpdateInfo. UpdateInfo refreshes
 * the count label, asks the server for the resulting exp and cost, re-sorts the owned list and
 * redraws the visible bars and the cursor focus. Create must be used to open the screen, because
 * Initialize is called synchronously there, after Awake has allocated the collections and before
 * Unity calls Start. Confirming or cancelling reports a WindowResult through the stored callback
 * and destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetSynthesisMenu : UiPanelControl {

	/// <summary>
	/// Pairs an owned pet with the name and rank taken from the pets master data, so the sort
	/// comparers can read them without looking each pet up again.
	/// </summary>
	private class PetDataAddName {
		public PetData petData;
		public string name;
		public int rank;
		
		public PetDataAddName (PetData _data, string _name, int _rank) {
			petData = _data;
			name = _name;
			rank = _rank;
		}
	}

	[SerializeField] private UILabel labelRightTitle;
	[SerializeField] private UILabel labelEnhancePet;
	[SerializeField] private UILabel labelSelectPet;

	[SerializeField] private ScrollBarPanelInfo panelSelectPetList;
    /// <summary>
    /// Scroll bars for the selected materials. listSelectPetUid is kept in step with
    /// listSelectPetData so the uids can be sent to the server as an array.
    /// </summary>
    private ScrollBarList<MaterialPetBar> barlistSelectPet;
	private List<PetData> listSelectPetData;
	private List<long> listSelectPetUid;
	/// <summary>
	/// Placeholder bar shown while nothing is selected. While it is non-null, clicks and redraws on
	/// the selected list are ignored.
	/// </summary>
	private MaterialPetBar notSelectedBar;
	/// <summary>
	/// Index of the owned-list bar last moved to the selection, used to restore cursor focus. -1
	/// means focus follows the selected list or stays unchanged.
	/// </summary>
	private int leftSelectBarIndex = -1;

	[SerializeField] private UILabel labelRestNextExp;
	[SerializeField] private UILabel valueLabelSelectCount;
	[SerializeField] private UILabel labelExp;
	[SerializeField] private UILabel valueLabelExp;
	[SerializeField] private UILabel labelCost;
	[SerializeField] private UILabel valueLabelCost;
	[SerializeField] private UILabel labelMoney;
	[SerializeField] private UILabel valueLabelMoney;

	[SerializeField] private UIButton buttonDecide;
	[SerializeField] private UILabel buttonLabelDecide;
	[SerializeField] private BoxCollider boxcolDecideButton;
	[SerializeField] private UISprite spriteDecideButton;

	[SerializeField] private UILabel buttonLabelCancel;

	[SerializeField] private UILabel labelLeftTitle;
	[SerializeField] private UILabel labelSort;
	[SerializeField] private PullDownListButton pullDownButton;
	/// <summary>
	/// Maps each localized sort label to its category byte, because the pull-down reports the
	/// chosen label text rather than an index.
	/// </summary>
	private CompactDictionary<string, byte> dicCategory;
	private const byte CATEGORY_NAME = 0;
	private const byte CATEGORY_DESC_LEVEL = 1;
	private const byte CATEGORY_ASC_LEVEL = 2;
	private const byte CATEGORY_DESC_RARE = 3;
	private const byte CATEGORY_ASC_RARE = 4;
	private byte currentCategory;
	
	[SerializeField] private UICheckbox checkboxOpenDetail;
	[SerializeField] private UILabel checkboxLabelOpenDetail;
	
	[SerializeField] private ScrollBarPanelInfo panelHavingPet;
    private ScrollBarList<MaterialPetBar> barlistHavingPet;
	private List<PetDataAddName> listHavingPetData;
	/// <summary>
	/// Placeholder bar shown when no owned pets remain. While it is non-null, owned-list clicks and
	/// redraws are skipped.
	/// </summary>
	private MaterialPetBar notExistPetBar;
	/// <summary>
	/// Index of the selected-list bar last moved back to the owned list, used for focus in the same
	/// way as leftSelectBarIndex.
	/// </summary>
	private int rightSelectBarIndex = -1;

	[SerializeField] private SynthesisPetBar barEnhancePet;

	private PetData enhancePet;
	/// <summary>
	/// Exp reported by the last price calculation. It is handed to the confirm window.
	/// </summary>
	private int totalExp;
	private System.Action<GameConstants.WindowResult> callBack;
	private UIFocusableComponent focusCom;

    private int maxMaterial;

	/// <summary>
	/// The collections are created here because Create calls Initialize right after instantiation,
	/// before Start runs.
	/// </summary>
	protected override void Awake () {
		base.Awake();
        listHavingPetData = new List<PetDataAddName>();
        listSelectPetData = new List<PetData>();
        listSelectPetUid = new List<long>();
        barlistSelectPet = new ScrollBarList<MaterialPetBar>();
        barlistHavingPet = new ScrollBarList<MaterialPetBar>();
		dicCategory = new CompactDictionary <string, byte> ();
	}

	private void Start () {
		SetTextLabel();
		// Adds UiComponentControl to each button object so its clicks reach OnChildClick, which
		// dispatches on the object names "OKButton" and "CancelButton".
		buttonLabelDecide.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;
		buttonLabelCancel.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;
	}

	public static PetSynthesisMenu Create (System.Action<GameConstants.WindowResult> _callBack, List<PetData> petList, PetData base_pet) {
		PetSynthesisMenu menu = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetSynthesisMenu").GetComponent <PetSynthesisMenu>();
		menu.Initialize(_callBack, petList, base_pet);
		return menu;
	}

	private void Initialize (System.Action<GameConstants.WindowResult> _callBack, List<PetData> petList, PetData base_pet) {
		barlistHavingPet.Initialize(panelHavingPet);
		barlistSelectPet.Initialize(panelSelectPetList);
		enhancePet = base_pet;
		barEnhancePet.PetData = enhancePet;
		callBack = _callBack;
        // The material limit comes from the first value of the PET_FUSION_LIMIT_NUM constant
        // entry, with 30 used when the entry is missing. int.Parse throws if that value is not
        // numeric.
        ConstElement e = GlobalResources.instance.constData.Find(GameConstants.PET_FUSION_LIMIT_NUM);
        if (e != null) {
            maxMaterial = int.Parse(e.value[0]);
        } else {
            maxMaterial = 30;
        }

		// The byte values 0 to 4 added here match the CATEGORY_* constants that Sort switches on.
		dicCategory.Add (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.CATEGORY_NAME), 0);
		dicCategory.Add (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.CATEGORY_LEVEL_DESC), 1);
		dicCategory.Add (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.CATEGORY_LEVEL_ASC), 2);
		dicCategory.Add (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.CATEGORY_RARE_DESC), 3);
		dicCategory.Add (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.CATEGORY_RARE_ASC), 4);
		
		List<string> categoryList = new List<string> ();
		// Builds the pull-down entries in category order 0 to 4 by finding the label stored for
		// each value.
		categoryList.Add (dicCategory.FirstOrDefault (obj => obj.Value == 0).Key);
		categoryList.Add (dicCategory.FirstOrDefault (obj => obj.Value == 1).Key);
		categoryList.Add (dicCategory.FirstOrDefault (obj => obj.Value == 2).Key);
		categoryList.Add (dicCategory.FirstOrDefault (obj => obj.Value == 3).Key);
		categoryList.Add (dicCategory.FirstOrDefault (obj => obj.Value == 4).Key);
		// Picking an entry re-sorts the owned list and redraws it from the current scroll
		// position, so the visible bars show the new order.
		pullDownButton.Init (categoryList, (str) => {
			Sort (dicCategory [str]);
			UpdatePetPanel (panelHavingPet.BarRoot.topIndex);
		});

		barlistHavingPet.BarClickFunc = bar => ClickPetBar(bar);
		panelHavingPet.BarScrollFunc = startIndex => UpdatePetPanel (startIndex);

		barlistSelectPet.BarClickFunc = bar => ClickSelectBar(bar);
		panelSelectPetList.BarScrollFunc = startIndex => UpdateSelectPanel (startIndex);

		// The selection is always empty at this point, so the decide button starts disabled and
		// grey.
		EnableDecideButton (0 < listSelectPetData.Count);

        // One bar is made per owned pet with an empty setup action. Pet data is assigned to the
        // bars later by UpdatePetPanel.
        barlistHavingPet.CreateAndSetBar((bar, index) => { }, petList.Count, MaterialPetBar.BAR_RES_PATH);
        if (petList.Count > 0) {
	        // The master entry is looked up again only when pet_no changes from the previous pet.
	        // For example, pet_no values 5, 5, 7 cost two lookups, not three.
	        PetsElement pe = GlobalResources.instance.petsData.find(petList[0].pet_no);
	        for (int i = 0; i < petList.Count; ++i) {
		        if (pe.pet_no != petList[i].pet_no) {
			        pe = GlobalResources.instance.petsData.find(petList[i].pet_no);
		        }
		        listHavingPetData.Add (new PetDataAddName (petList [i], pe.pet_name, pe.rank));
	        }
        } else {
	        CreateNotExistBar ();
        }
		// The selection is empty, so the "no selected pet" placeholder is always created here.
		CreateNoSelectedBar ();
		// The starting category is the first pull-down entry, which is the name sort.
		currentCategory = dicCategory [categoryList [0]];
		SetFocus ();
		UpdateInfo ();
	}

	private void SetTextLabel () {
		labelLeftTitle.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.MATERIAL_LIST);
		labelSort.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.CommonWords.SORT);
		checkboxLabelOpenDetail.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.CommonWords.OPEN_DETAIL);

		labelRightTitle.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.REINFORCED_PET_LIST_TITLE);
		labelEnhancePet.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.ENHANCE_PET);
		labelSelectPet.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.SELECTED_PET);
		labelExp.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.ACQUISITION_EXP);
		labelCost.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.USED_MONEY);
		labelMoney.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.HAVING_MONEY);
		buttonLabelDecide.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.CommonWords.OK);
		buttonLabelCancel.text = StringTable.GetStringTable ((StringTable.TableData)StringTable.CommonWords.CANCEL);

		valueLabelExp.text = "0Exp";
		valueLabelCost.text = "0G";
        // maxMaterial is already set, because Initialize ran inside Create before Start called
        // this method.
        valueLabelSelectCount.text = string.Format(StringTable.GetStringTable((StringTable.TableData)StringTable.PetSynthesis.SELECTED_PET_NUM), 0, maxMaterial);
		StartCoroutine (LoadMyMoney ());
	}

	public override void OnChildClick (GameObject component) {
		switch (component.name) {
			case "OKButton":
				ClickOKButton ();
				break;
			case "CancelButton":
				ClickCancelButton ();
				break;
		}
	}

	/// <summary>
	/// Ignores the click when the limit is reached, when the enhance pet is at max level, or when
	/// the clicked bar is the empty-list placeholder.
	/// </summary>
	private void ClickPetBar (GameObject bar) {
        if (maxMaterial <= listSelectPetData.Count || barEnhancePet.isLvMax || notExistPetBar != null) {
			return;
		}
		MaterialPetBar selectBar = bar.GetComponent <MaterialPetBar> ();
		// With the detail checkbox ticked, this panel is hidden and a status window opens in its
		// place. Only that window's OkButton moves the pet. Either button re-shows this panel and
		// destroys the status window.
		if (checkboxOpenDetail.isChecked) {
			gameObject.SetActive (false);
			PetStatusWindow menu = null;
			menu = PetStatusWindow.Create ((btnName) => {
				gameObject.SetActive (true);
				switch (btnName) {
					case "OkButton":
						AddPetDataToRightPanel(selectBar);
						break;
					case "CancelButton":
						break;
				}
				Destroy (menu.gameObject);
			}, selectBar.PetData, selectBar.Element, PetManageWindow.WindowMode.Status);
			menu.ToFeedButtonObj.gameObject.SetActive(false);
			menu.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)StringTable.PetSynthesis.SELECT);
			menu.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)StringTable.CommonWords.CANCEL);
		} else {
			AddPetDataToRightPanel(selectBar);
		}
	}

	/// <summary>
	/// Mirror of ClickPetBar for the selected list. Its OK button returns the pet to the owned
	/// list, and clicks on the placeholder are ignored.
	/// </summary>
	private void ClickSelectBar (GameObject bar) {
		if (notSelectedBar != null) {
			return;
		}
		MaterialPetBar selectBar = bar.GetComponent<MaterialPetBar> ();
		if (checkboxOpenDetail.isChecked) {
			gameObject.SetActive(false);
			PetStatusWindow menu = null;
			menu = PetStatusWindow.Create((btnName) => {
				gameObject.SetActive(true);
				switch (btnName) {
					case "OkButton":
						AddPetDataToLeftPanel(selectBar);
						break;
					case "CancelButton":
						break;
				}
				Destroy(menu.gameObject);
			}, selectBar.PetData, selectBar.Element, PetManageWindow.WindowMode.Status);
			menu.ToFeedButtonObj.gameObject.SetActive(false);
			menu.OkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)StringTable.PetSynthesis.REINFORCED_CANCEL);
			menu.CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)StringTable.CommonWords.CANCEL);
		} else {
			AddPetDataToLeftPanel(selectBar);
		}
	}

	/// <summary>
	/// Hides this panel while the confirm window is open. The confirm window receives the formatted
	/// cost label text rather than a number. A non-OK result shows this panel again, and OK reports
	/// OK and destroys this panel.
	/// </summary>
	private void ClickOKButton () {
		gameObject.SetActive (false);
		PetSynthesisConfirmWindow.Create ((GameConstants.WindowResult res) => {
			if (res == GameConstants.WindowResult.OK) {
				callBack (res);
				Destroy (gameObject);
			} else {
				gameObject.SetActive (true);
			}
		}, enhancePet, listSelectPetData, totalExp, valueLabelCost.text);
	}
	
	/// <summary>
	/// Toggling the collider is what actually blocks taps. The colour change is visual only, and
	/// defaultColor stays white so the button tint does not override the grey.
	/// </summary>
	private void EnableDecideButton (bool enable) {
		boxcolDecideButton.enabled = enable;
		Color color = enable ? Color.white : Color.gray;
		buttonLabelDecide.color = color;
		spriteDecideButton.color = color;
		buttonDecide.defaultColor = Color.white;
	}

	private void ClickCancelButton () {
		callBack (GameConstants.WindowResult.CANCEL);
		Destroy (gameObject);
	}

	public override void OnBackKey () {
		callBack (GameConstants.WindowResult.CANCEL);
		Destroy (gameObject);
	}

	/// <summary>
	/// Fills each visible owned-list bar with consecutive entries from startIndex. Bars are
	/// disabled with a reason: the material limit takes priority over the enhance pet being at max
	/// level.
	/// </summary>
	private void UpdatePetPanel (int startIndex) {
		if (notExistPetBar != null) {
			return;
		}
		bool isSelectedMax = maxMaterial <= listSelectPetData.Count;
		for (int i = 0; i < barlistHavingPet.listCount; i++) {
			barlistHavingPet.list[i].PetData = listHavingPetData[startIndex].petData;
			if (isSelectedMax) {
				barlistHavingPet.list[i].DisableSelect(StringTable.GetStringTable((StringTable.TableData)StringTable.PetManageTouroku.TOO_MANY_EXPERIENCE_MATERIAL));
			} else if (barEnhancePet.isLvMax) {
				barlistHavingPet.list[i].DisableSelect (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.CAN_NOT_ADD_EXP));
			} else {
				barlistHavingPet.list[i].EnableSelect ();
			}
			startIndex++;
		}
	}

	private void UpdateSelectPanel (int startIndex) {
		if (notSelectedBar != null) {
			return;
		}
		for (int i = 0; i < barlistSelectPet.listCount; i++) {
			barlistSelectPet.list[i].PetData = listSelectPetData[startIndex];
			startIndex++;
		}
	}

	/// <summary>
	/// Moves a pet from the owned list to the selection. The clicked bar's index is kept so focus
	/// can land on the bar that takes its place.
	/// </summary>
	private void AddPetDataToRightPanel (MaterialPetBar selectBar) {
		rightSelectBarIndex = -1;
		leftSelectBarIndex = barlistHavingPet.FindIndex(selectBar);

		// The placeholder is removed before adding, so it is not left among the real selected
		// bars.
		DestroyNoSelectedBar ();
		listSelectPetData.Add (selectBar.PetData);
		listSelectPetUid.Add (selectBar.PetData.pet_uid);
		barlistSelectPet.CreateAddBar(MaterialPetBar.BAR_RES_PATH);
		panelSelectPetList.RepositionBottom();

		// The owned entry is matched by pet_uid rather than by reference. When the last owned pet
		// leaves, the empty placeholder is shown.
		int index = listHavingPetData.FindIndex (data => data.petData.pet_uid == selectBar.PetData.pet_uid);
		if (0 <= index) {
			listHavingPetData.RemoveAt (index);
			barlistHavingPet.DestroyBar(selectBar);
			panelHavingPet.RepositionHoldScroll();
			if (listHavingPetData.Count <= 0) {
				CreateNotExistBar ();
			}
		}
		UpdateInfo ();
	}

	/// <summary>
	/// Reverse move. The name and rank for the new owned entry come from the bar's master element.
	/// </summary>
	private void AddPetDataToLeftPanel (MaterialPetBar selectBar) {
        leftSelectBarIndex = -1;
		rightSelectBarIndex = barlistSelectPet.FindIndex(selectBar);

		// The empty-owned placeholder must go before a real bar is added, or the owned-list guards
		// would keep blocking clicks.
		DestroyNotExistBar ();
		listHavingPetData.Add (new PetDataAddName (selectBar.PetData, selectBar.Element.pet_name, selectBar.Element.rank));
		barlistHavingPet.CreateAddBar(MaterialPetBar.BAR_RES_PATH);
		panelHavingPet.RepositionHoldScroll();

		listSelectPetData.Remove (selectBar.PetData);
		listSelectPetUid.Remove (selectBar.PetData.pet_uid);
		barlistSelectPet.DestroyBar (selectBar);
		panelSelectPetList.RepositionHoldScroll();
		if (listSelectPetData.Count <= 0) {
			CreateNoSelectedBar ();
		}
		UpdateInfo ();
	}

	/// <summary>
	/// The placeholder is created only once and registered as a bar in the list. Later calls only
	/// reset its text.
	/// </summary>
	private void CreateNotExistBar () {
        if (notExistPetBar == null) {
			notExistPetBar = CommonApiBase.CreateUi(barlistHavingPet.BarRoot.name, MaterialPetBar.BAR_RES_PATH, true).GetComponent<MaterialPetBar>();
			notExistPetBar.gameObject.name = "notExistPetBar";
			barlistHavingPet.AddBar (notExistPetBar);
			notExistPetBar.transform.SetLocalPosZ ();
			notExistPetBar.NotExist (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.PET_NOT_FIND));
			notExistPetBar.gameObject.SetActive (listHavingPetData.Count <= 0);
			panelHavingPet.ScrollReset ();
		} else {
			notExistPetBar.NotExist (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.PET_NOT_FIND));
		}
	}

	/// <summary>
	/// Clearing the field re-enables owned-list clicks and redraws.
	/// </summary>
	private void DestroyNotExistBar () {
		if (notExistPetBar != null) {
			barlistHavingPet.DestroyBar (notExistPetBar);
			notExistPetBar = null;
		}
	}

	private void CreateNoSelectedBar () {
		if (notSelectedBar == null) {
			notSelectedBar = CommonApiBase.CreateUi (barlistSelectPet.BarRoot.name, MaterialPetBar.BAR_RES_PATH, true).GetComponent<MaterialPetBar>();
			notSelectedBar.gameObject.name = "notSelectedBar";
			barlistSelectPet.AddBar (notSelectedBar);
			notSelectedBar.transform.SetLocalPosZ ();
			notSelectedBar.NotExist (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.NO_SELECTED_PET_MATERIAL));
			notSelectedBar.gameObject.SetActive (listSelectPetData.Count <= 0);
			panelSelectPetList.ScrollReset ();
		} else {
			notSelectedBar.NotExist (StringTable.GetStringTable ((StringTable.TableData)StringTable.PetSynthesis.NO_SELECTED_PET_MATERIAL));
		}
	}

	private void DestroyNoSelectedBar () {
		if (notSelectedBar != null) {
			barlistSelectPet.DestroyBar (notSelectedBar);
			notSelectedBar = null;
		}
	}

	/// <summary>
	/// Called after every move. The count label turns red once the count reaches maxMaterial, for
	/// example 30/30.
	/// </summary>
	private void UpdateInfo () {
        valueLabelSelectCount.text = string.Format(StringTable.GetStringTable((StringTable.TableData)StringTable.PetSynthesis.SELECTED_PET_NUM), listSelectPetData.Count, maxMaterial);
        valueLabelSelectCount.color = (listSelectPetData.Count >= maxMaterial) ? Color.red : Color.white;

		// The price request runs asynchronously. Its result updates exp and cost later and redraws
		// the owned bars again, since the enhance pet's max-level state may have changed.
		StartCoroutine (RequestCalculatePrice ());
		EnableDecideButton (0 < listSelectPetData.Count);
		// Sorting runs before the redraw so the visible bars match the current order. Newly
		// returned pets are also placed by the active sort.
		Sort (currentCategory);
		UpdatePetPanel (barlistHavingPet.topIndex);
		UpdateSelectPanel (barlistSelectPet.topIndex);
		UpdateFocus ();
	}

	/// <summary>
	/// Each order has a tie-breaker. Level and rarity sorts tie-break by name ascending, and the
	/// name sort tie-breaks by level descending. For example, two pets with the same name at levels
	/// 10 and 3 list the level 10 pet first. Any value outside 0 to 4 leaves the order unchanged.
	/// </summary>
	private void Sort (byte category) {
		currentCategory = category;
		switch (category) {
		case CATEGORY_NAME:
			listHavingPetData.Sort ((PetDataAddName a, PetDataAddName b) => {
				int result = a.name.CompareTo (b.name);
				if (result == 0) {
					result = b.petData.st_lv.CompareTo (a.petData.st_lv);
				}
				return result;
			});
			break;
		case CATEGORY_DESC_LEVEL:
			listHavingPetData.Sort ((PetDataAddName a, PetDataAddName b) => {
				int result = b.petData.st_lv.CompareTo (a.petData.st_lv);
				if (result == 0) {
					result = a.name.CompareTo (b.name);
				}
				return result;
			});
			break;
		case CATEGORY_ASC_LEVEL:
			listHavingPetData.Sort ((PetDataAddName a, PetDataAddName b) => {
				int result = a.petData.st_lv.CompareTo (b.petData.st_lv);
				if (result == 0) {
					result = a.name.CompareTo (b.name);
				}
				return result;
			});
			break;
		case CATEGORY_DESC_RARE:
			listHavingPetData.Sort ((PetDataAddName a, PetDataAddName b) => {
				int result = b.rank.CompareTo (a.rank);
				if (result == 0) {
					result = a.name.CompareTo (b.name);
				}
				return result;
			});
			break;
		case CATEGORY_ASC_RARE:
			listHavingPetData.Sort ((PetDataAddName a, PetDataAddName b) => {
				int result = a.rank.CompareTo (b.rank);
				if (result == 0) {
					result = a.name.CompareTo (b.name);
				}
				return result;
			});
			break;
		}
	}

	/// <summary>
	/// Shows the connect dialog while fetching character status, then writes the money with
	/// thousands separators. For example, 1234567 becomes "1,234,567G".
	/// </summary>
	private IEnumerator LoadMyMoney () {
		CommonUtilBase.CreateConnectDialog ();
		yield return CommonApi.GetCharaStatusStart ((ChrStatResponsePacket resPacket) => {
			valueLabelMoney.text = string.Format ("{0:#,0}G", resPacket.inHaveMoney);
		});
		CommonUtilBase.DeleteConnectDialog ();
	}

	/// <summary>
	/// Sends the enhance pet's uid and all selected uids. The callback stores totalExp and lets the
	/// enhance bar work out the projected level and the exp left to the next level.
	/// </summary>
	private IEnumerator RequestCalculatePrice () {
		CommonUtilBase.CreateConnectDialog ();
		yield return CommonApi.PetMixCalcStart ((ServerApiResult res, int lv, int exp, int cost) => {
			valueLabelExp.text = string.Format("{0:#,0}Exp", exp);
			valueLabelCost.text = string.Format("{0:#,0}G", cost);
			totalExp = exp;
			barEnhancePet.CalculateSynthesisLv(totalExp);

			labelRestNextExp.text = string.Format (StringTable.GetStringTable((StringTable.TableData)StringTable.PetSynthesis.REST_NEXT_EXP), CommonUtil.GetTextOfMoneyAmount(barEnhancePet.restNextExp, false));

			// The cost is shown in red when the player's money is below it.
			if (PlayerController.inst.playerStatus.money < cost) {
				valueLabelCost.color = Color.red;
			} else {
				valueLabelCost.color = Color.white;
			}
		}, enhancePet.pet_uid, listSelectPetUid.ToArray());
		CommonUtilBase.DeleteConnectDialog ();
		// Runs after the response, so the owned bars pick up the enhance pet's updated max-level
		// state.
		UpdatePetPanel(panelHavingPet.BarRoot.topIndex);
	}

	/// <summary>
	/// Registers every focusable object in GetFocusObjList order. The extra input hook scrolls the
	/// owned list back to the top whenever the cursor is on its first bar.
	/// </summary>
	private void SetFocus () {
		focusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList ().ToArray (), UIFocusableComponent.OperationMode.Cursor, gameObject);
		barlistHavingPet.SetFocusMoveAction (focusCom);
		barlistSelectPet.SetFocusMoveAction (focusCom);
		focusCom.CheckExInputAction = () => {
			focusCom.CheckEXInput ();
			if (0 < barlistHavingPet.listCount && focusCom.selectedObject.Equals (barlistHavingPet.list [0].gameObject)) {
				barlistHavingPet.ScrollReset ();
			}
		};
	}

	/// <summary>
	/// Rebuilds the focus parts after bars were added or removed. It then focuses the bar at the
	/// stored index, clamped to the last bar. For example, after removing the fifth of five owned
	/// bars, index 4 clamps to 3. With no stored index, the previously selected object is kept.
	/// </summary>
	private void UpdateFocus () {
		GameObject select = focusCom.selectedObject;
		focusCom.SetParts (GetFocusObjList (), true);
		if (0 <= leftSelectBarIndex) {
			if (leftSelectBarIndex >= barlistHavingPet.listCount) {
				leftSelectBarIndex = barlistHavingPet.listCount - 1;
			}
			select = barlistHavingPet.GetBarObject (leftSelectBarIndex);
		} else if (0 <= rightSelectBarIndex) {
			if (rightSelectBarIndex >= barlistSelectPet.listCount) {
				rightSelectBarIndex = barlistSelectPet.listCount - 1;
			}
			select = barlistSelectPet.GetBarObject (rightSelectBarIndex);
		}
		if (select != null) {
			focusCom.SelectObject (select);
		}
		UpdateFocusLink ();
	}

	/// <summary>
	/// Clears the old links, then ties the pull-down button to the first owned bar (null when the
	/// list is empty) and the detail checkbox. Both bar lists are linked to the pull-down and the
	/// decide button.
	/// </summary>
	private void UpdateFocusLink () {
		focusCom.ResetItemLinkElem();
		GameObject barTopObj = barlistHavingPet.listCount > 0 ? barlistHavingPet.list[0].gameObject : null;
        UIFocusableItemLinkElem link = new UIFocusableItemLinkElem(pullDownButton.ButtonObj, null, barTopObj, checkboxOpenDetail.gameObject, null);
		focusCom.AddItemLinkElem (link);

		barlistHavingPet.SetFocusLink(focusCom, pullDownButton.ButtonObj, buttonLabelDecide.transform.parent.gameObject);
		barlistSelectPet.SetFocusLink(focusCom, pullDownButton.ButtonObj, buttonLabelDecide.transform.parent.gameObject);
	}
	
	/// <summary>
	/// The order here is the order the focus component receives: pull-down, checkbox, owned bars,
	/// selected bars, then the decide and cancel buttons.
	/// </summary>
	private List<GameObject> GetFocusObjList () {
		List<GameObject> tempList = new List<GameObject>();
		tempList.AddRange(pullDownButton.GetFocusObjList ());
		tempList.Add(checkboxOpenDetail.gameObject);
		tempList.AddRange(barlistHavingPet.GetFocusList ());
		tempList.AddRange(barlistSelectPet.GetFocusList ());
        tempList.Add(buttonLabelDecide.transform.parent.gameObject);
        tempList.Add(buttonLabelCancel.transform.parent.gameObject);

		return tempList;
	}
}
