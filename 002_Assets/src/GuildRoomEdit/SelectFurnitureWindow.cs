/*
 * Shows a window that lists furniture bars, previews the chosen item and closes through a back or
 * placement button. Awake installs a BarCommand on the scroll list, and each bar execution records
 * that bar's furniture, which select_furniture then reads. SetFurnitures fills the list, and the
 * placement button is greyed and disabled while nothing is selected. Any list change rebuilds
 * cursor focus, and either button reports the choice through call_back before the window destroys
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomEdit
{
  public class SelectFurnitureWindow : UiPanelControl
  {
    public static readonly string kResourcePath = "ui/GuildRoomEdit/SelectFurnitureWindow";

    [SerializeField]
    private UILabel m_title_label;
    [SerializeField]
    private UILabel m_back_button_label;
    [SerializeField]
    private UILabel m_placement_button_label;
    [SerializeField]
    private BarListManager m_scroll_panel;
    [SerializeField]
    private BarPageControl m_bar_page_control;
    [SerializeField]
    private StatusPreviewUI m_status_preview;

    private UIFocusableComponent m_focus;
    //! クリック時のコールバック
    private System.Action< bool > m_call_back;

    /// <summary>
    /// コールバック設定。
    /// </summary>
    public System.Action<bool> call_back {
      set {
        m_call_back = value;
      }
    }

    private BarCommand m_pattern_bar_command;

    public class BarCommand : GuildRoom.SelectFurnitureSetStatusPreviewBarCommand
    {
      private GuildRoom.Furniture m_select_furniture;

      public BarCommand( StatusPreviewUI status_preview ) : base( status_preview )
      {
      }

      public GuildRoom.Furniture select_furniture {
        get {
          return m_select_furniture;
        }
      }

      /// <summary>
      /// Runs the base preview behaviour, then stores the bar's furniture; the cast throws if the
      /// bar's MetaData is not a FurnitureBar.BarMetaData.
      /// </summary>
      public override void Execute( BarBase bar )
      {
        base.Execute( bar );
        GuildRoom.FurnitureBar.BarMetaData bar_meta_data = ( GuildRoom.FurnitureBar.BarMetaData )bar.MetaData;
        m_select_furniture = bar_meta_data.furniture;
      }
    }

    /// <summary>
    /// Always reads the command created in Awake, not one later passed to SetBarCommand.
    /// </summary>
    public virtual GuildRoom.Furniture select_furniture {
      get {
        return m_pattern_bar_command.select_furniture;
      }
    }

    public string title_label_text {
      set {
        m_title_label.text = value;
      }
    }

    protected StatusPreviewUI status_preview {
      get {
        return m_status_preview;
      }
    }

    protected void SetBarCommand( IBarCommand command )
    {
      m_scroll_panel.bar_command = command;
    }

    protected override void Awake()
    {
      base.Awake();
      // Keeps its own reference to the command, so select_furniture still works even if the list's
      // command is replaced.
      m_scroll_panel.bar_command = m_pattern_bar_command = new BarCommand( m_status_preview );
    }

    void Start()
    {
      // UIComponentControll を登録
      m_back_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      m_placement_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

      m_back_button_label.text = StringTable.GetStringTable( StringTable.TableData.GUILDROOMEDIT_WINDOW_BACK_BUTTON );
      m_placement_button_label.text = StringTable.GetStringTable( StringTable.TableData.GUILDROOMEDIT_WINDOW_PLACEMENT_BUTTON );

      if ( select_furniture == null ) {
        m_placement_button_label.color = Color.gray;
        m_placement_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
      }

      m_scroll_panel.list_chagne_event = UpdateFocusObjects;
      UpdateFocusObjects();
    }

    /// <summary>
    /// バーを設定する
    /// </summary>
    public void SetFurnitures( GuildRoom.Furniture[] furnitures )
    {
      var bar_datas = new GuildRoom.FurnitureBar.BarMetaData[furnitures.Length];
      // Each furniture keeps its array index as its bar index, so the loop direction does not
      // affect the list order; a null array throws at Length.
      for ( int i = bar_datas.Length - 1; i >= 0; i-- ) {
        bar_datas[i] = new GuildRoom.FurnitureBar.BarMetaData {
          furniture = furnitures[i]
        };
      }

      m_scroll_panel.meta_datas = bar_datas;
      m_scroll_panel.FirstBarClick();
      // This branch only disables the button and never re-enables it.
      if ( select_furniture == null ) {
        m_placement_button_label.color = Color.gray;
        m_placement_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
      }
      UpdateFocusObjects();
    }

    public override void OnChildClick(GameObject component)
    {
      if(component == m_back_button_label.transform.parent.gameObject || component == m_placement_button_label.transform.parent.gameObject) {
        if(m_call_back != null) {
          // Passes true for the placement button and false for the back button; clicks on any
          // other child are ignored.
          m_call_back(component == m_placement_button_label.transform.parent.gameObject);
        }
        // The window is gone after this call, so nothing may use it afterwards.
        Object.DestroyImmediate(gameObject);
      }
    }

    public override void OnBackKey()
    {
      // The back key behaves like the back button, so the callback receives false.
      OnChildClick(m_back_button_label.transform.parent.gameObject);
    }

    private void UpdateFocusObjects()
    {
      // The cursor order is list bars, page controls, back button, preview, and then the placement
      // button.
      var objs = new List<GameObject>(m_scroll_panel.GetFocusObjects());
      objs.AddRange(m_bar_page_control.GetFocusObjList().ToArray());
      objs.Add(m_back_button_label.transform.parent.gameObject);
      objs.AddRange(m_status_preview.GetFocusObjects());
      objs.Add(m_placement_button_label.transform.parent.gameObject);
      if(m_focus != null) {
        // Removes the previous focus object so that only one focus handler exists under this
        // window.
        Object.DestroyImmediate(m_focus.gameObject);
      }
      m_focus = UIFocusableComponent.CreateAndSetFocus(objs.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
  }
}
