/*
 * Holds one tutorial movie row: an id, a path, three integer conditions, and three paired
 * expression types and lines. The constructor creates both arrays at length 3 and fills them with
 * 0 and empty strings.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class AppTutorialMovieElement
{
    /// 表示自キャラセリフ種別
    public int[] expressionType;
    /// 表示自キャラセリフ
    public string[] expression;

    /// PATH
    public string     path;
    /// ID
    public int id;
    /// 放置レベル
    public int neglectLevel;
    /// 現象
    public int phenomenon;
    /// 未クリア
    public int notClear;

    public AppTutorialMovieElement()
    {
        id = 0;
        path = string.Empty;
        neglectLevel = 0;
        phenomenon = 0;
        notClear = 0;
        expressionType = new int[3];
        expression = new string[3];
        for (int i = 0; i < 3; i++)
        {
            expressionType[i] = 0;
            expression[i] = string.Empty;
        }
    }
}
