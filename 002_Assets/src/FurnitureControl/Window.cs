namespace FurnitureControl
{
    /// <summary>
    /// 家具制御のウィンドウ種別（WindowFactory.CreateWindow に渡す番号）
    /// </summary>
    public enum Window
    {
        FurnitureEdit_Top,
        FurnitureEdit_MoveWindow,
        FurnitureEdit_ReturnWindow,
        FurnitureEdit_ReturnEndWindow,
        FurnitureEdit_PlacementWindow,
        FurnitureEdit_FurnitureChoiceWindow,
        FurnitureEdit_PlacementLimitWindow,
    }
}
