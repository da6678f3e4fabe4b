/*
 * Draws one equipment-part bar: item icon, name and effect text, rank and slot icons, an element
 * icon with an optional particle glow, and two countdown labels. Awake finds the child objects and
 * creates the icon and the particle effect, and Init names and positions the bar. SetItem stores
 * the bag first, because GetWeaponInfo and GetArmorInfo read m_Item to fill text from server
 * packets. Update ticks down the jewel time into the effect label and the item buff time into the
 * remaining-time label. SetSelect, ChangeDark, ChangeNormal and DefaultBar change only the bar's
 * appearance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class EquipPartsBar : MonoBehaviour
{
	private const string FILL_SLOT_ICON = "Jewel_yellow";

	private const string EMPTY_SLOT_ICON = "Jewel_space";

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private UISprite m_keyIcon;

	[SerializeField]
	private UILabel m_RemainingTimeLabel;

	[SerializeField]
	private Transform itemIconRoot;

	public EquipListResponsePacket.EquipParts m_PartsName;

	public InventoryListResponsePacket.Bag m_Item;

	public ItemInfoWeaponResponsePacket m_WeaponPacket;

	public ItemInfoClothingResponsePacket m_ClothPacket;

	private string m_PartsNameText;

	private bool m_isExist;

	private GameObject m_NameLabel;

	private UILabel m_EffectLabel;

	private GameObject m_Back;

	private UISprite m_backSprite;

	private Color m_SelectColor;

	/// <summary>
	/// Seconds left, as returned by GetJuelRestTimeStart; Update counts it down while it is
	/// positive.
	/// </summary>
	private double m_TimeCnt;

	private string m_EffectParam;

	private GameObject m_ElementEffectObject;

	private List<ParticleSystem> m_EleEffectParticleList;

	protected ItemBarCommonParts CommonParts;

	private bool m_isExtension;

	private Vector3 m_effectDefaultLocalPos;

	/// <summary>
	/// Seconds left for the remaining-time label; it stays at 0 unless SetItem passes a value.
	/// </summary>
	private float itemBuffRemainingTime;

	private StringBuilder stringBuilderCache;

	private ItemIcon itemIcon;

	/// <summary>
	/// Created on first access and then reused; the countdown clears it before each rebuild.
	/// </summary>
	private StringBuilder stringBuilder
	{
		get
		{
			StringBuilder result;
			if ((result = this.stringBuilderCache) == null)
			{
				result = (this.stringBuilderCache = new StringBuilder());
			}
			return result;
		}
	}

	private void Awake()
	{
		this.itemIcon = ItemIcon.Create(this.itemIconRoot);
		this.m_isExist = false;
		this.m_NameLabel = base.gameObject.transform.Find("NameLabel").gameObject;
		this.m_EffectLabel = base.gameObject.transform.Find("EffectLabel").gameObject.GetComponent<UILabel>();
		this.m_Back = base.gameObject.transform.Find("Back").gameObject;
		this.m_backSprite = this.m_Back.GetComponent<UISprite>();
		// Color32 takes 0–255 components, so alpha 80 gives a green tint at about 31% opacity on
		// the selected frame.
		this.m_SelectColor = new Color32(84, 255, 0, 80);
		this.m_WeaponPacket = null;
		this.m_ClothPacket = null;
		this.m_Item.itemNo = 0;
		this.m_Item.itemCount = 0;
		this.m_Item.itemUniqueNo = 0L;
		this.m_TimeCnt = 0.0;
		this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
		this.m_keyIcon.enabled = false;
		// Saved so SettingDefault can move the label back after ChangeNotExtend shifts it.
		this.m_effectDefaultLocalPos = this.m_EffectLabel.transform.localPosition;
		this.SetBoostEffect();
		this.m_ElementIcon.enabled = false;
		this.itemBuffRemainingTime = 0f;
	}

	public void Init(string barName, EquipListResponsePacket.EquipParts parts)
	{
		// UIDragPanelContents lets a drag that starts on this bar scroll the NGUI panel it sits
		// in.
		base.gameObject.AddComponent<UIDragPanelContents>();
		base.transform.localScale = Vector3.one;
		base.transform.localPosition = Vector3.zero;
		base.name = barName;
		this.m_PartsName = parts;
	}

	private void SetBoostEffect()
	{
		// If this returns null, the bar has no glow, and CheckShowElementIcon skips the effect
		// part.
		this.m_ElementEffectObject = EffectManager.GetBurstLightObject(1, 100f);
		if (this.m_ElementEffectObject == null)
		{
			return;
		}
		this.m_EleEffectParticleList = new List<ParticleSystem>();
		this.m_ElementEffectObject.transform.parent = base.transform;
		// The UI effect layer is set on the root and its direct children only, not on deeper
		// descendants.
		this.m_ElementEffectObject.layer = AvabelLayerMask.inst.UI_EFFECT;
		for (int i = 0; i < this.m_ElementEffectObject.transform.childCount; i++)
		{
			this.m_ElementEffectObject.transform.GetChild(i).gameObject.layer = AvabelLayerMask.inst.UI_EFFECT;
		}
		this.m_ElementEffectObject.transform.localPosition = this.itemIconRoot.transform.localPosition;
		ParticleSystem[] componentsInChildren = this.m_ElementEffectObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			particleSystem.startColor = Color.red;
			this.m_EleEffectParticleList.Add(particleSystem);
		}
		// Hidden until CheckShowElementIcon finds an element upgrade for this item.
		this.m_ElementEffectObject.SetActive(false);
	}

	private void Update()
	{
		this.UpdateItemSpecialBuffRemainingTime();
		// Non-positive values are clamped to zero and the effect label is left as it is.
		if (this.m_TimeCnt <= 0.0)
		{
			this.m_TimeCnt = 0.0;
			return;
		}
		this.m_TimeCnt -= Time.deltaTime;
		TimeSpan timeSpan = TimeSpan.FromSeconds(this.m_TimeCnt);
		// Example: 3725.4 seconds becomes 1 h 2 m 5.4 s and shows as 1:2:5 with no zero padding;
		// TimeSpan.Hours excludes whole days, so 90000 seconds shows 1:0:0.
		if (0.0 < this.m_TimeCnt)
		{
			this.m_EffectLabel.text = string.Format("[FF0000]" + StringTable.GetStringTable((StringTable.TableData)2937) + " {0}:{1}:{2} [FFFFFF]", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}
		else
		{
			this.m_EffectLabel.text = string.Empty;
		}
	}

	public void SetHeadLabel(string in_Head)
	{
		base.gameObject.transform.Find("HeadLabel").GetComponent<UILabel>().text = in_Head;
	}

	public void SetInfo(string in_Name, string in_Effect)
	{
		this.m_NameLabel.GetComponent<UILabel>().text = in_Name;
		this.m_EffectLabel.text = in_Effect;
	}

	public bool IsExtension
	{
		get
		{
			return this.m_isExtension;
		}
		set
		{
			this.m_isExtension = value;
			this.m_keyIcon.enabled = !value;
		}
	}

	public void SetItem(InventoryListResponsePacket.Bag in_item, ItemElement itemEle, float remainingTime = 0f)
	{
		this.m_Item = in_item;
		this.CommonParts.SetInfoEx(in_item);
		this.itemIcon.SetItemInfo(itemEle);
		// The jewel countdown is fetched only for ARMOR items whose itemsubKind is 42.
		if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && itemEle.itemsubKind == 42)
		{
			base.StartCoroutine(this.GetJewelTime());
		}
		// 0 leaves the remaining-time label alone, because the countdown returns early.
		this.itemBuffRemainingTime = remainingTime;
	}

	private IEnumerator GetJewelTime()
	{
		yield return CommonApi.GetJuelRestTimeStart(delegate(int arg1)
		{
			this.m_TimeCnt = arg1;
		});
		yield break;
	}

	public void GetWeaponInfo(ItemInfoWeaponResponsePacket resPacket, BuffExInfo[] buffInfos)
	{
		this.m_WeaponPacket = resPacket;
		ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_Item.itemNo);
		this.itemIcon.SetItemInfo(itemElement);
		string effect = null;
		string name = string.Empty;
		// name and effect are written by the callback and then passed to SetInfo; if the callback
		// has not run by then, the name is empty and the effect is null.
		CommonUtil.GetWeaponUniqueInfo(this.m_Item, resPacket, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			name = arg1.name;
			effect = arg1.param;
			ItemElement itemElement2 = GlobalResources.instance.itemData.find(arg1.BagItem.itemNo);
			// The slot count is the packet's slot_cap, unless the looked-up element has slot_cap
			// 0, in which case it is 0; a missing element also keeps the packet value.
			this.CommonParts.SetSlotIcon(resPacket, this.m_Item.monster_type, (itemElement2 == null || itemElement2.slot_cap != 0) ? resPacket.slot_cap : 0);
			this.CheckShowElementIcon(buffInfos, arg1.ElementIconPath, arg1.elementType);
		}, true);
		this.SetInfo(name, effect);
		this.m_isExist = true;
	}

	public void GetArmorInfo(ItemInfoClothingResponsePacket resPacket, BuffExInfo[] buffInfos)
	{
		this.m_ClothPacket = resPacket;
		ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_Item.itemNo);
		this.itemIcon.SetItemInfo(itemElement);
		string effect = null;
		string name = string.Empty;
		CommonUtil.GetClothUniqueInfo(this.m_Item, resPacket, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			name = arg1.name;
			effect = arg1.param;
			ItemElement itemElement2 = GlobalResources.instance.itemData.find(arg1.BagItem.itemNo);
			this.CommonParts.SetSlotIcon(resPacket, this.m_Item.monster_type, (itemElement2 == null || itemElement2.slot_cap != 0) ? resPacket.slot_cap : 0);
			this.CheckShowElementIcon(buffInfos, arg1.ElementIconPath, arg1.elementType);
		}, true);
		// Items with itemsubKind 4 show no effect text, whatever the callback returned.
		if (itemElement.itemsubKind == 4)
		{
			effect = string.Empty;
		}
		this.SetInfo(name, effect);
		this.m_isExist = true;
	}

	/// <summary>
	/// The icon appears only for a non-empty path. The glow needs the effect object, a type other
	/// than Unattributed1, and a buff that upgrades this item's element. The particles take their
	/// color from ElementBurstColors at AttLvDown of the buff's element.
	/// </summary>
	private void CheckShowElementIcon(BuffExInfo[] buffInfos, string elementIconPath, ElementType type)
	{
		if (string.IsNullOrEmpty(elementIconPath))
		{
			this.m_ElementIcon.enabled = false;
		}
		else
		{
			this.m_ElementIcon.enabled = true;
			this.m_ElementIcon.spriteName = elementIconPath;
		}
		if (!this.m_ElementEffectObject)
		{
			return;
		}
		if (type == ElementType.Unattributed1)
		{
			this.m_ElementEffectObject.SetActive(false);
			return;
		}
		bool isUp = false;
		// GetElementUpgradeType calls this callback before returning, so isUp is already set when
		// it is checked below.
		this.GetElementUpgradeType(this.m_Item.itemUniqueNo, buffInfos, delegate(bool arg2, ElementType arg3)
		{
			isUp = arg2;
			if (isUp)
			{
				type = arg3;
			}
		});
		if (isUp)
		{
			this.m_ElementEffectObject.SetActive(true);
			Color color = EffectManager.ElementBurstColors[(int)ItemDescription.AttLvDown(type)];
			foreach (ParticleSystem current in this.m_EleEffectParticleList)
			{
				current.startColor = color;
			}
			return;
		}
		this.m_ElementEffectObject.SetActive(false);
	}

	/// <summary>
	/// Scans every buff that targets uid and passes CheckAttUpgrade; the last match wins. It
	/// reports false and Unattributed1 when there is no match.
	/// </summary>
	private void GetElementUpgradeType(long uid, BuffExInfo[] bufInfos, Action<bool, ElementType> dst)
	{
		bool arg = false;
		ElementType arg2 = ElementType.Unattributed1;
		foreach (BuffExInfo buffExInfo in bufInfos)
		{
			if (buffExInfo.target_item_uid != null)
			{
				if (buffExInfo.target_item_uid.Value == uid)
				{
					ElementType elemntTypeByBuffID = CommonUtil.GetElemntTypeByBuffID(buffExInfo.id);
					if (ItemDescription.CheckAttUpgrade(elemntTypeByBuffID))
					{
						arg = true;
						arg2 = elemntTypeByBuffID;
					}
				}
			}
		}
		dst(arg, arg2);
	}

	public void ChangeIconImage(string in_spriteName)
	{
		this.itemIcon.SetIcon(in_spriteName);
	}

	/// <summary>
	/// Swaps the frame sprite and applies the green tint when selected; otherwise it uses a black
	/// frame with a white tint.
	/// </summary>
	public void SetSelect(bool in_Select)
	{
		if (in_Select)
		{
			this.m_backSprite.spriteName = "windowFrameWhite";
			this.m_backSprite.color = this.m_SelectColor;
		}
		else
		{
			this.m_backSprite.spriteName = "windowFrameBlack";
			this.m_backSprite.color = Color.white;
		}
	}

	private void SettingDefault()
	{
		this.m_EffectLabel.transform.localPosition = this.m_effectDefaultLocalPos;
	}

	/// <summary>
	/// Extension bars are returned to normal colors and the default name text; every bar gets the
	/// icon reset, its common parts cleared, and its element icon hidden.
	/// </summary>
	public void DefaultBar(string iconName)
	{
		if (this.IsExtension)
		{
			this.ChangeNormal();
			this.SetInfo(StringTable.GetStringTable((StringTable.TableData)1366), string.Empty);
		}
		this.ChangeIconImage(iconName);
		this.CommonParts.Reset();
		this.m_ElementIcon.enabled = false;
	}

	/// <summary>
	/// Disabling the collider stops the bar from receiving clicks while it is greyed out.
	/// </summary>
	public void ChangeDark()
	{
		base.gameObject.GetComponent<Collider>().enabled = false;
		this.itemIcon.SetColor(Color.gray);
		this.m_NameLabel.GetComponent<UILabel>().color = Color.gray;
		this.m_EffectLabel.color = Color.gray;
		this.CommonParts.ChangeColor(Color.gray);
		this.SettingDefault();
	}

	public void ChangeNormal()
	{
		base.gameObject.GetComponent<Collider>().enabled = true;
		this.itemIcon.SetColor(Color.white);
		this.m_NameLabel.GetComponent<UILabel>().color = Color.white;
		this.m_EffectLabel.color = Color.white;
		this.CommonParts.ChangeColor(Color.white);
		this.SettingDefault();
	}

	public void ChangeLeftWeaponBarColor(int rightWepItemNo)
	{
		this.ChangeNormal();
	}

	public void ChangeNotExtend(string message)
	{
		this.m_EffectLabel.text = message;
		// Moves the label to x = -50 and y = half its localScale.y; SettingDefault later restores
		// the saved position.
		this.m_EffectLabel.transform.localPosition = new Vector3(-50f, this.m_EffectLabel.transform.localScale.y * 0.5f, this.m_effectDefaultLocalPos.z);
	}

	/// <summary>
	/// Separate from m_TimeCnt; for example, 65 seconds displays as 0:1:5 after the prefix text.
	/// </summary>
	private void UpdateItemSpecialBuffRemainingTime()
	{
		if (this.itemBuffRemainingTime <= 0f)
		{
			return;
		}
		this.itemBuffRemainingTime -= Time.deltaTime;
		if (this.itemBuffRemainingTime > 0f)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds(this.itemBuffRemainingTime);
			// Clears the cached builder instead of allocating a new string builder every frame.
			this.stringBuilder.Remove(0, this.stringBuilder.Length);
			this.stringBuilder.Append(StringTable.GetStringTable((StringTable.TableData)2937)).Append(timeSpan.Hours).Append(":").Append(timeSpan.Minutes).Append(":").Append(timeSpan.Seconds);
			this.m_RemainingTimeLabel.text = this.stringBuilder.ToString();
		}
		else
		{
			this.m_RemainingTimeLabel.text = string.Empty;
		}
	}
}
