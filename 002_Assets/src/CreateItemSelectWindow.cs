/*
 * Shows a list of recipes as clickable bars next to one detail panel, which is the item detail
 * window or the skill detail window depending on CreateWindowManager's current createType. Create
 * instantiates the UI prefab, and Init then calls SetInfo before SetFocus. SetInfo fills the
 * title, builds the bars and shows the first recipe, and SetFocus needs the bars and detail panel
 * that SetInfo creates. Each bar receives this object and the name RecipeSelect, which it uses to
 * report its index; RecipeSelect then updates the detail panel and the highlight. The back key,
 * the back button and CloseExec all pass a result to the stored callback and then destroy the
 * detail panel and this window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レシピ選択ウインドウ
/// </summary>
public class CreateItemSelectWindow : UiPanelControl
{
	/// <summary>
	/// Name of the method that the bars are told to invoke on this object; it must match
	/// RecipeSelect below.
	/// </summary>
	private const string SELECT_METHOD_NAME = "RecipeSelect";

	/// <summary>
	/// Passed to every bar as its window size.
	/// </summary>
	private const float WINDOW_HALF_SIZE = 200.0f;

	// ラベル
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel CreateLabel;
	[SerializeField]
	private UILabel BackLabel;
	// グリッド
	[SerializeField]
	private UIGrid Grid;
	// ドラッグパネル
	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;
	// 作成するボタン
	[SerializeField]
	private GameObject CreateButton;
	[SerializeField]
	private UISlicedSprite CreateButtonBackground;

	// バー一覧
	List<CreateItemBar> barList;
	// バープレハブ
	private GameObject barPrefab;

	// レシピ情報
	private List<ClientRecipesElement> recipesList;
	/// <summary>
	/// At most one of these two detail panels is created, chosen by createType. The panel is reused
	/// on later SetInfo calls and destroyed together with this window.
	/// </summary>
	private CreateItemDetailWindow npcItemDetail;
	private CreateSkillItemDetailWindow skillItemDetail;

	// 選択終了時のコールバック先
	private System.Action<GameConstants.WindowResult> result;

	private UIFocusableComponent m_FocusCom;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(80, 80, 80, 255);

	/// <summary>
	/// レシピ選択画面生成
	/// </summary>
	/// <param name="res">選択終了時のコールバック先</param>
	/// <param name="list">レシピ一覧</param>
	/// <param name="category_name">カテゴリ名</param>
	/// <returns>生成したウインドウ</returns>
	public static CreateItemSelectWindow Create(System.Action<GameConstants.WindowResult> res, List<ClientRecipesElement> list, string category_name)
	{
		// The prefab is created under the UI root, and Awake has run by the time Init is called.
		var result = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateItemSelectWindow").GetComponent<CreateItemSelectWindow>();
		result.Init(res, list, category_name);
		return result;
	}

	/// <summary>
	/// それぞれオブジェクト作成とか参照探し
	/// </summary>
	void Init(System.Action<GameConstants.WindowResult> res, List<ClientRecipesElement> list, string category_name)
	{
		result = res;
		SetInfo(list, category_name);

		// Must come after SetInfo, because the focus list reads the bars and the detail panel that
		// SetInfo creates.
		SetFocus();
	}

	protected override void Awake()
	{
		base.Awake();
		CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.MS_WINDOW_CREATE_ITEM_WINDOW_CREATE);
		BackLabel.text = StringTable.GetStringTable(StringTable.TableData.MS_WINDOW_CREATE_ITEM_WINDOW_RETURN);

		// バープレハブ呼び込み
		barPrefab = (GameObject)Resources.Load("ui/CreateWindow/CreateItemBar");
		// Both lists start empty so that CreateBar and GetFocusObjList work before any data
		// arrives.
		barList = new List<CreateItemBar>();
		recipesList = new List<ClientRecipesElement>();
	}

	/// <summary>
	/// 情報をセットする　バーの生成、レシピの内容表示等
	/// </summary>
	/// <param name="list">クラスリスト</param>
	/// <param name="category_name">カテゴリ名</param>
	public void SetInfo(List<ClientRecipesElement> list, string category_name)
	{
		// ボタン
		CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.MS_WINDOW_CREATE_ITEM_WINDOW_CREATE);
		// カテゴリ名
		TitleLabel.text = category_name;
		// レシピ一覧
		recipesList = list;

		// レシピ名バー生成
		CreateBar(recipesList);
		// 武器ウインドウ
        if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
        {
	        if (npcItemDetail == null)
	        {
		        npcItemDetail = CreateItemDetailWindow.Create(this);
	        }
			// The list must not be empty: the first recipe is shown in the detail panel by
			// default.
			npcItemDetail.SetInfo(list[0]);
        }
        else
        {
            if (skillItemDetail == null)
            {
                skillItemDetail = CreateSkillItemDetailWindow.Create(this);
            }
            // The skill panel's SetInfo is an iterator, so it only runs when this window starts it
            // as a coroutine.
            StartCoroutine(skillItemDetail.SetInfo(list[0]));
        }

		// 一行目の背景色変更
		foreach (var bar in barList)
		{
			// Index 0 highlights the first bar, matching the recipe that is already shown in the
			// detail panel.
			bar.BackColorCheck(0);
		}
	}

	/// <summary>
	/// レシピ一覧からバー生成
	/// </summary>
	/// <param name="list">各パラメータ</param>
	void CreateBar(List<ClientRecipesElement> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			// A null result skips that recipe, so a bar's index is still the recipe's index, but
			// barList may hold fewer bars than there are recipes.
			var obj = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
			if (null != obj)
			{
				// Lets a drag that starts on a bar scroll the parent panel.
				var drag = obj.AddComponent<UIDragPanelContents>();
				drag.draggablePanel = parentDraggablePanel;

				var bar = obj.GetComponent<CreateItemBar>();
				bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, list[i].recipe_name, i, WINDOW_HALF_SIZE);
				// The icon comes from the first product of the recipe, so createProductInfos must
				// not be empty.
				var info = GlobalResources.instance.itemData.find(list[i].createProductInfos[0].item_no);
				bar.IconSet(info);
				bar.NewLabelEnable(false);
				barList.Add(bar);
			}
		}

		// Lays out the newly added children in the grid.
		Grid.Reposition();
	}

	/// <summary>
	/// バー削除
	/// </summary>
	void DeleteBar()
	{
		if (barList != null)
		{
			for (int i=0; i<barList.Count; ++i)
			{
				// Destroyed immediately rather than at the end of the frame, so the grid no longer
				// contains these bars when it is next laid out.
				DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	/// <summary>
	/// レシピを選択した時呼ばれるメソッド
	/// </summary>
	/// <param name="in_index">レシピ一覧での位置(描画位置とはまだなんも関係ない)</param>
	void RecipeSelect(int in_index)
	{
		// 武器ウインドウ
		if ( CreateWindowManager.m_inst && CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
		{
			if (npcItemDetail != null)
			{
				// in_index indexes recipesList directly; it is the bar's creation index.
				npcItemDetail.SetInfo(recipesList[in_index]);
			}
		}
		else
		{
			if (skillItemDetail != null)
			{
				StartCoroutine(skillItemDetail.SetInfo(recipesList[in_index]));
			}
		}
		// 選択行の背景色変更
		foreach (var bar in barList)
		{
			// Each bar compares this index with its own number to pick the selected or the normal
			// look.
			bar.BackColorCheck(in_index);
		}
	}

	/// <summary>
	/// ボタン押下時
	/// </summary>
	/// <param name="component">押下したオブジェクト情報</param>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked child's GameObject name; any other name does nothing.
	/// </summary>
	IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "CreateButton":
				// 武器作成画面の時
                if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
                {
					// Waits for the detail panel's confirmation. On success the panels are only
					// deactivated, not destroyed, and the callback is not invoked.
					yield return npcItemDetail.CreateCheckExec((bool res)=>{
						if (res)
						{
							if (npcItemDetail != null)
							{
								npcItemDetail.gameObject.SetActive(false);
							}
							else if (skillItemDetail != null)
							{
								skillItemDetail.gameObject.SetActive(false);
							}
							this.gameObject.SetActive(false);
						}
					});
                }
                else
                {
					yield return skillItemDetail.CreateCheckExec((bool res)=>{
						if (res)
						{
							if (npcItemDetail != null)
							{
								npcItemDetail.gameObject.SetActive(false);
							}
							else if (skillItemDetail != null)
							{
								skillItemDetail.gameObject.SetActive(false);
							}
							this.gameObject.SetActive(false);
						}
					});
                }
				break;

			case "BackButton":
				// The callback runs before destruction, so it can still read this window's state.
				result(GameConstants.WindowResult.Exit);
				if (npcItemDetail != null)
				{
					Destroy(npcItemDetail.gameObject);
				}
				else if (skillItemDetail != null)
				{
					Destroy(skillItemDetail.gameObject);
				}
				Destroy(this.gameObject);
				yield break;
		}
		yield break;
	}

	/// <summary>
	/// バックキー処理
	/// </summary>
	public override void OnBackKey()
	{
		// Same teardown as the BackButton case, reporting Exit.
		result(GameConstants.WindowResult.Exit);
		if (npcItemDetail != null)
		{
			Destroy(npcItemDetail.gameObject);
		}
		else if (skillItemDetail != null)
		{
			Destroy(skillItemDetail.gameObject);
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 閉じる処理
	/// </summary>
	public void CloseExec(GameConstants.WindowResult res)
	{
		result(res);
		if (npcItemDetail != null)
		{
			Destroy(npcItemDetail.gameObject);
		}
		else if (skillItemDetail != null)
		{
			Destroy(skillItemDetail.gameObject);
		}
		Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		List<GameObject> focusObjList = new List<GameObject>();

		focusObjList.AddRange(GetFocusObjList());
		// Focus order is this window's bars, then the create and back buttons, then the detail
		// panel's own targets.
		if (npcItemDetail != null)
		{
			focusObjList.AddRange(npcItemDetail.GetFocusObjList());
		}
		else
		{
			focusObjList.AddRange(skillItemDetail.GetFocusObjList());
		}

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			focusObjList.ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);

		// Cancel moves the cursor to the back button instead of closing the window.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(BackLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> retList = new List<GameObject>();
		foreach (var bar in barList)
		{
			retList.Add(bar.gameObject);
		}

		retList.Add(CreateButton);
		// The back button's focus target is the parent of its label.
		retList.Add(BackLabel.transform.parent.gameObject);

		return retList;
	}
}
