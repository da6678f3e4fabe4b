/*
 * Shows the result panel after a successful equipment evolution and, once the player confirms,
 * refreshes the player's equipment before closing the evolution menu. Awake fills the fixed labels
 * and sets focus. Init must then be called with the recipe, the saved-item count, the recipe info
 * and the server response to fill in the message, name, icons and parameters of the created item.
 * The OK button and the back key both start ClickOKButton. It fetches the equip and inventory
 * lists, re-applies the avatar and closes EquipEvolutionMenuManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipEvolutionResultSuccessMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;		// タイトルラベル

	[SerializeField]
	private UILabel m_MsgLabel = null;		// メッセージラベル

	[SerializeField]
	private UILabel m_OKButtonLabel = null;		// OKボタンラベル

	[SerializeField]
	private EquipEvolutionDispBar m_EquipEvolDispBar = null;		// 生成されたアイテム表示

	protected override void Awake()
	{
		base.Awake();
		SetText();
	}

	/// <summary>
	/// テキスト情報をセット
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_EVOLUTION__TITLE);
		// This is placeholder text; Init replaces it with the same string formatted with the
		// material item's name.
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_EVOLUTION__SUCCES_BUTTON_MSG);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_COMMON__OK);

		SetFocus();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(ClientRecipesElement ele, int useSaveItemCnt, EquipEvolutionMenu.EvolutionRecipeInfo info, CreationResponsePacket response)
	{
		// フィニッシュメッセージを進化成功メッセージへ
		ItemElement beforeItem = GlobalResources.instance.itemData.find(ele.createMaterialInfos[0].item_no);
		// The name comes from the recipe's first material, so createMaterialInfos must hold at
		// least one entry.
		m_MsgLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ID_EQUIP_EVOLUTION__SUCCES_BUTTON_MSG), beforeItem.jpName);

		// 進化成功アイテムの要素
		ItemElement SuccesItem = GlobalResources.instance.itemData.find(response.item_no);
		var SuccessInfo = info;
		// The item number is set to the one in the server response so the display shows the
		// created item rather than the recipe's.
		SuccessInfo.item.itemNo = response.item_no;

		m_EquipEvolDispBar.NameLabel.text = SuccesItem.jpName;

		// 武器かどうか
		WeaponTypeElement weaponEle = null;
		if (SuccesItem.isWeapon) {
			weaponEle = GlobalResources.instance.wepTypeData.find(SuccessInfo.type);
			m_EquipEvolDispBar.NameLabel.text += weaponEle.name;
		}

		// 最初からレベルがつく
		if (!SuccesItem.isAccessory)
			m_EquipEvolDispBar.NameLabel.text += "Lv " + (useSaveItemCnt + 1).ToString();

		// 表示
		m_EquipEvolDispBar.CommonParts.SetInfoEx(SuccessInfo);
		m_EquipEvolDispBar.SetItemIcon(SuccesItem);
		// When the manager sets selectItemInCase, this replaces the icon path set just above.
		if (EquipEvolutionMenuManager.Inst.selectItemInCase == true)
			m_EquipEvolDispBar.SetItemIconPath("crysta");

		// The attribute icon is shown only when the info carries an icon name; otherwise it is
		// hidden.
		if( SuccessInfo.attIconName != string.Empty) {
			m_EquipEvolDispBar.ElementIcon.enabled = true;
			m_EquipEvolDispBar.ElementIcon.spriteName = SuccessInfo.attIconName;
		} else {
			m_EquipEvolDispBar.ElementIcon.enabled = false;
		}

		// パラメータ
		m_EquipEvolDispBar.ParamLabel.text = string.Empty;
		// This uses the same level as the name label; weaponEle stays null for non-weapons, and
		// GetAfterItemParam reads it only on its weapon branch.
		m_EquipEvolDispBar.ParamLabel.text = GetAfterItemParam(SuccesItem, useSaveItemCnt + 1, weaponEle);
	}

	/// <summary>
	/// 子オブジェクトのクリックイベント
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "OKButton":	StartCoroutine( ClickOKButton() );  break;
		}
	}

	/// <summary>
	/// 特殊ボタン
	/// </summary>
	public override void OnBackKey()
	{
		StartCoroutine( ClickOKButton() );
	}

	/// <summary>
	/// OKボタンクリック
	/// </summary>
	private IEnumerator ClickOKButton()
	{
		CommonUtilBase.CreateConnectDialog();
		
		// プレイヤーのアバター情報の更新
		EquipListResponsePacket resPacket = null;
		// Both packets are collected first because SetAvatarTask needs the equip list and the bag
		// contents together.
		yield return CommonUtil.GetEquipList(( EquipListResponsePacket list )=>{ resPacket = list;});

		// インベントリ情報取得
		InventoryListResponsePacket bagPacket = null;
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) => { bagPacket = arg1; });

		// 作製前に装備していた装備品の付け替え
		yield return AvatarUtil.SetAvatarTask (PlayerController.inst, resPacket, bagPacket.inBag);

		// The connect dialog is removed only after all three requests finish; then the whole
		// evolution menu closes.
		CommonUtilBase.DeleteConnectDialog();

		EquipEvolutionMenuManager.Inst.Close();

		yield break;
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> goList = new List<GameObject>();

		// Only the OK button, which is the label's parent object, is focusable.
		goList.Add(m_OKButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(goList.ToArray(), (UIFocusableComponent.OperationMode.Default), this.gameObject);
	}

	private string GetAfterItemParam(ItemElement Item,int Level,WeaponTypeElement type)
	{
		string ret = string.Empty;
		// Items that are neither weapons nor armor get an empty parameter text.
		if (Item.isWeapon) {
			ret += CommonUtil.GetWeaponParamText(Item, Level, type);
		} else if (Item.isArmor) {
			ret += CommonUtil.GetClothParamText(Item, Level);
		}
		
		return ret;
	}
}
