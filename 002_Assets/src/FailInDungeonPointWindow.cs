using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ダンジョンポイント(DP)不足・補修画面の共通部分
/// （補修アイテムを選んで使い、DPを回復する）
/// </summary>
public abstract class FailInDungeonPointWindow : UiPanelControl
{
	[SerializeField]
	protected UILabel m_TryNumLabel;		// 残りトライ数
	[SerializeField]
	protected UILabel m_RepairTimeLabel;	// 全回復までの時間
	[SerializeField]
	protected UILabel m_ItemNameLabel;		// 使用する補修アイテム名
	[SerializeField]
	protected UISprite m_IconSprite;		// 使用する補修アイテムのアイコン

	// DP不足で開いたか
	protected bool isFailInDp;
	// 使用する補修アイテム
	protected InventoryListResponsePacket.Bag m_Item;

	// アイテム使用後に呼ぶ処理
	public Action dstFnc;
	// 戻り先のウィンドウ
	public GameObject PreWindow;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="item">使用する補修アイテム（未選択なら空）</param>
	/// <param name="isFailInDp">DP不足で開いたか</param>
	public void Init(InventoryListResponsePacket.Bag item, bool isFailInDp)
	{
		this.isFailInDp = isFailInDp;
		m_Item = item;

		ItemElement itemData = item.itemNo != 0 ? GlobalResources.instance.itemData.find(item.itemNo) : null;
		if (m_ItemNameLabel != null)
		{
			m_ItemNameLabel.text = itemData != null ? itemData.jpName : string.Empty;
		}
		if (m_IconSprite != null)
		{
			m_IconSprite.gameObject.SetActive(itemData != null);
			if (itemData != null)
			{
				AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemData.iconPath);
			}
		}
	}

	/// <summary>
	/// 購入したアイテムを使用する補修画面として初期化
	/// </summary>
	public void Init_UseItem(InventoryListResponsePacket.Bag item)
	{
		Init(item, false);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "OKButton":
				ClickOKButton();
				break;
			case "BackButton":
				ClickBackButton();
				break;
			case "ItemBar":
				ClickBar();
				break;
		}
	}

	public override void OnBackKey()
	{
		ClickBackButton();
	}

	/// <summary>
	/// 補修アイテムを使用してDPを回復する
	/// </summary>
	protected IEnumerator UseItem()
	{
		// アイテム未選択なら選択画面へ
		if (m_Item.itemUniqueNo == 0)
		{
			ClickBar();
			yield break;
		}

		// the game's DP repair (as DPRepairItemMenu uses it): the server takes the item and fills the DP
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.HealAdventurePoint((arg1) => { result = arg1; }, m_Item.itemNo, 1, true);
		CommonUtilBase.DeleteConnectDialog();

		if (result != ServerApiResult.DP_RECOVERT)
		{
			yield break;
		}

		yield return StartCoroutine(UpdateTryState());

		if (dstFnc != null)
		{
			dstFnc();
		}
		ClickBackButton();
	}

	protected abstract void ClickOKButton();
	protected abstract void ClickBackButton();
	protected abstract void ClickBar();
	protected abstract IEnumerator UpdateTryState();
}
