/*
 * Settles whether a quest starts with its open item. InitInfo matches the quest's item against the
 * QUEST_OPEN_ITEM const entries, checks ownership through CheckHaveOpenItem, then either asks
 * whether to use the item or opens the buy dialog and checks again after purchase. Every path ends
 * in WindowClose, which reports the choice and the item's unique number and destroys the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestOpenMenu : MonoBehaviour 
{
	private QuestElement m_questElement;
	private long m_open_itemUniqueNo;

	private System.Action<bool, long> m_Result;

	private InventoryListResponsePacket.Bag[] Bag
	{
		get
		{
			return QuestOrderCategoryMenu.instance.Bag;
		}
	}

	private InventoryListResponsePacket.Bag[] Garage
	{
		get
		{
			return QuestOrderCategoryMenu.instance.Garage;
		}
	}

	public static QuestOpenMenu Create(System.Action<bool, long> in_result, QuestElement _questElement)
	{
		QuestOpenMenu instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestOpenWindow").GetComponent<QuestOpenMenu>();
		instance.m_Result = in_result;
		instance.m_questElement = _questElement;

		return instance;
	}

	void Start()
	{
		StartCoroutine(InitInfo());
	}

	private IEnumerator InitInfo()
	{
		// Stays 0 when no const entry matches, which closes the menu with false.
		int itemNo = 0;
		//開幕アイテム参照テーブルから指定アイテムを選択
		List<ConstElement> eleList = GlobalResources.instance.constData.FindList(GameConstants.QUEST_OPEN_ITEM);
		foreach (ConstElement ele in eleList)
		{
			if (m_questElement.open_item_id == int.Parse(ele.value[0]))
			{
				itemNo = int.Parse(ele.value[0]);
			}
		}
		
		//選択されたアイテムがあればアイテムを所持しているか
		if( itemNo > 0 )
		{
			bool isHaveItem = false;
			// Waits for the ownership check before choosing a path.
			yield return CheckHaveOpenItem((bool res, long uid) =>
			{
				isHaveItem		= res;
				m_open_itemUniqueNo = uid;
			}, itemNo);

			//アイテムが無い場合はアイテム購入ウィンドウを開き購入処理を行う
			if (!isHaveItem)
			{
				QuestOpenItemBuyDialog.Create((GameConstants.WindowResult res) =>
				{
					//購入完了
					if (GameConstants.WindowResult.DECIDE == res)
					{
						// After purchase ownership is checked again; the close result follows
						// whether the item is now in the bag.
						StartCoroutine(CheckHaveOpenItem((bool have_item, long uid) =>
						{
							m_open_itemUniqueNo = uid;
							WindowClose(have_item);
						}, m_questElement.open_item_id));
					}
					//戻る
					else if (GameConstants.WindowResult.CANCEL == res)
					{
						WindowClose(false);
					}
					//決済画面で戻る
					else if (GameConstants.WindowResult.Back == res)
					{
						WindowClose(false);
					}
				}, m_questElement);
			}
			//アイテムがあればアイテムウィンドウを閉じて開始ボタン演出に移る
			else
			{
				ItemElement itemEle = GlobalResources.instance.itemData.find(itemNo);
				// Declining to use an owned item also closes with false.
				YesNoExec.Create((bool res) =>
				{
					if (res)
					{
						WindowClose(true);
					}
					else
					{
						WindowClose(false);
					}
				}, StringTable.GetStringTable(StringTable.TableData.QUEST_OPEN_ITEM_TITLE), StringTable.GetStringTable(StringTable.TableData.QUEST_OPEN_ITEM_EXPLAIN) + "\n\n" + itemEle.jpName, true);
			}
		}
		//アイテムが選択されなければアイテムウィンドウを閉じて開始ボタン演出に移る
		else
		{
			WindowClose(false);
		}
	}

	private void WindowClose(bool b)
	{
		// On a false result the unique number is whatever the last check set, or 0.
		m_Result(b, m_open_itemUniqueNo);
		GameObject.Destroy(gameObject);
	}

    /// <summary>
    /// クエスト開始時に使用する特定アイテムを所有しているかのチェック
    /// </summary>
    /// <param name="result">所持している:true/false, アイテムユニークNo</param>
    private IEnumerator CheckHaveOpenItem(System.Action<bool, long> result, int itemNo)
    {
		// Looks for the item first in shop mail, then in the bag.
		CommonUtilBase.CreateConnectDialog();

		MailInfo? mailInfo = null;

		yield return CommonApi.MailLoadListStart((MailInfo[] dst) =>
		{
			foreach (MailInfo minfo in dst)
			{
				// Takes the first shop mail with an attachment matching the item.
				if (minfo.appended_item_count > 0 && minfo.appended_item_no == itemNo)
				{
					mailInfo = minfo;
					break;
				}
			}
		}, MailGroup.Shop);

		if (mailInfo != null)
		{
			// Claims that mail's attachment so it lands in the inventory before the bag scan.
			yield return CommonApi.MailGainItemStart((ServerApiResult res) =>
			{
			}, MailGroup.Shop, mailInfo.Value.mail_no, 1);
		}

		// 持ってたら終了
		bool inBag = false;
		long itemUniqueNo = 0;
		yield return CommonApi.GetInventoryItemListStart(response =>
		{
			// Only the bag is scanned; the first matching entry supplies the unique number.
			foreach (var bag in response.inBag)
			{
				if (bag.itemNo == itemNo)
				{
					inBag = true;
					itemUniqueNo = bag.itemUniqueNo;
					break;
				}
			}
		});

		if (inBag)
		{
			CommonUtilBase.DeleteConnectDialog();
			result(true, itemUniqueNo);
			yield break;
		}

		// The connect dialog closes on both paths before the result is reported.
		CommonUtilBase.DeleteConnectDialog();
		result(false, 0);
    }
}
