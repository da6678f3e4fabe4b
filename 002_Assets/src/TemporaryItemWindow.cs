/*
 * Lists the reward garage contents as text while the main UI is hidden. Start wraps Init in the
 * connect dialog. Init rebuilds the label and enables the display sprite's collider only when the
 * text is taller than the frame. Closing by button or back key restores the main UI, calls the
 * callback with true and destroys the window, after which OnDestroy shows a pending return-home
 * dialog again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エボルダン用仮アイテムウィンドウ
/// </summary>
public class TemporaryItemWindow : UiPanelControl
{
	#region Label

	//plateヘッダーのタイトル
	[SerializeField]
	private UILabel TitleLabel;

	//bt_Back
	[SerializeField]
	private UILabel CloseButtonLabel;

	//Disp内のラベル
	[SerializeField]
	private UILabel ObtainItemLabel;

	#endregion

	#region Sprite

	[SerializeField]
	private UISlicedSprite DispWindowSprite;

	#endregion

	[SerializeField]
	private UILabel TextLabel;
	
	private Action<bool> result;

	public static TemporaryItemWindow Create(Action<bool> res)
	{
		var tmp = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/TemporaryItemWindow")
			.GetComponent<TemporaryItemWindow>();
		tmp.result = res;
		return tmp;
	}
	
	protected override void Awake()
	{
		base.Awake();

		// This is paired with the restore in OnChildClick and OnBackKey, so each close path has to
		// set it back to true.
		UIManager.MainUIVisible = false;

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_DUNGEON_REWARD_TITLE);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		TextLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_DUNGEON_TEMPORARY_ITEM_TEXT);
		
		SetFocus();
	}

	IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return Init();
		CommonUtilBase.DeleteConnectDialog();
	}


	public IEnumerator Init()
	{
		// Starts empty so that an unfilled list produces no lines.
		InventoryListResponsePacket.Bag[] Bags = new InventoryListResponsePacket.Bag[0];

		yield return CommonApi.ListupSubBagStart(
			(InventoryListResponsePacket.Bag[] in_bags, int cap) =>
			{
				Bags = in_bags;
			},
			InventoryType.REWARD_GARAGE);

		//一回消す。
		ObtainItemLabel.text = string.Empty;

		foreach (var item in Bags)
		{
			if (item.itemNo <= 0)
			{
				continue;
			}

			// Items with no item data entry are skipped.
			var element = GlobalResources.instance.itemData.find(item.itemNo);

			if (element != null)
			{
				ObtainItemLabel.text += ("・" + element.jpName + " x " + item.itemCount + "\n");
			}
		}

		//文字のサイズが枠よりも小さいならコライダーを消す
		if ((ObtainItemLabel.relativeSize.y * ObtainItemLabel.transform.localScale.y) <=
		    (DispWindowSprite.transform.localScale.y - 10f))
		{
			// For example, a label 30 high at scale 1 in a frame scaled to 100 fits under 90, so
			// the collider is disabled.
			DispWindowSprite.GetComponent<Collider>().enabled = false;
		}
		else
		{
			DispWindowSprite.GetComponent<Collider>().enabled = true;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == "CloseButton")
		{
			UIManager.MainUIVisible = true;
			result(true);

			Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		UIManager.MainUIVisible = true;
		result(true);

		Destroy(gameObject);
	}

	private void OnDestroy()
	{
		//持ち帰りポップアップがあったら表示状態にする
		var back_home = NetManager.inst.returnHomeDialog;

		if (back_home != null)
		{
			back_home.SetDialogVisible(true);
		}
	}

	/// <summary>
	/// Focus moves between the display area and the close button.
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.Add(transform.Find("Disp/BarWindow").gameObject);
		objList.Add(CloseButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}
}
