/*
 * Shows a modal item-count picker for the recycle screens and reports the chosen count through a
 * callback. CreateNormal or CreateCountOnly instantiates one of two prefabs and records whether a
 * description panel exists. Awake sets the labels and focus, and Init must then run to fill the
 * item bar, count range and callback. OK reports the counter's value, while Cancel or the back key
 * reports 0, and either destroys the menu; isClickTask blocks input while Init runs and after the
 * first handled click.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace RecyclePoint
{
    public class RecyclePointSelectItemNumMenu : UiPanelControl
    {
        // == 変数
        [SerializeField] UILabel titleTextLabel = null;
        [SerializeField] UILabel countTextLabel = null;
        [SerializeField] UILabel okButtonLabel = null;
        [SerializeField] UILabel cancelButtonLabel = null;

        [SerializeField] GameObject okButton = null;
        [SerializeField] GameObject cancelButton = null;
        [SerializeField] ItemDescPanel itemDescPanel = null;
        [SerializeField] DispItemBarBase dispItemBar = null;

        [SerializeField] CountInput countInput = null;

        private int selectMax = 0;
        private int nowCount = 0;
        /// <summary>
        /// Set by the Create methods and read by Init to decide whether to load the item
        /// description.
        /// </summary>
        private bool isExistDetail = false;

        /// <summary>
        /// True while Init runs and from the first handled click on, so input during setup and
        /// repeated clicks are ignored; it is not reset after a click.
        /// </summary>
        private bool isClickTask = false;

        /// <summary>
        /// Receives the chosen count, or 0 on cancel.
        /// </summary>
        private Action<int> result = null;

        private UIFocusableComponent focus;

        //------------------------------------------------------------------------------------
        /*!
        \brief	メニュー生成を行う（詳細表示あり）
        */
        //---------------------------------------------------------------------------
        public static RecyclePointSelectItemNumMenu CreateNormal()
        {
            GameObject Obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointSelectItemNumMenu");
            RecyclePointSelectItemNumMenu menu = Obj.GetComponent<RecyclePointSelectItemNumMenu>();
            // Set only after creation, so it must be in place before Init, which is where it is
            // read.
            menu.isExistDetail = true;
            return menu;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	メニュー生成を行う（詳細表示なし）
        */
        //---------------------------------------------------------------------------
        public static RecyclePointSelectItemNumMenu CreateCountOnly()
        {
            GameObject Obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointSelectItemNumInputOnlyMenu");
            RecyclePointSelectItemNumMenu menu = Obj.GetComponent<RecyclePointSelectItemNumMenu>();
            menu.isExistDetail = false;
            return menu;
        }


        //------------------------------------------------------------------------------------
        /*!
        \brief	Awake
        */
        //---------------------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();

            SetText();

            SetFocus();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	テキスト設定
        */
        //---------------------------------------------------------------------------
        private void SetText()
        {
            titleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_NUM_TEXT);
            countTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_RECYCLE_MODIFY_NUM_TEXT);
            okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_MESSAGEBOX_OK);
            cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_MESSAGEBOX_CANCEL);
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	初期化
        */
        //---------------------------------------------------------------------------
        public IEnumerator Init(Action<int> result, InventoryListResponsePacket.Bag selectItem, int initNum, int selectMax)
        {
            // 初期化中に各ボタンを操作できないようにする
            isClickTask = true;

            // アイテム情報
            dispItemBar.SetItemInfo(selectItem);
            // The bar's own count label is hidden, since the count is edited through countInput.
            dispItemBar.ItemCountLabel.enabled = false;

            // 初期値
            nowCount = initNum;

            // 数量調整
            countInput.MinCnt = 1;
            // The counter starts at initNum within the range 1 to selectMax, while Cancel reports
            // 0, so the caller can tell a choice from a cancel.
            countInput.MaxCnt = selectMax;
            countInput.NowCnt = initNum;

            // Upgrade details come from the manager's unique tables, so
            // RecyclePointManager.instance must exist and have run Init; without a recorded entry,
            // the bar shows no unique info.
            if (selectItem.itemElement.isEquipUniqueInfo)
            {
                if (selectItem.itemElement.isWeapon)
                {
                    CommonUtilBase.WeaponUniqueInfos? weaponInfo = RecyclePointManager.instance.GetWeaponUniqueInfo(selectItem.itemUniqueNo);
                    if (weaponInfo != null)
                    {
                        dispItemBar.SetWeaponUniInfo(selectItem, weaponInfo.Value.wepPacket);
                    }
                }
                else
                {
                    CommonUtilBase.ClothUniqueInfos? clothInfo = RecyclePointManager.instance.GetClothUniqueInfo(selectItem.itemUniqueNo);
                    if (clothInfo != null)
                    {
                        dispItemBar.SetClothUniInfo(selectItem, clothInfo.Value.clothPacket);
                    }
                }
            }

            // 最大値
            this.selectMax = selectMax;

            // 結果
            if (result == null)
            {
                // A null callback is replaced by one that does nothing, so the button handlers can
                // call result without checking.
                this.result = (int select) => { };
            }
            else
            {
                this.result = result;
            }

            // 詳細が表示されているかどうか
            if (!isExistDetail)
            {
                // Count-only menus have no description panel, so input is unlocked at once.
                isClickTask = false;
                yield break;
            }

            // アイテムの詳細
            yield return ItemDescription.SetDescription(selectItem, 0, (ItemDescription.ItemDescInfo info) => 
            {
                // The text is reset before appending, so no earlier description remains.
                itemDescPanel.DescText = string.Empty;
                itemDescPanel.DescText += info.desc;
            });

            // 各ボタンを操作可能にする
            isClickTask = false;
        }
       
        //------------------------------------------------------------------------------------
        /*!
        \brief	戻るキーが押された時の処理
        */
        //---------------------------------------------------------------------------
        public override void OnBackKey()
        {
            if (isClickTask)
            {
                return;
            }

            // Locked before cancelling, so a second back press or a click cannot report twice.
            isClickTask = true;

            ClickCancelButton();
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	子のクリック処理
        */
        //---------------------------------------------------------------------------
        public override void OnChildClick(GameObject component)
        {
            if (isClickTask)
            {
                return;
            }

            isClickTask = true;

            CommonUtilBase.StartCoroutine(ClickTask(component));
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	子のクリック処理
        */
        //---------------------------------------------------------------------------
        private IEnumerator ClickTask(GameObject button)
        {
            // Buttons are matched by GameObject name, so renaming them in the prefab stops these
            // cases from firing.
            switch (button.name)
            {
                case "OKButton":
                {
                    ClickOKButton();
                    break;
                }

                case "CancelButton":
                {
                    ClickCancelButton();
                    break;
                }
            }

            yield break;
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	OKボタンが押された時の処理
        */
        //---------------------------------------------------------------------------
        private void ClickOKButton()
        {
            // Reports the counter's current value, then removes the menu.
            result(countInput.NowCnt);

            Destroy(gameObject);
        }

        //------------------------------------------------------------------------------------
        /*!
        \brief	キャンセルボタンが押された時の処理
        */
        //---------------------------------------------------------------------------
        private void ClickCancelButton()
        {
            // 0 tells the caller that nothing was chosen.
            result(0);

            Destroy(gameObject);
        }
        #region UIFocus

        private void SetFocus()
        {
            // 下にあるメニュー、戻るボタンを操作不能にする
            focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        }

        /// <summary>
        /// Cursor focus covers only the two buttons and the counter's arrows.
        /// </summary>
        private List<GameObject> GetFocusObjList()
        {
            List<GameObject> objList = new List<GameObject>();
            objList.Add(okButton);
            objList.Add(cancelButton);

            objList.Add(countInput.UpArrowObj);
            objList.Add(countInput.DownArrowObj);

            return objList;
        }

        #endregion
    }
}
