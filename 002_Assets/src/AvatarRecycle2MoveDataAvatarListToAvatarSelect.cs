/*
 * Click handler for a filled material slot in the list window. It sends the avatar back to the
 * select window. It removes the slot from the list, makes a copy of its metadata whose receiver is
 * the reverse handler, and adds that copy to the select window. Each move swaps the receiver, so
 * the avatar always moves the other way on its next click.
 */
using UnityEngine;

public class AvatarRecycle2MoveDataAvatarListToAvatarSelect : GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
{
    private AvatarRecycle2AvatarSelectWindow m_select_window;
    private AvatarRecycle2MaterialAvatarListWindow m_list_window;

    public AvatarRecycle2MoveDataAvatarListToAvatarSelect(AvatarRecycle2AvatarSelectWindow select_window, AvatarRecycle2MaterialAvatarListWindow list_window)
    {
        m_select_window = select_window;
        m_list_window = list_window;
    }

    public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        // 自分を削除
        m_list_window.DestroyItem(meta_data.bar);

        AvatarRecycle2AvatarBar.BarMetaData copy_meta = new AvatarRecycle2AvatarBar.BarMetaData(meta_data);

        // 選択画面に転送
        copy_meta.event_receiver_active = new AvatarRecycle2MoveDataAvatarSelectToAvatarList(m_select_window, m_list_window);        
        m_select_window.AddBar(copy_meta);
        // The list now has at least one free slot, so it cannot be full and the select button is
        // switched off.
        m_select_window.select_button_active_flag = false;
    }
}
