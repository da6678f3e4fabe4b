/// <summary>
/// Platform codes, with None at zero as the default for unset fields.
/// </summary>
public enum AuthPlatformType : int
{
    None = 0,
    Android = 1,
    IPhone = 2,
}
