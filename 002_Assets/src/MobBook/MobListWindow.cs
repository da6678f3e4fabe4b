/*
 * Shows a paged list of monster entries beside a detail pane with a model viewer, a name label and
 * a drop item list. Awake sends every bar click to ClickMobBar, sets up the back button and the
 * labels, and creates the ModelViewer from two corner transforms and a collider. SetMobs fills the
 * list, clicks the first bar and shows how many entries are opened. Each bar click either starts a
 * model preview or clears the viewer, then refreshes the name and drop texts. Focus is rebuilt in
 * Start and whenever the list fires its change callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UGUI.Preview;

namespace MobBook
{
    /// <summary>
    /// モンスター一覧ウィンドウ
    /// </summary>
    public class MobListWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_register_count_name_label;
        [SerializeField]
        private UILabel m_register_count_value_label;
        [SerializeField]
        private BarListManager m_mob_list;
        [SerializeField]
        private BarPageControl m_page_control;
        [SerializeField]
        private UITextButton m_back_button;
        
        [SerializeField]
        private UILabel m_right_title_label;
        [SerializeField]
        private UILabel m_drop_list_name_label;
        [SerializeField]
        private UILabel m_drop_list_items_label;
        [SerializeField]
        private GameObject m_drop_list_collider;

        [SerializeField]
        private Transform m_viewer_top_left;
        [SerializeField]
        private Transform m_viewer_bottom_right;
        [SerializeField]
        private GameObject m_viewer_collider;
        
        private UIFocusableComponent m_focus;

        private ModelViewer m_viewer;

        public MobListWindow()
        {
        }

        // ウィンドウオブジェクト作成
        public static MobListWindow Create()
        {
            return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/MobListWindow" ).GetComponent<MobListWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            
            // Bar taps here always go to ClickMobBar; unlike the select windows, no
            // caller-supplied command is involved.
            m_mob_list.SetBarClickAction( ClickMobBar );
            // The component added here is the one SetBackButtonCommand fetches, so that call must
            // come after Awake.
            m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            m_back_button.SetPanelControl( this );
            m_mob_list.list_chagne_event = UpdateFocus;

            m_register_count_name_label.text = StringTable.GetStringTable( StringTable.TableData.REGISTER_COUNT );
            m_drop_list_name_label.text = StringTable.GetStringTable( StringTable.TableData.DROP_ITEM_LIST );
            m_back_button.label_text = StringTable.GetStringTable( StringTable.TableData.BUTTON_BACK );
            
            // The viewer gets this window's object, the two corner transforms and the collider;
            // ClickMobBar uses it, so it must exist before any bar is clicked.
            m_viewer = ModelViewer.Create( this.gameObject, m_viewer_top_left, m_viewer_bottom_right, m_viewer_collider );
        }
        
        // 左側上部タイトルテキストをセット
        public void SetLeftTitleText( string text )
        {
            m_left_title_label.text = text;
        }
        
        // モンスターをセットする
        public void SetMobs( MobBar.BarMetaData[] meta_datas )
        {
            m_mob_list.meta_datas = meta_datas;
            // FirstBarClick runs after the new data is assigned, so it acts on the new bars.
            m_mob_list.FirstBarClick();
            
            // Counts entries with is_opened set. For three entries of which two are opened, the
            // label shows "2". An empty array shows "0", and a null array throws at the foreach.
            int registered_count = 0;
            foreach( var meta_data in meta_datas )
            {
                if( meta_data.is_opened )
                {
                    ++registered_count;
                }
            }
            m_register_count_value_label.text = registered_count.ToString();
        }

        // 戻るボタンタップ時コマンドをセットする
        public void SetBackButtonCommand( Action command )
        {
            // Overwrites any command set before.
            m_back_button.gameObject.GetComponent<ActionCommandComponent>().action = command;
        }

        private void Start()
        {
            UpdateFocus();
        }

        public override void OnChildClick( GameObject component )
        {
            ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
            // Objects lacking a ButtonCommandComponent are ignored.
            if( button != null )
            {
                button.Execute();
            }
        }
        
        public override void OnBackKey()
        {
            // The back key goes through the same path as a tap on the back button.
            OnChildClick( m_back_button.gameObject );
        }

        // フォーカス更新
        private void UpdateFocus()
        {
            // The previous focus object is destroyed before a new one is made, keeping a single
            // one per window.
            if( m_focus != null )
            {
                Destroy( m_focus.gameObject );
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Default, this.gameObject );
        }
        
        // フォーカスオブジェクト取得
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> objects = new List<GameObject>( m_mob_list.GetFocusObjects() );
            objects.AddRange( m_page_control.GetFocusObjList().ToArray() );
            // Order is mob bars, then page control objects, then the back button and the drop list
            // collider; this window has no left or right buttons.
            objects.AddRange( new GameObject[]{ m_back_button.gameObject, m_drop_list_collider } );

            return objects.ToArray();
        }

        // モンスターバー押下
        private void ClickMobBar( BarBase bar )
        {
            // The cast throws InvalidCastException if the bar's metadata is not a
            // MobBar.BarMetaData.
            MobBar.BarMetaData meta = (MobBar.BarMetaData)bar.MetaData;
            if( meta.is_opened )
            {
                // A new director and a builder keyed by monster_id are made on each click, and the
                // director's result is handed to PreviewStart.
                var director = new PreviewStarterAssetBundleDirector();
                m_viewer.PreviewStart( director.Create( new MobBookPreviewStarterBuilder( meta.monster_id ) ) );
            }
            else
            {
                // An unopened entry clears the viewer, so the previous model is not left showing.
                m_viewer.Clear();
            }
            
            // The name and drop texts are updated whether or not the entry is opened.
            m_right_title_label.text = meta.GetMonsterName();
            m_drop_list_items_label.text = meta.GetDropItemNames();
        }
        
        // 削除
        public void Delete()
        {
            // Unity's Destroy removes the window at the end of the current frame.
            Destroy( this.gameObject );
        }
    }
}
