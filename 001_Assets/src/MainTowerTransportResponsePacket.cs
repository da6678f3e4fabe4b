

/// <summary>
/// Decodes the reply to a main tower transport request as one int status code stored in result.
/// </summary>
public class MainTowerTransportResponsePacket : ResponsePacket {

    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MainTowerTransportResponsePacket() : base() {
    }

    public override bool ReadResponse( BinaryInputStream response ) {
        this.result = ( ServerApiResult )response.ReadInt();
        return true;
    }
}
