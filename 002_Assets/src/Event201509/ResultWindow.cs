/*
 * Shows the player's stage result (win or lose sprite, rank, name, level, kill count) with a
 * top-10 bar list and a close button. Create loads the prefab under the UI root; Awake adds the
 * command component to the close button's parent, so close_button_command must be set after Awake
 * has run. Focus targets are rebuilt on Start and again whenever top-10 data arrives, and the back
 * key goes through the same path as clicking the close button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


namespace Event201509
{
    /// <summary>
    /// ステージの結果
    /// </summary>
    public class ResultWindow : UiPanelControl
    {
        public enum BattleResult
        {
            kLose,
            kWin, // stage_rule_result: 0(lose), 1(victory)
        }
        
        /// <summary>
        /// タイトル
        /// </summary>
        [SerializeField] UILabel m_title_label = null;
        [SerializeField] UISprite m_win_sprite = null;
        [SerializeField] UISprite m_lose_sprite = null;
        [SerializeField] UILabel m_rank_label = null;
        [SerializeField] UILabel m_name_label = null;
        [SerializeField] UILabel m_level_label = null;
        [SerializeField] UILabel m_kill_label = null;
        
        [SerializeField] BarListManager m_bar_list = null;
        
        [SerializeField] UILabel m_close_button_label = null;
        
        UIFocusableComponent m_focus;
        
        public static ResultWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Event201509/ResultWindow", false).GetComponent<ResultWindow>();
        }
        
        public System.Action close_button_command
        {
            set
            {
                // The component is looked up on the close button's parent, where Awake added it,
                // so setting this earlier finds no component.
                m_close_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value;
            }
        }
        
        protected override void Awake()
        {
            base.Awake();
            m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
            m_title_label.text = StringTable.GetStringTable(5098);
            m_close_button_label.text = StringTable.GetStringTable(0);
        }
        
        /// <summary>
        /// 自分の結果
        /// </summary>
        public void SetBattleResult(int battle_result)
        {
            // Only 1 (kWin) shows the win sprite; 0 or any other value, such as 2, falls through
            // to the lose sprite.
            m_win_sprite.gameObject.SetActive(battle_result == (int)BattleResult.kWin);
            // Reads the win sprite's own state so exactly one of the two sprites is active.
            m_lose_sprite.gameObject.SetActive(!m_win_sprite.gameObject.activeSelf);
        }
        
        /// <summary>
        /// 自分の順位
        /// </summary>
        public void SetRank(int rank)
        {
            m_rank_label.text = rank.ToString();
        }
        
        /// <summary>
        /// 自分の名前
        /// </summary>
        public void SetName(string name)
        {
            m_name_label.text = name;
        }
        
        /// <summary>
        /// 自分のレベル
        /// </summary>
        public void SetLevel(int level)
        {
            // The level is inserted into string-table entry 5099 as its format argument.
            m_level_label.text = string.Format(StringTable.GetStringTable(5099), level);
        }
        
        /// <summary>
        /// 自分のキル数
        /// </summary>
        public void SetKill(int kill)
        {
            m_kill_label.text = string.Format(StringTable.GetStringTable(5100), kill);
        }
        
        /// <summary>
        /// Top10 の戦闘結果
        /// </summary>
        public void SetBattleResultTop10(ResultBar.BarMetaData[] meta_datas)
        {
            m_bar_list.meta_datas = meta_datas;
            // The bars are replaced, so the focus list is rebuilt to include the new bar objects.
            UpdateFocus();
        }
        
        void Start()
        {
            // Builds the first focus list from whatever bars exist at startup, which may be none.
            UpdateFocus();
        }
        
        public override void OnChildClick(GameObject component)
        {
            // Children without a ButtonCommandComponent are ignored.
            ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
            if (command != null)
            {
                command.Execute();
            }
        }
        
        /// <summary>
        /// win/lose 共通画面のバックキー
        /// </summary>
        public override void OnBackKey()
        {
            // Pressing back acts as a click on the close button's parent object.
            OnChildClick(m_close_button_label.transform.parent.gameObject);
        }
        
        private void UpdateFocus()
        {
            var focusObjects = new List<GameObject>();
            // Bars come first, then the close button, which sets the cursor order.
            focusObjects.AddRange(m_bar_list.GetFocusObjects());
            // => 戻る ボタンはキーで OK
            focusObjects.Add(m_close_button_label.transform.parent.gameObject);
            
            if (m_focus != null)
            {
                // The old focus object is destroyed before a new one is made, so repeated calls
                // keep only one.
                Destroy(m_focus.gameObject);
            }
            
            m_focus = UIFocusableComponent.CreateAndSetFocus(focusObjects.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        }
    }
}
