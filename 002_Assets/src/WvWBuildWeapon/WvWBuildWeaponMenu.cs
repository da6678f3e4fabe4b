/*
 * A UI panel that lists the buildable entries from WvWBuildWeaponManager.inst.buildWeaponList in
 * pages of MAX_BAR bars. For the selected bar it shows either a detail pane (icon, name,
 * crystals/cost, description) or a 3D model preview. Awake builds the bars and fills the first
 * page, and Start selects the first entry and sets up cursor focus. Button clicks, bar clicks and
 * the back key share the isClickTask flag, so only one action runs at a time; each handler clears
 * the flag when it finishes. The build button is enabled only when CheckEnoughCrystal accepts the
 * selected cost, and destroying this object ends WvWBuildWeaponExec's wait for the menu.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace WvWBuildWeapon
{
    using System;

    public class WvWBuildWeaponMenu : UiPanelControl
    {
        /// <summary>
        /// This is the prefab path that InitScrollBarCon instantiates each bar from.
        /// </summary>
        private readonly string barPrefabPath = WvWObjectConsoleBar.ResPath;

        /// <summary>
        /// Bars per page; also the stride used to turn a page index into an item index.
        /// </summary>
        const int MAX_BAR = 10;

        [SerializeField]
        UILabel leftTitleLabel;
        [SerializeField]
        UILabel rightTitleLabel;
        [SerializeField]
        UILabel possessionCrystalNumTextLabel;
        [SerializeField]
        UILabel possessionCrystalNumLabel;

        [SerializeField]
        UILabel detailButtonLabel;
        [SerializeField]
        GameObject detailButton;
        [SerializeField]
        UILabel previewButtonLabel;
        [SerializeField]
        GameObject previewButton;
        [SerializeField]
        UILabel closeButtonLabel;
        [SerializeField]
        GameObject closeButton;
        [SerializeField]
        UILabel buildButtonLabel;
        [SerializeField]
        GameObject buildButton;
        [SerializeField]
        Collider buildButtonCollider;
        [SerializeField]
        UISprite buildButtonSprite;
        [SerializeField]
        GameObject helpBookButton;

        [SerializeField]
        UILabel selectedWeaponNameLabel;
        [SerializeField]
        UILabel selectedWeaponCostLabel;
        [SerializeField]
        UISprite selectedWeaponIcon;
        [SerializeField]
        ItemDescPanel descPanel;

        [SerializeField]
        GameObject detailRoot;
        [SerializeField]
        GameObject previewRoot;
        [SerializeField]
        Transform previewLeftTop;
        [SerializeField]
        Transform previewRightBottom;
        [SerializeField]
        GameObject previewColliderObj;
        [SerializeField]
        MonsterViewer viewer;

        [SerializeField]
        ScrollBarPanel_lambda scrollBarPanel;
        [SerializeField]
        BarPageControl barPageControl;

        List<WvWObjectConsoleBar> barList;
        /// <summary>
        /// Set when a click action starts and cleared when it ends. While set, further clicks,
        /// back-key presses and bar clicks are ignored.
        /// </summary>
        bool isClickTask = false;
        /// <summary>
        /// Holds the currently highlighted bar. It is null when nothing is selected, and UpdateBar
        /// resets it whenever the page content is rebuilt.
        /// </summary>
        WvWObjectConsoleBar selectedBar = null;
        /// <summary>
        /// True while the detail pane is shown, false while the preview pane is shown.
        /// </summary>
        bool isDispDetail = false;
        HelpBookElement helpBookElement;

        UIFocusableComponent focus;

        public static GameObject Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWBuildWeapon/WvWBuildWeaponMenu");
        }

        /// <summary>
        /// The order matters: the buttons need their components and the bars must exist before
        /// UpdateBar fills them. selectedBar is still null here, so SwitchDetailOrPreview only
        /// toggles the panes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            SetText();
            SetHelpBookElement();
            AddButtonComponent();
            InitScrollBarCon();
            InitPageControl();

            UpdateBar();
            scrollBarPanel.ScrollReset();
            isDispDetail = true;
            SwitchDetailOrPreview(isDispDetail);
        }

        /// <summary>
        /// barList[0] is picked only when the list is non-empty. The click goes through ClickBar so
        /// that highlighting, the pane contents and the build button state are all set at once.
        /// </summary>
        private void Start()
        {
            if (WvWBuildWeaponManager.inst.buildWeaponList.Count > 0)
            {
                ClickBar(barList[0].gameObject);
            }
            SetFocus();
        }

        private void SetText()
        {
            leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_5634);
            rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_5636);
            possessionCrystalNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_5635);
            possessionCrystalNumLabel.text = "0"; // 초기화 값이기 때문에 다른 값이 있는 경우 이후에 업데이트됨

            detailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1734);
            previewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1735);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_0000);
            buildButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_5637);
        }

        /// <summary>
        /// A help book is attached only when an invite entry exists for this window and is enabled.
        /// In every other case the button is hidden.
        /// </summary>
        private void SetHelpBookElement()
        {
            var invite = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.WvWBuildWeaponMenu);
            if (invite.HasValue)
            {
                if (invite.Value.isEnable)
                {
                    helpBookElement = GlobalResources.instance.helpBookData.find(invite.Value.help_book_id);
                }
            }

            if(helpBookElement == null)
            {
                helpBookButton.SetActive(false);
            }
        }

        /// <summary>
        /// Each button gets a UiComponentControl that points back at this panel. ClickTask then
        /// tells the buttons apart by GameObject name, so the scene objects must keep those names.
        /// </summary>
        private void AddButtonComponent()
        {
            var closeCon = closeButton.AddComponent<UiComponentControl>();
            closeCon.panelControll = this;

            var buildCon = buildButton.AddComponent<UiComponentControl>();
            buildCon.panelControll = this;

            var previewCon = previewButton.AddComponent<UiComponentControl>();
            previewCon.panelControll = this;

            var detailCon = detailButton.AddComponent<UiComponentControl>();
            detailCon.panelControll = this;

            var helpBookCon = helpBookButton.AddComponent<UiComponentControl>();
            helpBookCon.panelControll = this;
        }

        /// <summary>
        /// The back key takes the same guard as a button click and then closes the panel directly.
        /// </summary>
        public override void OnBackKey()
        {
            if (isClickTask)
            {
                return;
            }

            isClickTask = true;

            ClickClose();
        }

        public override void OnChildClick(GameObject component)
        {
            if (isClickTask)
            {
                return;
            }

            isClickTask = true;

            CommonUtilBase.StartCoroutine(ClickTask(component));
        }

        /// <summary>
        /// Each handled branch clears isClickTask itself. The build branch clears it only after the
        /// whole confirmation and transfer coroutine has finished.
        /// </summary>
        IEnumerator ClickTask(GameObject button)
        {
            switch (button.name)
            {
                case "CloseButton":
                    {
                        ClickClose();
                        break;
                    }
                case "BuildButton":
                    {
                        yield return CommonUtilBase.StartCoroutine(ClickBuild());
                        break;
                    }
                case "PreviewButton":
                    {
                        ClickPreview();
                        break;
                    }
                case "DetailButton":
                    {
                        ClickDetail();
                        break;
                    }
                case "HelpBookButton":
                    {
                        ClickHelpBook();
                        break;
                    }
            }
        }

        /// <summary>
        /// Destroying the object is what releases WvWBuildWeaponExec.BuildWeaponMenuExec from its
        /// wait loop.
        /// </summary>
        private void ClickClose()
        {
            Destroy(gameObject);

            isClickTask = false;
        }

        /// <summary>
        /// Clicking the pane that is already shown changes nothing, but it still releases the click
        /// guard.
        /// </summary>
        private void ClickDetail()
        {
            if (isDispDetail)
            {
                isClickTask = false;
                return;
            }

            SwitchDetailOrPreview(true);
            isDispDetail = true;

            isClickTask = false;
        }

        private void ClickPreview()
        {
            if (!isDispDetail)
            {
                isClickTask = false;
                return;
            }

            SwitchDetailOrPreview(false);
            isDispDetail = false;

            isClickTask = false;
        }

        /// <summary>
        /// The result starts as Button2, so a flow that never calls back leaves the menu open. An
        /// OK callback destroys the menu. selectedBar.Data requires a selection; the build button
        /// is enabled only after a bar has been selected.
        /// </summary>
        private IEnumerator ClickBuild()
        {
            GameConstants.WindowResult result = GameConstants.WindowResult.Button2;
            yield return CommonUtilBase.StartCoroutine(WvWBuildWeaponExec.BuildConfirmExec(
                (wndResult)=> 
                {
                    result = wndResult;
                    if(wndResult == GameConstants.WindowResult.OK)
                    {
                        Destroy(gameObject);
                    }
                },
                selectedBar.Data));

            isClickTask = false;
        }

        /// <summary>
        /// The panel is hidden but not destroyed, so the exec flow keeps waiting. The panel is
        /// shown again when the help window reports back.
        /// </summary>
        private void ClickHelpBook()
        {
            isClickTask = false;

            if(helpBookElement == null)
            {
                return;
            }

            gameObject.SetActive(false);
            var instance = HelpContentExec.Create((res) => { gameObject.SetActive(true); }, helpBookElement);
        }

        /// <summary>
        /// The bar list arrives through the callback, and Awake calls UpdateBar right after this
        /// method, so the list must already be set by then. Bar clicks are routed to ClickBar.
        /// </summary>
        private void InitScrollBarCon()
        {
            scrollBarPanel.CreateAndSetBar<WvWObjectConsoleBar>(
                (bar, idx) => { }, // 初期化
                (list) =>
                {
                    barList = list;
                }, MAX_BAR, barPrefabPath);

            scrollBarPanel.BarClickFunc = ClickBar;
        }

        /// <summary>
        /// The page control starts with a single page. UpdateBar recalculates the page count from
        /// the item count.
        /// </summary>
        private void InitPageControl()
        {
            barPageControl.MaxPage = 1; // max page
            barPageControl.NowPage = 1; // now page
            barPageControl.UpdateFunc = UpdatePageControl;
        }

        /// <summary>
        /// A page change rebuilds the bars, which also clears the current selection.
        /// </summary>
        private void UpdatePageControl(int pageIdx)
        {
            /// barのリスト表示を更新する
            UpdateBar();
        }

        /// <summary>
        /// The click is ignored while another action is running, when the object has no
        /// WvWObjectConsoleBar, or when the bar is already selected, so the panes are not rebuilt
        /// for nothing.
        /// </summary>
        void ClickBar(GameObject bar)
        {
            if (isClickTask)
            {
                return;
            }

            var objectConsoleBar = bar.GetComponent<WvWObjectConsoleBar>();
            if(objectConsoleBar == null || (selectedBar != null && bar == selectedBar.gameObject))
            {
                return;
            }

            isClickTask = true;
            CommonUtilBase.StartCoroutine(ClickBarTask(objectConsoleBar));
        }

        /// <summary>
        /// Only the visible pane is refreshed. SwitchDetailOrPreview fills the other pane from
        /// selectedBar when the player toggles to it.
        /// </summary>
        IEnumerator ClickBarTask(WvWObjectConsoleBar bar)
        {
            if (selectedBar != null)
            {
                selectedBar.ChangeNormalColor();
            }

            bar.ChangeSelectColor();
            selectedBar = bar;

            if (isDispDetail)
            {
                UpdateDispSelectedWeaponInfo(selectedBar.Data);
            }
            else
            {
                SetPreviewInfo(selectedBar.Data);
            }

            SetBuildButtonEnable(WvWBuildWeaponManager.inst.CheckEnoughCrystal(selectedBar.Data.summon_need_cost));

            isClickTask = false;
            yield break;
        }

        /// <summary>
        /// An empty list hides every bar and disables building. Otherwise the current page is laid
        /// out starting at NowPageAsIdx * MAX_BAR.
        /// </summary>
        private void UpdateBar()
        {
            List<WvWControlObjectMenuElement> menu = WvWBuildWeaponManager.inst.buildWeaponList;

            if(menu.Count <= 0)
            {
                NoneDispBar();
                SetBuildButtonEnable(false);
                return;
            }

            // ページ計算
            barPageControl.CalcMaxPage(menu.Count, MAX_BAR);

            // Example: with 23 items and NowPageAsIdx 2, itemIndex starts at 20. Bars 0 to 2 show
            // items 20 to 22, and bars 3 to 9 are hidden.
            int itemIndex = barPageControl.NowPageAsIdx * MAX_BAR;
            for (int i = 0; i < barList.Count; ++i)
            {
                barList[i].ChangeNormalColor();

                if (menu.Count <= itemIndex)
                {
                    barList[i].gameObject.SetActive(false);
                }
                else
                {
                    // Each bar gets the current crystal count together with its entry.
                    barList[i].SetParameter(menu[itemIndex], WvWBuildWeaponManager.inst.PossessionCrystal);
                    barList[i].gameObject.SetActive(true);
                    ++itemIndex;
                }
            }

            // The rebuilt bars may now hold different entries, so the old selection is dropped and
            // the detail fields and build button are reset.
            if(selectedBar != null)
            {
                selectedBar = null;
                NoneSelectedWeaponBar();
                SetBuildButtonEnable(false);
            }
        }

        void NoneDispBar()
        {
            for (int i = 0; i < barList.Count; ++i)
            {
                barList[i].ChangeNormalColor();
                barList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// This reads the value stored by WvWBuildWeaponExec.UpdatePossessionCrystal. It is called
        /// once the menu has been created.
        /// </summary>
        public void UpdateDispPossessionCrystal()
        {
            possessionCrystalNumLabel.text = WvWBuildWeaponManager.inst.PossessionCrystal.ToString();
        }

        /// <summary>
        /// The gray colour is only visual. Turning off the collider is what blocks clicks on the
        /// build button.
        /// </summary>
        void SetBuildButtonEnable(bool isEnable)
        {
            Color setColor = isEnable ? Color.white : Color.gray;

            buildButtonSprite.color = setColor;
            buildButtonLabel.color = setColor;
            buildButtonCollider.enabled = isEnable;
        }

        /// <summary>
        /// In detail mode the viewer object and its model are turned off. In preview mode they are
        /// turned back on. In either mode the newly shown pane is filled from the current
        /// selection, if there is one.
        /// </summary>
        void SwitchDetailOrPreview(bool isDetail)
        {
            if (isDetail)
            {
                previewRoot.SetActive(false);
                viewer.gameObject.SetActive(false);
                viewer.EnableModel = false;

                detailRoot.SetActive(true);

                if(selectedBar != null)
                {
                    UpdateDispSelectedWeaponInfo(selectedBar.Data);
                }
            }
            else
            {
                detailRoot.SetActive(false);

                previewRoot.SetActive(true);
                viewer.gameObject.SetActive(true);
                viewer.EnableModel = true;

                if(selectedBar != null)
                {
                    SetPreviewInfo(selectedBar.Data);
                }
            }
        }

        void UpdateDispSelectedWeaponInfo(WvWControlObjectMenuElement selectElement)
        {
            SetSelectedWeaponBar(selectElement);
            SetSelectedWeaponDescription(selectElement);
        }

        void SetSelectedWeaponBar(WvWControlObjectMenuElement selectElement)
        {
            AtlasResources.inst.SetSkillSpriteAtlas(selectedWeaponIcon, selectElement.icon_name);
            selectedWeaponNameLabel.text = selectElement.skill_name;
            // Shows owned crystals over cost with a C suffix. For example, 120 crystals and a cost
            // of 50 give "120/50C".
            selectedWeaponCostLabel.text = WvWBuildWeaponManager.inst.PossessionCrystal + "/" + selectElement.summon_need_cost + "C";
        }

        void NoneSelectedWeaponBar()
        {
            selectedWeaponIcon.spriteName = "skill";
            selectedWeaponNameLabel.text = string.Empty;
            selectedWeaponCostLabel.text = string.Empty;
        }

        void SetSelectedWeaponDescription(WvWControlObjectMenuElement selectElement)
        {
            descPanel.DescText = selectElement.skill_explain;
        }

        /// <summary>
        /// The model is found in three steps: weapon data by createWeaponID, then a mob number
        /// chosen by the player's team type, then monster data. If either lookup fails, the method
        /// returns and the viewer keeps whatever it showed before.
        /// </summary>
        void SetPreviewInfo(WvWControlObjectMenuElement info)
        {
            var weaponElement = GlobalResources.instance.wvwWeaponData.FindUniqueID(info.createWeaponID);
            if(weaponElement == null)
            {
                return;
            }

            var monsterElement = GlobalResources.instance.monsterData.find(weaponElement.GetMobNo((int)PlayerController.inst.fieldPlayer.teamType));
            if(monsterElement == null)
            {
                return;
            }

            viewer.SetScale(300.0f);

            // The mesh name is used both as the folder name and as the file name under the mob
            // resource path.
            var path = GameConstants.RESOURCE_PATH_MOB + monsterElement.msh_name + GameConstants.RESOURCE_PATH_SLASH + monsterElement.msh_name;
            // The coroutine runs on this MonoBehaviour, so Unity stops it if the menu is
            // deactivated or destroyed.
            StartCoroutine(viewer.InitTask(path));
        }

        /// <summary>
        /// Must run after the bars exist, because it collects their GameObjects.
        /// </summary>
        private void SetFocus()
        {
            focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        }

        /// <summary>
        /// The cursor moves in list order: bars, page arrows and page input, the detail and preview
        /// buttons, the description panel's items, and then the build, close and help buttons.
        /// </summary>
        private List<GameObject> GetFocusObjList()
        {
            List<GameObject> resultObjList = new List<GameObject>();

            for (int i = 0; i < barList.Count; ++i)
            {
                resultObjList.Add(barList[i].gameObject);
            }

            resultObjList.Add(barPageControl.LeftArrowObject);
            resultObjList.Add(barPageControl.PageInputObject);
            resultObjList.Add(barPageControl.RightArrowObject);

            resultObjList.Add(detailButton);
            resultObjList.Add(previewButton);


            resultObjList.AddRange(descPanel.GetFocusObjList());

            resultObjList.Add(buildButton);
            resultObjList.Add(closeButton);
            resultObjList.Add(helpBookButton);

            return resultObjList;
        }
    }
}
