/*
 * Shows a panel of named skill-shortcut slots where the player can rename each slot, save the
 * current shortcut layout to the server, or load a stored layout back. Awake reads each slot name
 * from PlayerPrefs, labels the save and load buttons, and renames their parent objects as "text,
 * separator, 1-based index". This naming lets OnChildClick recover the action and the slot from
 * the clicked object's name alone. OnSubmit writes edited names back under the same keys. The
 * panel hides itself while a save or load request runs and reappears when the result dialog is
 * closed.
 */
using Avabel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillShortcutSaveLoadMenu : UiPanelControl {
	[SerializeField]
	UILabel titleLabel;
	/// <summary>
	/// One entry per slot. Awake, OnSubmit, SetFocus and GetFocusObjList all iterate it, and
	/// SetFocus reads element 0 and the last element directly, so at least one entry is required.
	/// </summary>
	[SerializeField]
	ShortcutUI[] shortcutUIs;
	[SerializeField]
	UILabel closeButtonLabel;
	[SerializeField]
	GameObject helpBookButton;

	string saveButtonText = StringTable.GetStringTable(StringTable.TableData.テキスト_セーブ);
	string loadButtonText = StringTable.GetStringTable(StringTable.TableData.テキスト_ロード);
	string defaultShortcutText = StringTable.GetStringTable(StringTable.TableData.テキスト_初期ショートカット);
	/// <summary>
	/// Joins the button text and the slot number in button object names. OnChildClick splits on
	/// this character and parses the second part as the number. A save or load text containing this
	/// character would shift that part and break the parse.
	/// </summary>
	char buttonTextSeparator = ' ';

	HelpBookElement helpBookElement = null;

	[Serializable]
	struct ShortcutUI {
		[SerializeField]
		public UILabel nameLabel;
		[SerializeField]
		public UIInput nameInput;
		[SerializeField]
		public UILabel saveLabel;
		[SerializeField]
		public UILabel loadLabel;
	}

	/// <summary>
	/// Instantiates the panel prefab under the UI root and subscribes the callback to onClose.
	/// ClickClose raises that event before destroying the panel.
	/// </summary>
	public static SkillShortcutSaveLoadMenu Create(Action dest) {
		var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SkillWindow/SkillShortcutSaveLoadMenu");
		var ctrl = obj.GetComponent<SkillShortcutSaveLoadMenu>();
		ctrl.onClose += dest;
		return ctrl;
	}

	public event Action onClose;

	protected override void Awake() {
		base.Awake();

		AddRedirectComponentToAllChild(gameObject);

		// With no help content assigned, the help button is hidden; OnClickHelpBook also returns
		// early in that case.
		if(helpBookElement == null) {
			helpBookButton.SetActive(false);
		}

		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.テキスト_ショートカットセーブロード);

		var playerNo = PlayerController.inst.fieldPlayer.playerNo;

		// それぞれのショートカットUIを初期化。
		for (var i = 0; i < shortcutUIs.Length; i++) {
			// Example key: player number 7 and index 0 give "7SkillShortcutSaveLoad1". OnSubmit
			// builds the same key, so the two formats must stay identical.
			var saveName = string.Format("{0}{1}{2}", playerNo, "SkillShortcutSaveLoad", i + 1);
			var shcortcutDefaultName = string.Format("{0}{1}{2}", defaultShortcutText, buttonTextSeparator, i + 1);

			// When nothing is stored yet, the name falls back to the default text, the separator
			// and the slot number, such as "<default text> 2" for the second slot.
			var shortcutName = PlayerPrefs.GetString(saveName, shcortcutDefaultName);

			shortcutUIs[i].nameInput.text = shortcutName;

			var saveLabel = shortcutUIs[i].saveLabel;
			var saveButtonName = string.Format("{0}{1}{2}", saveButtonText, buttonTextSeparator, i + 1);
			// Renaming the button object, not only its label, is what OnChildClick relies on. For
			// example, the third slot's save button is named the save text followed by " 3".
			saveLabel.transform.parent.gameObject.name = saveButtonName;
			saveLabel.text = saveButtonText;

			var loadLabel = shortcutUIs[i].loadLabel;
			var loadButtonName = string.Format("{0}{1}{2}", loadButtonText, buttonTextSeparator, i + 1);
			loadLabel.transform.parent.gameObject.name = loadButtonName;
			loadLabel.text = loadButtonText;
		}
		closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.テキスト_戻る);

		// Focus links are built only after every button object has its final name.
		SetFocus();
	}

	public override void OnChildClick(GameObject component) {
		// Both checks are substring matches. If a name matches both, the save branch below takes
		// precedence.
		var isSave = component.name.IndexOf(saveButtonText) >= 0;
		var isLoad = component.name.IndexOf(loadButtonText) >= 0;

		if (isSave || isLoad) {
			var splitName = component.name.Split(buttonTextSeparator);
			if(splitName.Length < 2) {
				return;
			}

			// Turns the 1-based number in the name into a 0-based slot, so "... 3" gives slot 2. A
			// non-numeric part makes Convert.ToInt16 throw.
			var saveSlot = (short)(Convert.ToInt16(splitName[1]) - 1);

			if (isSave)
			{
				OnClickSaveButton(saveSlot);
			
			}
			else
			{
				OnClickLoadButton(saveSlot);
			
			}

			return;
		}
		// Non-slot buttons are matched by exact object name.
		switch (component.name) {
		case "CloseButton":
			ClickClose();
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}

	/// <summary>
	/// Hides the panel, shows the connecting dialog and converts each local shortcut into a (kind,
	/// id) pair. These pairs are sent with the page count and per-page pocket count for the chosen
	/// slot. The callback removes the connecting dialog, then shows a success or failure message
	/// chosen by res; closing that message re-shows the panel.
	/// </summary>
	private void OnClickSaveButton(short saveSlot) {
		gameObject.SetActive (false);
		CommonUtilBase.CreateConnectDialog ();

		var sendShortcutData = Array.ConvertAll (
			ShortCutManager.m_inst.myCharaShortcut.shortcutData, 
			(ShortcutData item) => {
				return new PairValue<ShortcutKind, long>(item.kind, item.id);
			}
		);
		CommonApi.SkillShortcutUpdate ((bool res) => {
			CommonUtilBase.DeleteConnectDialog ();
			OkWindowExec.Create ((bool windowRes) => {
				gameObject.SetActive (true);
			}, StringTable.GetStringTable(StringTable.TableData.テキスト_セーブロード) , StringTable.GetStringTable(res ? StringTable.TableData.テキスト_ごじぶんのロードスロットを_ふっかつ : StringTable.TableData.テキスト_セーブロードにしっぱいしました) );
		},
			saveSlot,
			(short)ShortCutManager.m_inst.ShortcutPageMax,
			(short)ShortCutManager.POKET_ITEM_COUNT,
			sendShortcutData);
	}

	private void OnClickLoadButton(short saveSlot) {
		// The task is started through CommonUtilBase rather than this component, and the task's
		// first step deactivates this panel.
		CommonUtilBase.StartCoroutine (OnClickLoadButtonTask (saveSlot));
	}

	private IEnumerator OnClickLoadButtonTask(short saveSlot) {
		gameObject.SetActive (false);
		CommonUtilBase.CreateConnectDialog ();
		
		// The three requests run one after another; each callback only stores its response for the
		// steps below.
		SkillShortcutListResponse skillShortcutListResponse = null;
		yield return CommonApi.SkillShortcutList ((response) => {
			skillShortcutListResponse = response;
		});

		InventoryListResponsePacket itemList = null;
		yield return CommonApi.GetInventoryItemListStart((list) => {
			itemList = list;
		});

		LerningSkillLoadResponsePacket lerningSkillLoadResponse = null;
		yield return CommonApi.LerningSkillLoadListStart((res) => {
			lerningSkillLoadResponse = res;
		});

		// スキルショートカットをリセット
		for (var i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++) {
				ShortCutManager.m_inst.ShortcutReset(i);
		}

		// 登録するスキル
		var skillRegistList = new System.Collections.Generic.List<SkillInstance>();
		var shortcuts = skillShortcutListResponse [saveSlot];
		// Stops at whichever is shorter, the stored list for this slot or the local shortcut
		// array.
		for (var i = 0 ; (i < shortcuts.Length)  && (i < ShortCutManager.m_inst.myCharaShortcut.shortcutData.Length) ; i++) {

			// Stored entries are packed max_shortcut per page, while local slots use
			// POKET_ITEM_COUNT per page. Example: with max_shortcut 8 and POKET_ITEM_COUNT 10,
			// entry 9 lands on page 1, position 1, local slot 11.
			var page = i / skillShortcutListResponse.max_shortcut;
			var poketNum = i % skillShortcutListResponse.max_shortcut;
			var shortcutSlotNo = ShortCutManager.POKET_ITEM_COUNT * page + poketNum;

			var shortcut = shortcuts[i];
			var shortcutId = shortcut.id;
			if (shortcut.category == (int)ShortcutKind.Skill) {
				
				// A stored skill id can be any member of its tree. The whole tree is resolved from
				// its level-1 skill, and the first member in tree order that was normally learned
				// is used; failing that, the first one granted by a slot. Entries whose skill is
				// missing from the data, or whose tree has no learned member, are skipped.
				var skillItemEle = GlobalResources.instance.skillItemData.find((int)shortcut.id);
				
				// そのスキルが存在しないスキルはスキップ
				if (skillItemEle == null) {
					continue;
				}
				
				// スキルツリー取得
				// 同スキルツリーのレベル1、レベルアップスキルを取得
				var level1SkillEle = GlobalResources.instance.skillItemData.GetLevelOneSkill(skillItemEle.skill_item_no);
				var treeNodeSkillList = SkillWindowManager.m_inst.GetSkillTreeNodeSkill(level1SkillEle.skill_item_no);
				
				// ショートカットの登録スキル取得
				var treeLernedSkill = treeNodeSkillList.Find ( 
					( SkillItemElement item1 ) => {
						return Array.Exists(lerningSkillLoadResponse.skillitem_noS, (int item2) => item1.skill_item_no == item2);
					}
				);

				treeLernedSkill = treeLernedSkill ?? treeNodeSkillList.Find ( 
					( SkillItemElement item1 ) => {
						return Array.Exists(lerningSkillLoadResponse.slot_skillitem_noS, (int item2) => item1.skill_item_no == item2);
					}
				);

				// 習得していないのなら、スキップ
				if (treeLernedSkill == null) {
					continue;
				}

				shortcutId = treeLernedSkill.skill_item_no;
				
			} 
			// Non-skill entries keep their stored id unchanged.
			ShortCutManager.m_inst.ShortCutSave ((ShortcutKind)shortcut.category, shortcutSlotNo, shortcutId, itemList, ref skillRegistList);

		}

		yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck(null);

		CommonUtilBase.DeleteConnectDialog ();

		// Unity's == reports a destroyed component as null, so no dialog appears if the panel was
		// destroyed during the requests. The callback checks again because destruction can also
		// happen while the dialog is open.
		if (this == null) {
			yield break;
		}
		
		OkWindowExec.Create ((bool windowRes) => {
			if (this == null) {
				return;
			}
			gameObject.SetActive (true);
		}, StringTable.GetStringTable(StringTable.TableData.テキスト_セーブロード) , StringTable.GetStringTable(StringTable.TableData.テキスト_ごじぶんのセーブスロットを_ふっかつ) );

	}

	/// <summary>
	/// Hides the panel while help content is shown and re-shows it when that content closes.
	/// </summary>
	private void OnClickHelpBook(){
		if(helpBookElement == null) {
			return;
		}
		gameObject.SetActive(false);
		var exec = HelpContentExec.Create((bool res) => {
			gameObject.SetActive(true);
		}, helpBookElement);
	}

	/// <summary>
	/// For each slot, strips invalid characters and filtered words from the typed name, and falls
	/// back to the default name if the result is empty. The cleaned name is written back into the
	/// input and stored under the key Awake reads.
	/// </summary>
	public void OnSubmit() {
		for (var i = 0; i < shortcutUIs.Length; i++) {
			var name = CommonUtilBase.ReplaceInvalidChars(shortcutUIs[i].nameInput.text);
			name = GlobalResources.instance.wordNGChatData.changeString(name);
			if (string.IsNullOrEmpty(name)) {
				name = string.Format("{0}{1}{2}", defaultShortcutText, buttonTextSeparator, i + 1);
			}
		
			shortcutUIs[i].nameInput.text = name;
		
			var saveKey = string.Format("{0}{1}{2}", PlayerController.inst.fieldPlayer.playerNo, "SkillShortcutSaveLoad", i + 1);
		
			PlayerPrefs.SetString(saveKey, name);
		}
	}

	void OnDestroy() {
	}

	public override void OnBackKey() {
		ClickClose();
	}

	/// <summary>
	/// Subscribers run before the object is destroyed.
	/// </summary>
	private void ClickClose() {
		if (onClose != null) {
			onClose();
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Builds cursor navigation over the objects from GetFocusObjList. In each link element, the
	/// second and third arguments point to the neighbours in the previous and next row. The fourth
	/// and fifth arguments stay within the same row. The first row links back to the help button,
	/// the last row links to the close button, and the close button links on to the help button,
	/// closing the loop.
	/// </summary>
	private void SetFocus() {
		var focusableComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		focusableComponent.disableDefaultLRMove = true;

		focusableComponent.SetCancelButtonChange(closeButtonLabel.transform.parent.gameObject);

		focusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			helpBookButton.gameObject,
			closeButtonLabel.transform.parent.gameObject,
			shortcutUIs[0].nameInput.gameObject,
			shortcutUIs[0].nameInput.gameObject,
			helpBookButton.gameObject
		));
		for (var i = 0; i < shortcutUIs.Length; i++) {
			focusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
				shortcutUIs[i].nameInput.gameObject, 
				i == 0 ? helpBookButton.gameObject : shortcutUIs[i - 1].nameInput.gameObject,
				i == shortcutUIs.Length - 1 ? closeButtonLabel.transform.parent.gameObject : shortcutUIs[i + 1].nameInput.gameObject,
				shortcutUIs[i].saveLabel.transform.parent.gameObject,
				shortcutUIs[i].nameInput.gameObject
			));
			focusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
				shortcutUIs[i].saveLabel.transform.parent.gameObject, 
				i == 0 ? helpBookButton.gameObject : shortcutUIs[i - 1].saveLabel.transform.parent.gameObject,
				i == shortcutUIs.Length - 1 ? closeButtonLabel.transform.parent.gameObject : shortcutUIs[i + 1].saveLabel.transform.parent.gameObject,
				shortcutUIs[i].loadLabel.transform.parent.gameObject,
				shortcutUIs[i].nameInput.gameObject
			));
			focusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
				shortcutUIs[i].loadLabel.transform.parent.gameObject, 
				i == 0 ? helpBookButton.gameObject : shortcutUIs[i - 1].loadLabel.transform.parent.gameObject,
				i == shortcutUIs.Length - 1 ? closeButtonLabel.transform.parent.gameObject : shortcutUIs[i + 1].loadLabel.transform.parent.gameObject,
				shortcutUIs[i].loadLabel.transform.parent.gameObject,
				shortcutUIs[i].saveLabel.transform.parent.gameObject
			));
		}
		focusableComponent.AddItemLinkElem(new UIFocusableItemLinkElem(
			closeButtonLabel.transform.parent.gameObject, 
			shortcutUIs[shortcutUIs.Length - 1].nameInput.gameObject,
			helpBookButton.gameObject,
			closeButtonLabel.transform.parent.gameObject,
			closeButtonLabel.transform.parent.gameObject
		));
	}

	/// <summary>
	/// Order: the help button, then each row's input, save and load objects, then the close button.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		var goList = new List<GameObject>();
		goList.Add(helpBookButton.gameObject);
		foreach (var ui in shortcutUIs) {
			goList.Add(ui.nameInput.transform.gameObject);
			goList.Add(ui.saveLabel.transform.parent.gameObject);
			goList.Add(ui.loadLabel.transform.parent.gameObject);
		}
		goList.Add(closeButtonLabel.transform.parent.gameObject);
		return goList;
	}
}
