/*
 * Runs a common window builder through a fixed sequence. The instance is created first so that
 * texts, button commands, the bar and the update command have a window to fill before it is
 * returned.
 */
using UnityEngine;

/// <summary>
/// 共通ウィンドウ生成用のディレクタークラス
/// </summary>
public class CommonWindowDirector
{

    /// <summary>
    /// 共通ウィンドウオブジェクト生成メソッド
    /// </summary>
    /// <param name="builder"></param>
    /// <returns></returns>
    public ICommonWindow Create(ICommonWindowBuilder builder)
    {
        builder.CreateInstance();

        builder.SetTexts();

        builder.SetButtonCommands();

        builder.SetBar();

        builder.SetUpdateCommand();

        return builder.window;
    }
}
