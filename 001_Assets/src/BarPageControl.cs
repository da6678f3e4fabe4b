/*
 * Keeps a 1-based current page and a page count, and shows them in a label and an input field. The
 * arrow buttons step through pages and wrap at either end, and PageSubmit checks typed text and
 * clamps it to a valid page. Both of these report the new page through UpdateFunc, so the owner
 * can rebuild its list. Setting NowPage or MaxPage only refreshes the display and does not call
 * UpdateFunc. CalcMaxPage turns an element count into MaxPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

//ページコントロール
//ページ情報を操作したり、判定を行ったりと、ページ操作を行う　
public class BarPageControl : UiPanelControl
{
    private int m_NowPage;
    private int m_MaxPage;
    [SerializeField]
    private UIInput m_PageInput;
    [SerializeField]
    private UILabel m_PageLabel;
    [SerializeField]
    private bool m_isWithInput;

    private Action<int> m_PageUpdateFunc;

    private GameObject m_LeftArrowObj;
    private GameObject m_RightArrowObj;
    private GameObject m_PageInputObj;

    /// <summary>
    /// 左矢印オブジェクトを返す
    /// </summary>
    public GameObject LeftArrowObject
    {
        get
        {
            return m_LeftArrowObj;
        }
    }

    /// <summary>
    /// 右矢印オブジェクトを返す
    /// </summary>
    public GameObject RightArrowObject
    {
        get
        {
            return m_RightArrowObj;
        }
    }

    /// <summary>
    /// ページ番号入力フィールドオブジェクトを返す
    /// </summary>
    public GameObject PageInputObject
    {
        get
        {
            return m_PageInputObj;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this.m_NowPage = 1;
        this.m_MaxPage = 1;

        m_PageInput.text = "1";
        // When m_isWithInput is set, the input field shows the current page and the label shows
        // only "/max"; otherwise the label shows both numbers.
        m_PageLabel.text = this.m_isWithInput ? String.Format("/{0}", m_MaxPage) : String.Format("{0}/{1}", this.m_NowPage, this.m_MaxPage);

        // Transform.Find returns null for a missing child, so the children LeftButton, PageInput
        // and RightButton must exist directly under this object, or .gameObject throws here.
        m_LeftArrowObj =  base.gameObject.transform.Find("LeftButton").gameObject;
        m_PageInputObj =  base.gameObject.transform.Find("PageInput").gameObject;
        m_RightArrowObj = base.gameObject.transform.Find("RightButton").gameObject;
    }

    public Action<int> UpdateFunc
    {
        set
        {
            m_PageUpdateFunc = value;
        }
        get
        {
            return m_PageUpdateFunc;
        }
    }

    public int NowPage
    {
        set
        {
            // The value is not clamped to 1..MaxPage, and UpdateFunc is not called.
            this.m_NowPage = value;
            PageUpdate();
        }
        get
        {
            return this.m_NowPage;
        }
    }

    public int MaxPage
    {
        set
        {
            this.m_MaxPage = value;
            PageUpdate();
        }
        get
        {
            return this.m_MaxPage;
        }
    }

    public int NowPageAsIdx
    {
        get
        {
            // Zero-based form of the page, for indexing: page 1 gives 0.
            return m_NowPage - 1;
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // Dispatches on the clicked child's name; clicks on any other child are ignored.
        switch (component.name)
        {
            case "RightButton":
                ClickRihgtButton();
                break;
            case "LeftButton":
                ClickLeftButton();
                break;
        }
    }

    void ClickRihgtButton()
    {
        m_NowPage++;
        // MaxPageが0や、1になると、Nowpageは効かないため、0 or 1で使われてないのは折込済み
        if (m_MaxPage < m_NowPage)
        {
            m_NowPage = 1;
        }

        PageUpdate();

        if (m_PageUpdateFunc != null)
        {
            m_PageUpdateFunc(m_NowPage);
        }
    }

    void ClickLeftButton()
    {
        m_NowPage--;

        // Wraps backward: page 1 becomes 0 and is set to MaxPage.
        if (m_NowPage < 1)
        {
            m_NowPage = m_MaxPage;
        }

        PageUpdate();

        if (m_PageUpdateFunc != null)
        {
            m_PageUpdateFunc(m_NowPage);
        }
    }

    void PageUpdate()
    {
        if(m_isWithInput)
        {
            m_PageLabel.text = string.Format("/{0}", m_MaxPage);
        }
        else
        {
            m_PageLabel.text = string.Format("{0}/{1}", m_NowPage, m_MaxPage);
        }
        m_PageInput.text = m_NowPage.ToString();
    }

    void PageSubmit()
    {
        //数字以外の場合代入しない、現在値を与える。
        var str = m_PageInput.text.ToCharArray();

        if (str.Length == 0)
        {
            if (m_PageUpdateFunc != null)
            {
                m_PageUpdateFunc(m_NowPage);
            }
            PageUpdate();
            return;
        }

        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] < '0' || '9' < str[i])
            {
                m_PageInput.text = m_NowPage.ToString();
                return;
            }
        }

        int page = 0;
        // A digit string too large for int fails TryParse and falls to 0, which the check below
        // turns into page 1.
        if (int.TryParse(m_PageInput.text, out page))
        {
            page = int.Parse(m_PageInput.text);
        }
        else
        {
            page = 0;
        }

        // Writing the parsed value back normalises the text, for example "007" becomes "7".
        m_PageInput.text = page.ToString();

        // Clamps the page to the range 1..MaxPage: with MaxPage 5, "9" becomes 5 and "0" becomes
        // 1.
        if (m_MaxPage < page)
        {
            m_PageInput.text = m_MaxPage.ToString();
            page = m_MaxPage;
        }
        else if (page == 0)
        {
            m_PageInput.text = "1";
            page = 1;
        }

        // thisから抽出
        m_NowPage = page;

        // 現在のページを登録した関数に代入し、リストUIなら、該当リストを生成できる。
        if (m_PageUpdateFunc != null)
        {
            m_PageUpdateFunc(m_NowPage);
        }

        PageUpdate();
    }

    //Bar数 / ページごとの最大Bar数 を式に当てはめて、計算
    //剰余が0のときは、n-1にする操作が入る
    public void CalcMaxPage(int elementNum, int pageMaxBar)
    {
        // Example: 20 elements with 10 per page gives 20/10+1 = 3, and the remainder 0 lowers it
        // to 2; 21 elements give 3; 0 elements give 1. A pageMaxBar of 0 throws
        // DivideByZeroException.
        int page = (elementNum / pageMaxBar) + 1;
        if (elementNum != 0 && elementNum % pageMaxBar == 0)
        {
            page--;
        }
        // Goes through the property so the display refreshes.
        this.MaxPage = page;
    }

    public List<GameObject> GetFocusObjList()
    {
        // Returns the left arrow, the input field and the right arrow in that order, looked up by
        // name again instead of read from the cached fields.
        List<GameObject> fall_sentinel_list = new List<GameObject>();

        fall_sentinel_list.Add(
            base.gameObject.transform.Find("LeftButton").gameObject);

        fall_sentinel_list.Add(
            base.gameObject.transform.Find("PageInput").gameObject);

        fall_sentinel_list.Add(
            base.gameObject.transform.Find("RightButton").gameObject);

        return fall_sentinel_list;
    }
}
