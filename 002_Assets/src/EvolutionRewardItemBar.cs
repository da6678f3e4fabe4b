/*
 * Fills one list row for an inventory entry: icon, frame, name, count and effect. When the bag is
 * null, unknown to itemData or has a unique number of 0 or less, it shows a placeholder instead.
 * SetInfo stores a receiver object and a method name; OnClick sends this bar to that method
 * through SendMessage, but only when bag data was set. The receiver can then read the bag and its
 * element back through GetData.
 */
using UnityEngine;
using System;

/// <summary>
/// アイテム一つ分のバー
/// </summary>
public class EvolutionRewardItemBar : MonoBehaviour
{

	[SerializeField]
	private UILabel ItemNameLabel;		//アイテム名
	[SerializeField]
	private UILabel ItemNumLabel;		//アイテム個数
	[SerializeField]
	private UILabel ItemEffectLabel;	//アイテム効果
	[SerializeField]
	private UISprite ItemTexture;		//アイテムの画像
	[SerializeField]
	private UISprite FrameTexture;		//アイテムの枠
	[SerializeField]
	private UILabel ItemNumTextLabel;	//x数字の「x」

	private GameObject eventReceiver;	// 選択されたらDelegateを通知する先
	private string callWhenSelected;	// 選択されたらコールするDelegate名
	/// <summary>
	/// Null means an empty row.
	/// </summary>
	private InventoryListResponsePacket.Bag? bagData;
	private UIPanel m_panel;			//長押しして移動するアクティブにしているwindowのUIPanel
	private Transform parent;
	private ItemElement element;

	private readonly int WINDOW_HALF_SIZE = 200;

	//アイテムのデータ
	public void GetData(Action<InventoryListResponsePacket.Bag, ItemElement> res)
	{
		// Call only on rows given a bag, because reading Value from an empty Nullable throws
		// InvalidOperationException.
		res(bagData.Value, element);
	}

	void Start()
	{
		parent = transform.parent;
		// The row's grandparent must carry the UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	void Update ()
	{
		
	}

	public void SetInfo(GameObject in_eventReceiver,  string callName, InventoryListResponsePacket.Bag? bag)
	{
		//変数の受け取り
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		bagData = bag;
		if(bagData != null)
		{
			element = GlobalResources.instance.itemData.find(bagData.Value.itemNo);
		}
		// The checks short-circuit, so bag.Value is read only when the bag is non-null.
		if (bagData == null || element == null || bag.Value.itemUniqueNo <= 0)
		{
			//中身がない時
			ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_009_224);
            ItemTexture.atlas = AtlasResources.inst.item_atlas1;
            ItemTexture.spriteName = "skill";
            FrameTexture.atlas = ItemTexture.atlas;
            FrameTexture.spriteName = "waku";

			ItemNumLabel.enabled = false;
			ItemEffectLabel.enabled = false;
			ItemNumTextLabel.enabled = false;
		}else
		{
			//各情報の表示
			AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, element.iconPath);
			FrameTexture.atlas = ItemTexture.atlas;
			// Character and enemy kinds get the blue frame; every other kind gets the plain frame.
			if(element.itemKind ==  (int)ItemElementBase.NewItemKind.CHARACTER ||
				element.itemKind == (int)ItemElementBase.NewItemKind.ENEMY) {
				FrameTexture.spriteName = "waku_blue";
			}
			else {
				FrameTexture.spriteName = "waku";
			}

			if(bag.HasValue)
			{
				//解放しているキャラ名前が変更になり、名前の前にキャラ名が追加される。装備できるのは同一のキャラのみ。
                string unlockEquipCharaName = CommonUtil.GetUnlockEquipLvItemCharaName(bag.Value);
                if (unlockEquipCharaName != string.Empty || CommonUtil.GetItemTypeEnhanced(bag.Value))
				{
					ItemNameLabel.text = "[00FF00]" + element.jpName + "[FFFFFF]";
				}else
				{
					ItemNameLabel.text = element.jpName;
				}
			}else
			{
				ItemNameLabel.text = element.jpName;
			}


			ItemNameLabel.text = element.jpName;
			ItemNumLabel.text = bagData.Value.itemCount.ToString();
			ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
		}
	}

	void OnClick()
	{
		// Empty rows ignore clicks. DontRequireReceiver stops a missing method on the receiver
		// from raising an error.
		if(bagData != null)
		{
			// 選択されたことをイベント発信元に通知
			eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
		}
	}


}
