/*
 * Builds the mob book menu window from a UI prefab, labels its field, race, element and close
 * buttons from the string table, and lets a caller attach an action to each button. Awake adds an
 * ActionCommandComponent to each button, so the Set...Command methods only work once Awake has
 * run. Clicks arrive through OnChildClick, and the back key is treated as a close click. A help
 * book button stays visible only when enabled invite data for this window resolves to a help book
 * entry.
 */
using System;
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// メニューウィンドウ
    /// </summary>
    public class MenuWindow : UiPanelControl
    {
        // タイトルラベル
        [SerializeField]
        private UILabel m_title_label;
        // ボタン
        [SerializeField]
        private UITextButton m_field_button;
        [SerializeField]
        private UITextButton m_race_button;
        [SerializeField]
        private UITextButton m_element_button;
        [SerializeField]
        private UITextButton m_close_button;
        [SerializeField]
        private GameObject m_helpBookButton;

        /// <summary>
        /// Stays null unless Awake resolves an entry; OnClickHelpBook does nothing while it is
        /// null.
        /// </summary>
        private HelpBookElement helpBookElement;

        // フォーカス
        private UIFocusableComponent m_focus;

        public MenuWindow()
        {
        }

        // ウィンドウオブジェクト作成
        public static MenuWindow Create()
        {
            return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/MenuWindow", true ).GetComponent<MenuWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            
            // These components are what the Set...Command methods look up, so any button missing
            // one here would make its setter fail.
            m_field_button.gameObject.AddComponent<ActionCommandComponent>();
            m_race_button.gameObject.AddComponent<ActionCommandComponent>();
            m_element_button.gameObject.AddComponent<ActionCommandComponent>();
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();

            m_title_label.text = StringTable.GetStringTable( StringTable.TableData.MOB_BOOK_TITLE );
            m_field_button.label_text = StringTable.GetStringTable( StringTable.TableData.MENU_FIELD );
            m_race_button.label_text = StringTable.GetStringTable( StringTable.TableData.MENU_RACE );
            m_element_button.label_text = StringTable.GetStringTable( StringTable.TableData.MENU_ELEMENT );
            m_close_button.label_text = StringTable.GetStringTable( StringTable.TableData.BUTTON_CLOSE );

            // The help button's action is fixed here, unlike the four menu buttons, whose actions
            // come from the caller.
            var helpBookButtonCommand = m_helpBookButton.AddComponent<ActionCommandComponent>();
            helpBookButtonCommand.action = this.OnClickHelpBook;

            // Finds the invite entry registered under this window's name; its help_book_id selects
            // the help book entry.
            var helpBookInviteElement = GlobalResources.instance.contentInviteData.Find(
                UiWindowNameEnum.MobMenuWindow );
            if( helpBookInviteElement != null && helpBookInviteElement.Value.isEnable )
            {
                helpBookElement = GlobalResources.instance.helpBookData.find(
                    helpBookInviteElement.Value.help_book_id );
            }
            // Null here covers three cases: no invite entry, a disabled one, or an id with no help
            // book entry.
            if( helpBookElement == null )
            {
                m_helpBookButton.SetActive( false );
            }
        }
        
        private void Start()
        {
            UpdateFocus();
        }
        
        // フィールド種別選択ボタンタップ時コマンドをセット
        public void SetFieldButtonCommand( Action command )
        {
            // GetComponent returns null before Awake has added the component, so calling this too
            // early throws.
            m_field_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }
        
        // Race種別選択ボタンタップ時コマンドをセット
        public void SetRaceButtonCommand( Action command )
        {
            m_race_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }
        
        // Element種族選択ボタンタップ時コマンドをセット
        public void SetElementButtonCommand( Action command )
        {
            m_element_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }

        // 戻るボタン
        public void SetCloseButtonCommand( Action command )
        {
            m_close_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }

        /// <summary>
        /// Runs the ButtonCommandComponent on the clicked object, if it has one; clicks on objects
        /// without one are ignored.
        /// </summary>
        public override void OnChildClick( GameObject component )
        {
            ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
            if( button != null )
            {
                button.Execute();
            }
        }
        
        public override void OnBackKey()
        {
            // The back key behaves exactly like tapping close, so both run the same command set by
            // SetCloseButtonCommand.
            OnChildClick( m_close_button.gameObject );
        }

        private void OnClickHelpBook()
        {
            if( helpBookElement == null )
            {
                return;
            }

            // Hides the menu while the help content is shown; the callback shows it again whatever
            // result it receives.
            this.gameObject.SetActive( false );

            var helpExec = HelpContentExec.Create( ( res ) =>
            {
                this.gameObject.SetActive( true );
            }, helpBookElement );
        }
        
        // フォーカス更新
        private void UpdateFocus()
        {
            // Destroys the previous focus object first, so calling this again does not leave two
            // focus handlers.
            if( m_focus != null )
            {
                Destroy( m_focus.gameObject );
            }
            
            m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Default, this.gameObject );
        }
        
        // フォーカスオブジェクト取得
        protected virtual GameObject[] GetFocusObjects()
        {
            // Only the four menu buttons take focus; the help book button is left out.
            return new GameObject[]{ m_field_button.gameObject, m_race_button.gameObject, m_element_button.gameObject, m_close_button.gameObject };
        }
        
        // 削除
        public void Delete()
        {
            Destroy( this.gameObject );
        }
    }
}
