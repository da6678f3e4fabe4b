/*
 * Runs the confirmation step of avatar recycling. Awake finds the manager on the parent object,
 * and Start wires the confirmation window's recycle and back buttons to it. Init fills the
 * confirmation window with the base item and its materials, gives the result window the item the
 * recycle entry creates, and then rebuilds cursor focus over both windows. The back button and the
 * device back key both return to material selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarRecycle2MaterialAvatarConfirmation : UiPanelControl
{
    //--------------------------------------------------------
    // @brief
    // member
    //--------------------------------------------------------
    [SerializeField]
    private AvatarRecycle2MaterialAvatarConfirmationWindow m_confirmation_window = null;
    [SerializeField]
    private AvatarRecycle2RecycleResultWindow m_result_window = null;
    
    private AvatarRecycle2Manager m_manager;
    private UIFocusableComponent m_focus;

    //--------------------------------------------------------
    // @brief
    // function
    //--------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // The manager must sit on the direct parent object; if it does not, every button callback
        // below fails.
        m_manager = this.transform.parent.gameObject.GetComponent<AvatarRecycle2Manager>();
    }

    // Use this for initialization
    void Start()
    {
        // 材料から作成ボタン
        m_confirmation_window.AddButtonClickCallBack("RecycleButton", () =>
        {
            m_manager.DoRecycle();
        });

        // 前に戻るボタン
        m_confirmation_window.AddButtonClickCallBack("BackButton", () =>
        {
            m_manager.ChangeMaterialAvatarSelect();
        });
    }

    public void Init(AvatarRecycle2Manager.MaterialItemInfo base_item, AvatarRecycle2Manager.MaterialItemInfo[] material_items)
    {
        // 確認画面情報セット
        m_confirmation_window.SetItems(base_item, material_items);
        // The recycle entry is looked up by base_item.id, the same lookup SetItems makes, so both
        // windows describe the same entry.
        AvatarRecycle2Element element = GlobalResources.instance.avatarRecycle2Data.find(base_item.id, AvatarRecycle2Data.SearchType.eID);
        
        // 作成品セット
        m_result_window.SetItem(element.create_item);
        SetForcus();
    }

    private void SetForcus()
    {
        var list = new List<GameObject>();
        list.AddRange(m_confirmation_window.GetForcusObjectList());
        list.AddRange(m_result_window.GetForcusObjectList());

        // The previous focus object is destroyed before a new one is made, so calling Init again
        // replaces the cursor focus instead of stacking another one.
        if (m_focus != null)
        {
            Destroy(m_focus.gameObject);
        }

        m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    // 端末のバックキーが押された時に呼ばれるメソッド
    public override void OnBackKey()
    {
        m_manager.ChangeMaterialAvatarSelect();
    }
}
