/*
 * Shows a choice between two bag-expansion shop items and a close button, reports the choice
 * through the result callback, then destroys itself. Create loads the prefab, stores the callback
 * and sets the title and message. Awake names the two item buttons from the item data for the
 * platform's item IDs and registers all three buttons for cursor focus. Each exit (either item
 * button, close or the back key) calls result once if it is set, then destroys the window at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagItemBuySelectWindow : UiPanelControl
{
	[SerializeField]
	UILabel titleLabel;
	[SerializeField]
	UILabel messageLabel;
	[SerializeField]
	UILabel BagExpandItemButtonLabel;
	[SerializeField]
	UILabel WeightExpandItemButtonLabel;
	[SerializeField]
	UILabel CloseButtonLabel;
	[SerializeField]
	UISlicedSprite background;
	[SerializeField]
	BoxCollider m_Collider;

	public System.Action<bool, int>	result;

	public static BagItemBuySelectWindow Create(System.Action<bool, int> res, string title, string message)
	{
		var window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/ItemBag/BagItemBuySelectWindow");
		var component = window.GetComponent<BagItemBuySelectWindow>();
		component.result = res;
		component.SetLabel (title, message);

		Vector3 vec = component.transform.localPosition;
		// Only z changes: a window at (10, 20, 0) moves to (10, 20, -600).
		component.transform.localPosition = new Vector3 (vec.x, vec.y, -600);

		return component;
	}
		
	protected override void Awake()
	{
		base.Awake ();
		ItemElement item1 = GlobalResources.instance.itemData.find (AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame);	//アイテムボックス
		ItemElement item2 = GlobalResources.instance.itemData.find (AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight);	//重量
		BagExpandItemButtonLabel.text = "[ffff00]"+item1.jpName;
		WeightExpandItemButtonLabel.text = "[ffff00]" + item2.jpName;
		CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Common0 );	//閉じる
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
			case "BagExpandItemButton":
				if(result != null)
				{
					// Passes true with the item ID so the caller knows which item was picked. The
					// ID is read again from the platform settings, not from the looked-up element.
					result(true, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame);
				}
				DestroyImmediate(gameObject, true);
				break;
			case "WeightExpandItemButton":
				if(result != null)
				{
					result(true, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight);
				}
				DestroyImmediate(gameObject, true);
				break;
			case "CloseButton":
				if(result != null)
				{
					// The pair false, 0 means nothing was chosen, and the back key reports the
					// same pair.
					result(false, 0);
				}
				DestroyImmediate(gameObject, true);
				break;
		}
	}

	public override void OnBackKey()
	{
		if(result != null)
		{
			result(false, 0);
		}
		DestroyImmediate(gameObject, true);
	}

	public void SetLabel(string title,string message)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		ColliderSet();
	}

	private void ColliderSet()
	{
		// Sizes the collider to the whole UI root, with zero depth.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth,GameSystemBase.UIRootHeight,0);
	}

	protected void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		
		// Focus goes to each label's parent object, in the order bag, weight, close.
		list.Add(BagExpandItemButtonLabel.transform.parent.gameObject);
		list.Add(WeightExpandItemButtonLabel.transform.parent.gameObject);
		list.Add(CloseButtonLabel.transform.parent.gameObject);
		
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}
}
