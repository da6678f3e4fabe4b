/*
 * Lists the sub-categories of one selected collection-book category as name bars and opens the
 * registered-item list for the bar the player picks. Create instantiates the prefab, Awake wires
 * the shared CollectBookMenuManager and focus control, and Init must then be called with the
 * category key to fill the title and bars. Each bar stores its sub-category key in ExAttr1, so
 * ClickBar can look the items up again in the manager's AssortItemDic. The back button and the
 * back key both return to the main menu through a coroutine started on the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//コレクションブック　大分類選択メニュー
public class CollectBookCatSelectMenu : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel = null;
	[SerializeField] private UILabel m_BackButtonLabel = null;
	[SerializeField] private ScrollBarPanel m_ScrollBarPanel = null;

	private string m_SelectCat;
	private CollectBookMenuManager m_Mane; //中分類一覧メニュー
	private List<NameBar> m_BarList;
	/// <summary>
	/// Stays false until Init runs, so the back key does nothing on a menu that has not yet been
	/// given a category.
	/// </summary>
	private bool m_IsBackKey;

	public static CollectBookCatSelectMenu Create()
	{
		CollectBookCatSelectMenu ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookCatSelectMenu").GetComponent<CollectBookCatSelectMenu>();
		// Registers the new panel with the shared UI cleanup list, so it is torn down along with
		// other registered UI.
		CommonApiBase.AddDeleteUIObject(ret.gameObject);
		return ret;
	}

	protected override void Awake()
	{
		base.Awake();
		SetText();
		m_Mane = CollectBookMenuManager.Inst;

		m_BarList = new List<NameBar>();

		// At this point m_BarList is empty, so the focus list holds only the back button; Init
		// refreshes it once the bars exist.
		SetFocus();
	}

	private void SetText()
	{
		m_TitleLabel.text = string.Empty;
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK_TITLE);
	}

	public void Init(string SelectCat)
	{
		m_IsBackKey = true;
		m_SelectCat = SelectCat;
		// An empty sub-category key asks the manager for the count across the whole category, e.g.
		// "Weapons (12)".
		m_TitleLabel.text = m_SelectCat + " (" + m_Mane.GetRegistItemNum(m_SelectCat, string.Empty).ToString() + ")";

		CreateBarList();

		// フォーカス対象更新
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	void CreateBarList()
	{
		// Clears bars from any earlier Init, so calling Init again rebuilds the list instead of
		// adding to it.
		m_ScrollBarPanel.AllBarDestroy();

		// バー生成
		m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) =>
		{
		}, (list) =>
		{
			m_BarList = list;
		}, m_Mane.AssortItemDic[m_SelectCat].Count, NameBar.ResPath, this);

		// Bars are filled in dictionary key order, and bar count equals the key count, so index
		// count always stays within m_BarList.
		int count = 0;
		//リストにセット
		foreach (string key in m_Mane.AssortItemDic[m_SelectCat].Keys)
		{
			//名前と数
			m_BarList[count].NameText = key + " (" + m_Mane.GetRegistItemNum(m_SelectCat, key) + ")";
			m_BarList[count].ExAttr1 = key;
			count++;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "NameBar": ClickBar(component); break;
			case "BackButton": CollectBookMenuManager.Inst.StartCoroutine(m_Mane.ChangeMainMenu()); break;
			default: break;
		}
	}

	public override void OnBackKey()
	{
		if (m_IsBackKey) { ClickBack(); }
	}

	private void ClickBack()
	{
		CollectBookMenuManager.Inst.StartCoroutine(m_Mane.ChangeMainMenu());
	}

	private void ClickBar(GameObject obj)
	{
		NameBar bar = obj.GetComponent<NameBar>();
		//登録数を取得
		int registNum = m_Mane.GetRegistItemNum(m_SelectCat, bar.ExAttr1);

		// Sub-categories with nothing registered ignore the click.
		if (registNum == 0) { return; }

        foreach (CollectBookUI.CollectBookItemInfo item in m_Mane.AssortItemDic[m_SelectCat][bar.ExAttr1])
        {
            ItemElement temp = GlobalResources.instance.itemData.find(item.itemNo);
        }

        bool isUsedPaper = m_Mane.IsUsePaperMode;
		// In paper mode only items whose analysisVal is at least 100 are passed on; e.g. values
		// 40, 100 and 150 give a list of two.
		if (isUsedPaper)
		{
            // リストを仕分けする
            List<CollectBookUI.CollectBookItemInfo> inAnalyzedList = new List<CollectBookUI.CollectBookItemInfo>();

            foreach (CollectBookUI.CollectBookItemInfo itemInfo in m_Mane.AssortItemDic[m_SelectCat][bar.ExAttr1])
            {
                if (100 <= itemInfo.analysisVal)
                {
                    inAnalyzedList.Add(itemInfo);
                }
            }
            // The list title joins category and sub-category with a colon, e.g. "Weapons:Swords".
            m_Mane.ChangeRegistListMenu(inAnalyzedList, base.gameObject, m_SelectCat + ":" + bar.ExAttr1);
		}
		else
		{
			m_Mane.ChangeRegistListMenu(m_Mane.AssortItemDic[m_SelectCat][bar.ExAttr1], base.gameObject, m_SelectCat + ":" + bar.ExAttr1);
		}
	}

	private UIFocusableComponent m_FocusCom;

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		foreach (var trBar in m_BarList)
		{
			list.Add(trBar.gameObject);
		}
		// The back button's focus target is the parent object of its label.
		list.Add(m_BackButtonLabel.transform.parent.gameObject);

		return list;
	}
}
