using System.Collections.Generic;
using UnityEngine;

public class CountWindow:UiPanelControl
{
    #region SerializeField

    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField]
    private UILabel labelTitle;

    /// <summary>
    /// メッセージ
    /// </summary>
    [SerializeField]
    private UILabel labelMessage;

    /// <summary>
    /// 単位
    /// </summary>
    [SerializeField]
    private UILabel labelUnit;

    /// <summary>
    /// OKボタンのテキスト
    /// </summary>
    [SerializeField]
    private UILabel buttonLabelOK;

    /// <summary>
    /// キャンセルボタンのテキスト
    /// </summary>
    [SerializeField]
    private UILabel buttonLabelCancel;

    /// <summary>
    /// 入力部分のスクリプト
    /// </summary>
    [SerializeField]
    private CountInputAddMinMax countIntput;

    
    #endregion
    #region private FocusProccess
    /// <summary>
    /// 擬似フォーカス処理用クラス
    /// </summary>
    private UIFocusableComponent m_FocusCom = null;

    #endregion
    #region private private_valiable

    /// <summary>
    /// 最大値
    /// </summary>
    private int MaxCnt
    {
        get { return countIntput.MaxCnt; }
        set { countIntput.MaxCnt = value; }
    }
    /// <summary>
    /// 最小値
    /// </summary>
    private int MinCnt
    {
        get { return countIntput.MinCnt; }
        set { countIntput.MinCnt = value; }
    }
    /// <summary>
    /// 現在の値
    /// </summary>
    private int NowCnt
    {
        get { return countIntput.NowCnt; }
        set { countIntput.NowCnt = value; }
    }

    /// <summary>
    /// 戻り値をとるための処理
    /// </summary>
    private System.Action<bool, int> retAction = null;

    #endregion
    /// <summary>
    /// 数値が変わった時に行われる関数を登録
    /// </summary>
    public System.Action<int> ChangeFunc
    {
        set { countIntput.CountChangeFunc = value; }
    }
    /// <summary>
    /// 表示するメッセージを変更する
    /// </summary>
    public string MessageLabel
    {
        set { labelMessage.text = value; }
    }

    #region インターフェース実装

    protected override void Awake()
    {
        // 基本初期化処理
        base.Awake();

        // 擬似フォーカス処理
        SetFocus();
    }

    #endregion
    #region private Method

    /// <summary>
    /// 生成処理
    /// </summary>
    ///
    /// <param name="act">戻り値を取得するための処理　関数または無名関数　(bool 決定された時 true, int 入力された値) </param>
    /// <param name="title">タイトルの値</param>
    /// <param name="message">メッセージの値</param>
    /// <param name="unitName">単位の値</param>
    public static CountWindow Create( System.Action<bool, int> act, string title, string message, string unitName, int min = 1, int max = 99, int defaultInput = 1 )
    {
        // プレハブの作成
		GameObject tmp_result_OBJ = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/CountWindow");

        // スクリプトの取り出し
        CountWindow tmp_result_script = tmp_result_OBJ.GetComponent<CountWindow>();

        // 最大・最小
        tmp_result_script.MinCnt = min;
        tmp_result_script.MaxCnt = max;
        tmp_result_script.NowCnt = defaultInput;
        tmp_result_script.countIntput.ConfirmInput();

        // 戻り値用の処理を登録
        tmp_result_script.retAction = act;

        #region 配置

        // ラベルの代入
        tmp_result_script.labelTitle.text = title;
        tmp_result_script.labelMessage.text = message;
        tmp_result_script.labelUnit.text = unitName;

        #endregion

        return tmp_result_script;
    }

    /// <summary>
    /// ボタンの文字列をいれかえ
    /// 生成処理
    /// </summary>
    ///
    /// <param name="act">戻り値を取得するための処理　関数または無名関数　(bool 決定された時 true, int 入力された値) </param>
    /// <param name="title">タイトルの値</param>
    /// <param name="message">メッセージの値</param>
    /// <param name="unitName">単位の値</param>
    /// <param name="oklabel">OKボタンに表示する文字列</param>
    /// <param name="cansellabel">キャンセルボタンに表示する文字列</param>
    public static CountWindow Create(
        System.Action<bool, int> act,
        string title, string message, string unitName,
        string oklabel, string cansellabel,
        int min = 1, int max = 99, int defaultInput = 1 )
    {
        // プレハブの作成
		GameObject tmp_result_OBJ = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/CountWindow");

        // スクリプトの取り出し
        CountWindow tmp_result_script = tmp_result_OBJ.GetComponent<CountWindow>();

        // 最大・最小
        tmp_result_script.MinCnt = min;
        tmp_result_script.MaxCnt = max;
        tmp_result_script.NowCnt = defaultInput;
        tmp_result_script.countIntput.ConfirmInput();

        // 戻り値用の処理を登録
        tmp_result_script.retAction = act;

        #region 配置

        // ラベルの代入
        tmp_result_script.labelTitle.text = title;
        tmp_result_script.labelMessage.text = message;
        tmp_result_script.labelUnit.text = unitName;

        // ボタンの文字列
        tmp_result_script.buttonLabelOK.text = oklabel;
        tmp_result_script.buttonLabelCancel.text = cansellabel;

        #endregion


        return tmp_result_script;
    }

    /// <summary>
    /// クリック時処理
    /// </summary>
    public override void OnChildClick( GameObject component )
    {
        switch( component.name ) {
        case "OKButton":	Close( true, countIntput.NowCnt );	break;
        case "BackButton":	Close( false, -1 );		break;
        }
    }

    /// <summary>
    /// バックキー処理
    /// </summary>
    public override void OnBackKey()
    {
        Close( false, -1 );
    }

    /// <summary>
    /// 戻り値を渡しプレハブをとじる
    /// </summary>
    /// <param name="result">決定だった場合 true</param>
    /// <param name="count">決定だった場合の戻り値</param>
    private void Close( bool result, int count )
	{
		retAction(result, count);
		gameObject.SetActive(false);
    }

    /// <summary>
    /// フォーカスをつけるオブジェクトを登録
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// フォーカスの対象を返す
    /// </summary>
    /// <returns>The focus object list.</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> tmp_ret = new List<GameObject>();
        tmp_ret.AddRange( countIntput.GetFocusObjList() );

        tmp_ret.Add(buttonLabelOK.transform.parent.gameObject);
        tmp_ret.Add(buttonLabelCancel.transform.parent.gameObject);

        return tmp_ret;
    }

    #endregion
}
