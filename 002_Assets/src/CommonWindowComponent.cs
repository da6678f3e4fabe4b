using UnityEngine;

public abstract class CommonWindowComponent : UiPanelControl, ICommonWindow
{
    //-----------------------------------------------
    #region テキストの設定 public method
    /// <summary>
    /// 指定した背景オブジェクトにテキストをセットする
    /// </summary>
    /// <param name="index"></param>
    /// <param name="text"></param>
    public virtual void SetText(int index, string text)
    {

    }
    #endregion

    //------------------------------------------------
    #region ボタン押下時実行コマンドの設定 public method

    /// <summary>
    /// ボタン押下時のコマンドを設定する
    /// </summary>
    /// <param name="button_name">オブジェクト名</param>
    /// <param name="command">実行したいコマンド</param>
    public virtual void AddButtonCommand(string button_name, ICommand command)
    {
    }

    #endregion

    //---------------------------------------
    #region バーのセットとコマンド設定 public method

    /// <summary>
    /// バースロットにバーをセットする
    /// </summary>
    /// <param name="index"></param>
    /// <param name="meta_datas"></param>
    public virtual void SetBars(int index, object[] meta_datas)
    {
    }

    /// <summary>
    /// バーから呼び出すコマンドを設定する
    /// </summary>
    /// <param name="index"></param>
    /// <param name="bar_command"></param>
    public virtual void SetBarCommand(int index, IBarCommand bar_command)
    {
    }
    #endregion

    //----------------------------------------
    #region ウィンドウ更新理の呼び出しコマンドの登録
    /// <summary>
    /// ウィンドウが更新された時に呼び出すコマンドを設定
    /// </summary>
    /// <param name="update_command"></param>
    public virtual void SetUpdateCommand(ICommand update_command)
    {
    }
    #endregion

    //----------------------------------------
    #region オブジェクトアクティブのコマンド設定
    /// <summary>
    /// オブジェクトを表示制御する
    /// </summary>
    /// <param name="object_name"></param>
    /// <param name="flag"></param>
    public virtual void SetObjectActive(string object_name, bool flag)
    {

    }
    #endregion
}
