using UnityEngine;

/// <summary>
/// photonViewにPunRPCを登録できないので代理用クラスを作って登録する.
/// </summary>
public class PhotonRPCDelegator : Photon.MonoBehaviour
{
    /// <summary>
    /// ブロック登録.
    /// 1人が登録したらそのユーザーへのブロックが解除されるまで全員からのキックが防がれるので注意.
    /// </summary>
    /// <param name="userNo">ユーザー番号.</param>
    [PunRPC]
    public void AddBlockUser(int userNo)
    {
        VoiceChatManager.Instance.AddBlockUser(userNo);
    }

    /// <summary>
    /// ブロック解除.
    /// </summary>
    /// <param name="userNo">ユーザー番号.</param>
    [PunRPC]
    public void RemoveBlockUser(int userNo)
    {
        VoiceChatManager.Instance.RemoveBlockUser(userNo);
    }
}
