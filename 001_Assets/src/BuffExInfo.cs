/// <summary>
/// Buff record holding server ids and remaining and elapsed seconds beside local end and start
/// times; an analog-stick direction enum numbered 0 to 7 follows.
/// </summary>
public struct BuffExInfo
{
    public int id;///< サーバーで管理するバフID
    public int time_end;///< 終了までの時間（秒で）
    public int time_use;///< 使用済みの時間（秒で）
    public int item_no;///< サーバー管理の呼び出した道具NO
    public int time_abs_end;///< 終了するローカル時間
    public int time_abs_use;///< 開始したローカル時間
    public int target_item_no;
    public long? target_item_uid;
}

public enum ControllerAnalogSticks
{
    LAS_UP = 0,
    LAS_DOWN,
    LAS_LEFT,
    LAS_RIGHT,
    RAS_UP,
    RAS_DOWN,
    RAS_LEFT,
    RAS_RIGHT,
};
