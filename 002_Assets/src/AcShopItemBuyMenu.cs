/*
 * Shows a purchase flow for one shop item and reports the outcome through a callback. Create
 * instantiates the window prefab and stores the callback, item number, situation code and title,
 * and Start then runs InitInfo as a coroutine. InitInfo uses CheckHaveOpenItem to look for the
 * item, which first claims a matching shop mail attachment and then scans the inventory. If the
 * item is not held, a buy dialog opens; if it is held, a yes/no confirmation opens. Every closing
 * path ends in WindowClose, which passes a flag and the last found bag to the callback and
 * destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AcShopItemBuyMenu : MonoBehaviour
{
       int m_item_no;

	InventoryListResponsePacket.Bag m_use_bag;

    IndividualWebItemBuyDialog.ProductSituationCodeType m_situationCodeType;

    Action<bool, InventoryListResponsePacket.Bag> m_Result;

    string m_isHavedItemTitle = string.Empty;

    /// <summary>
    /// Fields are assigned right after instantiation, before Start runs, so InitInfo reads the
    /// values passed here.
    /// </summary>
    public static AcShopItemBuyMenu Create(
        Action<bool, InventoryListResponsePacket.Bag> in_result, int item_no, IndividualWebItemBuyDialog.ProductSituationCodeType _situationCodeType, string isHavedItemTitle)
    {
        AcShopItemBuyMenu ShopItemBuyMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
            "ui/Common/AcShopItemBuyWindow").GetComponent<AcShopItemBuyMenu>();

        ShopItemBuyMenu.m_Result = in_result;

        ShopItemBuyMenu.m_item_no = item_no;

        ShopItemBuyMenu.m_situationCodeType = _situationCodeType;

        ShopItemBuyMenu.m_isHavedItemTitle = isHavedItemTitle;
        return ShopItemBuyMenu;
    }

    void Start()
    {
        StartCoroutine(InitInfo());
    }

    IEnumerator InitInfo()
	{
        int itemNo = this.m_item_no;

        // An item number of zero or less skips every check and closes at once with false.
        if (itemNo > 0)
		{
            bool isHaveItem = false;

            // The coroutine is awaited, and its callback sets isHaveItem and m_use_bag before the
            // branch below reads them.
            yield return CheckHaveOpenItem(
                (bool res, InventoryListResponsePacket.Bag bag) =>
                {
                    isHaveItem = res;
                    this.m_use_bag = bag;

                }, itemNo);

			if (!isHaveItem)
			{
                AcShopItemBuyDialog.Create(
                    (GameConstants.WindowResult res) => 
					{
                        if (res == GameConstants.WindowResult.YES || res == GameConstants.WindowResult.OK)
						{
                            // After a YES or OK, the check runs again, so the callback reports
                            // whether the item is now in the inventory, not just that the player
                            // agreed.
                            StartCoroutine(CheckHaveOpenItem(
                                (bool have_item, InventoryListResponsePacket.Bag bag) =>
                                {
                                    this.m_use_bag = bag;
                                    WindowClose(have_item);
                                },
                                itemNo));
                        }
                        else if (res == GameConstants.WindowResult.Back)
						{
                            WindowClose(false);
                        }
                        else if(res == GameConstants.WindowResult.UI_BACK)
                        {
                            WindowClose(false);
                        }
                    },
                    m_situationCodeType,
                    itemNo);
            }
			else
			{
                // The item's name is appended to the confirmation message.
                ItemElement it = GlobalResources.instance.itemData.find(itemNo);

                YesNoExec.Create(
                    (bool res) => 
                    {
                        if (res)
                            WindowClose(true);
                        else
                            WindowClose(false);
                    },
                    m_isHavedItemTitle,
                    StringTable.GetStringTable(StringTable.TableData.ShopBuyMsg_24) + "\n\n" + it.jpName,
                    true);
            }
        }
		else
		{
            WindowClose(false);
		}
	}

    /// <summary>
    /// This invokes the result callback and then destroys the window object, so this component ends
    /// its life here.
    /// </summary>
    void WindowClose(bool b)
    {
        m_Result(b, m_use_bag);

        Destroy(this.gameObject);
    }
    IEnumerator CheckHaveOpenItem(Action<bool, InventoryListResponsePacket.Bag> result, int itemNo)
    {
        CommonUtilBase.CreateConnectDialog();

        // This is nullable, so the case where no mail matched stays separate from a found mail.
        MailInfo? check_mail = null;

        yield return CommonApi.MailLoadListStart(
            (MailInfo[] dst) =>
            {
                // Only the first shop mail whose attached item matches itemNo and whose attachment
                // count is above zero is taken.
                foreach (MailInfo it in dst)
                {
                    if (it.appended_item_count > 0 && it.appended_item_no == itemNo)
                    {
                        check_mail = it;
                        break;
                    }
                }
            },
            MailGroup.Shop);

		if (check_mail != null)
		{
            // The gain result is ignored, and success is judged only by the inventory read that
            // follows.
            yield return CommonApi.MailGainItemStart(
                (ServerApiResult res) =>
                {
                },
                MailGroup.Shop, check_mail.Value.mail_no, 1);
        }

        bool inBag = false;

        // If no bag matches, this freshly constructed Bag is what gets returned with false.
        InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();

        yield return CommonApi.GetInventoryItemListStart(
            (arg1) =>
            {
                foreach (InventoryListResponsePacket.Bag it in arg1.inBag)
				{
					if (it.itemNo == itemNo)
					{
                        inBag = true;
                        bag = it;
						break;
					}
				}
            });
        
		// The connect dialog is removed on both paths before the result callback fires.
		if (inBag)
		{
            CommonUtilBase.DeleteConnectDialog();

            result(true, bag);
            yield break;
        }

        CommonUtilBase.DeleteConnectDialog();

        result(false, bag);
        yield break;
    }
}
