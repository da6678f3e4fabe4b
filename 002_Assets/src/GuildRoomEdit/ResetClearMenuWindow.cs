/*
 * Builds the reset/clear page of the guild room edit menu. It uses the same pattern as the publish
 * page, but the set-up is split differently. Awake adds only the window-switch components, for the
 * deploy, publish menu, reset and clear buttons. Start adds the close behaviour, the click
 * forwarders for all six buttons, every label text and the focus cursor. SetWindowFactory must run
 * after Awake and before any switch is used. Clicks go to the clicked object's
 * ButtonCommandComponent, and the back key runs the close button's command.
 */
using UnityEngine;

namespace GuildRoomEdit
{
  public class ResetClearMenuWindow : UiPanelControl
  {
    /// <summary>
    /// Resource path string kept as a static field on the window class.
    /// </summary>
    public static readonly string kResourcePath = "ui/GuildRoomEdit/ResetClearMenuWindow";
    [SerializeField]
    private UILabel m_left_title_label;
    [SerializeField]
    private UILabel m_deploy_menu_button_label;
    [SerializeField]
    private UILabel m_reset_clear_menu_button_label;
    [SerializeField]
    private UILabel m_publish_menu_button_label;
    [SerializeField]
    private UILabel m_close_button_label;
    [SerializeField]
    private UILabel m_right_title_label;
    [SerializeField]
    private UILabel m_reset_button_label;
    [SerializeField]
    private UILabel m_reset_message_label;
    [SerializeField]
    private UILabel m_clear_button_label;
    [SerializeField]
    private UILabel m_clear_message_label;

    private UIFocusableComponent m_focus;

    protected override void Awake ()
    {
      base.Awake ();
      // The reset/clear menu button itself gets no ChangeWindowComponent, so SetWindowFactory
      // leaves it out.
      m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 0);
      m_publish_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 2);
    m_reset_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 3);
    m_clear_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, 5);
    }

    public void SetWindowFactory(IWindowFactory factory)
    {
      // Relies on the four components added in Awake; the factory is handed to each of them.
      m_deploy_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
      m_publish_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
      m_reset_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
      m_clear_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
    }

    void Start()
    {
      // Closing destroys the window's parent object.
      m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;
      // Click forwarders are added in Start here, so clicks reach OnChildClick only after Start
      // has run.
      m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      m_publish_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      m_reset_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
      m_clear_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

      // Labels are filled in Start, after Awake, so any text set on them between Awake and Start
      // is overwritten.
      m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_MENU_TITLE);
      m_deploy_menu_button_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_MENU_DEPLOY_BUTTON);
      m_reset_clear_menu_button_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_MENU_RESET_CLEAR_BUTTON);
      m_publish_menu_button_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_MENU_PUBLISH_BUTTON);
      m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.SYS_CLOSE);

      // The right-hand title reuses the reset/clear button text as the page heading.
      m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_MENU_RESET_CLEAR_BUTTON);
      m_reset_button_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_RESET_BUTTON);
      m_reset_message_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_RESET_MESSAGE);
      m_clear_button_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_CLEAR_BUTTON);
      m_clear_message_label.text = StringTable.GetStringTable(StringTable.TableData.GUILDROOMEDIT_WINDOW_CLEAR_MESSAGE);
      UpdateFocusObjects();
    }

    public override void OnChildClick(GameObject component)
    {
      // Children without a ButtonCommandComponent are ignored.
      ButtonCommandComponent bcc = component.GetComponent<ButtonCommandComponent>();
      if(bcc != null) {
        bcc.Execute();
      }
    }

    public override void OnBackKey()
    {
      // Runs the ButtonCommandComponent on the close button object, so the back key acts like
      // pressing close.
      m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
    }

    private void UpdateFocusObjects()
    {
      // The array order is the order passed to the focus cursor, starting with the reset/clear
      // menu button and ending with deploy.
      GameObject[] objs = {
        m_reset_clear_menu_button_label.transform.parent.gameObject,
        m_publish_menu_button_label.transform.parent.gameObject,
        m_close_button_label.transform.parent.gameObject,
        m_reset_button_label.transform.parent.gameObject,
        m_clear_button_label.transform.parent.gameObject,
        m_deploy_menu_button_label.transform.parent.gameObject,
      };
      // The old focus object is destroyed before a new one is created, so only one cursor stays
      // active.
      if(m_focus != null) {
        Object.DestroyImmediate(m_focus.gameObject);
      }
      m_focus = UIFocusableComponent.CreateAndSetFocus(objs, UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
  }
}
