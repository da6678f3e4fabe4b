/*
 * Shows a three-button menu that opens the deposit window or the retrieve window, or closes the
 * feature, through SyvoDexUIManager, and destroys itself in each case. Clicks arrive in
 * OnChildClick and are told apart by GameObject name; the back key acts like the close button.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アソビマーケット用選択ウィンドウ
/// </summary>
public class SyvoDexSelectWindow : UiPanelControl
{
    [SerializeField]
    UILabel titleLabel;
    [SerializeField]
    UILabel depositButtonLabel;
    [SerializeField]
    UILabel retrieveButtonLabel;
    [SerializeField]
    UILabel closeButtonLabel;
    [SerializeField]
    GameObject depositButton;
    [SerializeField]
    GameObject retrieveButton;
    [SerializeField]
    GameObject closeButton;

    SyvoDexUIManager manager;
    GameObject[] a_page_ctrl = null;

    UIFocusableComponent focusCom;
    UIFocusableComponent detailFocusCom;
 
    HelpBookElement helpBookElement;

    public static SyvoDexSelectWindow Create()
    {
        var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/SyvoDex/SyvoDexSelectWindow").GetComponent<SyvoDexSelectWindow>();

        ui.manager = SyvoDexUIManager.inst;
        CommonApiBase.AddDeleteUIObject(ui.gameObject);
        return ui;
    }

    protected override void Awake()
    {
        base.Awake();

        titleLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6056);
        depositButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6026);
        retrieveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6049);
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ok0);

        SetFocus();
    }

    void OnDepositButton()
    {
        // The new window is created by a coroutine on the manager, so it keeps running after this
        // menu is destroyed.
        manager.StartCoroutine(manager.CreateDepositWindow());
        GameObject.Destroy(gameObject);
    }

    void OnRetrieveButton()
    {
       manager.StartCoroutine(manager.CreateRetrieveWindow());
        GameObject.Destroy(gameObject);
    }

    void OnClose()
    {
        manager.AllDelete();
        GameObject.Destroy(gameObject);
    }

    public override void OnBackKey()
    {
        OnClose();
    }

    void SetFocus()
    {
       // Keyboard focus moves over deposit, retrieve and close, in that order; the created
       // component is not kept.
       UIFocusableComponent.CreateAndSetFocus(
            this.GetFocusObjList().ToArray(), 
            UIFocusableComponent.OperationMode.Default, base.gameObject );
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> btnObjList = new List<GameObject>();
        btnObjList.Add(this.depositButton);
        btnObjList.Add(this.retrieveButton);
        btnObjList.Add(this.closeButton);
        return btnObjList;
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
        // The help book button is accepted but does nothing here.
        case "HelpBookButton":
            break;
        case "DepositButton":
            OnDepositButton();
            break;
        case "RetrieveButton":
            OnRetrieveButton();
            break;
        case "CloseButton":
            OnClose();
            break;
        default:
            break;
        }
    }
}
