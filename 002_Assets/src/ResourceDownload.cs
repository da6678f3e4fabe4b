using System.Collections;
using UnityEngine;

/// <summary>
/// タイトルのリソースダウンロード
/// 起動時に始めたアセットバンドルの一括ダウンロード(DownloadAssetBundle)が終わるまで接続中を表示して待つ
/// </summary>
public class ResourceDownload : MonoBehaviour
{
    public static ResourceDownload Create()
    {
        return new GameObject("ResourceDownload").AddComponent<ResourceDownload>();
    }

    private IEnumerator Start()
    {
        var download = SceneManager.dlAssetBundle;
        if (download != null && !download.IsDoneForAll)
        {
            CommonUtilBase.CreateConnectDialog();
            while (download != null && !download.IsDoneForAll)
            {
                yield return null;
            }
            CommonUtilBase.DeleteConnectDialog();
        }
        Destroy(gameObject);
    }
}
