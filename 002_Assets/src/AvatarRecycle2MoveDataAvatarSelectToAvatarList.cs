/*
 * Click handler for an avatar in the select window. It moves that avatar into the next free
 * material slot of the list window. A copy of the metadata is offered to the list first. If the
 * list is full, AddItem shows its dialog and the avatar stays where it is. Otherwise the copy gets
 * the reverse handler and the original bar is removed from the select window.
 */
using UnityEngine;

public class AvatarRecycle2MoveDataAvatarSelectToAvatarList : GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
{
    private AvatarRecycle2AvatarSelectWindow m_select_window;
    private AvatarRecycle2MaterialAvatarListWindow m_list_window;

    public AvatarRecycle2MoveDataAvatarSelectToAvatarList(AvatarRecycle2AvatarSelectWindow select_window, AvatarRecycle2MaterialAvatarListWindow list_window)
    {
        m_select_window = select_window;
        m_list_window = list_window;
    }

    public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        // リスト画面に転送
        AvatarRecycle2AvatarBar.BarMetaData copy_meta = new AvatarRecycle2AvatarBar.BarMetaData(meta_data);

        // 登録出来なければ終了
        if(m_list_window.AddItem(copy_meta) == false)
        {
            return;
        }

        // クリックで選択画面に戻すコールバック設定
        copy_meta.event_receiver_active = new AvatarRecycle2MoveDataAvatarListToAvatarSelect(m_select_window, m_list_window);

        // 自分を削除
        m_select_window.DestroyBar(meta_data);
        // The select button is active only when every required material slot is filled.
        m_select_window.select_button_active_flag = m_list_window.IsFullyInList();
    }
}
