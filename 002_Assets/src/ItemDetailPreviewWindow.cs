/*
 * Shows one inventory item in a window with two tabs. The detail tab holds a description panel and
 * an info bar, and the preview tab starts an avatar preview of the item through a camera of its
 * own. A caller creates the window and calls an Init overload. Init stores the item and the
 * callback, resets the tabs to the detail view and starts InitTask. InitTask looks up the item's
 * master data, decides whether the preview tab is usable, loads the description when none was
 * given and builds cursor focus. Tab clicks are handled locally, while OK, Cancel and the back key
 * go to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemDetailPreviewWindow : UiPanelControl
{
    /// <summary>
    /// NON_SELECT_SPRITE and DARK_SPRITE name the same sprite, so a disabled preview button looks
    /// different from an unselected tab only through the gray tint.
    /// </summary>
    const string NON_SELECT_SPRITE = "windowFrameBlack";
    const string SELECT_SPRITE = "windowFrameWhite";
	const string DARK_SPRITE = "windowFrameBlack";
	const int CAM_HEIGHT = 480;

	/// <summary>
	/// An unselected tab is drawn in plain white. A selected tab is drawn in green with alpha 80 of
	/// 255, so the white frame shows through only partly.
	/// </summary>
	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    //ラベル
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_DetailButtonLabel;
    [SerializeField]
    UILabel m_PrevButtonLabel;
    [SerializeField]
    UILabel m_OKButtonLabel;
    [SerializeField]
    UILabel m_CancelButtonLabel;
    //ボタンフレーム
    [SerializeField]
    UISprite m_PrevButtonSprite;
    [SerializeField]
    UISprite m_DetailButtonSprite;
    [SerializeField]
    GameObject m_PrevRoot;
    [SerializeField]
    GameObject m_DetailRoot;
    [SerializeField]
    ItemDescPanel m_ItemDescPanel;
    [SerializeField]
    DispItemBarBase m_DispItemBar;

	[SerializeField]
	UISprite m_BackSprite;
	[SerializeField]
	AvatarPreview m_AvaPrev;
	[SerializeField]
	Camera m_PrevCamera;

	[SerializeField]
	CountInput m_CountInput;

	/// <summary>
	/// Gets the clicked button's GameObject name and the current count, or 0 when m_CountInput is
	/// null. Awake sets it to an empty lambda, so a click before Init calls nothing instead of
	/// throwing on a null delegate.
	/// </summary>
	System.Action<string, int> m_CallBack;

	InventoryListResponsePacket.Bag m_Item;
    ItemElement m_ItemEle;
	/// <summary>
	/// 0 means no equip site was given. The EquipSite overload of Init stores a nonzero value, and
	/// ClickPrevButton then uses the itemNo-plus-site form of PreviewStart.
	/// </summary>
	int m_EquipSite;

    UIFocusableComponent m_FocusCom;

    public string OKLabelText
    {
        get
        {
            return m_OKButtonLabel.text;
        }
        set
        {
            m_OKButtonLabel.text = value;
        }
    }
    public string CancelLabelText
    {
        get
        {
            return m_CancelButtonLabel.text;
        }
        set
        {
            m_CancelButtonLabel.text = value;
        }
    }
    public string TitleLabelText
    {
        get
        {
            return m_TitleLabel.text;
        }
        set
        {
            m_TitleLabel.text = value;
        }
    }

	/// <summary>
	/// Only shows or hides the count input's GameObject. ClickDefault checks the field for null,
	/// not whether it is active, so it still reads NowCnt while the input is hidden.
	/// </summary>
	public bool EnableCoutInput
	{
		get{
			return m_CountInput.gameObject.activeSelf;
		}

		set{
			m_CountInput.gameObject.SetActive(value);
		}
	}

    /// <summary>
    /// The preview tab starts hidden and its button starts disabled and grayed. It stays that way
    /// until InitTask's SetPrevButton decides whether the item can be previewed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_PrevRoot.SetActive(false);
        m_PrevButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
        m_PrevButtonSprite.spriteName = DARK_SPRITE;
        m_PrevButtonSprite.color = Color.gray;
        m_PrevButtonLabel.color = Color.gray;
        m_CallBack = (res, cnt) =>
        {

        };
        SetText();

		m_EquipSite = 0;
    }

    /// <summary>
    /// The OKLabelText and CancelLabelText setters can overwrite these defaults after Awake.
    /// </summary>
    void SetText()
    {
        m_DetailButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1734);
        m_PrevButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1735);
        m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)11);
        m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
    }

    /// <summary>
    /// Builds the window without running Init, so m_Item, m_ItemEle and focus are unset until the
    /// caller runs an Init overload.
    /// </summary>
    public static ItemDetailPreviewWindow Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemDetailPreviewWindow").GetComponent<ItemDetailPreviewWindow>();
    }

    /// <summary>
    /// 作成して初期化
    /// </summary>
    /// <param name="clickAction">OKキャンセル押下時に呼ばれるクラス</param>
    /// <param name="item">アイテム</param>
    /// <returns></returns>
    public static ItemDetailPreviewWindow Create(Action<string, int> clickAction,InventoryListResponsePacket.Bag item, ItemDescription.ItemDescInfo? descInfo = null)
    {
        var wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemDetailPreviewWindow").GetComponent<ItemDetailPreviewWindow>();
        wnd.Init(clickAction, item, descInfo);
        return wnd;
    }

    /// <summary>
    /// A non-null descInfo lets InitTask skip the SetDescription call. The count input runs from 1
    /// to the stack size and starts at 1, so an item with itemCount 5 allows 1 to 5.
    /// </summary>
    public void Init(Action<string, int> clickAction,InventoryListResponsePacket.Bag item, ItemDescription.ItemDescInfo? descInfo = null)
    {

        m_PrevButtonSprite.spriteName = NON_SELECT_SPRITE;
        m_PrevButtonSprite.color = NON_SELECT_COLOR;
        m_DetailButtonSprite.spriteName = SELECT_SPRITE;
        m_DetailButtonSprite.color = SELECT_COLOR;
        m_DetailRoot.SetActive(true);
        m_PrevRoot.SetActive(false);

        m_Item = item;
        m_CallBack = clickAction;

        if (m_CountInput != null)
        {
            m_CountInput.MinCnt = 1;
            m_CountInput.NowCnt = 1;
            m_CountInput.MaxCnt = item.itemCount;
        }

        StartCoroutine(this.InitTask(descInfo));

    }

    /// <summary>
    /// Leaves the count input untouched and always passes a null descInfo, so InitTask loads the
    /// description itself. The stored site switches the preview to the site form of PreviewStart.
    /// </summary>
    public void Init(Action<string, int> clickAction, InventoryListResponsePacket.Bag item, EquipSite site)
    {
        m_PrevButtonSprite.spriteName = NON_SELECT_SPRITE;
        m_PrevButtonSprite.color = NON_SELECT_COLOR;
        m_DetailButtonSprite.spriteName = SELECT_SPRITE;
        m_DetailButtonSprite.color = SELECT_COLOR;
        m_DetailRoot.SetActive(true);
        m_PrevRoot.SetActive(false);

        m_Item = item;
        m_CallBack = clickAction;
        m_EquipSite = (int)site;

        StartCoroutine(InitTask());
    }

    /// <summary>
    /// When descInfo is null, the SetDescription callback writes the result into the parameter
    /// itself, so the check after the yield sees the loaded value. If it is still null, the panel
    /// keeps its old text. Focus is built last and the OK button is preselected.
    /// </summary>
    IEnumerator InitTask(ItemDescription.ItemDescInfo? descInfo = null)
    {
        m_ItemEle = GlobalResources.instance.itemData.find(m_Item.itemNo);
		SetPrevButton(m_ItemEle.isPrev);

        if (descInfo == null)
        {
            CommonUtilBase.CreateConnectDialog();
            // Yielding the enumerator runs SetDescription as a nested coroutine, so the connect
            // dialog is removed only after that coroutine finishes.
            yield return ItemDescription.SetDescription(m_Item, 0 , (arg1) =>
            {
                descInfo = arg1;
            }, false);
            CommonUtilBase.DeleteConnectDialog();
        }

        if (descInfo != null)
        {
            m_ItemDescPanel.DescText = descInfo.Value.desc;
            m_DispItemBar.SetItemDescInfo(descInfo.Value , m_ItemEle);
        }

        SetFocus();
        m_FocusCom.selectedObject = m_OKButtonLabel.transform.parent.gameObject;
        yield break;
    }

	/// <summary>
	/// The preview button is enabled only when isVisible is true and the item is unisex or matches
	/// the avatar's sex_no. For example, an item with isPrev true but meant for the other sex stays
	/// disabled.
	/// </summary>
	void SetPrevButton(bool isVisible)
	{
        int sex_no = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;

        if (m_ItemEle.gender == (int)ItemGenderFlag.Unisex || m_ItemEle.gender == sex_no)
        {
            if (isVisible)
            {
                m_PrevButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
                m_PrevButtonSprite.spriteName = NON_SELECT_SPRITE;
                m_PrevButtonSprite.color = NON_SELECT_COLOR;
                m_PrevButtonLabel.color = Color.white;
                return;
            }
        }

        m_PrevButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
        m_PrevButtonSprite.spriteName = DARK_SPRITE;
        m_PrevButtonSprite.color = Color.gray;
        m_PrevButtonLabel.color = Color.gray;
	}

    /// <summary>
    /// ボタン用
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {

        // Buttons are matched by GameObject name. Every other name, including OK and Cancel, goes
        // to the callback as it stands, so renaming objects in the prefab changes what the
        // callback receives.
        switch (component.name)
        {
            case "PreviewButton":
                ClickPrevButton();
                break;
            case "DetailButton":
                ClickDetailButton();
                break;
            default:
                ClickDefault(component.name);
                break;
        }

    }

    /// <summary>
    /// キャンセルのキー入力（ボタン）
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is reported with the cancel button's name, so the callback cannot tell it
        // apart from a Cancel click.
        ClickDefault(m_CancelButtonLabel.transform.parent.gameObject.name);
    }

    void ClickPrevButton()
    {
        m_PrevButtonSprite.spriteName = SELECT_SPRITE;
        m_PrevButtonSprite.color = SELECT_COLOR;
        m_DetailButtonSprite.spriteName = NON_SELECT_SPRITE;
        m_DetailButtonSprite.color = NON_SELECT_COLOR;
        m_DetailRoot.SetActive(false);
        m_PrevRoot.SetActive(true);

		if( m_EquipSite != 0 )
		{
			m_AvaPrev.PreviewStart( m_ItemEle.itemNo , (EquipSite)m_EquipSite );
		}
		else
		{
			m_AvaPrev.PreviewStart( m_ItemEle );
		}

		// Reparenting under m_PrevRoot makes the preview show and hide with the tab. The three
		// resets then run on the newly placed object.
		m_AvaPrev.transform.parent = m_PrevRoot.transform;

		m_AvaPrev.ResetRootPos();
		m_AvaPrev.ResetModelTransform();
		m_AvaPrev.ResetPreviewCamera();

		// The camera is placed 0.7 up and 2 back, and then set up against the back sprite's
		// position and scale.
		m_PrevCamera.transform.localPosition = new Vector3(0f, 0.7f , -2f);
		CommonUtil.SetPreviewCameraSetting(m_PrevCamera, m_BackSprite.transform.localPosition, m_BackSprite.transform.localScale);
    }

    void ClickDetailButton()
    {
        m_PrevButtonSprite.spriteName = NON_SELECT_SPRITE;
        m_PrevButtonSprite.color = NON_SELECT_COLOR;
        m_DetailButtonSprite.spriteName = SELECT_SPRITE;
        m_DetailButtonSprite.color = SELECT_COLOR;
        m_DetailRoot.SetActive(true);
        m_PrevRoot.SetActive(false);
	}

    void ClickDefault(string btnName)
    {
		int cnt = 0;
		if( m_CountInput != null )
		{
			cnt = m_CountInput.NowCnt;
		}

        m_CallBack(btnName, cnt);
    }

	public void PreviewEnd()
	{
		m_AvaPrev.PreviewEnd();
	}

	/// <summary>
	/// Disabling the window also ends the preview, even when the caller never calls PreviewEnd.
	/// </summary>
	void OnDisable()
	{
		m_AvaPrev.PreviewEnd();
	}

	// ボタンを一個にする
	public void SetOneButtonMode(){
		// Centers the OK button at x 0 and hides Cancel. The cancel-key handler in SetFocus then
		// does nothing, because it checks that Cancel is active.
		m_OKButtonLabel.transform.parent.gameObject.transform.SetLocalPosX(0);
		m_CancelButtonLabel.transform.parent.gameObject.SetActive (false);
	}

    /// <summary>
    /// The cancel key only moves the cursor to the cancel button, without clicking it, and only
    /// while that button is active.
    /// </summary>
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, gameObject);

        m_FocusCom.onCancelKeyAction = () =>
        {
            if (m_CancelButtonLabel != null && m_CancelButtonLabel.transform.parent.gameObject.activeSelf)
            {
                m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
            }
        };
    }

    /// <summary>
    /// Builds the focus list in a fixed order: the two tabs, the description panel's parts, the
    /// count input's parts when present, then OK and Cancel.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        list.Add(m_DetailButtonLabel.transform.parent.gameObject);
        list.Add(m_PrevButtonLabel.transform.parent.gameObject);
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        if (m_CountInput != null)
        {
            list.AddRange(m_CountInput.GetFocusObjList());
        }
        list.Add(m_OKButtonLabel.transform.parent.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return list;
    }
}
