/*
 * Shows the player's pets as a paged list and the selected pet's details on the right, with
 * buttons to take the pet along, breed or evolve it, lock it, or sell it. Create builds the
 * window; Awake then sets up a fixed pool of bars and its callbacks, and Init stores the pet data
 * and draws page 1. Clicking a bar starts RightInfoUpdate, which fills the right side and enables
 * or disables each action button for that pet. Child clicks go through OnChildClick to
 * OnClickTask, which picks an action by object name. While a server call, dialog or sub-window is
 * running, the shared m_IsClick flag blocks further input. Actions that change data on the server
 * hide the window and show an OK dialog; closing it shows the window again and starts InfoUpdate,
 * which fetches the list again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives clicks from its children through OnChildClick and the back key through OnBackKey.
/// </summary>
public class PetBoxWindow : UiPanelControl
{
    [SerializeField] private UILabel m_LeftTitleLabel;
    [SerializeField] private UILabel m_ExtensionButtonLabel;
    [SerializeField] private UILabel m_BackButtonLabel;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
    /// <summary>
    /// When the page changes, it calls UpdateFunc, which Awake assigns; UpdateBar reads NowPage
    /// itself rather than the page argument.
    /// </summary>
    [SerializeField] private BarPageControl m_BarPageCtrl;

    /// <summary>
    /// A fixed pool of MAX_BAR_COUNT bars, built once in CreateBar and reused on every page; list
    /// index equals the slot position on the page.
    /// </summary>
    private List<PetBar> m_PetBarList;
    private GameObject m_BarPrefab;
    /// <summary>
    /// The slot currently highlighted; because bars are reused across pages, this points to a slot
    /// and not to a pet.
    /// </summary>
    private PetBar m_SelectBar;

    [SerializeField] private UILabel m_RightTitleLabel;
    [SerializeField] private UILabel m_PreviewButtonLabel;
    [SerializeField] private UILabel m_StatusButtonLabel;

    [SerializeField] private UILabel m_StrollButtonLabel;
    [SerializeField] private UILabel m_CreateButtonLabel;
    [SerializeField] private UILabel m_FavoriteButtonLabel;
    [SerializeField] private UILabel m_SellButtonLabel;

    [SerializeField] private UISprite m_PreviewButtonBack;
    [SerializeField] private UISprite m_StatusButtonBack;
    [SerializeField] private UISprite m_StrollButtonBack;
    [SerializeField] private UISprite m_CreateButtonBack;
    [SerializeField] private UISprite m_SellButtonBack;

    [SerializeField] private UIButtonColor m_StrollButtonColor;
    [SerializeField] private UIButtonColor m_CompoundButtonColor;
    [SerializeField] private UIButtonColor m_FavoriteButtonColor;
    [SerializeField] private UIButtonColor m_SellButtonColor;

    [SerializeField] private GameObject m_PreviewModeObj;
    [SerializeField] private PetViewer m_PetViewer;

    [SerializeField] private GameObject m_StatusModeObj;
    [SerializeField] private ItemDescPanel m_StateDescPanel;

    /// <summary>
    /// This is both the pool size and the page size, so changing it changes how many bars are built
    /// and how UpdateBar works out indices.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    /// <summary>
    /// Sprite names swapped on the Preview and Status tab backgrounds to mark which tab is active.
    /// </summary>
    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    private readonly string SELECT_SPRITE = "windowFrameWhite";

    /// <summary>
    /// BUTTONSELECT_COLOR tints the active tab; BUTTON_OFF_COLOR greys out a disabled action button
    /// and its label.
    /// </summary>
    private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);
    private readonly Color32 BUTTON_OFF_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Full pet list from the server; InfoUpdate sets it to null until GetPetList returns.
    /// </summary>
    private PetData[] m_PetDatas;
    /// <summary>
    /// The pet the server reports as being taken along, or null; it is always compared by pet_uid.
    /// </summary>
    private PetData? m_TakePetData;
    /// <summary>
    /// The pet shown on the right. UpdateBar uses it to select the same pet again after a page
    /// change or refresh, and every action button works on it.
    /// </summary>
    private PetData? m_SelectPetData;
    private PetsElement m_SelectPetEle;
    /// <summary>
    /// The active right tab; InfoUpdate applies it again, and cancelled dialogs show the model
    /// again only when it is Preview.
    /// </summary>
    private PetManageWindow.WindowMode m_SelectMode;

    /// <summary>
    /// Callback to the opener: Close on back, and exec after a finished synthesis, evolution or
    /// sale.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;
    /// <summary>
    /// Busy flag. ClickBar and OnClickTask ignore input while it is set, so every path that sets it
    /// must clear it, or the window stops responding.
    /// </summary>
    private bool m_IsClick;

    /// <summary>
    /// RightInfoUpdate picks the mode by comparing st_lv with max_lv; CreateButton opens the
    /// synthesis or the evolution window based on it.
    /// </summary>
    private enum SynEvoMode
    {
        Synthesis,
        Evolution
    }
    private SynEvoMode m_SynEvoMode;

    private UIFocusableComponent m_FocusCom;

    //==============================================================
    public static PetBoxWindow Create( System.Action<GameConstants.WindowResult> result,
                                       PetData[] datas,
                                       PetData? take_pet)
    {
        // Init needs the bar pool that Awake's CreateBar builds.
        PetBoxWindow menu = CommonApiBase.CreateUi("UI Root (2D)",
                                                   "ui/PetWindow/PetBoxWindow").GetComponent<PetBoxWindow>();
        menu.Init(result, datas, take_pet);
        return menu;
    }

    //==============================================================
    private void Init(System.Action<GameConstants.WindowResult> result,
                      PetData[] datas,
                      PetData? take_pet)
    {
        m_Result = result;

        m_PetDatas = datas;
        m_TakePetData = take_pet;
        // The page count comes from the pet count and MAX_BAR_COUNT; the view always starts at
        // page 1.
        m_BarPageCtrl.CalcMaxPage(m_PetDatas.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;
        // Runs as a coroutine, so the title fills in when the server answers, while UpdateBar
        // below draws the list straight away.
        StartCoroutine(BoxAmountUpdate());
        // m_SelectPetData is still null here, so UpdateBar selects the first pet of page 1.
        UpdateBar();
    }

    //==============================================================
    protected override void Awake()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            AddRedirectComponentToChild(transform.GetChild(i).gameObject);
        }

        base.inputEvent += () => { BackEvent(); };

        m_PetBarList = new List<PetBar>();
        // Loaded once; CreateBar instantiates it MAX_BAR_COUNT times.
        m_BarPrefab = (GameObject)Resources.Load("ui/PetWindow/PetBar");
        m_IsClick = false;

        //左側ウィンドウ--------------
        m_ExtensionButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3995);
        // These labels are set only once; the stroll, create and favorite labels are rewritten for
        // each pet in RightInfoUpdate.
        m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);

        //右側ウィンドウ--------------
        m_PreviewButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3974);
        m_StatusButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3975);

        m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3996);
        m_CreateButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3997);
        m_FavoriteButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3998);
        m_SellButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3999);

        // Must run before SetFocus, because GetFocusObjList reads m_PetBarList.
        CreateBar();
        // The page value is ignored; UpdateBar reads NowPage from the page control.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            ClickBar(bar);
        };

        // IgnoreACShop hides the parent of the extension label, which is the button object that
        // OnClickTask matches as "ExtensionButton".
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            if (m_ExtensionButtonLabel.transform.parent != null)
            {
                // 有料ショップへのボタンを非表示にする
                m_ExtensionButtonLabel.transform.parent.gameObject.SetActive(false);
            }
        }

        // Runs last so the focus list holds every bar and button created above.
        SetFocus();
    }

    //==============================================================
    private void Start()
    {
        // Runs after Awake and Init, so the window always opens on the Preview tab.
        SetRightWindowMode(PetManageWindow.WindowMode.Preview);
    }

    //==============================================================
    private IEnumerator InfoUpdate()
    {
        //通信画面表示
        CommonUtilBase.CreateConnectDialog();

        //一旦、配合情報を空にする
        m_PetDatas = null;
        m_TakePetData = null;

        //左側、右側のウィンドウを更新
        SetRightWindowMode(m_SelectMode);
        // The box count is awaited before the list request, so the two server calls run one after
        // the other.
        yield return BoxAmountUpdate();
        yield return PetManageWindow.GetPetList((list, pet) =>
        {
            m_PetDatas = list.ToArray();
            m_TakePetData = pet;
        });

        // The page count is worked out again from the new list size, and the view goes back to
        // page 1.
        m_BarPageCtrl.CalcMaxPage(m_PetDatas.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;

        //通信画面削除
        CommonUtilBase.DeleteConnectDialog();

        // Selects the previously selected pet again by uid if it is on page 1; PetLeaveTask clears
        // m_SelectPetData first, so the first bar gets selected instead.
        UpdateBar();
    }

    //==============================================================
    private IEnumerator BoxAmountUpdate()
    {
        // The callback passes the count and the maximum as the two arguments of the title format
        // string.
        yield return CommonApi.PetGetBoxAmountStart((num, max) =>
        {
            m_LeftTitleLabel.text = System.String.Format(StringTable.GetStringTable((StringTable.TableData)3994), num, max);
        });
    }


    //==============================================================
    private void CreateBar()
    {
        // Builds the whole pool once. Each bar gets a UIDragPanelContents linked to the scroll
        // panel's draggablePanel and starts inactive until UpdateBar gives it data.
        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            PetBar petBar = CommonApiBase.CreatePreUI(m_BarPrefab,
                                                      m_ScrollBarPanel.BarRoot.transform)
                                         .GetComponent<PetBar>();//バーを作成

            //ドラッグパネルにContentsを追加
            UIDragPanelContents content = petBar.gameObject.AddComponent<UIDragPanelContents>();
            content.draggablePanel = m_ScrollBarPanel.draggablePanel;

            m_ScrollBarPanel.AddBar(petBar.gameObject);
            petBar.gameObject.SetActive(false);

            m_PetBarList.Add(petBar);
        }

        //バーを並び替え
        m_ScrollBarPanel.BarRoot.Reposition();
    }


    //==============================================================
    private void UpdateBar()
    {
        // Worked example: on page 2 baseIndex is 10, so slots 0 to 9 show pets 10 to 19; with 13
        // pets, slots 3 to 9 are hidden.
        int baseIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        for (int count = 0; count < MAX_BAR_COUNT; ++count)
        {
            int index = baseIndex + count;

            if (index < m_PetDatas.Length)
            {
                m_PetBarList[count].gameObject.SetActive(true);
                m_PetBarList[count].PetData = m_PetDatas[index];

                //前の選択情報が無いなら選択色にする
                if (!m_SelectPetData.HasValue)
                {
                    ClickBar(m_PetBarList[count].gameObject);
                }
                else if (m_SelectPetData.Value.pet_uid == m_PetDatas[index].pet_uid)
                {
                    //前に選択していたPetUidと一致した時選択色にする
                    ClickBar(m_PetBarList[count].gameObject);
                }
                else
                {
                    // Slots showing other pets are set to the unselected color, including the slot
                    // m_SelectBar may still point to.
                    m_PetBarList[count].ChangeColor(false);
                }
            }
            else
            {
                // Slots past the end of the list are hidden, not destroyed, so the pool stays at
                // MAX_BAR_COUNT.
                m_PetBarList[count].gameObject.SetActive(false);
            }
        }

        //スクロール位置を戻す
        m_ScrollBarPanel.ScrollReset();
    }


    //==============================================================
    private void ClickBar(GameObject obj)
    {
        // Dropped when null, while busy, or when the object has no PetBar.
        if (obj == null)
        {
            return;
        }

        if (m_IsClick)
        {
            return;
        }

        PetBar bar = obj.GetComponent<PetBar>();
        if (bar == null)
        {
            return;
        }

        //前選択バーを非選択に
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }

        //自身のバーを選択色に
        bar.ChangeColor(true);

        m_SelectBar = bar;

        // StartCoroutine runs RightInfoUpdate at once up to its first yield, so the busy flag and
        // the selection are already set when ClickBar returns.
        StartCoroutine(RightInfoUpdate(bar.PetData, bar.Element));
    }


    //==============================================================
    private IEnumerator RightInfoUpdate(PetData data, PetsElement ele)
    {
        //更新中は操作を無効化
        m_IsClick = true;

        //通信画面表示
        CommonUtilBase.CreateConnectDialog();

        //選択情報を更新
        m_SelectPetData = data;
        // Stored before the first yield so that UpdateBar, which calls ClickBar in a loop, sees
        // the new selection at once.
        m_SelectPetEle = ele;

        //名前を更新
        m_RightTitleLabel.text = PetStatusWindow.GetPetNameText(data, ele);
        
        //状態を更新
        yield return PetStatusWindow.GetStatusText((text) =>
        {
            m_StateDescPanel.DescText = text;
        },data);

        //プレビューを更新
        yield return m_PetViewer.InitTask(ele);

        //委託アイコンを更新
        bool isBusy = false;
        // Three cases. For the pet being taken along, the stroll label becomes the leave text, and
        // selling is blocked. For any other pet whose taking_mode is not None, stroll, create and
        // sell are all blocked. Any other pet can be taken along and sold.
        if (m_TakePetData.HasValue &&
            m_TakePetData.Value.pet_uid == data.pet_uid)
        {
            m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4004);
            StrollButtonEnable(true);
            SellButtonEnable(false);
        }
        else if (data.taking_mode != PetData.TakingMode.None)
        {
            //同行系の状態で稼働中ならDisable
            m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3996);
            StrollButtonEnable(false);
            //稼動中は配合と売却ともに不可
            isBusy = true;
            CreateButtonEnable(false);
            SellButtonEnable(false);
        }
        else
        {
            //それ以外は委託状態にできる
            m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3996);
            StrollButtonEnable(true);
            SellButtonEnable(true);
        }

        //進化状態を更新
        if (data.st_lv < m_SelectPetEle.max_lv)
        {
            //最大レベル未満なら配合
            m_CreateButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3997);
            CreateButtonEnable(!isBusy);
            m_SynEvoMode = SynEvoMode.Synthesis;
        }
        else
        {
            m_CreateButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4038);
            //進化できるかをみる
            CreateButtonEnable(!isBusy && GlobalResources.instance.petsData.FindNextRankPet(ele) != null);
            m_SynEvoMode = SynEvoMode.Evolution;
        }

        //ロック状態を更新
        if (data.lock_flg)
        {
            m_FavoriteButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4016);
            SellButtonEnable(false);
        }
        else
        {
            m_FavoriteButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3998);
        }

        CommonUtilBase.DeleteConnectDialog();
        // Cleared only at the end, so clicks stay blocked for the whole refresh, including the
        // model load.
        m_IsClick = false;
    }

    //==============================================================
    private void SetRightWindowMode(PetManageWindow.WindowMode mode)
    {
        // Shows either the preview or the status object, turns the 3D model on or off to match,
        // and swaps color and sprite between the two tab backgrounds.
        m_SelectMode = mode;

        if (m_SelectMode == PetManageWindow.WindowMode.Preview)
        {
            m_StatusModeObj.SetActive(false);
            m_PreviewModeObj.SetActive(true);
            m_PetViewer.EnableModel = true;

            m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
            m_PreviewButtonBack.spriteName = SELECT_SPRITE;

            m_StatusButtonBack.color = Color.white;
            m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
        }
        else
        {
            m_PreviewModeObj.SetActive(false);
            m_StatusModeObj.SetActive(true);
            m_PetViewer.EnableModel = false;

            m_PreviewButtonBack.color = Color.white;
            m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

            m_StatusButtonBack.color = BUTTONSELECT_COLOR;
            m_StatusButtonBack.spriteName = SELECT_SPRITE;
        }
    }

    //==============================================================
    private IEnumerator PetStrollTask()
    {
        //ボタンを連打させないようにServerApiがあるので通信状態に
        m_IsClick = true;

        string title = string.Empty;
        string text = string.Empty;

        //委託している時は委託状態を外すか問い合わせ
        if (m_TakePetData.HasValue)
        {
            //連れている委託ペット情報などを取得
            bool yes_no = false;
            PetsElement ele = GlobalResources.instance.petsData.find(m_TakePetData.Value.pet_no);

            // The model is hidden while the dialog is open; if the user cancels, it is shown again
            // only on the Preview tab.
            m_PetViewer.EnableModel = false;
            YesNoExec dialog = YesNoExec.Create((res) =>
            {
                yes_no = res;
            },
                                                StringTable.GetStringTable((StringTable.TableData)4000),
                                                System.String.Format(StringTable.GetStringTable((StringTable.TableData)4001),
                                                                     ele.pet_name,
                                                                     m_SelectPetEle.pet_name));

            dialog.SetButtonText(StringTable.GetStringTable((StringTable.TableData)4002),
                                 StringTable.GetStringTable((StringTable.TableData)2));

            // Waits frame by frame until the dialog object is destroyed; Unity's null check on a
            // destroyed object makes the loop end.
            while (dialog)
            {
                yield return null;
            }

            if (!yes_no)
            {
                if (m_SelectMode == PetManageWindow.WindowMode.Preview)
                {
                    m_PetViewer.EnableModel = true;
                }

                m_IsClick = false;
                yield break;
            }
        }

        //通信画面表示
        CommonUtilBase.CreateConnectDialog();

        bool isOk = false;
        // Asks the server to take the selected pet along; isOk is set only on GAMEAPIRESULT_OK.
        yield return CommonApi.PetChangeTakingStart((arg1) =>
        {
            if (arg1 == ServerApiResult.GAMEAPIRESULT_OK)
            {
                isOk = true;
            }
        },
                                                    m_SelectPetData.Value.pet_uid,
                                                    true);

        if (isOk)
        {
            title = StringTable.GetStringTable((StringTable.TableData)4000);

            //成功した時の状態変更を取得
            yield return CommonApi.PetGetStatusEffectStart((info) =>
            {
                if (info != null)
                {
                    text = "[FFFF00]" + StringTable.GetStringTable((StringTable.TableData)4017) + "\n";

                    const string FORMAT_ADD = ":{0} ";

                    if (info.Value.add_hp != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1320) + FORMAT_ADD, info.Value.add_hp);
                    }
                    if (info.Value.add_sp != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1321) + FORMAT_ADD, info.Value.add_sp);
                    }
                    if (info.Value.add_str != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1295) + FORMAT_ADD, info.Value.add_str);
                    }
                    if (info.Value.add_vit != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1297) + FORMAT_ADD, info.Value.add_vit);
                    }
                    if (info.Value.add_int != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1296) + FORMAT_ADD, info.Value.add_int);
                    }
                    if (info.Value.add_men != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1298) + FORMAT_ADD, info.Value.add_men);
                    }
                    if (info.Value.add_dex != 0)
                    {
                        text += System.String.Format(StringTable.GetStringTable((StringTable.TableData)1299) + FORMAT_ADD, info.Value.add_dex);
                   }

                    text += "[FFFFFF]\n\n";
                }
            }, m_SelectPetData.Value.pet_uid);

            text += string.Format(StringTable.GetStringTable((StringTable.TableData)4003), m_SelectPetEle.pet_name);
            // Records the new taken pet locally on the player controller once the server call has
            // succeeded.
            PlayerController.inst.TakePetNo = m_SelectPetEle.pet_no;
        }
        else
        {
            title = StringTable.GetStringTable((StringTable.TableData)4000);
            text = StringTable.GetStringTable((StringTable.TableData)4010);
        }

        CommonUtilBase.DeleteConnectDialog();

        // The window is hidden right after this dialog is created. Closing the dialog shows the
        // window again, refreshes from the server and only then clears the busy flag.
        OkWindowExec.Create((res) =>
        {
            gameObject.SetActive(true);
            StartCoroutine(InfoUpdate());
            m_IsClick = false;
        },
                            title,
                            text);

        gameObject.SetActive(false);
    }

    //==============================================================
    private IEnumerator PetLeaveTask()
    {
        // The same server call as PetStrollTask, but with false, so the selected pet is no longer
        // taken along.
        m_IsClick = true;

        //通信画面表示
        CommonUtilBase.CreateConnectDialog();

        string title = string.Empty;
        string text = string.Empty;
        yield return CommonApi.PetChangeTakingStart((arg1) =>
        {
            if (arg1 == ServerApiResult.GAMEAPIRESULT_OK)
            {
                title = StringTable.GetStringTable((StringTable.TableData)4004);
                text = string.Format(StringTable.GetStringTable((StringTable.TableData)4005), m_SelectPetEle.pet_name);

                // On success the player's pet controller is deleted, if there is one.
                if (PlayerController.inst.PetCtrl != null)
                {
                    PlayerController.inst.PetCtrl.Delete();
                }
            }
            else
            {
                title = StringTable.GetStringTable((StringTable.TableData)4004);
                text = StringTable.GetStringTable((StringTable.TableData)4011);
            }
        },
                                                    m_SelectPetData.Value.pet_uid,
                                                    false);

        CommonUtilBase.DeleteConnectDialog();

        OkWindowExec.Create((res) =>
        {
            gameObject.SetActive(true);

            // The selection is cleared so that the refreshed list selects the first bar of page 1.
            m_SelectPetData = null;
            StartCoroutine(InfoUpdate());
            m_IsClick = false;
        },
                            title,
                            text);

        gameObject.SetActive(false);
    }

    //==============================================================
    // ロック状態を変更する
    private IEnumerator FavoriteTask()
    {
        m_IsClick = true;

        string title = string.Empty;
        string text = string.Empty;
        bool yes_no = false;
        // Holds the requested new lock state, the inverse of the current lock_flg.
        bool lock_state = true;

        //現在のロック情報に応じて配合可能状態を変更させる
        if (m_SelectPetData.Value.lock_flg)
        {
            //ロック時
            title = StringTable.GetStringTable((StringTable.TableData)4008);
            text = string.Format(StringTable.GetStringTable((StringTable.TableData)4009), m_SelectPetEle.pet_name);
            lock_state = false;
        }
        else
        {
            //配合可能時
            title = StringTable.GetStringTable((StringTable.TableData)4006);
            text = string.Format(StringTable.GetStringTable((StringTable.TableData)4007), m_SelectPetEle.pet_name);
            lock_state = true;
        }

        m_PetViewer.EnableModel = false;
        YesNoExec dialog = YesNoExec.Create((res) =>
        {
            yes_no = res;
        },
                                            title,
                                            text);

        // Waits until the confirmation dialog has been closed and destroyed.
        while (dialog)
        {
            yield return null;
        }

        if (!yes_no)
        {
            if (m_SelectMode == PetManageWindow.WindowMode.Preview)
            {
                m_PetViewer.EnableModel = true;
            }
            m_IsClick = false;
            yield break;
        }

        //通信画面表示
        CommonUtilBase.CreateConnectDialog();
        // The result text is picked from four table entries by the requested state and by whether
        // the server call succeeded; the title stays as it was in the confirmation.
        yield return CommonApi.PetChangeLockStart((arg1) =>
        {
            if (arg1 == ServerApiResult.GAMEAPIRESULT_OK)
            {
                text = (lock_state) ? StringTable.GetStringTable((StringTable.TableData)4012) : StringTable.GetStringTable((StringTable.TableData)4014);
            }
            else
            {
                text = (lock_state) ? StringTable.GetStringTable((StringTable.TableData)4013) : StringTable.GetStringTable((StringTable.TableData)4015);
            }
        },
                                                    m_SelectPetData.Value.pet_uid,
                                                    lock_state);
        CommonUtilBase.DeleteConnectDialog();

        OkWindowExec.Create((res) =>
        {
            gameObject.SetActive(true);

            StartCoroutine(InfoUpdate());
            m_IsClick = false;
        },
                            title,
                            text);

        gameObject.SetActive(false);
    }

    //==============================================================
    // 同行ボタンのEnable状態を変更
    private void StrollButtonEnable(bool enable)
    {
        // When disabled, the button turns grey and its collider is switched off, so OnChildClick
        // ignores it. Cancel on the UIButtonColor is given the grey color.
        Color col = enable ? Color.white : (Color)BUTTON_OFF_COLOR;
        m_StrollButtonLabel.color = col;
        m_StrollButtonBack.color = col;
        m_StrollButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;

        //Enable==falseの時はButtonColor処理を初期カラーで実施
        if (!enable)
        {
            m_StrollButtonColor.Cancel(col);
        }
    }

    //==============================================================
    // 育成ボタンのEnable状態を変更
    private void CreateButtonEnable(bool enable)
    {
        Color col = enable ? Color.white : (Color)BUTTON_OFF_COLOR;
        m_CreateButtonLabel.color = col;
        m_CreateButtonBack.color = col;

        // The collider belongs to the label's parent, the same object that GetFocusObjList adds
        // for this button.
        m_CreateButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;

        //Enable==falseの時はButtonColor処理を初期カラーで実施
        if (!enable)
        {
            // The create button uses m_CompoundButtonColor.
            m_CompoundButtonColor.Cancel(col);
        }
    }

    //==============================================================
    // 売却ボタンのEnable状態を変更
    private void SellButtonEnable(bool enable)
    {
        Color col = enable ? Color.white : (Color)BUTTON_OFF_COLOR;

        m_SellButtonLabel.color = col;
        m_SellButtonBack.color = col;
        m_SellButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;

        //Enable==falseの時はButtonColor処理を初期カラーで実施
        if (!enable)
        {
            m_SellButtonColor.Cancel(col);
        }
    }

    //==============================================================
    // 子供がクリックされたら
    public override void OnChildClick(GameObject component)
    {
        // A click on a child whose collider is disabled, as set by the Enable methods, does
        // nothing.
        if (component.GetComponent<Collider>().enabled == false)
        {
            return;
        }

        StartCoroutine(OnClickTask(component));
    }

    //==============================================================
    // 子供がクリックされたときの処理
    private IEnumerator OnClickTask(GameObject component)
    {
        //通信中は処理しない
        if (m_IsClick)
        {
            yield break;
        }
        // The action is chosen by the clicked object's name, so renaming these objects in the
        // prefab would break the match.
        switch (component.name)
        {
            case "ExtensionButton":
            {
                // The window is hidden while the paid shop is open; the shop callback shows it
                // again.
                m_IsClick = true;

                //有料ショップへ飛ばす
                PaidShop.PaidShopManager.Create((res) =>
                {
                    gameObject.SetActive(true);
                    m_IsClick = false;
                    UIManager.MainUIVisible = false;
                    SceneManager.invalidGamePlay = true;
                },
                                                PaidShop.PaidShopCategory.Shop,
                                                AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdPetBoxFrame);
                gameObject.SetActive(false);

            }
            m_IsClick = false;
            yield break;

            case "BackButton":
            {
                m_IsClick = true;

                // Tells the opener first, then destroys this window; the busy flag stays set
                // because the window is going away.
                m_Result(GameConstants.WindowResult.Close);
                Destroy(gameObject);
            }
            yield break;

            case "PreviewButton":
            {
                m_IsClick = true;
                SetRightWindowMode(PetManageWindow.WindowMode.Preview);
                m_IsClick = false;
            }
            yield break;

            case "StatusButton":
            {
                m_IsClick = true;
                SetRightWindowMode(PetManageWindow.WindowMode.Status);
                m_IsClick = false;
            }
            yield break;

            case "StrollButton":
            {
                //ペットを連れている時は連れている子か判定
                if (m_TakePetData.HasValue && m_TakePetData.Value.pet_uid == m_SelectPetData.Value.pet_uid)
                {
                    yield return PetLeaveTask();
                }
                //委託していないペットの同行
                else 
                {
                    yield return PetStrollTask();
                }
            }
            yield break;

            case "CreateButton":
            {
                // Stays set until the sub-window callback clears it or destroys this window.
                m_IsClick = true;

                //配合か進化のどちらかを行うので分岐させる
                if (m_SynEvoMode == SynEvoMode.Synthesis)
                {
                    //配合
                    List<PetData> list = new List<PetData>();

                    //ロック、同行しているペット以外を素材に回す
                    for (int i = 0; i < m_PetDatas.Length; ++i)
                    {
                        // Materials leave out locked pets, pets whose taking_mode is not None, the
                        // selected pet and the pet being taken along. Example: A is selected, B is
                        // locked, C is being taken along and D is free, so the list is [D].
                        if (m_PetDatas[i].lock_flg)
                        {
                            continue;
                        }

                        //委託しているペットには配合に回せないように
                        if(m_PetDatas[i].taking_mode != PetData.TakingMode.None)
                        {
                            continue;
                        }

                        //自身と配合不可なペット以外ならば
                        if (m_PetDatas[i].pet_uid != m_SelectPetData.Value.pet_uid)
                        {
                            if (m_TakePetData.HasValue)
                            {
                                if (m_PetDatas[i].pet_uid == m_TakePetData.Value.pet_uid)
                                {
                                    continue;
                                }
                            }

                            list.Add(m_PetDatas[i]);
                        }
                    }

                    //配合ウィンドウを生成
                    PetSynthesisMenu menu = null;
                    // menu is declared before Create so the callback can refer to it and destroy
                    // the sub-window.
                    menu = PetSynthesisMenu.Create((arg1) =>
                    {
                        if (arg1 == GameConstants.WindowResult.Close)
                        {
                            Destroy(menu.gameObject);
                            gameObject.SetActive(true);
                            m_IsClick = false;
                        }
                        else
                        {
                            // On any result other than Close, the opener gets exec, and both
                            // windows are destroyed.
                            m_Result(GameConstants.WindowResult.exec);
                            Destroy(menu.gameObject);
                            Destroy(gameObject);
                        }
                    },
                                                   list,
                                                   m_SelectPetData.Value);
                }
                else
                {
                    //進化
                    //進化ウィンドウを生成
                    PetEvolutionWindow.Create((res) =>
                    {
                        // Only exec closes this window; any other result shows it again and clears
                        // the busy flag.
                        if (res == GameConstants.WindowResult.exec)
                        {
                            m_Result(GameConstants.WindowResult.exec);
                            Destroy(gameObject);
                        }
                        else
                        {
                            gameObject.SetActive(true);
                            m_IsClick = false;
                        }
                    },
                    m_SelectPetData.Value,
                    m_SelectPetEle);
                }

                // The window is hidden while the synthesis or evolution window is open.
                gameObject.SetActive(false);
            }
            yield break;

            case "FavoriteButton":
            {
                yield return FavoriteTask();
            }
            yield break;

            case "SellButton":
            {
                m_IsClick = true;
                
                //売却になったものリストを作る
                List<PetData> list = new List<PetData>();
                // The sale list holds only the selected pet.
                list.Add(m_SelectPetData.Value);

                //売却画面を開く
                PetSellConfirmMenu menu = null;

                menu = PetSellConfirmMenu.Create((res) =>
                {
                    // The sell window is destroyed on both outcomes; only a result other than
                    // Close reports exec and destroys this window.
                    Destroy(menu.gameObject);

                    //売却時は一覧アップデートし、キャンセルなら
                    //前画面に戻ってもらう
                    if (res == GameConstants.WindowResult.Close)
                    {
                        gameObject.SetActive(true);
                        m_IsClick = false;
                    }
                    else
                    {
                        m_Result(GameConstants.WindowResult.exec);

                        Destroy(gameObject);
                    }
                },
                                                         list);
                gameObject.SetActive(false);
            }
            yield break;

            default:
            yield break;
        }
    }

    //==============================================================
    public override void OnBackKey()
    {
        // Ignored while an overlay panel exists; otherwise it behaves like the Back button.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        m_Result(GameConstants.WindowResult.Close);
        Destroy(gameObject);
    }

    //==============================================================
    // フォーカス設定
    private void SetFocus()
    {
        // Cursor focus for non-pointer input covers the objects from GetFocusObjList.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);

        m_FocusCom.onCancelKeyAction = () =>
        {
            // The cancel key moves the cursor to the Back button instead of closing the window.
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    //==============================================================
    // 対象となるフォーカスリスト
    private List<GameObject> GetFocusObjList()
    {
        // Order: pool bars, page controls, extension and back buttons, the two tabs, the
        // description panel's objects, then the four action buttons.
        List<GameObject> list = new List<GameObject>();

        for (int i = 0; i < m_PetBarList.Count; i++)
        {
            list.Add(m_PetBarList[i].gameObject);
        }

        list.AddRange(m_BarPageCtrl.GetFocusObjList());

        // Each button entry is the parent of its label, the same object whose collider the Enable
        // methods switch.
        list.Add(m_ExtensionButtonLabel.transform.parent.gameObject);
        list.Add(m_BackButtonLabel.transform.parent.gameObject);
        
        list.Add(m_PreviewButtonLabel.transform.parent.gameObject);
        list.Add(m_StatusButtonLabel.transform.parent.gameObject);

        list.AddRange(m_StateDescPanel.GetFocusObjList());

        list.Add(m_StrollButtonLabel.transform.parent.gameObject);
        list.Add(m_CreateButtonLabel.transform.parent.gameObject);
        list.Add(m_FavoriteButtonLabel.transform.parent.gameObject);
        list.Add(m_SellButtonLabel.transform.parent.gameObject);

        return list;
    }
}
