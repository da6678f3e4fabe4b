/*
 * Runs the startup logo scene. Awake builds the background, the opening movie, the logo panel and
 * the loading window, and starts game-system initialisation. Start then fades in from black and
 * launches two coroutines. PlayBGM starts the title music once the asset and sound managers exist.
 * DeleteLogo waits for initialisation, lets the movie run until it ends or the skip button is
 * pressed, fades out and loads the next scene. The movieEnded flag is the shared state: the
 * play-end handler attached by OepningMovieLoadTask sets it, and DeleteLogo polls it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UGUI;

public class GameLogoScene : MonoBehaviour
{

	static readonly string TITLE_BGM_ASSET_PATH = "bgm/Prefab/001_BGM_TITLE";
	static readonly string SCENE_TITLE = "SceneTitle";
	static readonly string SCENE_CHARA_MAKING = "SceneCharaMaking";

	static readonly string TITLE_LOGO_SPRITE_NAME = "titlelogo";
	static readonly Vector3 TITLE_LOGO_SCALE = new Vector3(674, 176, 1);

	[SerializeField]
	float fadeTime = 1.5f;

	[SerializeField]
	AudioListener audioListener;

	static GameLogoScene instance;

	public static GameLogoScene Instance
	{
		get { return instance; }
	}

	public LoadingWindow LoadingWindow { get; private set; }

	public GameLogoPanel gameLogoPanel { get; private set; }
	public BackgroundPanel backgroundImage { get; private set; }

	OpeningMovie moviePlayer
	{
		get; set;
	}
	bool movieEnded
	{
		get; set;
	}



	void Awake()
	{
		instance = this;

		backgroundImage = BackgroundPanel.Create(CanvasManager.Layer.TouchPanel, Color.white, true);
		moviePlayer = OpeningMovie.Create();
		gameLogoPanel = GameLogoPanel.Create();
		LoadingWindow = LoadingWindow.Create();
		LoadingWindow.LogoNoDisplay();
		Application.targetFrameRate = 30;

		//  InitGameSystemTaskをここでCreateするのはイケていないけど、暫定対応
		CommonApi.InitGameSystemTask();
	}

	IEnumerator Start()
	{
		FadeView.instance.SetColor(Color.black);
		// With the default fadeTime of 1.5 the fade-in lasts 2.0 seconds, and the next steps wait
		// until the fade view reports idle.
		FadeView.instance.FadeIn(fadeTime + 0.5f);

		//フェードイン完了を待つ
		yield return new WaitUntil(() =>
			FadeView.instance.isIdle
		);

		var initGameSys = CommonApi.GetInitGameSystemTask();
		initGameSys.AllowShowDialog = true;

		// Both coroutines are started only after the fade-in has finished and dialogs have been
		// allowed on the init task.
		StartCoroutine(DeleteLogo());

		//  背景ムービーと共にBGMを再生
		StartCoroutine(PlayBGM());
	}

	IEnumerator PlayBGM()
	{
		yield return new WaitUntil(() =>
			AssetBundleManager.inst
		);
		yield return new WaitUntil(() =>
			SoundManager.inst
		);

		//  タイトルBGMを読み込んで流しておく
		AssetBundleManager.LoadResourceStart((name, obj) =>
		{
			if (obj)
			{
				var src = ((GameObject)obj).GetComponent<AudioSource>();

				//  タイトルBGMを登録
				SoundManager.inst.PlayBgm(src.clip);
			}
		}, TITLE_BGM_ASSET_PATH);

		//  ゲームシステム生成を待つ

		yield return new WaitUntil(() =>
			GameSystem.inst
		);

		//  音声リスナーを削除
		Destroy(audioListener);
	}

	public IEnumerator DeleteLogo()
	{
		var initGameSys = CommonApi.GetInitGameSystemTask();
		yield return new WaitWhile(() => !initGameSys.IsDoneInit);

		//  ロゴを削除
		if (LoadingWindow)
		{
			LoadingWindow.gameObject.SetActive(false);
		}

		moviePlayer.looping = false;
		// Cleared before the wait, so only a play-end reported after this point ends it.
		movieEnded = false;
		var doSkip = false;



		var skipPanel = GachaDirection.DirectionSkipPanel.Create(
			() =>
			{
				doSkip = true;
			},
			StringTable.GetStringTable(StringTable.TableData.GACHA_SKIP)
		);


		// Within this class movieEnded is only set true by the handler OepningMovieLoadTask
		// attaches; otherwise only the skip button ends this wait.
		yield return new WaitUntil(() => doSkip || movieEnded);

		//ムービーの上に表示されているスキップボタンを削除→フェードアウト開始
		Destroy(skipPanel.gameObject);
		// The skip panel is removed before the fade-out so it does not stay on screen during the
		// fade.
		yield return FadeView.instance.FadeOutTask(fadeTime);



		//ゲーム開始

		//キャラの数のフィールドが返ってきていない or キャラがいる or 制限中なら　タイトルへ
		if (!initGameSys.charaCount.HasValue || initGameSys.charaCount.Value > 0 || NetManager.inst.banLv >= 2)
		{
			//  タイトル読み込み
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_TITLE);
		}
		else
		{
			// キャラがいないなら
			//  キャラクタメイキング読み込み
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_CHARA_MAKING);
		}
	}

	public IEnumerator OepningMovieLoadTask()
	{
		yield return new WaitUntil(() =>
		{
			return moviePlayer && moviePlayer.loadedClip;
		});

		// Waits until moviePlayer exists and has a loaded clip before playing and hooking the end
		// event.
		moviePlayer.Play();
		moviePlayer.OnPlayEnd += () =>
		{
			movieEnded = true;
		};

		gameLogoPanel.MoveLogo();
	}

	void OnDestroy()
	{
		// Both objects are created in Awake and are destroyed together with this scene object.
		if (LoadingWindow)
		{
			Destroy(LoadingWindow.gameObject);
		}

		if (backgroundImage)
		{
			Destroy(backgroundImage.gameObject);
		}
	}
}
