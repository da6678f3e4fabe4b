/*
 * Lists campaign entries as selectable bars on the left and shows the chosen entry's title, detail
 * text and URL and apply buttons on the right. A controller fills the bars through SetElements and
 * reports a selection through SetDetailElement. Bar, button and back-key actions are passed out
 * through the public Action properties. Bars are made from a prefab on demand, kept in barList and
 * reused, and surplus bars are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitCampaignWindow : UiPanelControl
{
    /// <summary>
    /// Grey used for both the apply label and its sprite while applying is blocked.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(0x79, 0x79, 0x79, 0xFF);

    [SerializeField]
    private UILabel _leftTitleLabel;
    private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

    [SerializeField]
    private UILabel _rightTitleLabel;
    private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

    [SerializeField]
    private UILabel _urlButtonLabel;
    private UILabel urlButtonLabel { get { return _urlButtonLabel; } }

    [SerializeField]
    private UILabel _applyButtonLabel;
    private UILabel applyButtonLabel { get { return _applyButtonLabel; } }

    [SerializeField]
    private UILabel _closeButtonLabel;
    private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

    [SerializeField]
    private UIDraggablePanel _detailPanel;
    private UIDraggablePanel detailPanel { get { return _detailPanel; } }

    [SerializeField]
    private UILabel _detailLabel;
    private UILabel detailLabel { get { return _detailLabel; } }

    [SerializeField]
    private GameObject _urlButton;
    private GameObject urlButton { get { return _urlButton; } }

    [SerializeField]
    private GameObject _applyButton;
    private GameObject applyButton { get { return _applyButton; } }

    [SerializeField]
    private GameObject _closeButton;
    private GameObject closeButton { get { return _closeButton; } }

    [SerializeField]
    private BoxCollider _applyButtonCollider;
    private BoxCollider applyButtonCollider { get { return _applyButtonCollider; } }

    [SerializeField]
    private UISprite _applyButtonSprite;
    private UISprite applyButtonSprite { get { return _applyButtonSprite; } }

    [SerializeField]
    private UIGrid _barRoot;
    private UIGrid barRoot { get { return _barRoot; } }

    public virtual Action onClickUrl { get; set; }
    public virtual Action onClickApply { get; set; }
    public virtual Action onClickClose { get; set; }
    public virtual Action<UnitCampaignControl.UnitCampaignBarData> onClickBar { get; set; }
    private List<UnitCampaignBar> barList { get; set; }
    private UIFocusableComponent focusCom { get; set; }

    /// <summary>
    /// Creates the bar list first, fills the fixed labels from the string table, and starts with
    /// the apply and URL buttons hidden until an entry is selected.
    /// </summary>
    protected override void Awake()
    {
        barList = new List<UnitCampaignBar>();

        base.Awake();
        leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Album_UI_16);
        applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RaidCampaign_UI_09);
        urlButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RaidCampaign_UI_10);
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Lobby_UI_2);

        SetButtonsActive(false);
    }

    /// <summary>
    /// Compares the clicked object by reference with the three buttons. Anything else, including a
    /// bar, is ignored here because bars call onClickBar themselves.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if(component == closeButton)
        {
            onClickClose();
        }
        else if(component == urlButton)
        {
            onClickUrl();
        }
        else if(component == applyButton)
        {
            onClickApply();
        }
    }

    /// <summary>
    /// The back key acts exactly like the close button.
    /// </summary>
    public override void OnBackKey()
    {
        onClickClose();
    }

    /// <summary>
    /// With no entries, one bar is kept (created if needed) with its data cleared, every other bar
    /// is hidden and the detail side is blanked. Otherwise bars are only added, never removed. With
    /// 3 bars and 5 entries, 2 are created; with 5 bars and 2 entries, bars 2 to 4 are hidden and
    /// kept.
    /// </summary>
    public void SetElements(UnitCampaignControl.UnitCampaignBarData[] datas)
    {
        if(datas.Length == 0)
        {
            if(barList.Count == 0)
            {
                CreateBars(1);
            }
            barList[0].data = null;
            barList[0].NonSelect();
            for(int i = 1; i < barList.Count; ++i)
            {
                barList[i].gameObject.SetActive(false);
            }
            rightTitleLabel.text = string.Empty;
            detailLabel.text = string.Empty;

            SetDetailElement(null);
            return;
        }

        var count = datas.Length - barList.Count;
        if(count > 0)
        {
            CreateBars(count);
        }

        for(int i = 0; i < barList.Count; ++i)
        {
            if(datas.Length > i)
            {
                barList[i].data = datas[i];
                barList[i].gameObject.SetActive(true);
                barList[i].NonSelect();
            }
            else
            {
                barList[i].gameObject.SetActive(false);
            }
        }
        // Has the grid lay out its children again so hidden bars leave no gaps.
        barRoot.repositionNow = true;
    }

    /// <summary>
    /// Highlights the bar whose data equals the given entry and clears every other bar. Null
    /// deselects all, hides the buttons and greys out apply.
    /// </summary>
    public void SetDetailElement(UnitCampaignControl.UnitCampaignBarData data)
    {
        for(int i = 0; i < barList.Count; i++)
        {
            if(data != null && data == barList[i].data)
            {
                barList[i].Select();
            }
            else
            {
                barList[i].NonSelect();
            }
        }

        if(data == null)
        {
            SetButtonsActive(false);
            SetApplyButtonActive(false);
            rightTitleLabel.text = string.Empty;
            detailLabel.text = string.Empty;
            return;
        }

        SetButtonsActive(true);
        // Applying is blocked only when another player has applied. An entry that is unapplied, or
        // applied by the main player, keeps the button usable.
        if(data.isApplied && data.appliedPlayerNo != NetManager.inst.mainPlayer.playerNo)
        {
            SetApplyButtonActive(false);
        }
        else
        {
            SetApplyButtonActive(true);
        }
        rightTitleLabel.text = data.element.name;
        detailLabel.text = UnitCampaignControl.CreateDetailText(data);
        detailPanel.ResetPosition();
    }

    /// <summary>
    /// Disabling the collider stops clicks, and colour and caption change with it so the look
    /// matches the state.
    /// </summary>
    private void SetApplyButtonActive(bool isActive)
    {
        applyButtonCollider.enabled = isActive;
        if(isActive)
        {
            applyButtonLabel.color = Color.yellow;
            applyButtonSprite.color = Color.white;
            applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RaidCampaign_UI_09);
        }
        else
        {
            applyButtonLabel.color = OFF_BUTTON_COLOR;
            applyButtonSprite.color = OFF_BUTTON_COLOR;
            applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.RaidCampaign_UI_12);
        }
    }

    /// <summary>
    /// Each bar is bound to the onClickBar delegate as it is at creation. So onClickBar must be set
    /// before the first SetElements call that creates bars, and a later reassignment does not reach
    /// existing bars.
    /// </summary>
    private void CreateBars(int createCount)
    {
        var prefab = (GameObject)Resources.Load("ui/UnitCampaign/UnitCampaignBar");
        for(int i = 0; i < createCount; ++i)
        {
            var obj = GameObject.Instantiate(prefab);
            obj.transform.SetParent(barRoot.transform, false);
            var bar = obj.GetComponent<UnitCampaignBar>();
            bar.onClick = onClickBar.Invoke;
            barList.Add(bar);
        }
    }

    public void SetButtonsActive(bool isActive)
    {
        applyButton.gameObject.SetActive(isActive);
        urlButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// The cancel key moves focus to the close button instead of closing at once.
    /// </summary>
    public void SetFocus()
    {
        focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
        focusCom.onCancelKeyAction = () =>
        {
            focusCom.SelectObject(closeButton, false);
        };
    }

    /// <summary>
    /// Focus order is every bar in barList, hidden ones included, then close, apply and URL.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        for(int i = 0; i < barList.Count; i++)
        {
            objList.Add(barList[i].gameObject);
        }

        objList.Add(closeButton.gameObject);
        objList.Add(applyButton.gameObject);
        objList.Add(urlButton.gameObject);

        return objList;
    }
}
