namespace FurnitureControl
{
    /// <summary>
    /// 家具制御UIクライアントの構築手順（UIClientDirector が順に呼び出す）
    /// </summary>
    public interface UIClientBuilder
    {
        void CreateUIClient();
        void SetSelectFurnitureManager();
        void SetRemovalManager();
        void SetEditManager();
        void SetMoveManager();
        void SetWarehouseManager();
        void SetPlacementAccessoryManager();
        void SetStatusManager();
        void SetRotateAccessoryManager();
        UIClient GetUIClient();
    }
}
