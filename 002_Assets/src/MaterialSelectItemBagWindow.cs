/*
 * Shows a scrollable list of weapon or armor material candidates and opens a detail window for the
 * one picked. A Create overload instantiates the window and stores one parent selection window;
 * Awake sets the labels and loads the bar prefab. A SetInfo overload then removes old bars, resets
 * the scroll panel and spawns one bar per entry not already selected. When a bar is picked,
 * SelectExec hides this window and the parent, opens the detail window, and its callback shows
 * both again. The parent is chosen by CreateWindowManager's createType, so that must match the
 * Create overload used.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 作成用素材リストウィンドウ
/// </summary>
public class MaterialSelectItemBagWindow : UiPanelControl
{
	/// <summary>
	/// Matches the private SelectExec below and is passed as a string with this window's GameObject
	/// to every bar, so renaming SelectExec means changing this too.
	/// </summary>
	private const string SELECT_METHOD_NAME = "SelectExec";
		
	private const float WINDOW_HALF_SIZE = 200f;


	//ウィンドウタイプ
	public enum SelectType
	{
		Weapon,
		Armor,
	}

	[SerializeField]
	UILabel TitleLabel;

	[SerializeField]
	UILabel MessageLabel;

	[SerializeField]
	UIGrid Grid;

	[SerializeField]
	UIDraggablePanel parentDraggablePanel;


	/// <summary>
	/// Holds the bars from the latest SetInfo; it is created in Awake, so SetInfo and
	/// GetFocusObjList depend on Awake having run.
	/// </summary>
	List<CreateMaterialBar> barList = null;

	GameObject barPrefab;

	/// <summary>
	/// Parent window's slot number, stored by SetInfo and handed back unchanged to MaterialSet.
	/// </summary>
	int materialIndex;


	CreateMaterialSelectWindow.WeaponItemInfo[] WeaponItemInfoArray;

	CreateMaterialSelectWindow.ArmorItemInfo[] ArmorItemInfoArray;

	/// <summary>
	/// Only one of these two is assigned, by whichever Create overload built the window; the other
	/// stays null.
	/// </summary>
	CreateMaterialSelectWindow npcSelectWindow;
	CreateSkillMaterialSelectWindow skillSelectWindow;

	/// <summary>
	/// Reapplied at the start of each SetInfo so a refilled list does not keep the previous list's
	/// scroll offset or clipping.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, -30, 0);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 400f);

	/// <summary>
	/// Decides in SelectExec whether the index reads WeaponItemInfoArray or ArmorItemInfoArray.
	/// </summary>
	SelectType selectType;

	public int GetMaterialIndex()
	{
		return materialIndex;
	}

	public SelectType GetSelectType()
	{
		return selectType;
	}

	public static MaterialSelectItemBagWindow Create(CreateMaterialSelectWindow in_selectWindow)
	{

		MaterialSelectItemBagWindow tmp = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/MaterialSelectItemBagWindow").GetComponent<MaterialSelectItemBagWindow>();
		tmp.npcSelectWindow = in_selectWindow;

		return tmp;

	}
	public static MaterialSelectItemBagWindow Create(CreateSkillMaterialSelectWindow in_selectWindow)
	{

		MaterialSelectItemBagWindow tmp = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/MaterialSelectItemBagWindow").GetComponent<MaterialSelectItemBagWindow>();
		tmp.skillSelectWindow = in_selectWindow;

		return tmp;
	}

	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text = StringTable.GetStringTable(2310);
		MessageLabel.text = StringTable.GetStringTable(2311);
		barPrefab = Resources.Load("ui/CreateWindow/CreateMaterialBar") as GameObject;
		barList = new List<CreateMaterialBar>();

	}

	public void SetInfo(CreateMaterialSelectWindow.WeaponItemInfo[] array, int in_materialIndex, long[] selectIdArray)
	{
		DeleteBar();

		parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;

		this.materialIndex = in_materialIndex;
		selectType = SelectType.Weapon;
		WeaponItemInfoArray = array;

		// Item data is looked up once from entry 0 and given to every bar, so an empty array
		// throws here.
		var item = GlobalResources.instance.itemData.find(WeaponItemInfoArray[0].bag.itemNo);
		for (int i = 0; i < WeaponItemInfoArray.Length; i++)
		{
			// Skipped entries still advance i, so bars keep array indices: with three entries and
			// entry 1 already selected, the bars carry 0 and 2.
			if (IsSelecting(WeaponItemInfoArray[i].bag.itemUniqueNo, selectIdArray))
			{
				continue;
			}

			GameObject obj = CommonApi.CreatePreUI(barPrefab, Grid.transform);
			if (obj != null)
			{
				//                  UIDraggablePanelの参照を追加して、ドラッグ可能に
				UIDragPanelContents content = obj.AddComponent<UIDragPanelContents>();
				content.draggablePanel = parentDraggablePanel;

				CreateMaterialBar bar = obj.GetComponent<CreateMaterialBar>();

				bar.SetInfo(
					gameObject,
					SELECT_METHOD_NAME,
					StringTable.GetStringTable(1173),
					item,
					i,
					WINDOW_HALF_SIZE);
				barList.Add(bar);
				bar.SetWeaponInfo(WeaponItemInfoArray[i], item);
			}
		}
		// Lays out the grid once, after all bars for this list exist.
		Grid.Reposition();
	}

	public void SetInfo(CreateMaterialSelectWindow.ArmorItemInfo[] array, int in_materialIndex, long[] selectIdArray)
	{
		DeleteBar();

		parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;

		this.materialIndex = in_materialIndex;
		selectType = SelectType.Armor;
		ArmorItemInfoArray = array;

		// Same single lookup as the weapon overload: entry 0 must exist and its data goes to every
		// bar.
		var item = GlobalResources.instance.itemData.find(ArmorItemInfoArray[0].bag.itemNo);
		for (int i = 0; i < ArmorItemInfoArray.Length; i++)
		{
			if (IsSelecting(ArmorItemInfoArray[i].bag.itemUniqueNo, selectIdArray))
			{
				continue;
			}
			GameObject obj = CommonApi.CreatePreUI(barPrefab, Grid.transform);
			if (obj != null)
			{
				//                  UIDraggablePanelの参照を追加して、ドラッグ可能に
				UIDragPanelContents content = obj.AddComponent<UIDragPanelContents>();
				content.draggablePanel = parentDraggablePanel;

				CreateMaterialBar bar = obj.GetComponent<CreateMaterialBar>();
				bar.SetInfo(gameObject, SELECT_METHOD_NAME, 
					StringTable.GetStringTable(1173),
					item,
					i, 
					WINDOW_HALF_SIZE);
				barList.Add(bar);
				bar.SetArmorInfo(ArmorItemInfoArray[i], item);
			}
		}
		Grid.Reposition();
	}

	//バーの削除
	//Destroyだと参照が残る時があり、再生成が上手くいかない
	void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				DestroyImmediate(barList[i].gameObject);
			}
			// Clear keeps the same list instance, so the next SetInfo refills it.
			barList.Clear();
		}
	}


	//選択がされた際の処理
	private void SelectExec(int index)
	{
		// Index is the info-array index given to the bar, not a position in barList.
		if (selectType == SelectType.Weapon)
		{
			if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
			{
				// Both the parent and this window are hidden while the detail window is open; each
				// branch of the callback makes both visible again.
				npcSelectWindow.gameObject.SetActive(false);
			}
			else
			{
				skillSelectWindow.gameObject.SetActive(false);
			}
			this.gameObject.SetActive(false);

			MaterialSelectItemDetailWindow.Create(delegate (GameConstants.WindowResult res, long uid)
			{
				// A YES result only restores the windows; any other result also passes uid to the
				// parent's MaterialSet for materialIndex.
				if (res == GameConstants.WindowResult.YES)
				{
					this.gameObject.SetActive(true);
					if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
					{
						npcSelectWindow.gameObject.SetActive(true);
					                    
					}
					else
					{
						skillSelectWindow.gameObject.SetActive(true);
					}
				}
				else
				{
					this.gameObject.SetActive(true);
					if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
					{
						npcSelectWindow.gameObject.SetActive(true);
						npcSelectWindow.MaterialSet(materialIndex, uid, selectType);
					}
					else
					{
						skillSelectWindow.gameObject.SetActive(true);
						skillSelectWindow.MaterialSet(materialIndex, uid, selectType);
					}
				}
			}, WeaponItemInfoArray[index]);
		}
		else
		{

			if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
			{
				npcSelectWindow.gameObject.SetActive(false);
			}
			else
			{
				skillSelectWindow.gameObject.SetActive(false);
			}
			this.gameObject.SetActive(false);
			MaterialSelectItemDetailWindow.Create(delegate (GameConstants.WindowResult res, long uid)
			{
				if (res == GameConstants.WindowResult.YES)
				{
					this.gameObject.SetActive(true);
					if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
					{
						npcSelectWindow.gameObject.SetActive(true);

					}
					else
					{
						skillSelectWindow.gameObject.SetActive(true);
					}
				}
				else
				{
					this.gameObject.SetActive(true);
					if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
					{
						npcSelectWindow.gameObject.SetActive(true);
						npcSelectWindow.MaterialSet(materialIndex, uid, selectType);
					}
					else
					{
						skillSelectWindow.gameObject.SetActive(true);
						skillSelectWindow.MaterialSet(materialIndex, uid, selectType);
					}
				}
			}, ArmorItemInfoArray[index]);

		}

		// Runs right after the detail window is opened, before its callback, letting every bar
		// update its background for the picked index.
		foreach (var item in barList)
		{
			item.BackColorCheck(index);
		}
	}

	//指定IDが選択されていたか
	private bool IsSelecting(long in_id, long[] array)
	{
		// Linear scan; selectIdArray must not be null, and an empty array means nothing is
		// skipped.
		foreach (var tmp in array)
		{
			if (tmp == in_id)
			{
				return true;
			}
		}
		return false;

	}

	/// <summary>
	/// Builds a new list each call, in bar creation order; it is empty until SetInfo has made bars.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> returnList = new List<GameObject>();

		foreach(var item in barList)
		{
			returnList.Add(item.gameObject);
		}

		return returnList;
	}
}
