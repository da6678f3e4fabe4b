/*
 * Shows the items and net money agreed with one trade partner. Create instantiates the window
 * prefab, and Init fills the labels, keeps the trade data and the partner object, then starts the
 * InfoUpdate coroutine that fills the item bars. Picking a filled bar calls SelectExec by name,
 * which hides this window and the partner object while a detail window is open and shows both
 * again when that window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//トレードで取引相手と成立している項目一覧を表示するウィンドウ
public class TradePartnerContentWindow : UiPanelControl
{
    /// <summary>
    /// Bars call this method by its string name through SetEventReceiver, so it must stay equal to
    /// SelectExec's actual name or selection silently stops working.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel PlayerNoLabel;
    [SerializeField]
    private UILabel ItemTextLabel;
    [SerializeField]
    private UILabel SumTextLabel;

    [SerializeField]
    private UILabel AddressLabel;
    [SerializeField]
    private UILabel SumLabel;
    
    [SerializeField]
    private TradeItemBar[] selectItemBar;

    private TradeListResponse.TradeDisplayInfo tradeInfo;

    private GameObject partnerObj;

    /// <summary>
    /// Init must run straight after instantiation, because InfoUpdate reads tradeInfo and selection
    /// reads partnerObj.
    /// </summary>
    public static TradePartnerContentWindow Create(TradeListResponse.TradeDisplayInfo info, string title, string name, int sendPlayerNo, GameObject in_partner_obj)
    {
        TradePartnerContentWindow obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradePartnerContentWindow").
            GetComponent<TradePartnerContentWindow>();

        obj.Init(info, title, name, sendPlayerNo, in_partner_obj);

        return obj;
    }

    private void Init(TradeListResponse.TradeDisplayInfo info, string title, string name, int sendPlayerNo, GameObject in_partner_obj)
    {
        this.tradeInfo = info;

        this.TitleLabel.text = title;
        this.ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_ITEMS);
        this.SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_STATEMENT_SUM);

        this.AddressLabel.text = name;
        // The player number is grouped with commas, so 12345 shows as the designation text
        // followed by "12,345".
        this.PlayerNoLabel.text = string.Format("{0}{1:#,0}", StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_DESIGNATION), sendPlayerNo);

        this.partnerObj = in_partner_obj;

        StartCoroutine(InfoUpdate());
    }

    private IEnumerator InfoUpdate(){
        // The total is money minus commission_amount; for example, 1000 with a commission of 50
        // shows the formatted 950 plus "G".
        this.SumLabel.text = CommonUtil.GetTextOfMoneyAmount((tradeInfo.money - tradeInfo.commission_amount), true) + "G";

        MinimumItemInfo[] itemInfos = tradeInfo.itemS;

        // Every bar is either filled or blanked and grayed, so leftover data in bars never shows
        // when there are fewer items than bars.
        for(int i = 0; i < this.selectItemBar.Length; i++)
        {
            // Items with a zero item number or zero amount count as empty slots.
            if(i < itemInfos.Length && itemInfos[i].item_no > 0 && itemInfos[i].item_amount > 0) {
                ItemElement ele = GlobalResources.instance.itemData.find(itemInfos[i].item_no);
                if(ele != null) {
                    InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
                    bag.itemUniqueNo = itemInfos[i].item_uid;
                    bag.itemNo = itemInfos[i].item_no;
                    bag.itemCount = itemInfos[i].item_amount;

                    bag.locked = false;

                    if(ele.isWeapon == true) {
                        // The coroutine yields here, so it waits on the weapon lookup before the
                        // bag is handed to the bar, and items are handled one after another.
                        yield return CommonUtil.GetWeaponUniqueInfoInAuction(
                            itemInfos[i].item_uid, 0, delegate(long uid, ItemInfoWeaponResponsePacket res) {
                                    bag.uneven_reduce = res.weapon_type;
                                });
                    }

                    this.selectItemBar[i].SetBag(bag, bag.itemCount);
                    this.selectItemBar[i].SetEventReceiver(gameObject, this.SELECT_METHOD_NAME);
                    this.selectItemBar[i].Index = i;
                }else {
                    this.selectItemBar[i].SetBag(null, 0);  
                    this.selectItemBar[i].SetLabel("", "");
                    this.selectItemBar[i].ButtonOffMode(this.OFF_BUTTON_COLOR);
                }
            }else {
                this.selectItemBar[i].SetBag(null, 0);
                this.selectItemBar[i].SetLabel("", "");
                this.selectItemBar[i].ButtonOffMode(this.OFF_BUTTON_COLOR);
            }
        }
    }

    private void SelectExec(int index)
    {
        InventoryListResponsePacket.Bag ? bag = this.selectItemBar[index].Bag;

        // Blanked bars hold a null bag, so selecting one does nothing.
        if(!bag.HasValue) {
            return;
        }

        // Both objects are hidden before the detail window opens, and the callback shows them
        // again whatever result it receives.
        this.partnerObj.SetActive(false);
        gameObject.SetActive(false);
        TradeItemDetailWindow.Create(delegate(GameConstants.WindowResult res) {
		    gameObject.SetActive(true);
		    this.partnerObj.SetActive(true);
        }, bag.Value);
    }

#region FocusComponent
    /// <summary>
    /// Every bar is added, including grayed ones.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        foreach(TradeItemBar itemBar in selectItemBar){
            objList.Add(itemBar.gameObject);
        }
        return objList;
    }
#endregion
}
