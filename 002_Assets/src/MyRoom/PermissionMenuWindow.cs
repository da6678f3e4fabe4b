/*
 * Shows the room-permission menu: a paged list of permitted characters, an edit button and a
 * publish-setting button, beside a shared menu panel whose buttons are wired by the caller. The
 * caller creates the window, passes an action for each button and fills the list with
 * SetPermissionCharacters. Changes to the list rebuild cursor focus through the list's change
 * event. The edit and publish-setting actions run the caller's action and then destroy the window,
 * while the menu-panel setters only forward to the menu UI.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MyRoom
{
  // 権限メニューWIN
  public class PermissionMenuWindow : UiPanelControl
  {
    // メニューUI
    [SerializeField] private MenuUI m_menu_ui;

    // タイトルラベル
    [SerializeField] private UILabel m_right_title_label;

    // メニューラベル
    [SerializeField] private UILabel m_menu_label;

    // 編集ボタン
    [SerializeField] private UITextButton m_edit_button;

    // 公開設定ボタン
    [SerializeField] private UITextButton m_publish_setting_button;

    // リスト
    [SerializeField] private BarListManager m_bar_list;

    // ページング
    [SerializeField] private BarPageControl m_page_control;


    // UIフォーカス
    private UIFocusableComponent m_focus;


    /***** パーミッションメニューWIN生成 *****/
    public static PermissionMenuWindow Create()
    {
      // Loads the prefab under the UI root and returns its PermissionMenuWindow component, still
      // without button actions.
      var permission_menu_window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/PermissionMenuWindow").GetComponent<PermissionMenuWindow>();

      return permission_menu_window;
    }


    /***** 起動 *****/
    protected override void Awake()
    {
      base.Awake();

      // ボタンにアクションコマンドをつける
      m_edit_button.gameObject.AddComponent<ActionCommandComponent>();
      // Both buttons get commands with no action here; SetEditButtonCommand and
      // SetPublishSettingButtonCommand supply the actions later.
      m_publish_setting_button.gameObject.AddComponent<ActionCommandComponent>();
      m_edit_button.SetPanelControl(this);
      m_publish_setting_button.SetPanelControl(this);

      // ラベルにstring exelの文字を入れる
      m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_MENU_0);
      m_menu_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_MENU_1);
      m_edit_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_MENU_2);
      m_publish_setting_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_PERMISSION_MENU_23);

      // フォーカスイベント更新
      m_bar_list.list_chagne_event = UpdateFocus;
    }


    /***** 住宅ボタンのコマンドの設定 *****/
    public void SetHousingButtonCommand(Action dst)
    {
      // Forwards to the menu UI unchanged; unlike the edit and publish setters, this wrapper adds
      // no self-destruction.
      m_menu_ui.SetHousingButtonCommand(dst);
    }


    /***** 住宅変更ボタンのコマンドの設定 *****/
    public void SetRoomChangeButtonCommand(Action dst)
    {
      m_menu_ui.SetRoomChangeButtonCommand(dst);
    }


    /***** モデルルームボタンのコマンドの設定 *****/
    public void SetModelRoomButtonCommand(Action dst)
    {
      m_menu_ui.SetModelRoomButtonCommand(dst);
    }


    /***** 閉じるボタンのコマンドの設定 *****/
    public void SetCloseButtonCommand(Action dst)
    {
      m_menu_ui.SetCloseButtonCommand(dst);
    }


    /***** パーミッションキャラクターの設定 *****/
    public void SetPermissionCharacters(PermissionBar.BarMetaData[] meta_datas)
    {
      // Replaces the bars shown in the list; any change the list reports rebuilds focus through
      // the event set in Awake.
      m_bar_list.meta_datas = meta_datas;
    }


    /***** 編集ボタンのコマンドの設定 *****/
    public void SetEditButtonCommand(Action dst)
    {
      // The caller's action runs before the window's GameObject is destroyed, so it can still read
      // this window during the call.
      this.m_edit_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        // DST
        dst();

        // 自分自身を破棄
        UnityEngine.Object.Destroy(this.gameObject);
      };
    }


    /***** 公開設定ボタンのコマンドの設定 *****/
    public void SetPublishSettingButtonCommand(Action dst)
    {
      this.m_publish_setting_button.GetComponent<ActionCommandComponent>().action = () =>
      {
        // DST
        dst();

        // 自分自身を破棄
        UnityEngine.Object.Destroy(this.gameObject);
      };
    }


    /***** 開始1フレーム目 *****/
    void Start()
    {
      // Builds the first focus set; later rebuilds come only from the list's change event.
      UpdateFocus();
    }


    /***** フォーカスの更新 *****/
    private void UpdateFocus()
    {
      // The old focus component is destroyed first so repeated list changes do not leave several
      // focus objects behind.
      if (m_focus != null)
      {
        UnityEngine.Object.Destroy(m_focus.gameObject);
      }
      m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }


    /***** フォーカスオブジェクトの取得 *****/
    virtual protected GameObject[] GetFocusObjects()
    {
      // Focus order is the five menu-panel buttons, then the character bars and paging, then edit,
      // publish setting, and the menu's housing button last.
      var list = new List<GameObject>
      {
        m_menu_ui.permission_button.gameObject,
        m_menu_ui.room_change_button.gameObject,
        m_menu_ui.model_room_button.gameObject,
        m_menu_ui.shop_button.gameObject,
        m_menu_ui.close_button.gameObject
      };

      list.AddRange(m_bar_list.GetFocusObjects());
      list.AddRange(m_page_control.GetFocusObjList().ToArray());

      list.AddRange(new GameObject[]
      {
        this.m_edit_button.gameObject,
        this.m_publish_setting_button.gameObject,
        this.m_menu_ui.housing_button.gameObject
      });

      return list.ToArray();
    }


    /***** ウィンドウUIが押されたタイミングに呼ばれる(childclick) *****/
    public override void OnChildClick(GameObject component)
    {
      // ボタンアクションコマンド取得して実行
      ButtonCommandComponent action = component.GetComponent<ButtonCommandComponent>();
      if (action != null)
      {
        action.Execute();
      }
    }


    /***** バックキーを押したら呼ばれるメソッド *****/
    public override void OnBackKey()
    {
      // The back key is routed to the menu panel's close button and runs its command only if that
      // button carries a ButtonCommandComponent.
      this.OnChildClick(this.m_menu_ui.close_button.gameObject);
    }
  }
} // MyRoom
