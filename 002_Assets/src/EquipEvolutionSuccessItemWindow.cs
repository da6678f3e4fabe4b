/*
 * Shows the item used for a successful equipment evolution (its name, icon and held count) in a
 * confirm panel, then sends OK or Cancel to the evolution menu manager. Start fills the item
 * display and labels from constant and string data. Init stores the recipe and sets the count.
 * Init must run before any button click, because both click branches read the stored recipe.
 */
using UnityEngine;

public class EquipEvolutionSuccessItemWindow :  UiPanelControl
{
	[SerializeField]
	private DispItemBarBase	m_DispBar = null;

	[SerializeField]
	private UILabel m_MsgLabel = null;		// メッセージ

	[SerializeField]
	private UILabel m_OKButtonLabel = null;		// OKボタンラベル

	[SerializeField]
	private UILabel m_CancelButtonLabel = null;		// キャンセルボタンラベル

	[SerializeField]
	private UILabel m_TitleLabel = null;		// タイトルラベル

	EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo ;

	private void Start()
	{
		m_DispBar.ElementIcon.enabled = false;
		m_DispBar.CommonParts.Reset();

		// The item number is the first entry of the constant's value list; int.Parse throws if
		// that entry is not a number.
		int SuccessItemNo = int.Parse(GlobalResources.instance.constData.Find(GameConstants.EQUIP_EVO_SUCESS_ITEM).value[0]);
		ItemElement item = GlobalResources.instance.itemData.find(SuccessItemNo);
		m_DispBar.NameLabel.text = item.jpName;
		AtlasResources.inst.SetItemSpriteAtlas(m_DispBar.IconSprite, item.iconPath);

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_EVOLUTION__SUCCESS_ITEM_TITLE);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_EVOLUTION__SUCCESS_ITEM_MSG);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON__SEND_CRYSTA);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON_CANCEL);
		
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
	{
		m_EvoInfo = evoInfo;

		// The held count comes from the menu manager, not from the item data read in Start.
		var cnt = EquipEvolutionMenuManager.Inst.GetSuccessItemCnt();
		m_DispBar.ItemCountLabel.text = cnt.ToString();
	}

	/// <summary>
	/// 子オブジェクトのクリックイベント
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			// OKボタン
			case "OKButton":
				// Both buttons make the same check, so a recipe whose material is in an equipped
				// item gets its own confirm and selection screens.
				if(EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(m_EvoInfo.ele))
				{
					EquipEvolutionMenuManager.Inst.ChangeMatEquipItemConfirmMenu(m_EvoInfo,true,null);
				}
				else
				{
					EquipEvolutionMenuManager.Inst.ChangeConfirmMenu(m_EvoInfo,true);
				}
				break;
			case "CancelButton":
				if(EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(m_EvoInfo.ele))
				{
					EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect();
				}
				else
				{
					EquipEvolutionMenuManager.Inst.ChangeMainMenu();
				}
				break;
		}
	}
}
