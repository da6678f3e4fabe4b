/*
 * Runs the main in-game HUD as one panel that holds references to the control pad, chat, status,
 * menus, minimap and other widgets, and offers boolean properties that switch groups of them
 * together. RegistEvent seeds those widgets with the current state of the game-wide singletons and
 * then subscribes them to their events. UnregistEvent removes those subscriptions and clears the
 * check functions. The active and portraitEnable setters share the _active and _portraitEnable
 * flags, and each one recomputes the top UI root and both main menu panels from the pair, so
 * visibility depends on both flags. Awake caches the CanvasGroup behind visible and interactable,
 * and while active, Update refreshes interactable every frame from the overlay and fade state.
 */
using UnityEngine;

namespace UGUI {
    /// メイン画面UI
    public sealed class MainUI : UIPanel, IMainUI {
        [SerializeField]
        private GameObject _topUiRoot;
        [SerializeField]
        private GameObject _ignorePVPRoot;
        [SerializeField]
        private GameObject _pvControllerRoot;
        [SerializeField]
        private GameObject _myRoomIconRoot;
        /// <summary>
        /// Supplies the touch screen, stick, skill root, skill buttons, page change button and emo
        /// change button that the properties and RegistEvent reach through.
        /// </summary>
        [SerializeField]
        private ControlPad _controlPad;
        [SerializeField]
        private ChatLog _chatLog;
        [SerializeField]
        private ChatFilter _chatFilter;
        [SerializeField]
        private StatusBar _status;
        [SerializeField]
        private StatusEffectIcons _statusEffect;
        [SerializeField]
        private MenuIconPanel _menuIconPanel;
        [SerializeField]
        private MainMenuPanel _mainMenuPanel;
        [SerializeField]
        private MainMenuShortcutPanel _shortcutMainMenuPanel;
        /// <summary>
        /// Shares the MainMenuPanel type with the main menu, but here only its selection event,
        /// enable check, button activation and active state are used.
        /// </summary>
        [SerializeField]
        private MainMenuPanel _partyMainMenuPanel;
        [SerializeField]
        private GameObject _bagFullNotify;
        [SerializeField]
        private ChatMenuPanel _chatMenuPanel;
        [SerializeField]
        private MiniMap _minimap;
        [SerializeField]
        private SystemIcon _systemIcon;
        [SerializeField]
        private ProgressPanel _progressPanel;
        [SerializeField]
        private VoiceChatStatus _voiceChatStatus;
        [SerializeField]
        private WebViewDrawerControl _webView;
        [SerializeField]
        private UnityEngine.UI.Button _exitButton;
        [SerializeField]
        private global::RescueBoardButton _rescueBoardButton;
        /// <summary>
        /// UpdateSetting writes the chat log alpha setting into every image in this array.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Image[] _chatAlphaGraphics;

        /// <summary>
        /// OnBackKey raises this when no drawer or category is open to consume the key; RegistEvent
        /// adds the logout task as its listener.
        /// </summary>
        private UnityEngine.Events.UnityEvent _onBackMainUi = new UnityEngine.Events.UnityEvent();

        /// <summary>
        /// Starts true, so the HUD counts as active before any setter runs; OnBackKey, SetFocus and
        /// Update all check it.
        /// </summary>
        private bool _active = true;
        private bool _mainMenuActive = true;
        /// <summary>
        /// Starts false; the active setter combines it with the new value to decide whether the top
        /// UI and menus appear.
        /// </summary>
        private bool _portraitEnable = false;

        private GameObject topUiRoot{get{return _topUiRoot;}}
        private GameObject ignorePVPRoot{get{return _ignorePVPRoot;}}
        private GameObject pvControllerRoot{get{return _pvControllerRoot;}}
        private GameObject myRoomIconRoot{get{return _myRoomIconRoot;}}
        private ControlPad controlPad{get{return _controlPad;}}
        private ChatLog chatLog{get{return _chatLog;}}
        private ChatFilter chatFilter{get{return _chatFilter;}}
        private StatusBar status{get{return _status;}}
        private StatusEffectIcons statusEffect{get{return _statusEffect;}}
        private MenuIconPanel menuIconPanel{get{return _menuIconPanel;}}
        private MainMenuPanel mainMenuPanel{get{return _mainMenuPanel;}}
        private MainMenuShortcutPanel shortcutMainMenuPanel{get{return _shortcutMainMenuPanel;}}
        private MainMenuPanel partyMainMenuPanel{get{return _partyMainMenuPanel;}}
        private GameObject bagFullNotify{get{return _bagFullNotify;}}
        private ChatMenuPanel chatMenuPanel{get{return _chatMenuPanel;}}
        private MiniMap minimap{get{return _minimap;}}
        private SystemIcon systemIcon{get{return _systemIcon;}}
        private ProgressPanel progressPanel{get{return _progressPanel;}}
        private VoiceChatStatus voiceChatStatus{get{return _voiceChatStatus;}}
        private WebViewDrawerControl webView{get{return _webView;}}
        private UnityEngine.UI.Button exitButton{get{return _exitButton;}}
        private global::RescueBoardButton rescueBoardButton{get{return _rescueBoardButton;}}
        private UnityEngine.UI.Image[] chatAlphaGraphics{get{return _chatAlphaGraphics;}}
        private UnityEngine.Events.UnityEvent onBackMainUi{get{return _onBackMainUi;}}
        /// <summary>
        /// Filled in Awake, so visible and interactable need Awake to have run first.
        /// </summary>
        private UnityEngine.CanvasGroup canvasGroup{get;set;}

        /// <summary>
        /// Turning this off hides the top UI, touch screen, skill root, stick and both main menu
        /// panels. Turning it on always shows the pad parts but shows the top UI and menus only
        /// outside portrait mode; for example, with portraitEnable true, setting active to true
        /// leaves topUiRoot, mainMenuPanel and the shortcut panel hidden.
        /// </summary>
        public bool active
        {
            get{return _active;}
            set{
                _active = value;
                topUiRoot.SetActive(!portraitEnable && value);
                controlPad.touchScreen.gameObject.SetActive(value);
                controlPad.skillRoot.SetActive(value);
                controlPad.touchStick.gameObject.SetActive(value);
                mainMenuPanel.gameObject.SetActive(!portraitEnable && value);
                shortcutMainMenuPanel.gameObject.SetActive(!portraitEnable && value);
            }
        }
        /// <summary>
        /// Changes only the group alpha, and any alpha above zero reads as visible; hidden content
        /// still takes raycasts unless interactable is also false.
        /// </summary>
        public bool visible
        {
            get{return canvasGroup.alpha > 0f;}
            set{canvasGroup.alpha = value ? 1f : 0f;}
        }
        /// <summary>
        /// The getter reads only this panel's group, while the setter also writes the touch
        /// screen's own canvas group so that taps there follow the same flag.
        /// </summary>
        public bool interactable
        {
            get{return canvasGroup.blocksRaycasts;}
            set{
                canvasGroup.blocksRaycasts = value;
                controlPad.touchScreen.canvasGroup.blocksRaycasts = value;
            }
        }
        /// <summary>
        /// Shows the PvP controller root and hides both ignore-PvP roots (this panel's and the
        /// shortcut panel's), or the reverse, so those two sides are never shown together.
        /// GetFirstFocusObject reads ignorePVPRoot to pick its fallback.
        /// </summary>
        public bool pvpPanelActive
        {
            get{return pvControllerRoot.activeSelf;}
            set{
                pvControllerRoot.SetActive(value);
                ignorePVPRoot.SetActive(!value);
                shortcutMainMenuPanel.ignorePvPRoot.SetActive(!value);
            }
        }
        public bool menuActive
        {
            get{return mainMenuPanel.gameObject.activeSelf;}
            set{mainMenuPanel.gameObject.SetActive(value);}
        }
        public bool shortcutMenuActive
        {
            get{return shortcutMainMenuPanel.gameObject.activeSelf;}
            set{shortcutMainMenuPanel.gameObject.SetActive(value);}
        }
        /// <summary>
        /// Shows or hides the shortcut and party menus. When turned off, it also moves the category
        /// menu to its chat page, and it shows or hides that page's main menu button along with the
        /// flag. mainMenuPanel itself is left as it is.
        /// </summary>
        public bool mainMenuActive
        {
            get{return _mainMenuActive;}
            set{
                _mainMenuActive = value;
                shortcutMainMenuPanel.gameObject.SetActive(value);
                partyMainMenuPanel.gameObject.SetActive(value);
                if(!value)
                    mainMenuPanel.categoryMenu.ChangeToChat(true);
                mainMenuPanel.categoryMenu.chatPage.mainMenuButton.gameObject.SetActive(value);
            }
        }
        public bool skillActive
        {
            get{return controlPad.skillRoot.activeSelf;}
            set{controlPad.skillRoot.SetActive(value);}
        }
        public bool stickActive
        {
            get{return controlPad.touchStick.gameObject.activeSelf;}
            set{controlPad.touchStick.gameObject.SetActive(value);}
        }
        public bool touchScreenActive
        {
            get{return controlPad.touchScreen.gameObject.activeSelf;}
            set{controlPad.touchScreen.gameObject.SetActive(value);}
        }
        public bool controlPadEnable
        {
            get{ return controlPad.inputEnable; }
            set{ controlPad.inputEnable = value; }
        }
        /// <summary>
        /// Mirrors mainMenuActive: turning chat off moves the category menu to its menu page, and
        /// the menu page's main menu button follows the flag. The setter skips each part whose
        /// reference fails Unity's null test.
        /// </summary>
        public bool chatActive
        {
            get{ return chatLog.transform.parent.gameObject.activeSelf; }
            set{
                if(chatLog) chatLog.transform.parent.gameObject.SetActive(value);
                if(mainMenuPanel){
                    if(!value)
                        mainMenuPanel.categoryMenu.ChangeToMemu(true);
                    mainMenuPanel.categoryMenu.menuPage.mainMenuButton.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Portrait mode moves the control pad's anchored Y to 50, sets its height delta to -100
        /// and shows the emo change button. Leaving portrait sets both values back to 0 and hides
        /// the button. The top UI and both main menus come back only when active is also true.
        /// </summary>
        public bool portraitEnable{
            get{return _portraitEnable;}
            set{
                _portraitEnable = value;
                topUiRoot.SetActive(!value && active);
                controlPad.RectTransform().SetAnchoredPosY(value ? 50f : 0f);
                controlPad.RectTransform().SetSizeDeltaY(value ? -100f : 0f);
                controlPad.emoChangeButton.gameObject.SetActive(value);
                mainMenuPanel.gameObject.SetActive(active && !value);
                shortcutMainMenuPanel.gameObject.SetActive(active && !value);
            }
        }

        /// <summary>
        /// True from CreateExitButton until DestroyExitButton hides the button again.
        /// </summary>
        public bool exitButtonExist{get{return exitButton.gameObject.activeSelf;}}

        /// <summary>
        /// Builds the panel through UIUtil from the given resource path and places it on the MainUI
        /// canvas layer.
        /// </summary>
        public static MainUI Create() {
            return UIUtil.CreatePanelUI<MainUI>("UGUI/MainUI/MainUI", CanvasManager.Layer.MainUI);
        }

        private void Awake() {
            canvasGroup = this.CanvasGroup();
        }

        /// <summary>
        /// Checks every ILoadImage in the children, inactive ones included, and gives each that has
        /// an atlas image and a non-empty image name its sprite through AtlasResources. Then it
        /// makes the touch screen the category menu's cancel panel.
        /// </summary>
        private void Start() {
            foreach(var image in GetComponentsInChildren<ILoadImage>(true)){
                if(image.atlasImage && !string.IsNullOrEmpty(image.imageName))
                    global::AtlasResources.inst.SetRenewalButtonUISpriteAtlas(image.atlasImage, image.imageName);
            }

            mainMenuPanel.categoryMenu.SetCancelPanel(controlPad.touchScreen);
        }

        /// <summary>
        /// While active, each frame allows raycasts when no overlay exists or when the fade is
        /// waiting. For example, an open overlay with no fade wait blocks input, but the same
        /// overlay during a fade wait does not. When inactive, the last value stays.
        /// </summary>
        private void Update() {
            if(active)
                interactable = !global::OverlayUiPanelControl.isExist || FadeView.instance.isFadeWait;
        }

        /// <summary> 戻るキー処理 </summary>
        public override bool OnBackKey() {
            // Returns false and leaves the key to others when the HUD is inactive or an overlay is
            // open. Otherwise it handles the key in priority order: close the icon drawer, else
            // close the open category by simulating a cancel-panel click at the zero point, else
            // raise onBackMainUi. Each of these branches returns true.
            if(!active) return false;

            if(global::OverlayUiPanelControl.isExist) return false;

            if(menuIconPanel.iconDrawer.isOpen) {
                menuIconPanel.iconDrawer.CloseStart();
                return true;
            }

            else if(mainMenuPanel.categoryMenu.isOpenCategory) {
                mainMenuPanel.categoryMenu.OnClickCancelPanel(UnityEngine.Vector2.zero);
            }

            else {
                onBackMainUi.Invoke();
            }

            return true;
        }
        /// <summary>
        /// フォーカスを行うかを判断し行う
        /// </summary>
        /// <param name="isOn"></param>
        public override bool SetFocus(bool isOn)
        {
            // An inactive HUD refuses focus and returns false without reaching the base
            // implementation.
            if(!active) return false;
            return base.SetFocus(isOn);
        }

        /// <summary> 戻るボタンを作成 </summary>
        public void CreateExitButton(string label, UnityEngine.Events.UnityAction clickAction) {
            //既に作られてたら文字列だけ変えて、コールバックは上書き
            exitButton.gameObject.SetActive(true);
            // Clearing the old listeners first means a repeat call replaces the callback instead
            // of adding a second one; the label goes to the first Text found in the button's
            // children.
            exitButton.onClick.RemoveAllListeners();
            exitButton.onClick.AddListener(clickAction);
            exitButton.GetComponentInChildren<UnityEngine.UI.Text>().text = label;
        }

        /// <summary> 戻るボタンを削除 </summary>
        public void DestroyExitButton() {
            //今はすぐに表示がOFFに
            exitButton.gameObject.SetActive(false);
        }

        /// <summary> バッグの容量状態が変化した </summary>
        private void OnBagFullStateChanged(bool isFull) {
            // RegistEvent calls this once with the current bag state and then on every change, so
            // the notice always shows the latest value.
            bagFullNotify.SetActive(isFull);
        }

        /// <summary>
        /// イベントで使う予定のオブジェクトを登録
        /// </summary>
        public void RegistEventIcon(EventIconGridType grid,UnityEngine.GameObject icon)
        {
            // Icons for the BUTTON grid go under the shortcut panel's event icon root, and every
            // other grid value goes under myRoomIconRoot. Passing false keeps each icon's local
            // layout instead of its world position.
            if(grid == EventIconGridType.BUTTON)
                icon.transform.SetParent(shortcutMainMenuPanel.eventIconRoot.transform,false);
            else
                icon.transform.SetParent(myRoomIconRoot.transform,false);
        }

        /// <summary>
        /// Destroys every child of both icon roots. Unity defers Destroy to the end of the frame,
        /// so the loops can walk the same transforms they empty.
        /// </summary>
        public void DestroyEventIcon()
        {
            foreach(Transform tr in shortcutMainMenuPanel.eventIconRoot.transform)
                Destroy(tr.gameObject);

            foreach(Transform tr in myRoomIconRoot.transform)
                Destroy(tr.gameObject);
        }

        /// <summary>
        /// イベントで使う予定のパネルを登録
        /// </summary>
        public void RegistPvpPanel(GameObject panel)
        {
            // Panels added here sit under pvControllerRoot, so pvpPanelActive shows and hides them
            // together.
            panel.transform.SetParent(pvControllerRoot.transform,false);
        }

        /// <summary>
        /// Removes every panel that RegistPvpPanel placed under the PvP controller root.
        /// </summary>
        public void DestroyPvpPanel()
        {
            foreach(Transform tr in pvControllerRoot.transform)
                Destroy(tr.gameObject);
        }

        /// <summary>
        /// Holds at most one window. Unity's null test counts a destroyed window as missing, so
        /// after EndButterySafe destroys the window, StartButterySafe can create a fresh one.
        /// </summary>
        private global::ButterySafeModeWindow butterySafeModeWindow{get;set;}

        /// <summary>
        /// Creates the window only if none exists and subscribes EndButterySafe to its finish
        /// event, so the window destroys itself when it finishes.
        /// </summary>
        public void StartButterySafe(){
            if(!butterySafeModeWindow){
                butterySafeModeWindow = global::ButterySafeModeWindow.Create();
                butterySafeModeWindow.onFinishEvent += EndButterySafe;
            }
        }

        /// <summary>
        /// Destroys the window's GameObject if one still exists; if none exists, nothing happens.
        /// </summary>
        public void EndButterySafe(){
            if(butterySafeModeWindow){
                GameObject.Destroy(butterySafeModeWindow.gameObject);
            }
        }

        /// <summary>
        /// メニューのボタンの座標とサイズを取得する
        /// nullableだからnullで来る場合があるので、呼び出し側で考慮すること！
        /// </summary>
        public UnityEngine.Vector2? GetMenuIconScreenPosition(global::MenuIconDatas.IconKind type) {
            // Takes the first icon of the requested kind. It returns null when there is no such
            // icon, when the icon is inactive in the hierarchy, or when its screen point lies
            // outside the screen.
            MenuIcon _Icons = menuIconPanel.iconList.Find((MenuIcon ic)=>ic.type == type);
            if(!_Icons || !_Icons.gameObject.activeInHierarchy)return null;
            //左下が0
            Vector2 pos = RectTransformUtility.WorldToScreenPoint(CanvasManager.instance.uiCamera,_Icons.transform.position);
            // Screen coordinates start at the bottom left, so for example on a 1920x1080 screen,
            // (2000, 500) and (300, -4) both give null, while (1920, 1080) is still returned.
            if(pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height)return null;
            return pos;
        }

        /// <summary>
        /// Passes straight to the shortcut panel, which rechecks its buttons against its enable
        /// check function.
        /// </summary>
        public void CheckMenuButtonEnable(){
            shortcutMainMenuPanel.CheckMenuButtonEnable();
        }

        /// <summary> イベント登録 </summary>
        public void RegistEvent() {
            // Wherever a widget has a current value, it receives that value first and is
            // subscribed after, so the HUD starts in step with the data. Check functions are
            // assigned rather than added, so they replace any earlier value. UnregistEvent removes
            // these same subscriptions.
            var gameSystem = global::GameSystem.inst;
            var playerController = global::PlayerController.inst;
            onBackMainUi.AddListener(global::CommonApi.LogoutTask);

            var shortCutManager = global::ShortCutManager.m_inst;
            var buttons = controlPad.skillButtons;
            var controllers = shortCutManager.shortcutControllers;
            // Pairs controller i with skill button i up to the shorter of the two arrays; for
            // example, 8 controllers and 6 buttons wire pairs 0 to 5 and skip the last two
            // controllers.
            for(int i = 0; i < controllers.Length; ++i){
                if(buttons.Length <= i)
                    break;
                controllers[i].RegistEvent(buttons[i]);
            }
            shortCutManager.changeController.RegistEvent(controlPad.pageChangeButton);

            controlPad.touchScreen.onTap.AddListener(playerController.TapPanel);

            var chatDatas = gameSystem.chatDatas;
            // Seeds the log with the entries already being displayed, then subscribes to later
            // adds, removals and display changes.
            chatLog.OnLogChanged(chatDatas.displayDatas);
            chatLog.onClickLog.AddListener(global::Chat.OpenDetail);
            chatDatas.onLogAdded.AddListener(chatLog.OnAddLog);
            chatDatas.onLogRemoved.AddListener(chatLog.OnRemoveLog);
            chatDatas.onDispLogChanged.AddListener(chatLog.OnLogChanged);

            // Applies the current display bit mask before listening, so the filter matches the
            // chat data from the start.
            chatFilter.OnFliterSetted(chatDatas.displayBitMask);
            chatDatas.onChatDispTypeChanged.AddListener(chatFilter.OnFilterChanged);
            chatDatas.onChatDispTypeSet.AddListener(chatFilter.OnFliterSetted);

            // The bar starts from the player's current status and is then updated on each status
            // update event.
            status.SetStatus(playerController.playerStatus);
            status.onStatusBarSelect.AddListener(global::MainMenuExec.CreateUIManager);
            playerController.playerStatus.onStatusUpdate.AddListener(status.UpdateStatus);

            var statusEffectData = gameSystem.statusEffectData;
            statusEffectData.onAddStatusEffect.AddListener(statusEffect.OnAddIcon);
            statusEffectData.onRemoveStatusEffect.AddListener(statusEffect.OnDeleteIcon);

            var menuIconDatas = gameSystem.menuIconDatas;
            // Builds the icon list from the icons that currently exist; later adds, deletes,
            // clears and image switches arrive through the events below.
            menuIconPanel.SetIconList(menuIconDatas.iconExistDataList);
            menuIconDatas.onIconAdd.AddListener(menuIconPanel.OnAddIcon);
            menuIconDatas.onIconDelete.AddListener(menuIconPanel.OnDeleteIcon);
            menuIconDatas.onAllIconDelete.AddListener(menuIconPanel.OnDeleteAll);
            menuIconDatas.onIconImageSwitch.AddListener(menuIconPanel.OnIconImageSwitch);

            mainMenuPanel.onMenuSelect.AddListener(global::MainMenuExec.CreateUIManager);
            // All three menu panels share the same selection handler and enable check;
            // UnregistEvent later sets these check functions to null.
            mainMenuPanel.menuEnableCheckFunc = global::MainMenuExec.GetEnable;

            shortcutMainMenuPanel.onMenuSelect.AddListener(global::MainMenuExec.CreateUIManager);
            shortcutMainMenuPanel.menuEnableCheckFunc = global::MainMenuExec.GetEnable;

            partyMainMenuPanel.onMenuSelect.AddListener(global::MainMenuExec.CreateUIManager);
            partyMainMenuPanel.menuEnableCheckFunc = global::MainMenuExec.GetEnable;

            OnBagFullStateChanged(gameSystem.isBagFull);
            gameSystem.onBagFullStateChanged.AddListener(OnBagFullStateChanged);

            chatMenuPanel.onRemark.AddListener(gameSystem.remark_window.OpenWindow);
            chatMenuPanel.onRemarkTypeSelect.AddListener(chatDatas.SetRemarkType);
            chatMenuPanel.onFixedRemark.AddListener(gameSystem.fixedChatManager.Remark);
            // Seeds the chat menu with the current remark type and fixed chat list, then follows
            // their change events.
            chatMenuPanel.OnRemarkTypeChanged(chatDatas.remarkType);
            chatMenuPanel.OnFixedChatEdited(gameSystem.fixedChatMessageList.datas);

            chatDatas.onChatRemarkTypeChanged.AddListener(chatMenuPanel.OnRemarkTypeChanged);
            gameSystem.fixedChatMessageList.onEdited.AddListener(chatMenuPanel.OnFixedChatEdited);
            gameSystem.fixedChatManager.onRemarkChanged.AddListener(chatMenuPanel.OnFixedRemarkEnableChanged);
            chatMenuPanel.remarkEnableCheckFunc = chatDatas.remarkTypeDisableChecker.Check;

            // These are C# events, so the subscriptions are made with += and UnregistEvent drops
            // the same method groups with -=.
            global::VoiceChatManager.OnInitialize += voiceChatStatus.VoiceChatOnInitializedCallback;
            global::VoiceChatManager.OnKill += voiceChatStatus.VoiceChatOnKillCallback;
            global::VoiceChatManager.OnReadyToTalk += voiceChatStatus.OnReadyToTalkCallback;

            gameSystem.guideLineManager.onMissionUpdate.AddListener(progressPanel.SetMission);
            global::SceneManager.questProgressManager.onUpdateCurrentQuestProgress.AddListener(progressPanel.SetQuestData);
            // Looks up AutoGuideButton only when the panel is clicked and does nothing if there is
            // no instance at that moment.
            progressPanel.onClickPanel.AddListener(()=>{if(global::AutoGuideButton.inst != null){global::AutoGuideButton.inst.OnClick();}});
            // The method group binds to the currentQuestProgressInfo object that exists when this
            // line runs.
            progressPanel.onLongPressPanel.AddListener(global::SceneManager.questProgressManager.currentQuestProgressInfo.OpenDetail);

            // The minimap hears of each OPC, mob, NPC, portal and field object as its manager adds
            // it.
            global::SceneManager.opcManager.onAdd.AddListener(minimap.OnAddOPC);
            global::SceneManager.mobManager.onAdd.AddListener(minimap.OnAddMob);
            global::SceneManager.npcManager.onAdd.AddListener(minimap.OnAddNPC);
            global::SceneManager.portalManager.onAdd.AddListener(minimap.OnAddPortal);
            global::SceneManager.fieldObjectManager.onAdd.AddListener(minimap.OnAddFieldObject);

            // Applies the current configuration right away and then again on each update.
            UpdateSetting(global::SceneManager.inst.mainUIConfig);
            global::SceneManager.inst.mainUIConfig.onUpdate.AddListener(UpdateSetting);
        }

        /// <summary> イベント解除 </summary>
        public void UnregistEvent() {
            // Mirrors RegistEvent: removes the same listeners, uses the same shorter-array pairing
            // for skill buttons, and nulls the check functions. The seeding calls need no
            // counterpart here.
            var gameSystem = global::GameSystem.inst;
            var playerController = global::PlayerController.inst;
            onBackMainUi.RemoveListener(global::CommonApi.LogoutTask);

            var shortCutManager = global::ShortCutManager.m_inst;
            var buttons = controlPad.skillButtons;
            var controllers = shortCutManager.shortcutControllers;
            for(int i = 0; i < controllers.Length; ++i){
                if(buttons.Length <= i)
                    break;
                controllers[i].UnRegistEvent(buttons[i]);
            }
            shortCutManager.changeController.UnRegistEvent(controlPad.pageChangeButton);

            controlPad.touchScreen.onTap.RemoveListener(playerController.TapPanel);

            var chatDatas = gameSystem.chatDatas;
            chatLog.onClickLog.RemoveListener(global::Chat.OpenDetail);
            chatDatas.onLogAdded.RemoveListener(chatLog.OnAddLog);
            chatDatas.onLogRemoved.RemoveListener(chatLog.OnRemoveLog);
            chatDatas.onDispLogChanged.RemoveListener(chatLog.OnLogChanged);

            chatDatas.onChatDispTypeChanged.RemoveListener(chatFilter.OnFilterChanged);
            chatDatas.onChatDispTypeSet.RemoveListener(chatFilter.OnFliterSetted);

            playerController.playerStatus.onStatusUpdate.RemoveListener(status.UpdateStatus);
            status.onStatusBarSelect.RemoveListener(global::MainMenuExec.CreateUIManager);

            var statusEffectData = gameSystem.statusEffectData;
            statusEffectData.onAddStatusEffect.RemoveListener(statusEffect.OnAddIcon);
            statusEffectData.onRemoveStatusEffect.RemoveListener(statusEffect.OnDeleteIcon);

            var menuIconDatas = gameSystem.menuIconDatas;
            menuIconDatas.onIconAdd.RemoveListener(menuIconPanel.OnAddIcon);
            menuIconDatas.onIconDelete.RemoveListener(menuIconPanel.OnDeleteIcon);
            menuIconDatas.onAllIconDelete.RemoveListener(menuIconPanel.OnDeleteAll);
            menuIconDatas.onIconImageSwitch.RemoveListener(menuIconPanel.OnIconImageSwitch);

            mainMenuPanel.onMenuSelect.RemoveListener(global::MainMenuExec.CreateUIManager);
            mainMenuPanel.menuEnableCheckFunc = null;

            shortcutMainMenuPanel.onMenuSelect.RemoveListener(global::MainMenuExec.CreateUIManager);
            shortcutMainMenuPanel.menuEnableCheckFunc = null;

            partyMainMenuPanel.onMenuSelect.RemoveListener(global::MainMenuExec.CreateUIManager);
            partyMainMenuPanel.menuEnableCheckFunc = null;

            gameSystem.onBagFullStateChanged.RemoveListener(OnBagFullStateChanged);

            chatMenuPanel.onRemark.RemoveListener(gameSystem.remark_window.OpenWindow);
            chatMenuPanel.onRemarkTypeSelect.RemoveListener(chatDatas.SetRemarkType);
            chatMenuPanel.onFixedRemark.RemoveListener(gameSystem.fixedChatManager.Remark);

            chatDatas.onChatRemarkTypeChanged.RemoveListener(chatMenuPanel.OnRemarkTypeChanged);
            gameSystem.fixedChatMessageList.onEdited.RemoveListener(chatMenuPanel.OnFixedChatEdited);
            gameSystem.fixedChatManager.onRemarkChanged.RemoveListener(chatMenuPanel.OnFixedRemarkEnableChanged);
            chatMenuPanel.remarkEnableCheckFunc = null;

            global::VoiceChatManager.OnInitialize -= voiceChatStatus.VoiceChatOnInitializedCallback;
            global::VoiceChatManager.OnKill -= voiceChatStatus.VoiceChatOnKillCallback;
            global::VoiceChatManager.OnReadyToTalk -= voiceChatStatus.OnReadyToTalkCallback;

            gameSystem.guideLineManager.onMissionUpdate.RemoveListener(progressPanel.SetMission);
            global::SceneManager.questProgressManager.onUpdateCurrentQuestProgress.RemoveListener(progressPanel.SetQuestData);
            progressPanel.onLongPressPanel.RemoveListener(global::SceneManager.questProgressManager.currentQuestProgressInfo.OpenDetail);

            global::SceneManager.opcManager.onAdd.RemoveListener(minimap.OnAddOPC);
            global::SceneManager.mobManager.onAdd.RemoveListener(minimap.OnAddMob);
            global::SceneManager.npcManager.onAdd.RemoveListener(minimap.OnAddNPC);
            global::SceneManager.portalManager.onAdd.RemoveListener(minimap.OnAddPortal);
            global::SceneManager.fieldObjectManager.onAdd.RemoveListener(minimap.OnAddFieldObject);

            global::SceneManager.inst.mainUIConfig.onUpdate.RemoveListener(UpdateSetting);
        }

        // <summary>
        // メインUIの設定を適用する
        // </summary>
        public void UpdateSetting(Config.MainUIConfig setting)
        {
            // The pad scale comes from padScaleTable at the index given by padScaleType; for
            // example, an entry of 1.2 scales the stick and skill root to (1.2, 1.2, 1.2).
            var padScale = Vector3.one * setting.padScaleTable[(int)(setting.padScaleType)];
            controlPad.touchStick.transform.localScale = padScale;
            controlPad.skillRoot.transform.localScale = padScale;
            // Hides the minimap when the setting disables it, when there is no current field, or
            // when the field asks to hide it.
            var disp = setting.minimapDisable || global::SceneManager.currentField == null || global::SceneManager.currentField.is_hide_minimap;
            // The large map is off whenever the minimap is, and also when channelFieldNo is 30000
            // or more.
            var large_disp = disp || global::NetManager.inst.channelFieldNo >= 30000;
            minimap.gameObject.SetActive(!disp);
            minimap.SetAlpha(setting.minimapAlpha);
            minimap.SetScale(setting.minimapScale);
            minimap.enableLargeMap = !large_disp;
            progressPanel.UpdateDisp();
            // Each alpha step adds 0.2: type value 3 gives 0.6 and type value 5 gives 1.0, and
            // every image in chatAlphaGraphics gets that alpha.
            var alpha = (int)setting.chatLogAlphaType * 0.2f;
            System.Array.ForEach(chatAlphaGraphics, gra=> gra.SetAlpha(alpha));
            rescueBoardButton.SetDisplayable(setting.rescueBoardButtonEnable);
            // Uses size 30 for any type other than Small (26) or Large (40).
            int chara_size = 30;
            switch (setting.chatLogCharaSizeType)
            {
            case Config.MainUIConfig.ChatLogCharaSizeType.Small:
                chara_size = 26;
                break;
            case Config.MainUIConfig.ChatLogCharaSizeType.Large:
                chara_size = 40;
                break;
            default:
                break;
            }
            chatLog.SetCharacterSize(chara_size);
        }

        /// <summary> マップ情報の更新 </summary>
        public void UpdateMap(GameObject mapObject) {
            // Passes the map object to the minimap to rebuild its display.
            minimap.OnUpdateMap(mapObject);
        }

        /// <summary>
        /// Passes the channel, which may be null, through to the system icon's channel display.
        /// </summary>
        public void UpdateChannel(int? channel){
            systemIcon.OnUpdateChannelDisp(channel);
        }

        /// <summary>
        /// Shows the AutoHuntButton only in fields that allow auto hunting; does nothing if no
        /// button instance exists.
        /// </summary>
        public void UpdateField(global::FieldElement element){
            if(global::AutoHuntButton.inst != null){
                global::AutoHuntButton.inst.gameObject.SetActive(element.auto_hunt_available);
            }
        }

        /// <summary>
        /// メインメニューの指定ボタンの上にガイドフォーカスを置く
        /// </summary>
        /// <param name="parameter">ボタン設置時に指定したパラメータ</param>
        public void SetMainMenuGuideFocus(object parameter)
        {
            // Same as the two-argument overload, with no callback.
            SetMainMenuGuideFocus(parameter, null);
        }

        /// <summary>
        /// メインメニューの指定ボタンの上にガイドフォーカスを置く
        /// </summary>
        /// <param name="parameter">ボタン設置時に指定したパラメータ</param>
        /// <param name="callBack">ピッタリ重なった時に呼ばれるコールバック</param>
        public void SetMainMenuGuideFocus(object parameter, System.Action callBack)
        {
            // The category menu finds the button registered with this parameter and places the
            // guide focus on it.
            mainMenuPanel.categoryMenu.SetAutoGuideFocus(parameter, callBack);
        }

        /// <summary>
        /// ショートカットメニューの指定ボタンの上にガイドフォーカスを置く
        /// </summary>
        /// <param name="parameter">ボタン設置時に指定したパラメータ</param>
        public void SetShortcutMenuGuideFocus(object parameter)
        {
            // Same as the two-argument overload, with no callback.
            SetShortcutMenuGuideFocus(parameter, null);
        }

        /// <summary>
        /// ショートカットメニューの指定ボタンの上にガイドフォーカスを置く
        /// </summary>
        /// <param name="parameter">ボタン設置時に指定したパラメータ</param>
        /// <param name="callBack">ピッタリ重なった時に呼ばれるコールバック/param>
        public void SetShortcutMenuGuideFocus(object parameter, System.Action callBack)
        {
            // Works like the main menu version but searches the shortcut panel's buttons.
            shortcutMainMenuPanel.SetAutoGuideFocus(parameter, callBack);
        }

        /// <summary>
        /// フォーカスを削除
        /// </summary>
        public void DestroyGuideFocus()
        {
            // Clears the guide focus from both the category menu and the shortcut panel, so either
            // Set method is undone.
            mainMenuPanel.categoryMenu.DestroyTutorialGuideFocus();
            shortcutMainMenuPanel.DestroyTutorialGuideFocus();
        }

        /// <summary> メインメニューボタンの可視性 </summary>
        public void SetMainMenuVisible(byte mask) {
            // Casts the byte mask straight to the category menu's MenuType value.
            mainMenuPanel.categoryMenu.SetMenuVisible((MainMenuCategory.MenuType)mask);
        }

        /// <summary> サブメニューボタンの可視性 </summary>
        public void SetSubMenuVisible(int pageIndex, int mask) {
            // Passes the page index and mask to the main menu panel, which applies the mask to
            // that page's sub-menu buttons.
            mainMenuPanel.SetMenuVisible(pageIndex, mask);
        }

        /// <summary> ショップショートカットメニューボタンの可視性 </summary>
        public void SetShopMenuVisible(int mask) {
            // Rechecks button enable right after changing visibility, so newly shown buttons
            // reflect the current enable check.
            shortcutMainMenuPanel.SetMenuVisible(mask);
            shortcutMainMenuPanel.CheckMenuButtonEnable();
        }

        /// <summary> パーティーショートカットメニューの可視性</summary>
        public void SetPartyButtonActive(MainMenuExec.UIManagerKind kind, bool value)
        {
            // Shows or hides the party menu button for the given UI manager kind.
            partyMainMenuPanel.SetButtonActive(kind, value);
        }

        /// <summary>
        /// Picks the initial focus target in priority order: shortcut menu, exit button, party
        /// menu, menu icons when the ignore-PvP root is active, and finally the category menu. Each
        /// search includes inactive Selectables, and the chosen panel must contain at least one
        /// Selectable.
        /// </summary>
        public GameObject GetFirstFocusObject() {
            if(shortcutMainMenuPanel.gameObject.activeInHierarchy)          return shortcutMainMenuPanel.GetComponentInChildren<UnityEngine.UI.Selectable>(true).gameObject;
            if(exitButton.IsActive())                                       return exitButton.gameObject;
            if(partyMainMenuPanel.gameObject.activeSelf)                    return partyMainMenuPanel.GetComponentInChildren<UnityEngine.UI.Selectable>(true).gameObject;
            if(ignorePVPRoot.activeInHierarchy)                             return menuIconPanel.GetComponentInChildren<UnityEngine.UI.Selectable>(true).gameObject;
            return mainMenuPanel.categoryMenu.GetComponentInChildren<UnityEngine.UI.Selectable>(true).gameObject;
        }
    }
}
