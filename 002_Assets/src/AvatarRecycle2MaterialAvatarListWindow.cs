/*
 * Shows the fixed number of material slots an avatar recycle needs, plus a guide bar, and tracks
 * how many slots are filled. Init builds the slots and must run before AddItem or DestroyItem.
 * Filled slots are always kept at the front of m_bar_list, so m_selected_count is both the fill
 * count and the next free index. GetItems and GetForcusObjectList read only that filled prefix.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarRecycle2MaterialAvatarListWindow : UiPanelControl
{
    //--------------------------------------------------------
    // @brief
    // member
    //--------------------------------------------------------
    [SerializeField]
    private ScrollBarPanel m_scroll_bar_panel = null;
    [SerializeField]
    private ItemBarBase m_item_bar = null;
    [SerializeField]
    private UILabel m_message_label = null;
    [SerializeField]
    private UILabel m_title_label = null;

    /// <summary>
    /// Found in Awake on the grandparent GameObject, so this window must sit exactly two levels
    /// below the WindowManager. AddItem uses it for the over-limit dialog.
    /// </summary>
    private WindowManager m_manager;
    /// <summary>
    /// Slot count and selection limit, set at the end of Init. AddItem and IsFullyInList compare
    /// m_selected_count against it.
    /// </summary>
    private int m_cost_amount;
    private int m_selected_count;
    private AvatarRecycle2GuideBar m_guide_bar;
    /// <summary>
    /// One entry per material slot, in display order. The guide bar is not included.
    /// </summary>
    private AvatarRecycle2AvatarBar[] m_bar_list;
    /// <summary>
    /// One shared instance is used as the click receiver for every empty slot, so the slots can
    /// tell it apart from a filled slot's receiver.
    /// </summary>
    private EmptyBarClick m_empty_bar_click;

    //--------------------------------------------------------
    // @brief
    // function
    //--------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        m_title_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_SELECT_MATERIAL_WINDOW_TITLE);
        m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_LIST_MESSAGE), m_cost_amount);
        // Takes the WindowManager from two levels up the hierarchy, which only works if the prefab
        // keeps that nesting.
        m_manager = this.transform.parent.parent.gameObject.GetComponent<WindowManager>();
        m_scroll_bar_panel.InvertSelctionFlag = false;
        m_empty_bar_click = new EmptyBarClick();
    }

    public void Init(int item_no, int cost_amount)
    {
        // An unknown item_no gives null here. In that case the name and message are cleared and
        // the generic "skill" icon is shown.
        ItemElement element = GlobalResources.instance.itemData.find(item_no);

        if (element != null)
        {
            m_item_bar.NameLabel.text = element.jpName;
            m_item_bar.SetItemIcon(element);
            m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_LIST_MESSAGE), cost_amount);
        }
        else
        {
            m_item_bar.NameLabel.text = string.Empty;
            m_item_bar.IconSprite.spriteName = "skill";
            m_message_label.text = string.Empty;
        }

        // The panel is emptied first so that the array read below starts with exactly the
        // cost_amount slots created here.
        m_scroll_bar_panel.AllBarDestroy();

        // 空のバーを作成
        for (int i = 0; i < cost_amount; ++i)
        {
            m_scroll_bar_panel.AddDefBar(string.Empty, new AvatarRecycle2AvatarBar.BarMetaData());
        }

        // 初期化
        m_bar_list = new AvatarRecycle2AvatarBar[cost_amount];
        // The first cost_amount entries are the bars just added, because AllBarDestroy ran before
        // them and the guide bar is added later.
        GameObject[] bar_list = m_scroll_bar_panel.GetAllBarArray();

        // 空のバーを作成
        for (int i = 0; i < cost_amount; ++i)
        {
            m_bar_list[i] = bar_list[i].GetComponent<AvatarRecycle2AvatarBar>();

            AvatarRecycle2AvatarBar.BarMetaData meta = new AvatarRecycle2AvatarBar.BarMetaData();
            meta.event_receiver_active = m_empty_bar_click;

            m_bar_list[i].MetaData = meta;
        }

        // 選択ガイドバー追加
        m_scroll_bar_panel.CreateAndSetBar<AvatarRecycle2GuideBar>(null, (List<AvatarRecycle2GuideBar> list) =>
        {
            m_guide_bar = list[0];
        }, 1, "ui/AvatarRecycle2/AvatarRecycle2AAGuideBar", this);

        m_scroll_bar_panel.ScrollReset(false);
        m_cost_amount = cost_amount;
        m_selected_count = 0;
    }

    /// <summary>
    /// Fills the next free slot and returns true. When every slot is taken, it shows a dialog and
    /// returns false. For example, with cost 3 and 2 selected, it writes slot 2 and the count
    /// becomes 3; the next call is refused.
    /// </summary>
    public bool AddItem(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        if (m_selected_count >= m_cost_amount)
        {
            m_manager.ShowOKWindow(this.gameObject, StringTable.GetStringTable(StringTable.TableData.COMMON_CANNOT_DO_THAT), StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_SELECT_LIMIT), -10);
            return false;
        }

        // ガイドバー更新
        m_guide_bar.name_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_SELECT_MATERIAL);

        // This is always the first empty slot, because DestroyItem keeps the filled slots packed
        // at the front.
        m_bar_list[m_selected_count].MetaData = meta_data;
        ++m_selected_count;
        return true;
    }


    /// <summary>
    /// Clears the given slot and shifts later filled slots forward so that no gap is left. Objects
    /// without an AvatarRecycle2AvatarBar are ignored.
    /// </summary>
    public void DestroyItem(GameObject bar)
    {
        AvatarRecycle2AvatarBar avatar_bar = bar.GetComponent<AvatarRecycle2AvatarBar>();
        if (avatar_bar == null)
        {
            return;
        }

        avatar_bar.IsSelected = false;

        AvatarRecycle2AvatarBar.BarMetaData meta = new AvatarRecycle2AvatarBar.BarMetaData();
        meta.event_receiver_active = m_empty_bar_click;

        avatar_bar.MetaData = meta;

        // 履歴を詰める
        for (int i = 0; i < m_selected_count; ++i)
        {
            if (m_bar_list[i].IsEmpty())
            {
                for (int j = i + 1; j < m_selected_count; ++j)
                {
                    if (m_bar_list[j].IsEmpty() == false)
                    {
                        // バーのデータを詰める
                        m_bar_list[i].MetaData = m_bar_list[j].MetaData;

                        AvatarRecycle2AvatarBar.BarMetaData empty_meta = new AvatarRecycle2AvatarBar.BarMetaData();
                        empty_meta.event_receiver_active = m_empty_bar_click;

                        // バーを空にする
                        m_bar_list[j].MetaData = empty_meta;
                        break;
                    }
                }
            }
        }

        // The count drops by one regardless of where the cleared slot sat, because the compaction
        // above has packed the remaining filled slots.
        --m_selected_count;

        // ガイドバー更新
        if (m_selected_count <= 0)
        {
            m_guide_bar.name_label_text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_SELECT_MATERIAL_FIRST);
        }
    }

    /// <summary>
    /// Returns the metadata of the filled prefix in slot order. The length is m_selected_count, so
    /// the array is empty when nothing is selected.
    /// </summary>
    public AvatarRecycle2AvatarBar.BarMetaData[] GetItems()
    {
        AvatarRecycle2AvatarBar.BarMetaData[] meta_array = new AvatarRecycle2AvatarBar.BarMetaData[m_selected_count];

        for (int i = 0; i < m_selected_count; ++i)
        {
            meta_array[i] = (AvatarRecycle2AvatarBar.BarMetaData)m_bar_list[i].MetaData;
        }

        return meta_array;
    }

    /// <summary>
    /// Returns the GameObjects of the filled slots only, in the same order as GetItems.
    /// </summary>
    public GameObject[] GetForcusObjectList()
    {
        GameObject[] list = new GameObject[m_selected_count];

        for (int i = 0; i < m_selected_count; ++i)
        {
            list[i] = m_bar_list[i].gameObject;
        }

        return list;
    }

    public bool IsFullyInList()
    {
        return m_selected_count >= m_cost_amount;
    }

    /// <summary>
    /// Receiver for empty slots. A click only clears the bar's selected state, so nothing moves
    /// between windows.
    /// </summary>
    private class EmptyBarClick : GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
    {
        public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
        {
            AvatarRecycle2AvatarBar bar = meta_data.bar.GetComponent<AvatarRecycle2AvatarBar>();
            bar.IsSelected = false;
        }

    }
};
