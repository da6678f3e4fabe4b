/*
 * Shows a selection panel for field entries held in a bar list, and forwards the tapped entry's
 * metadata to a command set by the caller. Create instantiates the prefab; Awake attaches a
 * command component to the back button, registers the list-change callback and fills in the
 * labels. The caller then supplies the bar command, the back command and the entries. Focus
 * targets are rebuilt in Start and again whenever the list fires its change callback. Both a child
 * tap and the back key run the command component on the object involved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// Field種別選択ウィンドウ
    /// </summary>
    public class FieldSelectWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private BarListManager m_field_list;
        [SerializeField]
        private GameObject m_left_button;
        [SerializeField]
        private GameObject m_right_button;
        [SerializeField]
        private UITextButton m_back_button;

        private UIFocusableComponent m_focus;

        public FieldSelectWindow()
        {
        }

        // ウィンドウオブジェクト作成
        public static FieldSelectWindow Create()
        {
            return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/FieldSelectWindow" ).GetComponent<FieldSelectWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            
            // This component is what SetBackButtonCommand looks up, so that method needs Awake to
            // have run first.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            // Focus is regenerated from the list's current bars each time the list invokes this
            // callback.
            m_field_list.list_chagne_event = UpdateFocus;

            m_title_label.text = StringTable.GetStringTable( StringTable.TableData.FIELD_SELECT_TITLE );
            m_back_button.label_text = StringTable.GetStringTable( StringTable.TableData.BUTTON_BACK );
        }
        
        // Field種別バータップ時コマンドをセット
        public void SetFieldBarCommand( Action<FieldBar.BarMetaData> command )
        {
            m_field_list.SetBarClickAction( ( BarBase bar ) =>
            {
                // A bar whose metadata is not a FieldBar.BarMetaData makes the cast throw
                // InvalidCastException.
                command( (FieldBar.BarMetaData)bar.MetaData );
            });
        }

        // 戻るボタンタップ時コマンドをセット
        public void SetBackButtonCommand( Action command )
        {
            // A second call overwrites the command set by the first.
            m_back_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }

        
        // Field種族をセットする
        public void SetFields( FieldBar.BarMetaData[] meta_datas )
        {
            m_field_list.meta_datas = meta_datas;
        }

        private void Start()
        {
            UpdateFocus();
        }

        public override void OnChildClick( GameObject component )
        {
            ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
            // A child without a ButtonCommandComponent does nothing.
            if( button != null )
            {
                button.Execute();
            }
        }
        
        public override void OnBackKey()
        {
            // The back key is handled exactly as a tap on the back button.
            OnChildClick( m_back_button.gameObject );
        }

        // フォーカス更新
        private void UpdateFocus()
        {
            // The old focus object is destroyed first so that only one stays attached to the
            // window.
            if( m_focus != null )
            {
                Destroy( m_focus.gameObject );
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Default, this.gameObject );
        }
        
        // フォーカスオブジェクト取得
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> objects = new List<GameObject>( m_field_list.GetFocusObjects() );
            // Field bars come first, followed by the left, back and right buttons.
            objects.AddRange( new GameObject[]{ m_left_button, m_back_button.gameObject, m_right_button } );

            return objects.ToArray();
        }
        
        // 削除
        public void Delete()
        {
            // Destruction happens at the end of the frame under Unity's Destroy.
            Destroy( this.gameObject );
        }
        
        // ウィンドウの表示を消して隠す
        public void Hide()
        {
            // Unlike Delete, the window survives and Show can reactivate it.
            this.gameObject.SetActive( false );
        }
        
        // ウィンドウの透明化を解除して表示
        public void Show()
        {
            this.gameObject.SetActive( true );
        }
    }
}
