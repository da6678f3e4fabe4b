/*
 * Drives the base item step of the avatar recycle flow. On Start it labels the select window,
 * sends back and select button clicks to the parent manager, and builds one list entry for each
 * pairing of a possessed item with a recycle definition whose base item matches it. Selection
 * changes arrive through CallBackFunction. Together with Init and the list change event, it keeps
 * the select button state and the result window's preview in step with the current selection. Each
 * list change or Init call rebuilds cursor focus across both windows.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycle2BaseAvatarSelect : UiPanelControl
                                            , GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
{
    [SerializeField] private AvatarRecycle2AvatarSelectWindow m_select_window;
    [SerializeField] private AvatarRecycle2RecycleResultWindow m_result_window;
    /// <summary>
    /// Taken from the parent object in Awake, so this panel must sit under an object carrying
    /// AvatarRecycle2Manager.
    /// </summary>
    private AvatarRecycle2Manager m_manager;
    /// <summary>
    /// Focus object made by SetForcus; a new one replaces it on each call.
    /// </summary>
    private UIFocusableComponent m_focus;

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
        m_manager = transform.parent.gameObject.GetComponent<AvatarRecycle2Manager>();
    }

    private void Start()
    {
        m_select_window.title_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_SELECT_MAIN_WEAPON);
        m_select_window.category_button_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_WAREHOUSE) + "/" +
                                            StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_BAG);
        m_select_window.select_button_label_text = StringTable.GetStringTable(StringTable.TableData.WORD_SELECT_CONFIRM);
        m_select_window.back_button_label_text = StringTable.GetStringTable(StringTable.TableData.WORD_BUTTON_BACK);
        // Button names must match the child object names that the select window's OnChildClick
        // receives.
        m_select_window.AddButtonClickCallBack("BackButton", new System.Action(() =>
                                                                                {
                                                                                    m_manager.CloseUI();
                                                                                }));
        m_select_window.AddButtonClickCallBack("SelectButton", new System.Action(() =>
                                                                                {
                                                                                    m_manager.ChangeMaterialAvatarSelect();
                                                                                }));

        // Three filters: everything, warehouse only and bag only. Each predicate casts the list
        // entry to BarMetaData and checks its filter value.
        ScrollBarPagePanel.FilterInfo[] filter_info =
        {
            new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_BOTH_FILTER), obj => true),
            new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_WAREHOUSE), obj => ((AvatarRecycle2AvatarBar.BarMetaData)obj).item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eWAREHOUSE),
            new ScrollBarPagePanel.FilterInfo(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_BAG), obj => ((AvatarRecycle2AvatarBar.BarMetaData)obj).item_info.filter == AvatarRecycle2Manager.ListBoxFilter.eBAG)
        };

        // リサイクル可能なリストを作る
        List<AvatarRecycle2AvatarBar.BarMetaData> meta_list = new List<AvatarRecycle2AvatarBar.BarMetaData>();
        // One possessed item can yield several entries, one for each recycle definition with that
        // base item. For example, an item matching definitions 3 and 7 gives two bars that share
        // its uid but carry ids 3 and 7.
        AvatarRecycle2Manager.MaterialItemInfo[] possessed_items = m_manager.possessed_items;
        for (int i = 0; i < possessed_items.Length; ++i)
        {
            foreach (var element in GlobalResources.instance.avatarRecycle2Data.elements)
            {
                if (possessed_items[i].item_no != element.base_item) { continue; }
                var info = new AvatarRecycle2Manager.MaterialItemInfo(element.id, possessed_items[i].item_uid, possessed_items[i].item_no, possessed_items[i].filter);
                var data = new AvatarRecycle2AvatarBar.BarMetaData(info, this);
                meta_list.Add(data);
            }
        }

        // On each list change, focus is rebuilt first. Then the top bar is marked selected if it
        // is a real one, or the preview is reset to 0 if it is not. Finally, the select button
        // follows whether any bar is selected.
        m_select_window.InitListBox(filter_info, meta_list.ToArray(), () =>
                                                                        {
                                                                            SetForcus();

                                                                            var data = m_select_window.GetTopBarData();
                                                                            if (data != null)
                                                                            {
                                                                                AvatarRecycle2AvatarBar component = data.bar.GetComponent<AvatarRecycle2AvatarBar>();
                                                                                if (component != null)
                                                                                {
                                                                                    component.IsSelected = true;
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // 0 is passed as the item number when the list shows
                                                                                // no real entry, as elsewhere when nothing is
                                                                                // selected.
                                                                                m_result_window.SetItem(0);
                                                                            }

                                                                            m_select_window.select_button_active_flag = m_select_window.GetSelectBarData() != null;
                                                                        });
    }
    #endregion

    #region Method
    public void Init()
    {
        // Shows the result item of the selected entry's definition, or 0 when there is no
        // selection, then rebuilds focus.
        if (m_select_window.GetSelectBarData() != null)
        {
            // The recycle definition is looked up by the entry's definition id, not by its item
            // number.
            int recycle_result_item_no = GlobalResources.instance.avatarRecycle2Data.find(m_select_window.GetSelectBarData().item_info.id).create_item;
            m_result_window.SetItem(recycle_result_item_no);
        }
        else
        {
            m_result_window.SetItem(0);
        }
        SetForcus();
    }

    #region GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
    /// <summary>
    /// Called with a bar's metadata. The null check and button state follow the window's current
    /// selection, while the preview uses the definition of the meta_data passed in.
    /// </summary>
    public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        AvatarRecycle2AvatarBar.BarMetaData selected_data = m_select_window.GetSelectBarData();
        m_select_window.select_button_active_flag = selected_data != null;

        if (selected_data == null)
        {
            m_result_window.SetItem(0);
        }
        else
        {
            int recycle_result_item_no = GlobalResources.instance.avatarRecycle2Data.find(meta_data.item_info.id).create_item;
            m_result_window.SetItem(recycle_result_item_no);
        }
    }
    #endregion

    /// <returns> 作成可能なリサイクルのID </returns>
    public int[] CanRecycle(AvatarRecycle2Manager.MaterialItemInfo info)
    {
        // A definition qualifies when its base item equals info's item number and enough other
        // possessed items fit its material category and sub category. The count skips the base
        // item itself, matched by uid, and any item equal to the definition's result item, and it
        // must reach cost_amount.
        AvatarRecycle2Manager.MaterialItemInfo[] have_info = m_manager.possessed_items;
        AvatarRecycle2Element[] elements = GlobalResources.instance.avatarRecycle2Data.elements;
        List<int> match_list = new List<int>();

        foreach (var element in elements)
        {
            if (element.base_item != info.item_no) { continue; }
            //素材の数が足りていればok
            int item_counter = 0;
            // Example: with cost_amount 2 and three fitting possessed items besides the base, the
            // count is 3, which is at least 2, so the id is added. With one fitting item it is
            // skipped.
            for (int j = 0; j < have_info.Length; ++j)
            {
                if (info.item_uid == have_info[j].item_uid) { continue; }

                // Each possessed item's kind and sub kind are read from the item table by its item
                // number.
                ItemElement item = GlobalResources.instance.itemData.find(have_info[j].item_no);
                if ((element.material_category != item.itemKind) || (element.material_sub_category != item.itemsubKind)) { continue; }
                if (element.create_item == item.itemNo) { continue; }
                ++item_counter;
            }

            if (item_counter < element.cost_amount) { continue; }

            // Ids come in definition table order; an empty array means no recipe can be made from
            // this item.
            match_list.Add(element.id);
        }

        return match_list.ToArray();
    }

    public AvatarRecycle2Manager.MaterialItemInfo GetBaseItem()
    {
        // Returns null while nothing is selected.
        AvatarRecycle2AvatarBar.BarMetaData data = m_select_window.GetSelectBarData();
        if (data == null) { return null; }
        return data.item_info;
    }
    #endregion

    private void SetForcus()
    {
        // Cursor order is the select window's objects followed by the result window's.
        List<GameObject> forces = new List<GameObject>();
        forces.AddRange(m_select_window.GetForcusObjectList());
        forces.AddRange(m_result_window.GetForcusObjectList());

        // The previous focus object is destroyed before the new one is created, so focus objects
        // do not pile up across calls.
        if (m_focus != null)
        {
            Destroy(m_focus.gameObject);
        }

        m_focus = UIFocusableComponent.CreateAndSetFocus(forces.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    public override void OnBackKey()
    {
        // Back key closes the whole recycle UI through the manager, the same as the back button.
        m_manager.CloseUI();
    }
}
