namespace FurnitureControl
{
    public interface ISelectFurnitureManager
    {
    }
}
