/*
 * Confirmation popup for spending Jexp. Create instantiates the prefab, and Awake fills the fixed
 * labels and installs a no-op result callback. The caller then assigns dstResult and supplies the
 * effect times and Jexp amounts. SetJexp enables the use button only when the holding covers the
 * cost, and it also builds the cursor focus. Use, Cancel or the back key report true or false to
 * dstResult, then destroy the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SkillBoost
{
    /// <summary>
    /// 传承石使用确认弹窗
    /// </summary>
    public class SkillBoostConfirmUseMenu : UiPanelControl
    {
        /// <summary>标题</summary>
        [SerializeField]
        private UILabel titleLabel;

        /// <summary>传承石效果使用时间 公告语</summary>
        [SerializeField]
        private UILabel messageLabel;

        /// <summary>Jexp 持有文字</summary>
        [SerializeField]
        private UILabel possessionJexpTextLabel;

        /// <summary>Jexp 持有</summary>
        [SerializeField]
        private UILabel possessionJexpLabel;

        /// <summary>確認 (Jexpを◯◯消費しますか?)</summary>
        [SerializeField]
        private UILabel comfirmMassageLabel;

        /// <summary>使用 按钮字符</summary>
        [SerializeField]
        private UILabel useButtonLabel;

        /// <summary>使用 按钮</summary>
        [SerializeField]
        private GameObject useButton;

        /// <summary>使用 按钮图像</summary>
        [SerializeField]
        private UISprite useButtonSprite;

        /// <summary>使用 按钮碰撞器</summary>
        [SerializeField]
        private Collider useButtonCollider;

        /// <summary>取消 按钮</summary>
        [SerializeField]
        private GameObject cancelButton;

        /// <summary>取消 按钮字符</summary>
        [SerializeField]
        private UILabel cancelButtonLabel;

        /// <summary> 焦点控制器组件 </summary>
        private UIFocusableComponent focusCom = null;

        /// <summary>
        /// 弹窗返回值
        /// </summary>
        private System.Action<bool> _dstResult;

        /// <summary>
        /// 弹窗返回值
        /// </summary>
        public Action<bool> dstResult
        {
            // The getter is protected, so outside code can only assign the callback; this class
            // invokes it.
            protected get
            {
                return _dstResult;
            }
            set
            {
                _dstResult = value;
            }
        }


        /// <summary>
        /// 生成弹窗
        /// </summary>
        public static SkillBoostConfirmUseMenu Create()
        {
            GameObject UiObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SkillBoost/SkillBoostConfirmUseMenu");
            return UiObj.GetComponent<SkillBoostConfirmUseMenu>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The no-op default lets ClickUse and ClickCancel invoke dstResult even when the
            // caller never assigns one.
            dstResult = (bool res) =>
            {
                return;
            };

            SetText();
        }
        
        /// <summary>
        /// 设置文字
        /// </summary>
        private void SetText()
        {
            titleLabel.text = StringTable.GetStringTable(StringTable.TableData.STID_COMMON_COMFIRM_TITLE); //確認
            useButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STID_SKILL_BOOST_BUTTON); //使用
            cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STID_COMMON_CANCEL); //取消
            possessionJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STID_SKILL_BOOST_T30); //所持
        }

        /// <summary>
        /// 设置Jexp信息
        /// </summary>
        public void SetJexp(int needJexp, int possessionJexp)
        {
            possessionJexpLabel.text = possessionJexp.ToString();//持有Jexp
            // The cost is placed into the localized confirmation text through string.Format.
            comfirmMassageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STID_SKILL_BOOST_T32), needJexp);//確認 (Jexpを◯◯消費しますか?)

            //持有Jexp判定
            bool isJexpOK = (needJexp <= possessionJexp) ? true : false;

            //Jexp持有文本颜色
            possessionJexpLabel.color = isJexpOK ? Color.white : Color.red;

            //使用按钮颜色及碰撞
            useButtonSprite.color = isJexpOK ? Color.white : Color.grey;
            useButtonLabel.color = isJexpOK ? Color.white : Color.grey;
            // Disabling the collider stops clicks reaching the use button. With a cost of 500 and
            // 300 held, the amount turns red and the button grey and inert; equal amounts are
            // allowed.
            useButtonCollider.enabled = isJexpOK;
            // The focus list is built only here, so cursor navigation exists only after SetJexp is
            // called.
            SetFocus();
        }

        /// <summary>
        /// 设置传承石使用时间及CT
        /// </summary>
        public void SetSkillBoostEffectTime(int effectTime, int coolTime)
        {
            // The effect time and cool time fill the first two placeholders of the localized
            // message, in that order.
            messageLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STID_SKILL_BOOST_T31), effectTime, coolTime);
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            ClickTask(component);
        }

        /// <summary>
        /// 分配点击
        /// </summary>
        /// <param name="button"></param>
        private void ClickTask(GameObject button)
        {
            // Dispatch goes by GameObject name, so the prefab's button names must match these
            // strings.
            switch (button.name)
            {
                case "UseButton":
                    ClickUse();
                    break;
                case "CancelButton":
                    ClickCancel();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 返回键
        /// </summary>
        public override void OnBackKey()
        {
            ClickCancel();
        }

        /// <summary>
        /// 点击取消
        /// </summary>
        private void ClickCancel()
        {
            // The result is reported before destruction. The gameObject check skips Destroy when
            // the object is already gone.
            dstResult(false);

            if (gameObject)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// 点击使用
        /// </summary>
        private void ClickUse()
        {
            dstResult(true);

            if (gameObject)
            {
                Destroy(gameObject);
            }
        }
        #region 焦点控制

        /// <summary>
        /// 初始化焦点
        /// </summary>
        private void SetFocus()
        {
            //取得参加菜单列表
            focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
            //焦点丢失时焦点の再取得
            focusCom.SetCancelButtonChange(cancelButton);
        }

        /// <summary>
        /// 获取焦点列表
        /// </summary>
        /// <returns></returns>
        private List<GameObject> GetFocusObjList()
        {
            List<GameObject> objectList = new List<GameObject>();
            // List order sets cursor order: use first, then cancel.
            objectList.Add(useButton);
            objectList.Add(cancelButton);

            return objectList;
        }
        #endregion
    }
}
