/// <summary>
/// URLタイプのNPCが扱うデータ.
/// </summary>
public struct NPCUrlElement
{
    public int shopNo;
    public string url;
}
