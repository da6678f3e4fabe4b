/*
 * Shows a selection panel for race entries in a bar list and hands the tapped entry's metadata to
 * a command given by the caller. Create instantiates the prefab; Awake adds a command component to
 * the back button, hooks the list-change callback and sets the label texts. The caller then
 * provides the bar command, the back command and the entries. Focus targets are rebuilt in Start
 * and whenever the list calls its change callback. Child taps and the back key both execute the
 * command component found on the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// Race種別選択ウィンドウ
    /// </summary>
    public class RaceSelectWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_title_label;
        [SerializeField]
        private BarListManager m_race_list;
        [SerializeField]
        private GameObject m_left_button;
        [SerializeField]
        private GameObject m_right_button;
        [SerializeField]
        private UITextButton m_back_button;

        private UIFocusableComponent m_focus;

        public RaceSelectWindow()
        {
        }

        // ウィンドウオブジェクト作成
        public static RaceSelectWindow Create()
        {
            return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/RaceSelectWindow" ).GetComponent<RaceSelectWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            
            // SetBackButtonCommand reads this component, so it depends on Awake having run.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            // Each time the list invokes this callback, focus is rebuilt from the bars it
            // currently holds.
            m_race_list.list_chagne_event = UpdateFocus;

            m_title_label.text = StringTable.GetStringTable( StringTable.TableData.RACE_SELECT_TITLE );
            m_back_button.label_text = StringTable.GetStringTable( StringTable.TableData.BUTTON_BACK );
        }
        
        // Race種別バータップ時コマンドをセット
        public void SetRaceBarCommand( Action<RaceBar.BarMetaData> command )
        {
            m_race_list.SetBarClickAction( ( BarBase bar ) =>
            {
                // The cast throws InvalidCastException for metadata that is not a
                // RaceBar.BarMetaData.
                command( (RaceBar.BarMetaData)bar.MetaData );
            });
        }

        // 戻るボタンタップ時コマンドをセット
        public void SetBackButtonCommand( Action command )
        {
            // A later call replaces the command set earlier.
            m_back_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }
        
        // Race種族をセットする
        public void SetRaces( RaceBar.BarMetaData[] meta_datas )
        {
            m_race_list.meta_datas = meta_datas;
        }

        private void Start()
        {
            UpdateFocus();
        }

        public override void OnChildClick( GameObject component )
        {
            ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
            // A child with no ButtonCommandComponent is ignored.
            if( button != null )
            {
                button.Execute();
            }
        }
        
        public override void OnBackKey()
        {
            // The back key behaves the same as tapping the back button.
            OnChildClick( m_back_button.gameObject );
        }
        
        // フォーカス更新
        private void UpdateFocus()
        {
            // The earlier focus object is destroyed first so that the window holds just one.
            if( m_focus != null )
            {
                Destroy( m_focus.gameObject );
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Default, this.gameObject );
        }
        
        // フォーカスオブジェクト取得
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> objects = new List<GameObject>( m_race_list.GetFocusObjects() );
            // Race bars come first, then the left, back and right buttons in that order.
            objects.AddRange( new GameObject[]{ m_left_button, m_back_button.gameObject, m_right_button } );

            return objects.ToArray();
        }
        
        // 削除
        public void Delete()
        {
            // Unity's Destroy takes effect at the end of the frame.
            Destroy( this.gameObject );
        }
        
        // ウィンドウの表示を消して隠す
        public void Hide()
        {
            // The object and its state are kept, so Show can reactivate the same window.
            this.gameObject.SetActive( false );
        }
        
        // ウィンドウの透明化を解除して表示
        public void Show()
        {
            this.gameObject.SetActive( true );
        }
    }
}
