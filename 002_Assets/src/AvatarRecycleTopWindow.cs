/*
 * Top menu of the recycle feature. It labels its buttons, loads the player's unlocked items from
 * the bag and the garage, and enables the coin button only if those items include the item number
 * held in the constant table. Clicking either choice opens the matching next window and passes
 * WindowAction along, and each click or back key destroys this window. Create starts the loading
 * coroutine, so windows made another way never load items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycleTopWindow : UiPanelControl
{
    [SerializeField]UILabel m_TitleLabel;
    [SerializeField]UILabel m_AvatarLabel;
    [SerializeField]UILabel m_CoinButtonLabel;
    [SerializeField]UIButton m_CoinButton;
    [SerializeField]UILabel m_BackLabel;
    [SerializeField]UILabel m_MsgLabel;

    /// <summary>
    /// Set to a no-op in Awake, so it can be invoked even if the caller never assigns it.
    /// </summary>
    public System.Action<GameConstants.WindowResult>WindowAction{ get; set; }
    /// <summary>
    /// Unlocked items from both the bag and the garage; filled by Init and handed to the coin
    /// window.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_ItemList;
    UIFocusableComponent m_FocusCom;
    public static AvatarRecycleTopWindow Create()
    {
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarRecycle/AvatarRecycleTopWindow", false);

        AvatarRecycleTopWindow window = obj.GetComponent<AvatarRecycleTopWindow>();
        // The coroutine runs on the window itself, so destroying the window stops it.
        window.StartCoroutine(window.Init());
        return window;
    }
    protected override void Awake()
    {
        base.Awake();
        WindowAction = (GameConstants.WindowResult res)=>{};
        m_ItemList = new List<InventoryListResponsePacket.Bag>();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WEAPON_RECYCLE_TITLE);
        m_AvatarLabel.text = StringTable.GetStringTable(StringTable.TableData.WEAPON_RECYCLE_SELECT_TARGET_BUTTON);
        m_CoinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ARMOUR_RECYCLE_SELECT_TARGET_BUTTON);
        m_BackLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_BUTTON_BACK);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ARMOUR_RECYCLE_EXPLAIN_TEXT);

        // Focus is set in Awake with the coin button already included; Init disables that button
        // until loading finishes.
        SetFocus();
    }
    IEnumerator Init()
    {
        // The coin button starts disabled and stays so unless a matching item is found.
        IsCoinButton(false);
        CommonUtilBase.CreateConnectDialog();
        // The bag request finishes before the garage request starts, and the connecting dialog
        // stays up across both.
        yield return CommonApi.GetInventoryItemListStart(
            (InventoryListResponsePacket obj)=>{
                foreach(var bag in obj.inBag){
                    if(!bag.locked){
                        m_ItemList.Add(bag);
                    }
                }
            }
        );
        yield return CommonApi.ListupGarageStart(
            (InventoryListResponsePacket.Bag[] obj, int num)=>{
                foreach(var bag in obj){
                    if(!bag.locked){
                        m_ItemList.Add(bag);
                    }
                }
            }
        );
        CommonUtilBase.DeleteConnectDialog();
        ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.AVATARRECYCLE_USE_ITEMNO);
        // The constant's first value is parsed as the item number, and a non-numeric value makes
        // int.Parse throw.
        int itemNo = int.Parse(ele.value[0]);
        foreach(var item in m_ItemList){
            if(itemNo == item.itemNo){
                IsCoinButton(true);
                break;
            }
        }
        yield break;
    }
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "AvatarButton":
                // The select window's result is forwarded to this window's WindowAction.
                AvatarRecycleSelectWindow.Create(
                    (GameConstants.WindowResult res)=>{
                        WindowAction(res);
                    }
                );
                break;
            case "CoinButton":
                var win = AvatarRecycleCoinWindow.Create();
                // The coin window gets the current action and the loaded item list.
                win.WindowAction = this.WindowAction;
                win.Init(m_ItemList);
                break;
            case "BackButton":
                WindowAction(GameConstants.WindowResult.CANCEL);
                break;
        }
        // Reached for every child click, including names not handled above.
        GameObject.Destroy(gameObject);
    }
    public override void OnBackKey()
    {
        WindowAction(GameConstants.WindowResult.CANCEL);
        GameObject.Destroy(gameObject);
    }
    void IsCoinButton(bool flg)
    {
        m_CoinButton.isEnabled = flg;
        // The label colour follows the button state: white when enabled, gray when disabled.
        if(flg){
            m_CoinButtonLabel.color = Color.white;
        }else{
            m_CoinButtonLabel.color = Color.gray;
        }
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> lst = new List<GameObject>();
        lst.Add(m_AvatarLabel.transform.parent.gameObject);
        lst.Add(m_CoinButton.gameObject);
        lst.Add(m_BackLabel.transform.parent.gameObject);

        return lst;
    }
}
