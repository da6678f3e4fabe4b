using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using PaidShop;

/// <summary>
/// タイトル画面制御クラス
/// </summary>
public class TitleWindowExec : UiPanelControl
{
    [SerializeField] private UILabel m_touchLabel;
    [SerializeField] private GameObject[] m_Buttons;
    private GameObject mapObj;
    [SerializeField] private BoxCollider m_StartCollider;
    [SerializeField] private GameObject m_ShopButton;
    [SerializeField] private UILabel MenuLabel;
    [SerializeField] private UILabel CopyrightLabel;
    [SerializeField] private UILabel AppVersionLabel;
    [SerializeField] private TitleMenuListExec MenuListL;
    [SerializeField] private TitleMenuListExec MenuListR;
    private UIFocusableComponent titleMenuListFocusableComponent;
    //6031, 6032 にて追加
    private UIFocusableComponent m_MainMenuFocusCom;
    [SerializeField] private GameObject m_OtherLinkButtonParent;

    public static readonly string TITLE_ANIM_PATH = "TBG3/map_tbg3_prefab";

    const float COLLISION_OFF_SET = 300f;
    const string OTHER_LINK_BUTTON_RESOUCE_PATH = "ui/TitleWindow/OtherLinkButton";
    const string OtherLinkButtonName = "OtherLinkButton_";
    List<GameObject> m_OtherLinkButtons = new List<GameObject>();
    List<string> m_OtherLinkUrls = new List<string>();

    private float alpha;
    private Color defColor = Color.white;
    private float m_fadeTime = 1.5f;
    private bool m_IsOpenClose;
    private bool m_MenuListPlayFlag;
    UITweener[] m_MenuListTweensL;
    UITweener[] m_MenuListTweensR;
    private bool m_IsEnableBackKey = true;
    private const float m_MenuListTweenDuration = 0.2f;

    public static TitleWindowExec m_instance;

    private string latestInformationDate;
    private bool isDoneGetLatestInfoDate;
    private static string latestInfoDatePlayerPrefsKeyName = "LatestInformationDate";

    public bool IsEnableDebugMenu { get { return GameSystemBase.DevelopFlag && m_IsEnableBackKey && m_IsOpenClose; } }

    protected override void Awake()
    {
        base.Awake();

        m_instance = this;
        //クリックエリアの調整
        m_StartCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);

        //ショップボタンの対象外設定
        SettingShopButton();

        //ボタン位置の変更
        ButtonPositionChange();
        ButtonEnabledChange(false);
        FadeView.instance.SetColor(Color.black, true);

        MenuLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CMD_5428);
        AppVersionLabel.text = PluginUtil.GetAppVersionName();

        SetFocus();

        m_MainMenuFocusCom.gameObject.SetActive(false);
    }

    private void SettingShopButton()
    {
        if (this.m_ShopButton == null) return;

        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            GameObject.Destroy(this.m_ShopButton);
            this.m_ShopButton = null;
        }
    }

    /// <summary>
    /// タイトル初期化処理(アプリケーション起動後すぐ)
    /// </summary>
    private IEnumerator Start()
    {
        #region UnityScreen

        if (ScreenResolution.IsEnableScreenSizeSetting())
        {
            Camera mainCamera = Camera.main;
            if (mainCamera)
            {
                mainCamera.enabled = false; yield return null;
            }

            ScreenResolution.SetResolution(SceneManager.inst.graphicConfig.screenSize);
            yield return null;

            if (mainCamera)
            {
                mainCamera.enabled = true; yield return null;
            }
        }
        #endregion
        string titleAnimPath = TITLE_ANIM_PATH + AtlasResourcesLoader.GetAtlasLangFooter(StringTable.languageType);
        yield return AssetBundleManager.LoadResourceStart((string error, UnityEngine.Object assetObj) =>
        {
            if (!string.IsNullOrEmpty(error))
            {
                return;
            }

            if (assetObj != null)
            {
                mapObj = (GameObject)GameObject.Instantiate(assetObj);
                mapObj.name = "map_tbg3_prefab";
            }
        }, titleAnimPath, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.HIGH);

        // fix background camera field of view
        if (mapObj != null)
        {
            var mapCamera = mapObj.GetComponentInChildren<Camera>();
            if (mapCamera)
            {
                var new_fov = Screen.height / (float)Screen.width * 10.0f;
                if (new_fov > mapCamera.orthographicSize)
                {
                    mapCamera.orthographicSize = new_fov;
                }
            }
        }

        FadeView.instance.FadeIn(m_fadeTime);
        m_touchLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SCENE_MENU);
        m_touchLabel.enabled = false;
        ButtonActiveChange(false);
        StartCoroutine(CommonUtilBase.CreateConnectDialog(3f));

        #region Auth&FacebookCep
        yield return NetManager.inst.StartAuth();

        // ★認証パケット送信で秘密コードチェックをするが、事前通信にfacebook報酬確認パケットを挟む
        NetManager.inst.last_connect_port = 0;
        yield return NetManager.inst.ExchangePacket<FacebookGainCheckResponse>(
            (FacebookGainCheckResponse obj) =>
            {
                NetManager.inst.isFacebookGain = obj.facebook;
				
				ReviewReminder.isReceivedReward = Application.platform == RuntimePlatform.IPhonePlayer ? obj.ios_review
				                                : Application.platform == RuntimePlatform.Android     ? obj.google_review : false;
            }, new FacebookGainCheckRequest());

        yield return InitGameSystem.ServerVersionCheck();

        NetManager.inst.EndAuth();
        #endregion

        // 最新お知らせ日時の取得
        yield return CommonUtil.GetLatestInformationDateTask((dateStr) =>
        {
            isDoneGetLatestInfoDate = true;
            latestInformationDate = dateStr;
        }, this);

        // 通信ダイアログの表示を優先するのでここで待つ
        while (FadeView.instance.isFadeIn)
            yield return null;

        CommonUtilBase.DeleteConnectDialog();

        m_touchLabel.enabled = true;
        ButtonEnabledChange(true);

        List<GameObject> objList = new List<GameObject>();

        foreach (GameObject i in MenuListL.GetButtons())
        {
            objList.Add(i);
        }
        foreach (GameObject i in MenuListR.GetButtons())
        {
            objList.Add(i);
        }

        titleMenuListFocusableComponent = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        titleMenuListFocusableComponent.onCancelKeyAction = () =>
        {
            GameObject tmp = null;

            foreach (GameObject obj in m_Buttons)
            {
                if (obj != null && obj.name == "MenuButton")
                {
                    tmp = obj;
                    break;
                }
            }

            this.gameObject.SendMessage("OnClick", tmp, SendMessageOptions.DontRequireReceiver);
        };

        //Focus設定
        m_MainMenuFocusCom.gameObject.SetActive(true);
        m_MainMenuFocusCom.SetParts(GetMainFocusObjList());
        UIFocusManager.RequestFocus(m_MainMenuFocusCom);

        yield return StartCoroutine(SkipExec());
    }

    float m_tmp_nx;
    /// <summary>
    /// 他リンクボタン生成の準備。
    /// </summary>
    /// <returns>The other link buttons.</returns>
    /// <param name="linkIconDatas">Link icon data.</param>
    IEnumerator PrepareOtherLinkButton(LinkIconData[] linkIconDatas)
    {
        // webシヨップからの広告バナー追加準備
        if (linkIconDatas == null)
            yield break;

        m_OtherLinkButtons.Clear();
        m_OtherLinkUrls.Clear();
        m_tmp_nx = GameSystemBase.UIRootWidth / 2;
        foreach (var data in linkIconDatas)
        {
            yield return CreateOtherLinkButton(data);
        }

        m_MainMenuFocusCom.SetParts(GetMainFocusObjList(), false);
    }

    /// <summary>
    /// Creates the other link button.
    /// </summary>
    /// <returns>The other link button.</returns>
    /// <param name="data">Data.</param>
    IEnumerator CreateOtherLinkButton(LinkIconData data)
    {
        if (data == null)
            yield break;

        if (string.IsNullOrEmpty(data.LinkUrl))
            yield break;

        if (string.IsNullOrEmpty(data.LinkImg))
            yield break;

        string url = data.LinkUrl;
        string imgURL = data.LinkImg;
        int buttonCount = m_OtherLinkButtons.Count;

        GameObject button = CommonApiBase.CreateUi(m_OtherLinkButtonParent, "UI Root (2D)", OTHER_LINK_BUTTON_RESOUCE_PATH, true);
        button.SetActive(false);

        button.name = OtherLinkButtonName + buttonCount.ToString();
        var scale = button.transform.localScale;
        if (data.LinkImgWidth > 0)
        {
            scale.x = data.LinkImgWidth;
            button.transform.localScale = scale;
        }

        float nx = m_tmp_nx - (scale.x / 2) - 10;
        float ny = GameSystemBase.UIRootHeight * 0.5f - (scale.y / 2) - 10;
        button.transform.localPosition = new Vector3(nx, ny, button.transform.localPosition.z);
        m_tmp_nx = nx - (scale.x / 2);

        Texture2D img = null;
        string wwwError = null;

        var header = new Dictionary<string, string> { { "Cache-Control", "no-cache" } };

        yield return WWWUtil.LoadWWW((err, tex) =>
        {
            img = tex;
            wwwError = err;
        }, imgURL, new byte[1], header, 30f, 6);

        if (img == null || wwwError != null)
        {
            GameObject.Destroy(button);
            yield break;
        }
        string spriteName = "banner" + buttonCount;

        UISprite sprite = button.GetComponent<UISprite>();
        sprite.atlas = UIUtil.CreateAtlas(img, "OtherLinkSpriteAtlas" + buttonCount, spriteName);
        sprite.spriteName = spriteName;
        if (button.GetComponent<UiComponentControl>() == null)
        {
            button.AddComponent<UiComponentControl>().panelControll = this;
        }

        button.SetActive(true);
        m_OtherLinkButtons.Add(button);
        m_OtherLinkUrls.Add(url);
    }

    private void Update()
    {
        if (m_touchLabel.enabled == true)
        {
            alpha = Mathf.PingPong(Time.time, 1.5f);
            m_touchLabel.color = new Color(defColor.r, defColor.g, defColor.b, alpha);
        }
    }


    public void OpenClose(bool in_active)
    {
        m_IsOpenClose = in_active;
        if (!in_active) MenuListPlay(false, true);
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject go = transform.GetChild(i).gameObject;
            CommonUtilBase.SetActiveRecursively(go, in_active);
        }
    }

    public IEnumerator Delete()
    {
        yield return CommonUtil.CheckMaintenance(this);

        // ペナルティページ
        if (NetManager.inst.banLv >= 2)
        {
            PaidShopWebViewWindow webViewWin = null;

            YesNoWindow ynw = YesNoWindow.Create((bool result) => {
                if (result)
                    webViewWin = PaidShopWebViewWindow.LoginWebShop("/shop_contact/", CanvasManager.Layer.Dialog);
            });

            ynw.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            ynw.MessageLabel.pivot = UIWidget.Pivot.TopLeft;
            ynw.MessageLabel.transform.SetLocalPosY(100);
            ynw.SetModal();
            ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SENTENCE_587),
                            StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SENTENCE_8));
            ynw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_CONTACT_SHOP),
                        StringTable.GetStringTable(StringTable.TableData.TABLE_CONTACT_WORD_P7));

            if (NetManager.inst.isInspection)
                ynw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_CONTACT_SHOP),
                            StringTable.GetStringTable(StringTable.TableData.TABLE_CONTACT_MAINTAINATION_1));

            while (ynw.gameObject.activeSelf || (webViewWin != null && webViewWin.IsOpenWebView))
                yield return null;

            GameObject.DestroyImmediate(ynw.gameObject);
            yield break;
        }

        ButtonEnabledChange(false);
        FadeView.instance.SetColor(Color.black, false);
        yield return FadeView.instance.FadeOutTask(m_fadeTime);

        byte charaCount = 0;

        yield return NetManager.inst.StartAuth();

        // キャラリスト取得
        yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(
            (ChrListResponsePacket obj) =>
            {
                CharacterSelectWindow.m_ChrListResPacket = obj;
                charaCount = obj.inChrNum;
            }, new ChrListRequestPacket());

        // WvWサーバー所属取得
        yield return NetManager.inst.ExchangePacket<WvWGetServerInfoResponsePacket>(
            (WvWGetServerInfoResponsePacket obj) =>
            {
                GameConstants.SetCustomWvWServerNo(obj.group_no);
            }, new WvWGetServerInfoRequestPacket());

        NetManager.inst.EndAuth();

        if (0 < charaCount)
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneCharaSelect");
        else
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneCharaMaking");

        GameObject.DestroyImmediate(this.gameObject);
    }

    public void ButtonEnabledChange(bool in_enabled)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] != null && m_Buttons[i].GetComponent<Collider>() != null)
                m_Buttons[i].GetComponent<Collider>().enabled = in_enabled;
        }
    }

    public void ButtonActiveChange(bool in_active)
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] != null)
            {
                if (m_Buttons[i].name == "GameStartButton")
                {
                    continue;
                }

                CommonUtilBase.SetActiveRecursively(m_Buttons[i], in_active);
            }
        }
    }

    /// <summary>
    /// ボタンの位置をタイトル側で設定する為の処理。
    /// </summary>
    private void ButtonPositionChange()
    {
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i] != null)
            {
                Vector3 pos = m_Buttons[i].transform.localPosition;

                if (m_Buttons[i].name == "ShopButton")// ショップボタン
                {
                    pos = new Vector3(-GameSystemBase.UIRootWidth / 2, pos.y, pos.z);

                    // Localizeするとアラインメントが変な設定になってしまう為
                    // ここで上書き
                    for (int j = 0; j < m_Buttons[i].transform.childCount; j++)
                    {
                        var child = m_Buttons[i].transform.GetChild(j);
                        if (child.name != "Label")
                            continue;

                        var label = child.GetComponent<UILabel>();
                        if (label != null)
                        {
                            label.text = StringTable.GetStringTable(StringTable.TableData.TABLE_CMD_1672);
                            break;
                        }
                    }

                    //IOS向けに貸すボタンを削除
                    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                    {
                        GameObject.Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                }
                else if (m_Buttons[i].name == "MenuButton")
                {
                    pos = new Vector3(-GameSystemBase.UIRootWidth / 2, pos.y, pos.z);
                }
                else if (m_Buttons[i].name == "MenuListL")// メニューリストL
                {
                    Vector3 f = new Vector3(-GameSystemBase.UIRootWidth / 2 + -280, pos.y, pos.z);
                    pos = f;

                    var list = m_Buttons[i].GetComponents<TweenPosition>();
                    if (list != null)
                    {
                        foreach (var item in list)
                        {
                            item.from = f;
                            item.to = new Vector3(-GameSystemBase.UIRootWidth / 2 + 140, pos.y, pos.z);
                        }
                    }

                    for (int j = 0; j < m_Buttons[i].transform.childCount; j++)
                    {
                        var child = m_Buttons[i].transform.GetChild(j);
                        UiComponentControl control = child.gameObject.AddComponent<UiComponentControl>();
                        if (control != null)
                            control.panelControll = this;
                    }

                    // TweenAnimationを行わないように無効化。
                    m_MenuListTweensL = m_Buttons[i].GetComponents<UITweener>();
                    MenuListPlay(false, true);
                }
                else if (m_Buttons[i].name == "MenuListR")// メニューリストR
                {
                    Vector3 f = new Vector3(GameSystemBase.UIRootWidth / 2 + 500, pos.y, pos.z);
                    pos = f;

                    var list = m_Buttons[i].GetComponents<TweenPosition>();
                    if (list != null)
                    {
                        foreach (var item in list)
                        {
                            item.from = f;
                            item.to = new Vector3(GameSystemBase.UIRootWidth / 2 + -250, pos.y, pos.z);
                        }
                    }

                    for (int j = 0; j < m_Buttons[i].transform.childCount; j++)
                    {
                        var child = m_Buttons[i].transform.GetChild(j);
                        UiComponentControl control = child.gameObject.AddComponent<UiComponentControl>();
                        if (control != null)
                            control.panelControll = this;
                    }

                    // TweenAnimationを行わないように無効化。
                    m_MenuListTweensR = m_Buttons[i].GetComponents<UITweener>();
                    MenuListPlay(false, true);
                }

                if (m_Buttons[i] != null)
                    m_Buttons[i].transform.localPosition = pos;
            }
        }

        // コピーライト
        var copyrightPos = CopyrightLabel.transform.localPosition;
        CopyrightLabel.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth / 2 - 140, copyrightPos.y, copyrightPos.z);
        CopyrightLabel.text = "Sample Studio";
    }

    void OnDestroy()
    {
        m_instance = null;
        m_touchLabel = null;
        m_Buttons = null;
        mapObj = null;
        m_StartCollider = null;
        m_MenuListTweensL = null;
        m_MenuListTweensR = null;
    }

    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    /// <param name="component">Component.</param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        if (m_IsEnableBackKey)
        {
            m_IsEnableBackKey = false;
            if (component.name != "MenuButton" && component.name != "Collision")
            {
                MenuListPlay(false, false);
            }

            PaidShopWebViewWindow webViewWin = null;

            switch (component.name)
            {
                case "WebButton":
                    {
                        webViewWin = PaidShopWebViewWindow.LoginWebShop("/shop/", CanvasManager.Layer.Dialog);
                        while (webViewWin.IsOpenWebView == true)
                        {
                            yield return null;
                        }
                        break;
                    }
                case "InquiryButton"://お問い合わせ
                    {
                        webViewWin = PaidShopWebViewWindow.LoginWebShop("/shop_contact/", CanvasManager.Layer.Dialog);
                        while (webViewWin.IsOpenWebView == true)
                        {
                            yield return null;
                        }
                        break;
                    }
                case "InformationButton"://お知らせ
                    {
                        webViewWin = PaidShopWebViewWindow.LoginWebShop("/shop_information/", CanvasManager.Layer.Dialog);
                        while (webViewWin.IsOpenWebView == true)
                        {
                            yield return null;
                        }
                        break;
                    }
                case "DeleteCacheButton":// キャッシュ削除
                    {
                        yield return CommonApiBase.YesNoDialogTask(
                        x => {
                            if (x)
                                StartCoroutine(CommonUtil.AppQuitAfterCacheDelete());
                        }, string.Empty,
                        StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SENTENCE_1439),
                        StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SENTENCE_18),
                        StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SENTENCE_19));
                        break;
                    }
                case "OptionButton":// ゲーム基本設定
                    {
                        OpenClose(false);
                        var go = Config.ConfigEditManager.Create(() => OpenClose(true), true).gameObject;
                        while (go)
                            yield return null;
                        break;
                    }
                case "ShopButton":// CEP購入
                    {
                        if (NetManager.inst.banLv < 2 && AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop == false)
                            yield return StartCoroutine(ClickShopButton());
                        break;
                    }
                case "IconButton":// アイコン取得
                    {
                        CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.PromotionUrlOnPlatform, false);
                        break;
                    }
                case "IrunaButton":// クライアント案内
                    {
                        CommonUtilBase.SpawnBrowser("https://play.google.com/store/apps/details?id=com.example.gameclient", false);
                        break;
                    }
                case "AccountButton":// 引継ぎ
                    {
                        // 引継ぎ状況
                        bool isChange = false;
                        m_IsEnableBackKey = false;
                        yield return InheritingManager.ExecuteSms(change => isChange = change);

                        break;
                    }
                case "FacebookButton":// Facebook
                    {
                        yield return CommonUtil.FacebookTask();
                        break;
                    }
                case "MenuButton":// メニュー
                    {
                        MenuListToggle();
                        break;
                    }
                case "SerialCodeButton":// シリアルコード入力
                    {
                        yield return CommonUtil.SerialCodeInputTask();
                        break;
                    }
                case "FriendCodeButton":// 紹介コード入力
                    {
                        CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.GetDataOnPlatform().FriendInvitationUrl, false);
                        break;
                    }
                case "AffiliateButton":// ユーザー登録
                    {
                        yield return CommonUtil.UserAffiliateTask();
                        break;
                    }
                case "ResourceDownloadButton":// 高度な設定
                    {
                        var obj = ResourceDownload.Create();
                        while (obj)
                            yield return null;
                        break;
                    }
                case "GameStartButton":// game start
                    {
                        yield return StartCoroutine(Delete());
                        break;
                    }
                default:
                    {
                        int index = m_OtherLinkButtons.FindIndex(button => component == button);

                        if (index >= 0)
                        {
                            string url = m_OtherLinkUrls[index];
                            CommonUtilBase.SpawnBrowser(url, false);
                        }
                        break;
                    }
            }

            m_IsEnableBackKey = true;
        }
    }

    public override void OnBackKey()
    {
        if (m_IsEnableBackKey
#if !UNITY_EDITOR
            && Application.platform != RuntimePlatform.IPhonePlayer
#endif
            )
        {
            if (m_MenuListPlayFlag)
                MenuListPlay(false, false);
            else
                StartCoroutine(OnBackKeyTask_GameEnd());
        }
    }

    IEnumerator OnBackKeyTask_GameEnd()
    {
        ButtonEnabledChange(false);

        bool yes_noFlag = false;

        yield return GuildManager.CreateYesNoWindowTask(
            (bool flag) => {
                yes_noFlag = flag;
            }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SCENE_13),
            StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SCENE_7));

        if (yes_noFlag == true)
        {
            Application.Quit();
            ButtonEnabledChange(true);
        }
        else
            ButtonEnabledChange(true);
    }

    void MenuListToggle()
    {
        MenuListPlay(!m_MenuListPlayFlag, false);
    }

    void MenuListPlay(bool _enable, bool _ignoreAnm)
    {
        m_MenuListPlayFlag = _enable;

        float animTime = m_MenuListTweenDuration;
        if (_ignoreAnm) animTime = 0.0001f;

        ChangeEnableMenuList(m_MenuListTweensL, animTime, _enable);
        ChangeEnableMenuList(m_MenuListTweensR, animTime, _enable);

        if (_enable)
            UIFocusManager.RequestFocus(titleMenuListFocusableComponent);
        else
            UIFocusManager.RemoveFocus(titleMenuListFocusableComponent);
    }

    void ChangeEnableMenuList(UITweener[] menuTweenList, float animTime, bool enable)
    {
        if (menuTweenList == null) return;
        foreach (var i in menuTweenList)
        {
            if (i == null) continue;
            i.duration = animTime;
            i.Play(enable);
        }
    }

    IEnumerator ClickShopButton()
    {
        this.OpenClose(false);
        var go = PaidShopManager.Create(res => { }, PaidShopCategory.Pickup).gameObject;
        this.m_IsEnableBackKey = false;

        while (go) yield return null;

        this.m_IsEnableBackKey = true;
        this.OpenClose(true);
    }

    IEnumerator SkipExec()
    {
        m_IsEnableBackKey = false;
        PaidShopWebViewWindow webViewWin = null;

        // 最新お知らせ日時の取得が完了するのを待つ
        while (isDoneGetLatestInfoDate == false)
            yield return null;

        if (latestInformationDate != null)
        {
            //ウインドウ表示の有無を判断する
            bool forceShow = false;

            if (PlayerPrefs.HasKey(latestInfoDatePlayerPrefsKeyName))
            {
                string savedDateStr = PlayerPrefs.GetString(latestInfoDatePlayerPrefsKeyName);
                forceShow = (savedDateStr != latestInformationDate);
            }
            else
            {
                //基本情報なし
                forceShow = true;
            }

            if (forceShow)
            {
                webViewWin = PaidShopWebViewWindow.LoginWebShop("/shop_information/", CanvasManager.Layer.Dialog);

                while (webViewWin.IsOpenWebView == true)
                {
                    yield return null;
                }

                //表示済
                PlayerPrefs.SetString(latestInfoDatePlayerPrefsKeyName, latestInformationDate);
            }
        }

        this.OpenClose(true);
        m_IsEnableBackKey = true;
    }

    /// <summary>
    /// Mainメニューのフォーカス設定制御
    /// </summary>
    void SetFocus()
    {
        m_MainMenuFocusCom = UIFocusableComponent.CreateAndSetFocus(GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    List<GameObject> GetMainFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        if (MenuLabel != null)
            list.Add(MenuLabel.transform.parent.gameObject);

        Transform buttonTrans = null;
        buttonTrans = transform.Find("ShopButton");

        if (buttonTrans != null)
            list.Add(buttonTrans.gameObject);

        if (m_StartCollider != null)
            list.Add(m_StartCollider.gameObject);

        if (m_OtherLinkButtons != null)
        {
            List<GameObject> linksList = new List<GameObject>();
            linksList.AddRange(m_OtherLinkButtons);
            linksList.Sort((GameObject a, GameObject b) =>
            {
                return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
            });

            list.AddRange(linksList);
        }

        return list;
    }
};
