/*
 * Shows one chosen avatar item in a confirm window, with a 3D preview or a text description, and
 * on OK sends the server requests that change the avatar's equipment. The controller assigns ctrl
 * first, then sets Mode, ItemUID, currentSelectParts and selectItem; the selectItem setter starts
 * loading the preview and the description. OK runs ClickOK, which calls UpdateEquipAvatar to take
 * off every item in the controller's equip list. It then rebuilds the slot array with
 * UpdateItemUniqueId and puts each nonzero slot back on. m_isBackKey blocks the back key while
 * that runs and while the result dialog is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarChangeEquipWindow : UiPanelControl
{
    /// <summary>
    /// ウィンドウ表示モード
    /// </summary>
    public enum WindowMode
    {
        /// <summary>
        /// In Equip mode, OK gets the equip label and a successful update plays the equipment
        /// sound.
        /// </summary>
        Equip,
        /// <summary>
        /// In Remove mode, 0 is written into the selected slot instead of ItemUID, so the rebuilt
        /// slot array leaves that part empty.
        /// </summary>
        Remove,
    }

    /// <summary>
    /// 装備Boxペットウィンドウのタイトル
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel m_TitleLabel;

    /// <summary>
    /// 説明切り替えボタンの親
    /// </summary>
    [UnityEngine.SerializeField]
    private GameObject detailButton;

    /// <summary>
    /// 説明切替ボタンのテキスト
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel detailButtonText;

    /// <summary>
    /// 説明切り替えボタンの枠の親
    /// </summary>
    [UnityEngine.SerializeField]
    private UISprite detailButtonSprite;

    /// <summary>
    /// Receives the selected item's description text; its focus objects also go into the focus list
    /// and the vertical focus links.
    /// </summary>
    [UnityEngine.SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    /// <summary>
    /// プレビュー切り替えボタンの親
    /// </summary>
    [UnityEngine.SerializeField]
    private GameObject previewButton;

    /// <summary>
    /// プレビュー切替ボタンのテキスト
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel previewButtonText;

    /// <summary>
    /// 説明切り替えボタンの枠の親
    /// </summary>
    [UnityEngine.SerializeField]
    private UISprite previewButtonSprite;

    /// <summary>
    /// OKButtonラベル
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel m_OKButtonLabel;

    /// <summary>
    /// キャンセルButtonラベル
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel m_CancelButtonLabel;

    /// <summary>
    /// アイテムの写真
    /// </summary>
    [UnityEngine.SerializeField]
    private UISlicedSprite m_IconSprite;

    /// <summary>
    /// Shows the item name that comes back from the description lookup.
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel m_BarLabel;

    /// <summary>
    /// 現在のウィンドウの表示モード
    /// </summary>
    private WindowMode m_Mode;

    /// <summary>
    /// 操作対象アイテム
    /// </summary>
    private ItemElement m_SelectItem;

    /// <summary>
    /// 操作対象アイテムの一意の値
    /// </summary>
    private long m_ItemUID;

    /// <summary>
    /// 通信エラー時のメッセージ
    /// </summary>
    private string m_ErrMsg;

    /// <summary>
    /// バックするかどうかのフラグ
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// アバター差し替え処理が失敗したかどうか
    /// </summary>
    private bool m_isUpdateFailed;

    /// <summary>
    /// This is the slot the item is written into when the slot array is rebuilt, and it is handed
    /// to ChangeAvatarAfter once the result dialog closes. The getter is private, so only this
    /// class reads it.
    /// </summary>
    public EquipListResponsePacket.AvatarParts currentSelectParts { private get; set; }
    /// <summary>
    /// Must be assigned before selectItem: the setter starts its coroutine on ctrl, and SetViewer
    /// asks ctrl for the preview base avatar.
    /// </summary>
    public EquipSetAvatarPartsController ctrl { set; get; }
    /// <summary>
    /// This and defaultFocus return the parent of a button label, so each label must stay a direct
    /// child of its button object.
    /// </summary>
    public GameObject cancelObject { get { return m_CancelButtonLabel.transform.parent.gameObject; } }
    public GameObject defaultFocus { get { return m_OKButtonLabel.transform.parent.gameObject; } }
    public ItemElement selectItem
    {
        set
        {
            m_SelectItem = value;
            // The coroutine runs on ctrl's MonoBehaviour, so its lifetime follows ctrl rather than
            // this window.
            ctrl.StartCoroutine(SetItemInfo());
        }
    }

    /// <summary>
    /// 選択アイテムの情報をセット
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetItemInfo()
    {
        // Only itemNo is copied into the bag handed to the description lookup.
        var _avatarItem = new InventoryListResponsePacket.Bag();
        _avatarItem.itemNo = m_SelectItem.itemNo;
        // The preview starts right away, before the description arrives.
        SetViewer(m_SelectItem);

        // The callback fills the name bar, the description text and the icon from the lookup
        // result.
        yield return ItemDescription.SetDescription(_avatarItem, 0, (dec) =>
        {
            m_BarLabel.text = dec.name;
            m_ItemDescPanel.DescText = dec.desc;
            AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, dec.iconPath);
        });
    }

    /// <summary>
    /// ウィンドウ表示モードの設定
    /// </summary>
    public WindowMode Mode
    {
        set
        {
            m_Mode = value;
            // Setting the mode relabels OK at once, so Mode can be set before or after the item.
            SetOKLabel();
        }
    }

    public long ItemUID
    {
        // Stored only. It becomes the slot value in Equip mode and is ignored in Remove mode.
        set { m_ItemUID = value; }
    }

    private bool isDetailMode;//プレビュー表示中かどうか
    /// <summary>
    /// Guards OnChildClick so a second click is dropped until ClickTask has finished dispatching
    /// the first.
    /// </summary>
    private bool isClickTask;

    [UnityEngine.SerializeField] private AvatarPreview avatarPreview;
    [UnityEngine.SerializeField] private GameObject previewRootObj;
    /// <summary>
    /// アバタープレビュー用カメラ
    /// </summary>
    [UnityEngine.SerializeField]
    Camera prevCamera;
    [UnityEngine.SerializeField] private UnityEngine.Collider previewButtonCollider;
    [UnityEngine.SerializeField] private GameObject avatarPreviewObject;
    /// <summary>
    /// InitViewers uses previewBack's local position and scale to place the preview camera.
    /// </summary>
    [UnityEngine.SerializeField] private GameObject previewBack;
    [UnityEngine.SerializeField] private GameObject detailRootObj;
    [UnityEngine.SerializeField] private UnityEngine.Transform leftTop;
    [UnityEngine.SerializeField] private UnityEngine.Transform rightButtom;

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // 静的メッセージ
        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2269);
        detailButtonText.text = StringTable.GetStringTable((StringTable.TableData)5578);
        previewButtonText.text = StringTable.GetStringTable((StringTable.TableData)5579);
        m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2283);

        // 戻るキー 許可
        m_isBackKey = true;
        // Attaching UiComponentControl with panelControll set to this lets the two toggle buttons
        // reach OnChildClick, where they are matched by name.
        detailButton.AddComponent<UiComponentControl>().panelControll = this;
        previewButton.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// OKボタンテキストの設定
    /// </summary>
    private void SetOKLabel()
    {
        // Any mode other than Equip gets the remove label.
        if (m_Mode == WindowMode.Equip)
        {
            m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2270);
        }
        else
        {
            m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2271);
        }
    }


    private void Start()
    {
        // InitViewers places the preview camera and puts the window in preview mode before any
        // toggle is pressed.
        InitViewers();
    }

    public override void OnChildClick(GameObject component)
    {
        // A click that arrives while an earlier one is still being dispatched is ignored.
        if (isClickTask) return;
        isClickTask = true;
        StartCoroutine(ClickTask(component));
    }

    IEnumerator ClickTask(GameObject component)
    {
        // Dispatch goes by GameObject name, so a button whose name matches no case does nothing.
        switch (component.name)
        {
            case "OKButton":
                // ClickOK runs as its own coroutine, so isClickTask is cleared as soon as it
                // starts, not when the update ends. m_isBackKey is the flag that stays blocked
                // during the update.
                StartCoroutine(ClickOK());
                break;
            case "CancelButton":
                SwitchEquipSelect();
                break;
            case "PreviewButton":
                ClickPreviewButton();
                break;
            case "DetailButton":
                ClickDetailButton();
                break;
        }

        isClickTask = false;
        yield break;
    }

    /// <summary>
    /// OKボタンクリック
    /// </summary>
    private IEnumerator ClickOK()
    {
        // 戻るキーの禁止
        m_isBackKey = false;

        CommonUtilBase.CreateConnectDialog();

        // Preset to failed so that any early exit from UpdateEquipAvatar counts as a failure; only
        // an update that runs to the end clears it.
        m_isUpdateFailed = true;
        yield return UpdateEquipAvatar();

        CommonUtilBase.DeleteConnectDialog();

        // !ctrl uses Unity's destroyed-object check. If the controller is gone or the update
        // failed, the back key is allowed again and the window stays open.
        if (!ctrl || m_isUpdateFailed)
        {
            m_isBackKey = true;
            yield break;
        }

        ctrl.DisableWindow();

        string dialogMsg = (m_Mode == WindowMode.Equip)
                            ? StringTable.GetStringTable((StringTable.TableData)2273)
                            : StringTable.GetStringTable((StringTable.TableData)2274);
        // ダイアログを表示
        OkWindowExec okw = OkWindowExec.Create(
            (res) => {
                //アバター変更後処理
                if (ctrl)
                {
                    // The controller applies the change for currentSelectParts only after the
                    // player closes the dialog.
                    ctrl.StartCoroutine(ctrl.ChangeAvatarAfter(currentSelectParts));
                }
                // 戻るキーの許可
                m_isBackKey = true;
            },
            StringTable.GetStringTable((StringTable.TableData)2272),
            dialogMsg);

        // ダイアログが１つでも表示されていれば（大本の枠があればで比較してる）ロックしとく
        while (okw)
        {
            // Keeps this coroutine alive until the dialog object is destroyed.
            yield return null;
        }
    }

    /// <summary>
    /// アバター差し替え処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateEquipAvatar()
    {
        byte inResult = 0;
        EquipPutOnRequestPacket.EquipPoint point = EquipPutOnRequestPacket.EquipPoint.AUTO;
        bool isFailed = false;
        // The current server-side equip list; every nonzero entry in it is taken off first.
        var eqList = ctrl.Mane.EquipListRes;
        
        long itemUID = 0;
        // 既存装備を解除
        for (int i = 0; i < eqList.avatarItemList.Length; i++)
        {
            itemUID = eqList.avatarItemList[i];
            // Zero marks an empty slot and is skipped.
            if (itemUID == 0) continue;
            yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>((obj) =>
            {
                inResult = obj.inResult;
            }, new EquipTakeOffRequestPacket(itemUID));

            // Only an explicit FAILED result aborts; any other result moves on to the next item.
            if (inResult != (byte)EquipTakeOffResponsePacket.Result.FAILED) continue;

            isFailed = true;
            CommonUtilBase.DeleteConnectDialog();
            yield break;
        }

        // The new slot array is built only after every take-off request has finished. It combines
        // the controller's current selection with this window's item.
        var avatarItemList = UpdateItemUniqueId(m_Mode, m_ItemUID, m_SelectItem);

        itemUID = 0;

        // 選択されたアバターを装備
        for (int i = 0; i < avatarItemList.Length; i++)
        {
            itemUID = avatarItemList[i];
            if (itemUID == 0) continue;

            // The array index is read as an AvatarParts value to choose the equip point. For
            // example, the entry at index (int)AvatarParts.LEFT is put on at WEAPON_SUB, and any
            // part without a case uses AUTO.
            switch ((EquipListResponsePacket.AvatarParts)i)
            {
                case EquipListResponsePacket.AvatarParts.LEFT: point = EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB; break;
                case EquipListResponsePacket.AvatarParts.RIGHT: point = EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN; break;
                case EquipListResponsePacket.AvatarParts.ACCESSARY1: point = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_ONE; break;
                case EquipListResponsePacket.AvatarParts.ACCESSARY2: point = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_TWO; break;
                case EquipListResponsePacket.AvatarParts.ACCESSARY3: point = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_THREE; break;
                case EquipListResponsePacket.AvatarParts.ACCESSARY4: point = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_FOUR; break;
                default: point = EquipPutOnRequestPacket.EquipPoint.AUTO; break;
            }

            // Each put-on request is awaited before the next, so items go on in slot order.
            yield return NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>((obj) =>
            {
                inResult = obj.inResult;
            }, new EquipPutOnRequestPacket(itemUID, (int)point, false));

            if (inResult != (byte)EquipPutOnResponsePacket.Result.FAILED) continue;

            isFailed = true;
            CommonUtilBase.DeleteConnectDialog();
            yield break;
        }

        // Reaching this point means no request returned FAILED, since each failure leaves earlier
        // with yield break.
        if (!isFailed)
        {
            m_isUpdateFailed = false;
            if (m_Mode == WindowMode.Equip)
            {
                UISoundManager.PlaySound( UISoundManager.SoundType.Equipment );
            }
            else
            {
                UISoundManager.PlaySound( UISoundManager.SoundType.Disarmament );
            }
        }

        yield break;
    }

    private long[] UpdateItemUniqueId(WindowMode mode, long UniqueId, ItemElement item)
    {
        // Remove mode writes 0 into the selected slot so that part ends up empty.
        if (mode == WindowMode.Remove) UniqueId = 0;

        // The array comes from CurrentSelectedAvatarList and is written to directly before being
        // returned.
        var avatarItemList = ctrl.Mane.CurrentSelectedAvatarList;

        RemoveCompositeAvatar(item, avatarItemList);

        // A two-handed weapon clears LEFT. For example, equipping one with unique id 500 when
        // currentSelectParts is RIGHT leaves LEFT at 0 and RIGHT at 500.
        if (item.isTwoHandWeapon)
        {
            avatarItemList[(int)EquipListResponsePacket.AvatarParts.LEFT] = 0;
        }

        // The selected slot is written last, so it overrides any zero set by the composite or
        // two-hand rules.
        avatarItemList[(int)currentSelectParts] = UniqueId;
        return avatarItemList;
    }

    private void RemoveCompositeAvatar(ItemElement item, long[] avatarItemList)
    {
        // Only avatar armor that is not a shield is considered.
        if (!item.isAvatarArmor || item.isShield) return;

        ItemElementBase.NewItemSubKind kind = (ItemElementBase.NewItemSubKind)item.itemsubKind;

        // When the new item's sub-kind is listed in compositeAvatarArrayTable, every part listed
        // for that sub-kind is set to 0.
        if (ctrl.compositeAvatarArrayTable.ContainsKey(kind))
        {
            var arr = ctrl.compositeAvatarArrayTable[kind];
            for (int i = 0; i < arr.Length; i++)
            {
                avatarItemList[(int)arr[i]] = 0;
            }
        }
        else
        {
            // Otherwise the item currently in TOP is checked, since its composite array may
            // include the slot being changed.
            var topUID = avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP]; 
            //トップスが選択されてなかったら関係ないけぇね

            if (topUID == 0) return;
            
            // Finds the bag entry whose unique number equals the TOP slot value.
            var topBag = ctrl.Mane.BagItemList.Find
            (
                (_bag) =>
                {
                    return topUID == _bag.itemUniqueNo;
                }
            );

            ItemElement topItem = GlobalResources.instance.itemData.find(topBag.itemNo);
            //IDからアイテムをロード.
            if (topItem == null) return;
        
            ItemElementBase.NewItemSubKind topKind = (ItemElementBase.NewItemSubKind)topItem.itemsubKind;

            if (ctrl.compositeAvatarArrayTable.ContainsKey(topKind))
            {
                var arr = ctrl.compositeAvatarArrayTable[topKind];
                // TOP is cleared only when the changed part appears in the top's composite array
                // at a position after the first.
                var idx = Array.FindIndex(arr, (parts) => parts == currentSelectParts);
                if (idx > 0)
                {
                    avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP] = 0;
                }
            }
        }
    }

    private void ClickPreviewButton()
    {
        // Does nothing if the window is already in preview mode.
        if (!isDetailMode) return;
        CommonUtilBase.SetActiveRecursively(detailRootObj, false);
        // Preview mode hides the detail root and shows the preview root, then restarts the viewer
        // for the current item if one is set.
        CommonUtilBase.SetActiveRecursively(previewRootObj, true);
        ChangeButtonState(false, true);
        isDetailMode = false;
        if (m_SelectItem != null)
        {
            SetViewer(m_SelectItem);
        }
    }
    private void ClickDetailButton()
    {
        if (isDetailMode) return;
        // Detail mode hides both the preview root and the preview object before showing the detail
        // root.
        previewRootObj.SetActive(false);
        avatarPreviewObject.SetActive(false);
        detailRootObj.SetActive(true);
        ChangeButtonState(true, false);
        isDetailMode = true;
    }

    private void ChangeButtonState(bool isDetailMode, bool isEnablePrev)
    {
        //押されてる方の枠と色を変更する
        Color selectColor = new Color32(84, 255,   0, 80);
        Color notSelectColor = Color.white;
        if (isDetailMode)
        {
            detailButtonSprite.spriteName = "windowFrameWhite";
            detailButtonSprite.color = selectColor;
            previewButtonSprite.spriteName = "windowFrameBlack";
            previewButtonSprite.color = notSelectColor;
        }
        else
        {
            detailButtonSprite.spriteName = "windowFrameBlack";
            detailButtonSprite.color = notSelectColor;
            previewButtonSprite.spriteName = "windowFrameWhite";
            previewButtonSprite.color = selectColor;
        }
	}

    /// <summary>
    /// 戻るキー押下時
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while an update or its result dialog is pending.
        if (m_isBackKey)
        {
            SwitchEquipSelect();
        }
    }

    // 半分が画面に映ってるバグを修正
    private void InitViewers()
    {
        // The camera position is this panel's local position plus previewBack's local position.
        // For example, a panel at (0, 0) and previewBack at (200, -40) give (200, -40).
        var previewCameraPos = this.transform.localPosition + previewBack.transform.localPosition; ;
        CommonUtil.SetPreviewCameraSetting(prevCamera, previewCameraPos, previewBack.transform.localScale);

        // Always starts in preview mode, with only the preview root active.
        isDetailMode = false;
        previewRootObj.SetActive(!isDetailMode);
        detailRootObj.SetActive(isDetailMode);
    }

    /// <summary>
    /// ビューワにアイテムを設定し、プレビューを表示
    /// </summary>
    /// <param name="element"></param>
    private void SetViewer(ItemElement element)
    {
        // The preview object is shown only in preview mode, but the preview is rebuilt either way.
        // The old preview is ended, a fresh base avatar is requested from ctrl, and the element is
        // started on it.
        avatarPreviewObject.SetActive(!isDetailMode);
        avatarPreview.PreviewEnd();
        avatarPreview.BaseAvatar = ctrl.CreatePreviewDisplay();
        avatarPreview.PreviewStart(element);
    }

    /// <summary>
    /// ビューワを破棄
    /// </summary>
    private void DestroyViewer()
    {
        // avatarPreview is set to null together with destroying its object, so SetViewer and
        // SetActive cannot use it afterwards.
        if (avatarPreviewObject != null)
        {
            avatarPreview.PreviewEnd();
            avatarPreview = null;
            UnityEngine.Object.Destroy(avatarPreviewObject);
        }
    }

    /// <summary>
    /// ウィンドウ表示設定
    /// </summary>
    /// <param name="enable">表示設定</param>
    public void SetActive(bool enable)
    {
        this.gameObject.SetActive(enable);
        // The non-short-circuit & checks both flags. Showing the window outside detail mode
        // rebuilds the preview; hiding it, or showing it in detail mode, only hides the preview
        // object.
        if (enable&!isDetailMode)
            SetViewer(m_SelectItem);
        else
            avatarPreviewObject.SetActive(false);
    }

    /// <summary>
    /// アバター選択状態を切り替え
    /// </summary>
    private void SwitchEquipSelect()
    {
        // Cancel and the back key both hand control back to the selection list through ctrl and
        // hide the preview.
        ctrl.SwitchAvatarSelect();
        avatarPreviewObject.SetActive(false);
        ctrl.SetFocusPrevSelectWindow();
    }

    public void SetFocusLink(UIFocusableComponent focusCom, GameObject left, GameObject right)
    {
        //NOTE:縦方向に構成.
        GameObject top = m_ItemDescPanel.GetFocusObjList()[0];
        GameObject bottom = m_OKButtonLabel.transform.parent.gameObject;
        GameObject buttom2 = m_CancelButtonLabel.transform.parent.gameObject;

        //NOTE:下からも上からも来ていい 上からは来られないボタンで止まり、下から再度来ると連続入力で縦方向に進んでしまう.
        focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(top, bottom, bottom, null, null));
        focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bottom, top, top, buttom2, buttom2));
        focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(buttom2, top, top, bottom, bottom));
    }

    public List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        // The order is the two toggle buttons, the preview reset button, the description panel's
        // objects, then OK and Cancel.
        list.Add(detailButton);
        list.Add(previewButton);
        list.Add(avatarPreview.resetButton);
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.Add(m_OKButtonLabel.transform.parent.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return list;
    }

    void OnDestroy()
    {
        // Ends the preview and destroys the preview object together with this window.
        DestroyViewer();
    }
}
