namespace UGUI {
    /// <summary>
    /// 表示時にアトラスから画像を読み込むボタン
    /// </summary>
    public interface ILoadImage {
        AtlasImage atlasImage { get; }
        string imageName { get; }
    }
}
