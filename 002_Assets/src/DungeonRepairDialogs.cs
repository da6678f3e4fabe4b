/*
 * Decides whether a dungeon repair can go ahead and reports the answer through a callback. On
 * Start, DungeonRepairMenu reads the platform's configured item number and, if it is positive,
 * checks whether the item is in the bag, first claiming a matching shop mail attachment. If the
 * item is held, a yes/no confirm decides the result. If not, a DungeonRepairItemBuyDialog is
 * opened and its outcome is mapped back. The menu passes a flag and the item number to its
 * callback and then destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class DungeonRepairItemBuyDialog : IndividualWebItemBuyDialog
{
	/// <summary>
	/// Builds the dialog from its UI prefab and initializes it; the caller's callback receives OK,
	/// RES1 or CANCEL when the purchase confirm window closes.
	/// </summary>
	public static DungeonRepairItemBuyDialog Create(Action<GameConstants.WindowResult> res)
	{
		var dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,"ui/EvolutionDungeonMenu/DungeonRepairItemBuyDialog")
			.GetComponent<DungeonRepairItemBuyDialog>();

		dialog.Init(res);

		return dialog;
	}

	protected void Init(Action<GameConstants.WindowResult> res)
	{
		m_Result = res;

		this.transform.localPosition = new Vector3(0,0,-5);

		m_ItemNo = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint;

		SetStuetion(ProductSituationCodeType.dp_repair);

		StartCoroutine(InfoUpdate());
	}

	protected override void ItemBuyEnterExec()
	{
		// The dialog is hidden rather than destroyed while the confirm window is open; each branch
		// below reports to m_Result first and then destroys this dialog.
		gameObject.SetActive(false);

		SecondJobChangeUnlockItemBuyEnterWindow.Create((res) =>
		{
			// 申請したとき
			if (res == GameConstants.WindowResult.OK)
			{
				m_Result(GameConstants.WindowResult.OK);
				Destroy(gameObject);
			}
			// 申請が決済箇所が遷移したら
			else if (res == GameConstants.WindowResult.RES1)
			{
				m_Result(GameConstants.WindowResult.RES1);
				Destroy(gameObject);
			}
			else
			{
				m_Result(GameConstants.WindowResult.CANCEL);
				Destroy(gameObject);
			}
		}, m_ProductItem.product_id, m_ProductItem.game_id, this.m_ProductItem);
	}
}

public class DungeonRepairMenu : MonoBehaviour
{
	private Action<bool, int> m_Result;
	
	private InventoryListResponsePacket.Bag[] Bag
	{
		get { return QuestOrderCategoryMenu.instance.Bag; }
	}

	private InventoryListResponsePacket.Bag[] Garage
	{
		get { return QuestOrderCategoryMenu.instance.Garage; }
	}

	public static DungeonRepairMenu Create(Action<bool, int> in_result)
	{
		DungeonRepairMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/DungeonRepairMenu")
			.GetComponent<DungeonRepairMenu>();

		menu.m_Result = in_result;

		return menu;
	}

	private void Start()
	{
		StartCoroutine(InitInfo());
	}

	private IEnumerator InitInfo()
	{
		var itemNo = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint;

		if (itemNo > 0)
		{
			var isHaveItem = false;

			yield return CheckHaveOpenItem((res) => { isHaveItem = res; }, itemNo);

			if (!isHaveItem)
			{
				DungeonRepairItemBuyDialog.Create((res) =>
				{

					// The buy dialog's callback runs outside this coroutine, so the recheck needs
					// its own StartCoroutine; a bought item may still be waiting in shop mail,
					// which the check claims first.
					if (res == GameConstants.WindowResult.OK)
					{
						// もう一度ガレージにあるかチェックしてから
						StartCoroutine(CheckHaveOpenItem((haveItem) => { WindowClose(haveItem, itemNo); }, itemNo));
					}
					else if (res == GameConstants.WindowResult.CANCEL)
					{
						WindowClose(false, itemNo);
					}
					else if (res == GameConstants.WindowResult.RES2)
					{
						WindowClose(false, itemNo);
					}
				});
			}
			else
			{
				var ele = GlobalResources.instance.itemData.find(itemNo);

				YesNoExec.Create(
					(res) =>
					{
						// 潜る
						if (res)
						{
							WindowClose(true, itemNo);
						}
						// 潜らずに帰る
						else
						{
							WindowClose(false, itemNo);
						}
					},
					StringTable.GetStringTable(StringTable.TableData.DUNGEON_REPAIR_CONFIRM_TITLE),
					StringTable.GetStringTable(StringTable.TableData.EVOLUTION_DUNGEON_REPAIR_CONFIRM) + "\n\n" + ele.jpName, true);
			}
		}
		else
		{
			// With no positive item number configured there is nothing to check, so the menu
			// closes with false.
			WindowClose(false, itemNo);
		}
	}

	/// <summary>
	/// Reports the outcome together with the item number, then destroys the menu.
	/// </summary>
	void WindowClose(bool b, int item_no)
	{
		m_Result(b, item_no);
		Destroy(gameObject);
	}

	/// <summary>
	/// Shows the connect dialog, claims one unit from the first Shop mail whose attachment matches
	/// itemNo, then reloads the inventory and reports whether the bag holds that item. The claim's
	/// own result is ignored, so only the bag check decides the answer.
	/// </summary>
	private IEnumerator CheckHaveOpenItem(Action<bool> result, int itemNo)
	{
		CommonUtilBase.CreateConnectDialog();

		MailInfo? mailInfo = null;

		yield return CommonApi.MailLoadListStart(
			(dst) =>
			{
				foreach (var mail in dst)
				{
					//添付アイテム数が１つ以上あるか、、、
					//アイテム番号があるかどうか。。。
					if (mail.appended_item_count > 0 && mail.appended_item_no == itemNo)
					{
						mailInfo = mail;
						break;
					}
				}
			},
			MailGroup.Shop
		);

		if (mailInfo != null)
		{
			yield return CommonApi.MailGainItemStart(
				(ServerApiResult res) => { },
				MailGroup.Shop, mailInfo.Value.mail_no, 1
			);
		}

		bool inBag = false;

		yield return CommonApi.GetInventoryItemListStart(
			(result_) =>
			{
				foreach (var item in result_.inBag)
				{
					if (item.itemNo == itemNo)
					{
						inBag = true;

						break;
					}
				}
			}
		);

		if (inBag)
		{
			CommonUtilBase.DeleteConnectDialog();
			result(true);

			yield break;
		}

		CommonUtilBase.DeleteConnectDialog();

		result(false);

		yield break;

	}
}
