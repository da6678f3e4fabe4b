/// <summary>
/// 入力ボタン記述子.
/// </summary>
public enum ControllerButtons
{
    /// <summary>
    /// Values count up from 0 in this order, so inserting one shifts every later value.
    /// </summary>
    LAS_BUTTON,
    RAS_BUTTON,
    BUTX,
    BUTY,
    BUTA,
    BUTB,
    UP,
    DOWN,
    LEFT,
    RIGHT,
    LEFTTOP,
    RIGHTTOP,
    LEFTTOP2,
    RIGHTTOP2,
    PAUSE
}
