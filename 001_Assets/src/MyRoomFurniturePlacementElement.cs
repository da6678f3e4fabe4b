using UnityEngine;

public class MyRoomFurniturePlacementElement
{
    /// <summary>
    /// 部屋サイズ番号
    /// </summary>
    public int room_size_id;

    /// <summary>
    /// 配置カテゴリー
    /// </summary>
    public byte placement_category;

    /// <summary>
    /// 配置番号
    /// </summary>
    public int placement_no;

    /// <summary>
    /// 左下の座標
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// 回転
    /// </summary>
    public float angle;

    /// <summary>
    /// カメラ位置とターゲット位置
    /// </summary>
    public Vector3 camera_position;

    /// <summary>
    /// カメラ回転X
    /// </summary>
    public float camera_rotate_x;
}
