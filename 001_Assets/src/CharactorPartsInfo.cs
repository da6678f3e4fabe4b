/// <summary>
/// Character part entry holding an id, name, sex code and resource path.
/// </summary>
public struct CharactorPartsInfo
{
    public int id;
    public string name;
    public int sex;
    public string resourcePath;
}
