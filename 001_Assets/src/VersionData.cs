/// <summary>
/// Version and host settings; the string fields start empty, while ApkUrl stays null unless set.
/// </summary>
public class VersionData
{
    public int Online;
    public VersionType Type;
    public int HostPort;
    public string ApkUrl;
    public string VersionMin = string.Empty;
    public string VersionCur = string.Empty;
    public string HostAddress = string.Empty;
    public string ResHostAddress = string.Empty;
}
