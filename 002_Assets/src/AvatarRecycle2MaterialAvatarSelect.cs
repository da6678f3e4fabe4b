/*
 * Runs the material selection step of avatar recycling. Start sets the labels and wires Select to
 * the confirmation step and Back to base selection. Init(id) resolves a recycle entry and forwards
 * its fields to the detailed Init. That Init prepares the list window with the product and cost
 * and builds three filters: all, warehouse and bag, each applying BaseFilter. It then wraps every
 * item the manager holds in bar metadata that shares one click handler, which moves entries from
 * the select window to the list window. Whenever the list box calls back, Select is enabled only
 * if the list window is full, and focus is rebuilt. GetMaterialItems reads the chosen items back
 * for confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarRecycle2MaterialAvatarSelect : UiPanelControl
{
    //--------------------------------------------------------
    // @brief
    // member
    //--------------------------------------------------------
    [SerializeField]
    private AvatarRecycle2AvatarSelectWindow m_select_window = null;
    /// <summary>
    /// The attribute still applies to the field after the blank line, so m_list_window is
    /// serialized.
    /// </summary>
    [SerializeField]

    private AvatarRecycle2MaterialAvatarListWindow m_list_window = null;

    private AvatarRecycle2Manager m_manager;
    private UIFocusableComponent m_focus;

    //--------------------------------------------------------
    // @brief
    // function
    //--------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        m_manager = this.transform.parent.gameObject.GetComponent<AvatarRecycle2Manager>();
    }

    // Use this for initialization
    void Start()
    {
        // 文字列テーブルを設定
        m_select_window.title_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_TITLE);
        // The category button label joins the warehouse and bag strings with "/".
        m_select_window.category_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_MY_WAREHOUSE) + "/" + StringTable.GetStringTable(StringTable.TableData.COMMON_MY_BAG);
        m_select_window.select_button_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_SELECT_SELECT);
        m_select_window.back_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

        // 材料から作成ボタン
        m_select_window.AddButtonClickCallBack("SelectButton", () =>
        {
            m_manager.ChangeMaterialAvatarConfirmation();
        });

        // 前に戻るボタン
        m_select_window.AddButtonClickCallBack("BackButton", () =>
        {
            m_manager.ChangeBaseAvatarSelect();
        });
    }

    public void Init(int id)
    {
        AvatarRecycle2Element element = GlobalResources.instance.avatarRecycle2Data.find(id, AvatarRecycle2Data.SearchType.eID);
        // Passes the entry's created item, base item, material category and subcategory, and cost
        // to the detailed overload.
        Init(element.create_item, element.base_item, element.material_category, element.material_sub_category, element.cost_amount);
    }

    public void Init(int create_item_no, int base_item_no, byte item_kind, byte item_sub_kind, int cost_amount)
    {
        m_list_window.Init(create_item_no, cost_amount);
        // Each filter lambda captures this call's create_item_no, item_kind and item_sub_kind, so
        // the filters match the entry passed to the latest Init.
        ScrollBarPagePanel.FilterInfo[] filter =
        {
            //----------------------
            // 指定のアイテムのみ
            //----------------------
            new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_MY_ALL),
                (object obj) => {
                    AvatarRecycle2AvatarBar.BarMetaData meta_data = (AvatarRecycle2AvatarBar.BarMetaData)obj;
                    return BaseFilter(create_item_no, item_kind, item_sub_kind, meta_data);
                }
            ),

            //----------------------
            // 倉庫のアイテムのみ
            //----------------------
            new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_MY_WAREHOUSE),
            (object obj) => {
                AvatarRecycle2AvatarBar.BarMetaData meta_data = (AvatarRecycle2AvatarBar.BarMetaData)obj;
                if (BaseFilter(create_item_no, item_kind, item_sub_kind, meta_data) == false)
				{
					return false;
				}

                // Items that pass the base checks are kept here only if they are in the warehouse.
                return meta_data.item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eWAREHOUSE;
                }
            ),

            //----------------------
            // バッグのアイテムのみ
            //----------------------
            new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(StringTable.TableData.COMMON_MY_BAG),
                (object obj) => {
                    AvatarRecycle2AvatarBar.BarMetaData meta_data = (AvatarRecycle2AvatarBar.BarMetaData)obj;
                    if (BaseFilter(create_item_no, item_kind, item_sub_kind, meta_data) == false)
					{
						return false;
					}

                    // The same as the warehouse filter, but only items in the bag are kept.
                    return meta_data.item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eBAG;
                }
            ),
        };

        AvatarRecycle2Manager.MaterialItemInfo[] possessed_items;
        possessed_items = m_manager.possessed_items;

        // There is one bar per possessed item, in the same order, so avatar[i] wraps
        // possessed_items[i]. An empty possession list gives an empty list box.
        AvatarRecycle2AvatarBar.BarMetaData[] avatar = new AvatarRecycle2AvatarBar.BarMetaData[possessed_items.Length];
        // A single handler instance is shared by every bar.
        AvatarRecycle2MoveDataAvatarSelectToAvatarList click = new AvatarRecycle2MoveDataAvatarSelectToAvatarList(m_select_window, m_list_window);

        for (int i = 0; i < avatar.Length; ++i)
        {
            avatar[i] = new AvatarRecycle2AvatarBar.BarMetaData();
            avatar[i].item_info = possessed_items[i];
            avatar[i].event_receiver_active = click;
        }

        // When the select window invokes this callback, Select is enabled only if the list window
        // reports it is full, and focus is rebuilt because the focusable objects may have changed.
        m_select_window.InitListBox(filter, avatar, () =>
        {
            m_select_window.select_button_active_flag = m_list_window.IsFullyInList();
            SetForcus();
        });

        // Builds the first focus set before any list box callback has run.
        SetForcus();
    }

    /// <summary>
    /// Returns true only if the item passes all five checks, in order. It must not be the chosen
    /// base item, compared by uid, so another copy with the same item number can still qualify. It
    /// must match the kind and subkind, differ from the product, and have isTrade equal to 1 and
    /// isRecycle false. For example, an item with isTrade 0 is rejected at the fourth check.
    /// </summary>
    private bool BaseFilter(int create_item_no, byte item_kind, byte item_sub_kind, AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        // 素材品と同じアイテムだったら弾く
        if (meta_data.item_info.item_uid == m_manager.select_base_item.item_uid)
        {
            return false;
        }

        // Kind, trade and recycle flags come from the item master, looked up by item_no.
        ItemElement cmp = GlobalResources.instance.itemData.find(meta_data.item_info.item_no);

        // 種類が異なる
        if (cmp.itemKind != item_kind || cmp.itemsubKind != item_sub_kind)
        {
            return false;
        }

        // 作成品と一緒だったら弾く
        if (cmp.itemNo == create_item_no)
        {
            return false;
        }

        // 取引不可
        if (cmp.isTrade != 1)
        {
            return false;
        }

        // 回収不可
        if (cmp.isRecycle == true)
        {
            return false;
        }

        return true;
    }

    public AvatarRecycle2Manager.MaterialItemInfo[] GetMaterialItems()
    {
        // Copies each bar's item_info in the list window's order; an empty list gives an empty
        // array.
        AvatarRecycle2AvatarBar.BarMetaData[] meta_array = m_list_window.GetItems();
        AvatarRecycle2Manager.MaterialItemInfo[] material_array = new AvatarRecycle2Manager.MaterialItemInfo[meta_array.Length];

        for(int i = 0; i < meta_array.Length; ++i)
        {
            material_array[i] = meta_array[i].item_info;
        }

        return material_array;
    }

    private void SetForcus()
    {
        var list = new List<GameObject>();
        list.AddRange(m_select_window.GetForcusObjectList());
        list.AddRange(m_list_window.GetForcusObjectList());

        // The old focus object is destroyed first, so only one focus set exists for this panel.
        if (m_focus != null)
        {
            Destroy(m_focus.gameObject);
        }

        m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    // 端末のバックキーが押された時に呼ばれるメソッド
    public override void OnBackKey()
    {
        m_manager.ChangeBaseAvatarSelect();
    }
}
