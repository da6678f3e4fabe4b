/// <summary>
/// Reads a single int authentication flag into a newly allocated info struct on each ReadResponse
/// call.
/// </summary>
public class AuthenticationCookieResponse : ResponsePacket
{
  public AuthenticationCookieResponse.AuthenticationCookieInfo info;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.info = new AuthenticationCookieResponse.AuthenticationCookieInfo();
    this.info.isAuthentication = response.ReadInt();
    return true;
  }

  public struct AuthenticationCookieInfo
  {
    public int isAuthentication;
  }
}
