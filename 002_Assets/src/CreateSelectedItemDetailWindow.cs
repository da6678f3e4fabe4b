/*
 * Shows one item's details in a clipped panel: name, description or status text, icon, rank
 * display and element icon. Awake sets the title, builds the rank icons and creates the item icon
 * once, so SetInfo can then be called repeatedly for different items. There are two paths. The
 * single-argument SetInfo builds the text directly from the item element. The unique-ID overload
 * looks up the owned entry, fetches its description in a coroutine with a connect dialog shown,
 * and falls back to the first path when the lookup finds nothing. Both paths reset the panel's
 * position and clip area first, and both switch the detail window's collider on only when the text
 * is taller than the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CreateSelectedItemDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel ItemNameLabel;
	[SerializeField]
	private UILabel ItemEffectLabel;
	[SerializeField]
	private UISprite ElementIcon;
	[SerializeField]
	private UILabel ItemDetailLabel;
	[SerializeField]
	private GameObject DetailWindow;
	[SerializeField]
	private UIGrid m_RankRoot;
	[SerializeField]
	private UILabel m_SlashLabel;
	[SerializeField]
	private UIPanel m_ParentPanel;
	[SerializeField]
	private Transform itemIconRoot;

	private List<UISprite>		starIconList;

	protected ItemBarCommonParts		CommonParts;
	private ItemIcon	itemIcon;
	/// <summary>
	/// These are reapplied at the start of each SetInfo, so any offset or clip change left over
	/// from the previous item does not carry over.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, -45.0f, 0.0f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 430.0f, 300.0f);
	
	public static CreateSelectedItemDetailWindow Create()
	{
		return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateSelectedItemDetailWindow").GetComponent<CreateSelectedItemDetailWindow>();
	}


	protected override void Awake()
	{
		base.Awake ();
		
		TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SystemMessage2307 );
		
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		
		itemIcon = ItemIcon.Create( itemIconRoot );
	}

	public	void	SetInfo( ItemElement ele )
	{
		m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		ItemNameLabel.text = ele.jpName;
		ItemEffectLabel.text = string.Empty;
		itemIcon.SetItemInfo( ele );

		// No specific owned item exists on this path, so the status text gets unique ID 0 and a
		// count of 1.
		ItemInfo info = new ItemInfo(
				0,	// uniqueID
				ele.itemNo,		// itemNo
				1);				// num

		ItemDetailLabel.text = ele.jpDescription + "\n";
		ItemDetailLabel.text += "\n" + ItemBagUIManager.ItemStatusText( ele,
				info,
				default(ItemBagUIManager.EquipStatus),
				CreateWindowManager.m_inst.GetEquipElementData(),
				null,
				0
			);
			

		CommonParts.SetInfo( ele, false );
		
		// The collider is enabled only when the label's scaled height exceeds the window height
		// minus a 10-unit margin. For example, with a window scale y of 300, a label of 25 × 12 =
		// 300 switches it on, because 300 > 290.
		if (ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y <= this.DetailWindow.transform.localScale.y - 10.0f)
		{
			DetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			DetailWindow.GetComponent<Collider>().enabled = true;
		}

		string path = ele.GetFixElementIconPath();
		ElementIcon.spriteName = path;
		// An empty or null path hides the element icon instead of showing a blank sprite.
		ElementIcon.enabled = !String.IsNullOrEmpty(path);
	}
	
	public	void	SetInfo( ItemElement ele, long uniqueID)
	{
		var bag = CreateWindowManager.m_inst.GetItemInfo(uniqueID);
		// The lookup returns a nullable value, and null means no owned entry for this ID, so the
		// item is shown from its master data instead.
		if (bag == null)
		{
			SetInfo(ele);
			return;
		}

		// The connect dialog stays up until the description callback below removes it.
		CommonUtilBase.CreateConnectDialog();
		m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		StartCoroutine(ItemDescription.SetDescription(bag.GetValueOrDefault(), 0, (dec)=>
		{
			ItemDetailLabel.text = dec.desc;
			ItemNameLabel.text = dec.name;
			ItemEffectLabel.text = dec.param;
			itemIcon.SetItemInfo( ele );
			CommonParts.SetDescription(dec);
			if (dec.attIconName != String.Empty)
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				ElementIcon.enabled = false;	
			}
			if (ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y <= this.DetailWindow.transform.localScale.y - 10.0f)
			{
				DetailWindow.GetComponent<Collider>().enabled = false;
			}
			else
			{
				DetailWindow.GetComponent<Collider>().enabled = true;
			}
			CommonUtilBase.DeleteConnectDialog();
		}));
	}

	/// <summary>
	/// These focus targets are appended to the owning window's list in
	/// CreateSkillCheckWindow.SetFocus.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusList = new List<GameObject>();

		focusList.Add(transform.Find("Disp/InfoWindow").gameObject);
		
		return focusList;
	}
}
