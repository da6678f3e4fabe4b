/*
 * Keeps a single PluginReceiver on a GameObject that survives scene loads, created on first use
 * through Create. SetScreenRotation turns a text message into a screen orientation setting.
 */
using UnityEngine;

public class PluginReceiver : MonoBehaviour
{
	//自身
	private static PluginReceiver inst = null;

	/// <summary>
	/// インスタンスを生成
	/// </summary>
	/// <returns>
	/// 生成したインスタンス
	/// </returns>
	public static PluginReceiver Create()
	{
		//インスタンスを生成していなければ
		if ( inst == null )
		{
			//GameObjectを生成,コンポーネントを追加
			GameObject obj = new GameObject( "PluginReceiver", typeof( PluginReceiver ) );

			//Sceneを跨いでも破棄しない
			DontDestroyOnLoad( obj );

			// The component was already added by the GameObject constructor's type list, so this
			// call only fetches it.
			PluginReceiver plugInst = obj.GetComponent<PluginReceiver>();
			
			inst = plugInst;
		}

		return inst;
	}
    /// <summary>
    /// 画面回転
    /// </summary>
    /// <param name="message"></param>
    void SetScreenRotation(string message)
    {
         // TryParse overwrites result with 0 on failure, so only text that parses to 1 selects
         // AutoRotation. Anything else, including unparseable text, locks the screen to
         // LandscapeLeft.
         int result = 1;

        int.TryParse(message, out result);

		if(result == 1)
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}
		else
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}
}
