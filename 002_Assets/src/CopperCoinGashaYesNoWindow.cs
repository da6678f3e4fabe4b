/*
 * Shows a yes/no dialog loaded from a UI prefab and reports the choice through an optional bool
 * callback. The shorter Create overloads fill in the default depth and the OK/Cancel texts, then
 * call the full overload. The full overload sets the labels, the callback and the z position. The
 * Yes, No and back keys all invoke the callback with their result and then hide the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperCoinGashaYesNoWindow : UiPanelControl
{
    [SerializeField] private UISprite m_back_ground;
    [SerializeField] private UILabel m_title_label;
    [SerializeField] private UILabel m_message_label;
    [SerializeField] private UILabel m_yes_button_label;
    [SerializeField] private UILabel m_no_button_label;

    private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaYesNoWindow";
    /// <summary>
    /// Default z for the window. The full Create keeps the prefab's x and y and replaces only this.
    /// </summary>
    private static readonly float DEFAULT_Z = -9.0f;

    private CompactDictionary<string, ClickTask> m_click_task;
    private System.Action<bool> m_call_back;
    private UIFocusableComponent m_focus;
    private delegate void ClickTask();

    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text)
    {
        return Create(title_text, message_text, DEFAULT_Z, null, StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));
    }

    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, float z)
    {
        return Create(title_text, message_text, z, null, StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));
    }

    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, System.Action<bool> res)
    {
        return Create(title_text, message_text, DEFAULT_Z, res, StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));
    }

    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, float z, System.Action<bool> res)
    {
        return Create(title_text, message_text, z, res, StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));
    }

    /// <summary>
    /// Writes the title, the message, the button texts and the callback onto the loaded instance.
    /// These texts replace the OK/Cancel defaults that Awake sets.
    /// </summary>
    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, float z, System.Action<bool> res, string yes_text, string no_text)
    {
        var window = CommonApiBase.CreateUi("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaYesNoWindow>();
        window.m_title_label.text = title_text;
        window.m_message_label.text = message_text;
        window.m_yes_button_label.text = yes_text;
        window.m_no_button_label.text = no_text;
        window.m_call_back = res;
        // Only the depth changes. x and y keep the values the prefab was created with.
        float x = window.gameObject.transform.localPosition.x;
        float y = window.gameObject.transform.localPosition.y;
        window.gameObject.transform.localPosition = new Vector3(x, y, z);
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        m_yes_button_label.text = StringTable.GetStringTable(StringTable.TableData.OK);
        m_no_button_label.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);
        m_yes_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_no_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_click_task = new CompactDictionary<string, ClickTask>();
        m_click_task.Add("YesButton", ClickTaskYesButton);
        m_click_task.Add("NoButton", ClickTaskNoButton);

        // Sizes the background collider to the whole UI root area.
        m_back_ground.gameObject.GetComponent<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f);
        
        SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        if (!m_click_task.ContainsKey(component.name))
        {
            return;
        }
        // Dispatches by the clicked object's name. The button objects are the labels' parents,
        // which Awake registers.
        m_click_task[component.name]();
    }

    private void ClickTaskYesButton()
    {
        if (m_call_back != null)
        {
            // The callback is optional. With a null callback, the button only hides the window.
            m_call_back(true);
        }
        // The window is deactivated, not destroyed, and only after the callback has run.
        this.gameObject.SetActive(false);
    }

    private void ClickTaskNoButton()
    {
        if (m_call_back != null)
        {
            m_call_back(false);
        }
        this.gameObject.SetActive(false);
    }

    private void SetFocus()
    {
        var list = new List<GameObject>();
        list.Add(m_yes_button_label.transform.parent.gameObject);
        list.Add(m_no_button_label.transform.parent.gameObject);
        m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // The cancel key moves the cursor to No but does not pick it. Only the back key acts as No
        // at once.
        m_focus.onCancelKeyAction = () =>
        {
            m_focus.SelectObject(m_no_button_label.transform.parent.gameObject, false);
        };
    }

    public override void OnBackKey()
    {
        // The back key behaves exactly like pressing No: the callback gets false and the window
        // hides.
        ClickTaskNoButton();
    }
}
