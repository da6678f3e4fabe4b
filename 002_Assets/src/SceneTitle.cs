/*
 * On start, places the object named MyPlayer at (0, 0, 32) and snaps its height with
 * CommonUtilBase.AdjustHeight. It then starts the title BGM unless that clip is already playing.
 */
using UnityEngine;


public class SceneTitle : MonoBehaviour
{
	private PlayerController myPlCtrl;

	void Start ()
	{
		myPlCtrl = GameObject.Find("MyPlayer").GetComponent<PlayerController>();
		myPlCtrl.transform.position = new Vector3(0f, 0f, 32f);	// 自分のカメラから見て右奥に表示
		var tempPos = myPlCtrl.transform.position;
		// The position is replaced only when AdjustHeight reports success; otherwise the player
		// stays at height 0.
		if(CommonUtilBase.AdjustHeight(ref tempPos, 100.0f) == true){
			myPlCtrl.transform.position = tempPos;
		}

		var sound = SoundManager.inst;
		// BGM再生
		if (sound.BgmAudioSource.clip == null || (sound.BgmAudioSource.clip.name != "001_BGM_TITLE"))
		{
			// Skipped when the current clip already has this name, so the BGM is not restarted. If
			// the callback's loaded object is null, the music is left unchanged.
			AssetBundleManager.LoadResourceStart((arg1, arg2) =>
			{
				if (arg2 != null)
				{
					var audio = ((GameObject)arg2).GetComponent<AudioSource>();
					sound.PlayBgm(audio.clip);
				}
			}
			, "bgm/Prefab/001_BGM_TITLE");
		}
	}
}
