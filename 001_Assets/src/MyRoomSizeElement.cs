using UnityEngine;
using System;

public class MyRoomSizeElement
{
    /// <summary>
    /// 番号
    /// </summary>
    public int id;

    /// <summary>
    /// モデルのファイルパスの接尾辞
    /// </summary>
    public string suffix;

    /// <summary>
    /// グリッドの数X
    /// </summary>
    public int grid_count_x;

    /// <summary>
    /// グリッドの数Y
    /// </summary>
    public int grid_count_y;

    /// <summary>
    /// グリッドのサイズ
    /// </summary>
    public float grid_size;

    /// <summary>
    /// 最初のグリッドのワールド座標
    /// </summary>
    public Vector3 first_grid_position;

    /// <summary>
    /// 置換対象の文字列
    /// </summary>
    public string replace_target;

    /// <summary>
    /// 置換文字列
    /// </summary>
    public string replace_string;

    /// <summary>
    /// 部屋全体の着せ替え_天井のプレビューID
    /// </summary>
    public int ceiling_preview_id;

    /// <summary>
    /// 部屋全体の着せ替え_壁のプレビューID
    /// </summary>
    public int wall_preview_id;

    /// <summary>
    /// 部屋全体の着せ替え_床のプレビューID
    /// </summary>
    public int floor_preview_id;

    /// <summary>
    /// リソースパスを取得
    /// </summary>
    /// <param name="furniture">配置できるアイテム情報</param>
    /// <returns>リソースパス</returns>
    public string GetResourcePath(FurnitureElement furniture)
    {
        if (null == furniture)
        {
            return string.Empty;
        }

        var path = furniture.resource_path;

        if (furniture.is_pattern)
        {
            if (!string.IsNullOrEmpty(this.replace_target))
            {
                path = path.Replace(this.replace_target, this.replace_string);
            }

            path = path + this.suffix;
        }

        return path;
    }

    /// <summary>
    /// プレビュー設定を取得
    /// </summary>
    /// <param name="furniture">配置できるアイテム情報</param>
    /// <returns>プレビュー設定</returns>
    public PreviewSettingElement GetPreviewSetting(FurnitureElement furniture)
    {
        var preview_id = furniture.preview_id;

        var kind = furniture.type_category;

        if ((kind & 1) > 0)
        {
            preview_id = ceiling_preview_id;
        }
        else if ((kind & 4) > 0)
        {
            preview_id = wall_preview_id;
        }
        else if ((kind & 32) > 0)
        {
            preview_id = floor_preview_id;
        }

        return GlobalResources.instance.previewSettingData.Find(preview_id);
    }
}
