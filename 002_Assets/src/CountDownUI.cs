/*
 * Shows a countdown dialog whose digits and remaining-time gauge shrink each frame, then reports
 * the outcome through a bool callback. Create instantiates the prefab and calls Init, which seeds
 * the timer and clones the template digit sprite once for each extra digit. Update subtracts frame
 * time and trims leading digit sprites when the number of digits drops. When time runs out, it
 * invokes the callback with true and destroys the dialog. The cancel button and the back key
 * invoke the callback with false and destroy it instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountDownUI : UiPanelControl
{
    /// <summary>
    /// タイトルラベル
    /// </summary>
    [SerializeField]
    UILabel m_Title;

    /// <summary>
    /// メッセージラベル
    /// </summary>
    [SerializeField]
    UILabel m_Msg;

    ///<summary>
    /// ボタンのラベル
    ///</summary>
    [SerializeField]
    UILabel m_BtnLabel;

    /// <summary>
    /// カウントダウンで表示するナンバー
    /// </summary>
    [SerializeField]
    UISprite m_Num;

    ///<summary>
    /// 数字の表示グリッド
    ///</summary>
    [SerializeField]
    UIGrid m_NumRoot;

    ///<summary>
    /// 残り時間のゲージ
    ///</summary>
    [SerializeField]
    UISlider m_Bar;

    /// <summary>
    /// カウントダウンのイベント終了時に行われる処理
    /// </summary>
    Action<bool> m_Func;

    /// <summary>
    /// Updateで使用するタイマー
    /// </summary>
    double m_Timer = 0;

    ///<summary>
    /// セットした時間
    ///</summary>
    int m_SetTime = 0;

    /// <summary>
    /// 数字の配置変更用リスト
    /// </summary>
    List<UISprite> m_NumList = null;

    public static CountDownUI Create(int seconds, string title, string msg, string btnstr, Action<bool> func)
    {
        CountDownUI count_down_ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/CountDownUI").GetComponent<CountDownUI>();

        count_down_ui.Init(seconds, title, msg, btnstr, func);

        return count_down_ui;
    }

    /// <summary>
    /// The template digit sprite becomes the first list entry, and Init adds clones only for digits
    /// beyond the first.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.m_NumList = new List<UISprite>();
        this.m_NumList.Add(this.m_Num);
    }

    #region override methods
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "CancelButton":
                if(this.m_Func != null)
                {
                    this.m_Func(false);
                }
                Destroy(this.gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        if (this.m_Func != null)
        {
            this.m_Func(false);
        }
        Destroy(this.gameObject);
    }
    #endregion

    void Init(int seconds, string title, string msg, string btnstr, Action<bool> func)
    {
        // 初期化

        this.m_Timer = this.m_SetTime = seconds;

        this.m_Title.text = title;
        this.m_Msg.text = msg;
        this.m_BtnLabel.text = btnstr;

        this.m_Func = func;

        int num = ((int)this.m_Timer);

        // Gives the number of extra sprites needed: for 10 seconds the string "10" has length 2,
        // which gives one clone and a list of two.
        int numOfFigure = num.ToString().Length - 1;

        for (int ii = 0; ii < numOfFigure; ++ii)
        {
            GameObject num_pre = GameObject.Instantiate(this.m_Num.gameObject);
            num_pre.transform.parent = this.m_NumRoot.transform;
            num_pre.transform.localScale = this.m_Num.transform.localScale;
            this.m_NumList.Add(num_pre.GetComponent<UISprite>());
        }

        Vector3 temp = this.m_NumRoot.transform.localPosition;

        // Shifts the grid left by half a cell for each extra digit so the row stays centred; with
        // a cellWidth of 60 and two digits, x becomes -30.
        temp.x = -(this.m_NumRoot.cellWidth / 2 * (this.m_NumList.Count - 1));
        this.m_NumRoot.transform.localPosition = temp;
        this.m_NumRoot.Reposition();
    }

    #region Update
    /// <summary>
    /// タイマーを進行して残り時間枠と数字を更新する
    /// </summary>
    void Update()
    {
        this.m_Timer -= Time.deltaTime;

        // Reaching zero fires the callback with true. The object is destroyed right after, so
        // Update does not run again.
        if (this.m_Timer <= 0.0)
        {
            if (this.m_Func != null)
            {
                this.m_Func(true);
            }
            Destroy(this.gameObject);
        }
        else
        {
            // Rounding up keeps 9.2 seconds shown as 10, so the digit count drops only when the
            // timer reaches 9.0 or less.
            int importTimer = (int)Math.Ceiling(this.m_Timer);
            string numStr = importTimer.ToString();

            if (this.m_NumList.Count != numStr.Length)
            {
                // Digits only decrease while counting down, so the surplus entries are the leading
                // ones: going from "10" to "9" removes index 0.
                int remainder = this.m_NumList.Count - numStr.Length;

                for (int ii = 0; ii < this.m_NumList.Count; ++ii)
                {
                    if(ii < remainder)
                    {
                        // Detaching before the deferred Destroy keeps the removed sprite out of
                        // the grid's Reposition call below.
                        this.m_NumList[ii].transform.parent = null;
                        Destroy(this.m_NumList[ii].gameObject);
                    }
                }
                this.m_NumList.RemoveRange(0, remainder);

                Vector3 temp = this.m_NumRoot.transform.localPosition;

                temp.x = -(this.m_NumRoot.cellWidth / 2 * (this.m_NumList.Count - 1));

                this.m_NumRoot.transform.localPosition = temp;

                this.m_NumRoot.Reposition();
            }

            char[] numChar = numStr.ToCharArray();

            for (int ii = 0; ii < numChar.Length; ++ii)
            {
                this.m_NumList[ii].spriteName = numChar[ii].ToString();
            }
            // Sets the gauge to the fraction of the starting time left. m_SetTime is nonzero here
            // because a timer above zero implies a positive start.
            this.m_Bar.sliderValue = (float)(this.m_Timer / m_SetTime);
        }
    }
    #endregion
}
