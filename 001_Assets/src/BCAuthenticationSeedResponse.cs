/// <summary>
/// Response type carrying a long field; ReadResponse reads no bytes and returns true.
/// </summary>
public class AuthenticationSeedResponse : ResponsePacket
{
  public AuthenticationSeedResponse.AuthenticationSeedInfo info;

  public override bool ReadResponse(BinaryInputStream response)
  {
    return true;
  }

  public struct AuthenticationSeedInfo
  {
    public long authentication;
  }
}
