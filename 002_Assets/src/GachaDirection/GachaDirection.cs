/*
 * Runs the gacha presentation as a coroutine-driven component. Create builds it with gem data, a
 * preview pack and the screens to hide, and StartDirection or StartContinueDirection feeds a
 * purchase result into DirectionTask. That task picks a displayed rarity for each prize and
 * registers every needed asset path in resourcesTable with a null placeholder. It downloads those
 * assets while a rarity movie plays behind a tap-to-skip panel, then builds the result grid with
 * cloud, background and sound effects. EndDirectionTask or SleepDirectionTask tears the result
 * down, and OnDestroy unloads the assets and restores the scene sound and render settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Network;
using Network.Wolfram;
using PaidShop;
using UGUI;
using UnityEngine;
using UnityEngine.Events;

namespace GachaDirection
{
	/// <summary>
	/// ガチャ演出のマネージャークラス
	/// </summary>
	public class GachaDirection : MonoBehaviour
	{
		/// <summary>
		/// ガチャ演出の各OrderLayer
		/// </summary>
		public enum OrderLayer
		{
			/// <summary>
			/// Sorting orders for the parts of the presentation, all negative;
			/// SetCanvasSortingOrder and SetSortingOrder write them straight into
			/// Canvas.sortingOrder or Renderer.sortingOrder.
			/// </summary>
			BackgroundMap = -6,
			CloudEffect = -5,

			BackEffect = -4,

			Canvas = -3,

			FrontEffect = -2,
			FlashEffect = -1,
		}

		/// <summary>
		/// ガチャ演出の結果
		/// </summary>
		public enum Result
		{
			/// <summary>もう一回する</summary>
			OneMore = 0,
			/// <summary>閉じる</summary>
			Close = 1,
		}

		/// <summary>反転するレア度</summary>
		public const int forceReversal = -1;
		/// <summary>確定演出するレア度</summary>
		public const int forceRare = -1;

		/// <summary>ムービースキップフラグ</summary>
		public const int movieSkip = 0;
		/// <summary>演出回数する回数</summary>
		public const int times = 1;

		/// <summary>/// レアリティ: ノーマル/// </summary>
		public const int RarityN = 0;
		/// <summary>/// レアリティ: レア/// </summary>
		public const int RarityR = 1;
		/// <summary>/// レアリティ: スーパーレア/// </summary>
		public const int RaritySR = 2;

		/// <summary> デフォルトのクラウド待ち時間 </summary>
		public const float DefaultCloudWaitSec = 5.0f;
		/// <summary> デフォルトの演出待ち時間 </summary>
		public const float DefaultOpenWaitSec = 3.5f;
		/// <summary> デフォルトの反転演出待ち時間 </summary>
		public const float DefaultReversalOpenWaitSec = 4.6f;

		/// <summary>
		/// ガチャ演出初期化構造体
		/// </summary>
		public struct DispData
		{
			/// <summary>
			/// continueOk wires the one-more button, skipMovie skips the movie load and turns the
			/// fades white, and skipOpen is passed to the grid. Only when skipOpen and skipMovie
			/// are both set is the cloud wait skipped.
			/// </summary>
			public bool continueOk { get; set; }
			public bool gemOk { get; set; }
			public bool ticketOk { get; set; }
			public bool skipMovie { get; set; }
			public bool skipOpen { get; set; }
		}

		/// <summary>
		/// Calls to these Conditional methods are dropped unless DEV_BUILD_ONLY is defined.
		/// </summary>
		[Conditional("DEV_BUILD_ONLY")]
		private static void SetDebugValue(GachaPurchaseInfo info, ref DispData dispData) { }
		[Conditional("DEV_BUILD_ONLY")]
		private static void SetDebugValue(GachaProductObtain prize) { }

		/// <summary>ロードしたリソーステーブル</summary>
		private CompactDictionary<string, GameObject> resourcesTable { get; set; }
		/// <summary>ガチャ購入結果</summary>
		private GachaPurchaseInfo info { get; set; }
		/// <summary>背面黒画像</summary>
		private BackgroundPanel backgroundImage { get; set; }
		/// <summary>ムービー飛ばすパネル</summary>
		private DirectionSkipPanel movieWindow { get; set; }
		/// <summary>結果表示カード/作成</summary>
		private GachaDirectionGrid openWindow { get; set; }
		/// <summary>ムービー再生用クラス</summary>
		private MoviePlayerBase moviePlayer { get; set; }
		/// <summary>開く前のサウンドコンフィグ</summary>
		private Config.SoundConfig backupConfig { get; set; }
		/// <summary>リザルトシーンで流すBGMコンフィグ</summary>
		private Config.SoundConfig resultBGMConfig { get; set; }
		/// <summary>クラウド演出再生中に流すしょうもないサウンド</summary>
		private AudioSource cloudSe { get; set; }
		/// <summary>カードが出てくるときに流すしょうもないサウンド</summary>
		private AudioSource appearSe { get; set; }
		/// <summary>リザルトシーンで流すBGM再生用</summary>
		//note : おまけBGM設定全然触らせてくれないんで困った時用
		private AudioSource resultBGM { get; set; }
		/// <summary>演出終了後に戻す際のシーン情報</summary>
		private SceneRenderSettings backupRenderSetting { get; set; }

		/// <summary>
		/// 演出中かどうか
		/// </summary>
		/// <returns>演出中ならtrue そうでないならfalse</returns>
		public bool isDirectioning { get; private set; }

		/// <summary> もどるときのイベント </summary>
		public UnityEvent onClickClose { get; private set; }
		/// <summary> もう一回押したときのイベント </summary>
		public UnityEvent onClickOneMore { get; private set; }
		/// <summary> ジェム購入で押したときのイベント </summary>
		public UnityEvent onClickAddGem { get; private set; }
		/// <summary> KILLに遷移するときのイベント </summary>
		public UnityEvent onClickKill { get; private set; }

		/// <summary>
		/// Screens behind the presentation: a first run hides them (alpha 0, no raycasts), and
		/// EndDirectionTask brings them back.
		/// </summary>
		private CanvasGroup[] backWindows { get; set; }
		private GemData gemData { get; set; }
		private AvatarPreviewPack previewPack { get; set; }

		/// <summary>
		/// Passed on to the result grid when DirectionTask creates it.
		/// </summary>
		public Func<bool> isManagerBusy { private get; set; }

		/// <summary>
		/// ガチャ演出を立ち上げる
		/// </summary>
		/// <param name="gemData">ガチャ購入結果のジェム情報情報</param>
		/// <param name="previewPack">ガチャ購入結果の報酬情報</param>
		/// <returns>生成されたDirectionのインスタンス</returns>
		public static GachaDirection Create(GemData gemData, AvatarPreviewPack previewPack, CanvasGroup[] backWindows)
		{
			// AddComponent runs Awake at once, so the sound configs, events and movie player exist
			// before these fields are set; a run then starts with StartDirection.
			var obj = new GameObject("GachaDirection");
			var inst = obj.AddComponent<GachaDirection>();
			inst.backWindows = backWindows;
			inst.gemData = gemData;
			inst.previewPack = previewPack;
			return inst;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Awake()
		{
			this.resultBGMConfig = new Config.SoundConfig();
			this.backupConfig = new Config.SoundConfig();
			// Keeps the result BGM source's volume in step whenever this config reports a BGM
			// change; the source stays null until DirectionTask plays it.
			this.resultBGMConfig.bgmDataChanged += (mute, volume) =>
			{
				if(this.resultBGM)
				{
					this.resultBGM.volume = volume;
				}
			};
			this.onClickClose = new UnityEvent();
			this.onClickOneMore = new UnityEvent();
			this.onClickKill = new UnityEvent();
			this.onClickAddGem = new UnityEvent();
			this.moviePlayer = MoviePlayerBase.Create();
			this.resourcesTable = new CompactDictionary<string, GameObject>();
			// The render settings found here are re-applied in OnDestroy.
			this.backupRenderSetting = FindObjectOfType<SceneRenderSettings>();
			// Black full-screen backdrop, kept inactive until DirectionTask shows it behind the
			// movie.
			this.backgroundImage = BackgroundPanel.Create(UGUI.CanvasManager.Layer.SceneUI, Color.black, false);
			this.backgroundImage.gameObject.AddComponent<UGUI.IgnoreSafeArea>();
			this.backgroundImage.gameObject.SetActive(false);
		}

		/// <summary>
		/// 演出終了時の破棄処理
		/// </summary>
		private void OnDestroy()
		{
			// Every registered path is released from AssetBundleManager, since
			// DownloadResourceTask loads them with the AppQuit unload timing.
			if(this.resourcesTable != null && AssetBundleManager.inst)
			{
				foreach(var key in this.resourcesTable.Keys)
				{
					AssetBundleManager.inst.removeResource(key, true);
				}
				this.resourcesTable.Clear();
				this.resourcesTable = null;
			}
			if(this.backgroundImage)
			{
				Destroy(this.backgroundImage.gameObject);
			}
			if(this.moviePlayer)
			{
				Destroy(this.moviePlayer.gameObject);
			}
			DestroyResource();
			//Note: ガチャの演出ムービーがバックに表示されない。他画面に行って戻ってきたら表示される。その対処。
			SceneManager.inst.soundConfig.Load();
			if(this.backupRenderSetting)
			{
				this.backupRenderSetting.ToRenderSettings();
			}
		}

		///<summary>ジェム表示を更新する</summary>
		public void UpdateGem()
		{
			// Does nothing until DirectionTask has built the result grid.
			if(this.openWindow)
			{
				this.openWindow.frameArea.SetGem(this.gemData.gem, this.gemData.ticket);
			}
		}

		/// <summary>
		/// ガチャ演出を開始する
		/// </summary>
		/// <param name="info">ガチャ購入結果情報</param>
		/// <param name="dispData">ガチャ演出初期化情報</param>
		public void StartDirection(GachaPurchaseInfo info, DispData dispData)
		{
			this.info = info;
			StartCoroutine(this.DirectionTask(false, dispData));
		}

		/// <summary>
		/// ガチャもう一回した結果を表示する
		/// </summary>
		/// <param name="info">ガチャ購入結果情報</param>
		/// <param name="dispData">ガチャ演出初期化情報</param>
		public void StartContinueDirection(GachaPurchaseInfo info, DispData dispData)
		{
			this.info = info;
			StartCoroutine(this.DirectionTask(true, dispData));
		}

		/// <summary>
		/// ガチャ演出のメイン処理
		/// </summary>
		/// <param name="isContinue">1回目ならfalse、設定時はtrue</param>
		/// <param name="dispData">ガチャ演出初期化情報</param>
		/// <returns>ガチャ演出IEnumerator</returns>
		private IEnumerator DirectionTask(bool isContinue, DispData dispData)
		{
			// Stays true until EndDirectionTask finishes; SleepDirectionTask leaves it set.
			this.isDirectioning = true;
			// Only a first run fades out and hides backWindows; a continued run also skips the
			// scene BGM fade-out below.
			if(!isContinue)
			{
				// White when the movie is skipped, matching the white backdrop set below, and
				// black otherwise.
				UGUI.FadeView.instance.SetColor(dispData.skipMovie ? Color.white : Color.black);
				yield return UGUI.FadeView.instance.FadeOutTask();
				Array.ForEach(this.backWindows, window =>
				{
					window.alpha = 0.0f;
					window.blocksRaycasts = false;
				});
			}

			this.backgroundImage.color = dispData.skipMovie ? Color.white : Color.black;
			this.backgroundImage.gameObject.SetActive(true);
			// Lets one frame pass with the backdrop visible before the fade overlay is hidden.
			yield return null;

			UGUI.FadeView.instance.Hide();

			// Each prize's displayed rarity is fixed first, because the resource paths and the
			// movie depend on it. For example, one SR prize shown as R gives dispMaxRarity R
			// unless another prize shows SR.
			var dispMaxRarity = SetReversalRarity(this.info);
			RegistResourcePath(this.info, dispMaxRarity);

			// The downloads run in parallel with the movie load and playback, and they are awaited
			// only after the movie ends.
			var downloadCoroutine = StartCoroutine(this.DownloadResourceTask());

			bool videoReady = false;
			if(!dispData.skipMovie)
			{
				// videoReady stays false when the load fails or the movie is skipped, which makes
				// the wait below end at once.
				yield return this.moviePlayer.Load(dest =>
				{
					videoReady = dest;
				}, GetMoviePath(dispMaxRarity));
			}

			if(!isContinue)
			{
				yield return FadeBGM(SceneManager.inst.soundConfig, SceneManager.inst.soundConfig.bgmVolume, 0.0f);
			}

			bool nextFlag = false;
			// A tap sets the shared local nextFlag. The same variable is reused for the cloud wait
			// below, so a tap during the cloud also cuts it short.
			this.movieWindow = DirectionSkipPanel.Create(() => { nextFlag = true; });

			// 万一ムービーの読み込みに失敗したら次へ
			if(videoReady)
			{
				this.moviePlayer.OnPlayEnd = () => { nextFlag = true; };
				this.moviePlayer.Play();
				this.moviePlayer.SetVolume(this.backupConfig.isMuteBgm, this.backupConfig.bgmVolume);
			}
			yield return new WaitUntil(() => (!videoReady || nextFlag));

			yield return downloadCoroutine;

			//演出

			var cloudWaitSec = DefaultCloudWaitSec;

			// OnPlayEnd is cleared so the movie can no longer set nextFlag once that flag is
			// reused for the cloud wait.
			this.moviePlayer.OnPlayEnd = null;
			this.moviePlayer.Stop();
			this.moviePlayer.Unload();
			this.backgroundImage.gameObject.SetActive(false);

			//背景
			this.openWindow = GachaDirectionGrid.Create(this.resourcesTable, this.previewPack, gemData, dispData);
			this.openWindow.isManagerBusy = this.isManagerBusy;
			this.openWindow.frameArea.onClickAddGem.AddListener(this.onClickAddGem.Invoke);
			this.openWindow.onClickClose.AddListener(this.onClickClose.Invoke);
			if(dispData.continueOk)
			{
				this.openWindow.onClickContinue.AddListener(this.onClickOneMore.Invoke);
			}

			// クラウド
			this.openWindow.cloudEffect = InstantiateFromResourceTable(GetCloudEffectPath(dispMaxRarity));
			// The cloud length comes from an EventTime on the effect, falling back to 5 seconds
			// when the effect or its EventTime is missing.
			cloudWaitSec = GetEventTime(this.openWindow.cloudEffect, DefaultCloudWaitSec);
			this.cloudSe = PlayAudio(GetCloudSE(dispMaxRarity), SceneManager.inst.uiSoundConfig.isMuteUi, SceneManager.inst.uiSoundConfig.uiVolume);

			//背景エフェクト
			this.openWindow.backgroundObject = InstantiateFromResourceTable(GetResultBackMoviePath(dispMaxRarity));

			// Starts true only when both skip flags are set, so the loop below is skipped and the
			// cloud is shortened; otherwise a tap on the skip panel ends the loop.
			nextFlag = dispData.skipOpen && dispData.skipMovie;

			//カード
			while(!nextFlag && cloudWaitSec > 0.0f)
			{
				yield return null;
				cloudWaitSec -= Time.deltaTime;
			}
			// Time left means the wait was cut short, so the cloud animations are shortened via
			// CommonUtil.SeekToAnimations and the cloud sound is stopped before one more frame
			// passes.
			if(cloudWaitSec > 0.0f)
			{
				//アニメ時間短縮
				if(this.openWindow.cloudEffect)
				{
					CommonUtil.SeekToAnimations(this.openWindow.cloudEffect.GetComponentsInChildren<Animation>(true), null);
				}
				if(this.cloudSe)
				{
					this.cloudSe.Stop();
				}
				yield return null;
			}

			// The skip panel is destroyed only here, after its tap has served both the movie and
			// the cloud wait.
			if(this.movieWindow)
			{
				Destroy(this.movieWindow.gameObject);
			}
			this.openWindow.SetInfo(this.info, dispData.skipOpen);
			// 出現時SE
			this.resultBGMConfig.Load();
			this.appearSe = PlayAudio(GetAppearSE(dispMaxRarity), SceneManager.inst.uiSoundConfig.isMuteUi, SceneManager.inst.uiSoundConfig.uiVolume);
			// A null source, whether muted or not loaded, ends this wait at once.
			yield return new WaitWhile(() => (this.appearSe && this.appearSe.isPlaying));
			// The grid may be gone by now, for example if EndDirectionTask ran during the wait,
			// and then no result BGM starts.
			if(this.openWindow)
			{
				// 結果画面BGM
				this.resultBGM = PlayAudio(GetResultBGM(dispMaxRarity), this.resultBGMConfig.isMuteBgm, this.resultBGMConfig.bgmVolume);
			}
		}

		/// <summary>
		/// ロードしたリソースを破棄する
		/// </summary>
		private void DestroyResource()
		{
			// Each object is destroyed and its reference nulled, so a second call from OnDestroy
			// finds nothing left to destroy.
			if(this.movieWindow)
			{
				Destroy(this.movieWindow.gameObject);
				this.movieWindow = null;
			}
			if(this.openWindow)
			{
				Destroy(this.openWindow.gameObject);
				this.openWindow = null;
			}
			if(this.resultBGM)
			{
				Destroy(this.resultBGM.gameObject);
				this.resultBGM = null;
			}
			if(this.cloudSe)
			{
				Destroy(this.cloudSe.gameObject);
				this.cloudSe = null;
			}
			if(this.appearSe)
			{
				Destroy(this.appearSe.gameObject);
				this.appearSe = null;
			}
		}

		/// <summary>
		/// リソースをプリハブからインスタンス化し、返す
		/// </summary>
		/// <param name="resourceTableKey">生成するリソースのキー</param>
		/// <returns>生成したリソース、リソースが読み込まれていないならnull</returns>
		private GameObject InstantiateFromResourceTable(string resourceTableKey)
		{
			// Values stay null until DownloadResourceTask stores the loaded prefab, so an unloaded
			// or empty path yields null instead of an instance.
			var resourceObj = this.resourcesTable[resourceTableKey];
			if(!resourceObj)
			{
				return null;
			}
			return Instantiate(resourceObj);
		}

		/// <summary>
		/// ガチャ演出結果待ちの終了処理
		/// </summary>
		/// <returns>ガチャ演出終了処理IEnumerator</returns>
		public IEnumerator EndDirectionTask()
		{
			// Listeners are removed first so no grid button fires during the fade-out.
			if(this.openWindow)
			{
				this.openWindow.frameArea.onClickAddGem.RemoveAllListeners();
				this.openWindow.onClickClose.RemoveAllListeners();
				this.openWindow.onClickContinue.RemoveAllListeners();
			}
			// The result BGM fade runs alongside the screen fade-out, and both finish before the
			// screens behind are restored.
			var fadeTask = StartCoroutine(FadeBGM(this.resultBGMConfig, this.resultBGMConfig.bgmVolume, 0.0f));
			yield return UGUI.FadeView.instance.FadeOutTask();
			yield return fadeTask;
			Array.ForEach(this.backWindows, window =>
			{
				window.alpha = 1.0f;
				window.blocksRaycasts = true;
			});
			DestroyResource();
			// The scene BGM, faded to 0 at the start of a first run, fades back up to
			// backupConfig's volume while the screen fades in.
			fadeTask = StartCoroutine(FadeBGM(SceneManager.inst.soundConfig, SceneManager.inst.soundConfig.bgmVolume, this.backupConfig.bgmVolume));
			yield return UGUI.FadeView.instance.FadeInTask();
			yield return fadeTask;
			this.isDirectioning = false;
		}

		public IEnumerator SleepDirectionTask()
		{
			// The same teardown as EndDirectionTask, but without restoring backWindows, the BGM or
			// the fade-in; isDirectioning stays true.
			if(this.openWindow)
			{
				this.openWindow.frameArea.onClickAddGem.RemoveAllListeners();
				this.openWindow.onClickClose.RemoveAllListeners();
				this.openWindow.onClickContinue.RemoveAllListeners();
			}
			yield return UGUI.FadeView.instance.FadeOutTask();
			DestroyResource();
		}



		/// <summary>
		/// <para>名前で指定したサウンドリソースの再生を開始する。</para>
		/// <para>再生時間を返さないのは、再生中にマップを消すことがあるのでnullRefを避けるため。</para>
		/// </summary>
		/// <param name="name">再生サウンド名</param>
		/// <param name="mute">ミュートするならtrue</param>
		/// <param name="volume">ボリューム</param>
		/// <returns>生成したオブジェクトのAudioSurceのリファレンス 生成してないならnull</returns>
		private AudioSource PlayAudio(string name, bool mute, float volume)
		{
			// Muted sound getters return an empty path that downloads skip, so the table holds
			// null, nothing plays and null is returned.
			var instObj = InstantiateFromResourceTable(name);
			if(instObj)
			{
				var source = instObj.GetComponent<AudioSource>();
				source.mute = mute;
				source.volume = volume;
				source.Play();
				return source;
			}
			return null;
		}

		/// <summary>
		/// BGMフェードアウトのCoroutine
		/// </summary>
		/// <param name="soundConfig">対象サウンドコンフィグ</param>
		/// <param name="start">フェードする前の音量</param>
		/// <param name="end">フェードした後の音量</param>
		/// <param name="duration">フェードにかかる時間</param>
		/// <returns>フェードのCoroutine</returns>
		private IEnumerator FadeBGM(Config.SoundConfig soundConfig, float start, float end, float duration = 0.4f)
		{
			// Interpolates by frame time; Mathf.Lerp clamps its factor, so an overshooting last
			// frame still gives end. For example, 0.4 s at 0.1 s per frame steps 25, 50, 75 and
			// 100 percent of the way, and the last line pins the exact end value.
			var time = 0.0f;
			while(time <= duration)
			{
				time += Time.deltaTime;
				soundConfig.bgmVolume = Mathf.Lerp(start, end, time / duration);
				yield return null;
			}
			soundConfig.bgmVolume = end;
		}

		private int SetReversalRarity(GachaPurchaseInfo info)
		{
			// Starts at RarityN, so an empty prize list yields N; each prize's dispRare is written
			// back onto the prize.
			var maxRarity = 0;
			for(var i = 0; i < info.gacha_prize.Count; i++)
			{
				var prize = info.gacha_prize[i];
				prize.dispRare = GetDispRare(prize.rare);
				maxRarity = Mathf.Max(maxRarity, prize.dispRare);
			}
			return maxRarity;
		}

		/// <summary>
		/// リソースパスをリソーステーブルに登録する
		/// </summary>
		/// <param name="info">ガチャ購入結果情報</param>
		/// <param name="dispMaxRarity">高演出状態のレアリティ</param>
		private void RegistResourcePath(GachaPurchaseInfo info, int dispMaxRarity)
		{
			for(var i = 0; i < info.gacha_prize.Count; i++)
			{
				var prize = info.gacha_prize[i];
				// AddUnique keeps an already loaded prefab from being reset to null; a null value
				// marks a path still to be downloaded.
				this.resourcesTable.AddUnique(GetBacksideEffectPath(prize.dispRare), null);
				this.resourcesTable.AddUnique(GetFlashEffectPath(prize.rare, prize.dispRare), null);
				this.resourcesTable.AddUnique(GetOpenEffectPath(prize.rare, prize.dispRare), null);
				this.resourcesTable.AddUnique(GetOpenSE(prize.rare, prize.dispRare), null);
				// A prize shown below its real rarity also needs the reversal backside effect.
				if(prize.dispRare != prize.rare)
				{
					this.resourcesTable.AddUnique(GetReversalBacksideEffectPath(prize.dispRare), null);
				}

			}
			// The shared effects and sounds are chosen by the highest displayed rarity.
			this.resourcesTable.AddUnique(GetResultBackMoviePath(dispMaxRarity), null);
			this.resourcesTable.AddUnique(GetCloudEffectPath(dispMaxRarity), null);
			this.resourcesTable.AddUnique(GetCloudSE(dispMaxRarity), null);
			this.resourcesTable.AddUnique(GetAppearSE(dispMaxRarity), null);
			this.resourcesTable.AddUnique(GetResultBGM(dispMaxRarity), null);
		}

		/// <summary>
		/// リソーステーブルにあるリソースのAssetBundleManagerのダウンロード待ちを開始する
		/// </summary>
		/// <returns>プリロードのコルーチン</returns>
		public IEnumerator StartPreloadResource()
		{
			// A later DirectionTask download skips the entries this has already loaded.
			var list = GetPreLoadPathList();
			for(var i = 0; i < list.Count; i++)
			{
				this.resourcesTable.AddUnique(list[i], null);
			}
			yield return DownloadResourceTask();
		}

		/// <summary>
		/// リソーステーブルにあるリソースのAssetBundleManagerのダウンロード待ちを開始する
		/// </summary>
		/// <returns>ロードのcorutine</returns>
		private IEnumerator DownloadResourceTask()
		{
			// Empty paths and loaded entries are skipped. All loads start at once and are then
			// awaited one by one, so the task ends when the slowest load finishes.
			var taskList = new List<Coroutine>();
			foreach(var resource in this.resourcesTable) // dictionary表現がつらい
			{
				var path = resource.Key;
				if(String.IsNullOrEmpty(path) || resource.Value)
				{
					continue;
				}
				taskList.Add(
					AssetBundleManager.LoadResourceStart((error, obj) =>
					{
						// Checks that the component still exists and that the load returned an
						// object; a failed load leaves the entry null.
						if(this && obj)
						{
							this.resourcesTable[path] = (GameObject)obj;
						}
					}, path, AssetBundleManager.UnloadTiming.AppQuit, AssetBundleManager.LOAD_PRIORITY.HIGH)
				);
			}
			foreach(var task in taskList)
			{
				yield return task;
			}
		}

		// 結果系リソースのリソースパスリスト
		public static string GetMoviePath(int rarity)
		{
			// Unknown rarities fall through default to the N path, as in the other rarity switches
			// below.
			switch(rarity)
			{
				default:
				case RarityN:	return "movie/AVA_GACYA_N/AVA_GACYA_N";
				case RarityR:	return "movie/AVA_GACYA_R/AVA_GACYA_R";
				case RaritySR:	return "movie/AVA_GACYA_SR/AVA_GACYA_SR";
			}
		}

		public static string GetBacksideEffectPath(int rarity)
		{
			switch(rarity)
			{
				default:
				case RarityN:	return "effect/efc_gacya/pe_roop_n_01";
				case RarityR:	return "effect/efc_gacya/pe_roop_r_01";
				case RaritySR: return "effect/efc_gacya/pe_roop_sr_01";
			}
		}

		public static string GetReversalBacksideEffectPath(int dispRarity)
		{
			return "effect/efc_gacya/pe_roop_sr_02";
		}

		public static string GetOpenEffectPath(int rarity, int dispRarity)
		{
			if(rarity != dispRarity)
			{
				switch(dispRarity)
				{
					default:
					case RarityN:	return "effect/efc_gacya/pe_op_n_02";
					case RarityR:	return "effect/efc_gacya/pe_op_n_02";
				}
			}
			switch(rarity)
			{
				default:
				case RarityN:	return "effect/efc_gacya/pe_op_n_01";
				case RarityR:	return "effect/efc_gacya/pe_op_r_01";
				case RaritySR:	return "effect/efc_gacya/pe_op_sr_01";
			}
		}

		public static string GetFlashEffectPath(int rarity, int dispRarity)
		{
			if(rarity == dispRarity)
			{
				return "effect/efc_gacya/pe_op_white_01";
			}
			else
			{
				return "effect/efc_gacya/pe_op_white_02";
			}
		}

		public static string GetCloudEffectPath(int rarity)
		{
			return "effect/efc_gacya/pe_cloud";
		}

		public static string GetResultBackMoviePath(int rarity)
		{
			return "map/GC0001/map_gc0001_prefab";
		}

		public static string GetCloudSE(int rarity)
		{
			if(SceneManager.inst.uiSoundConfig.isMuteUi)
			{
				return String.Empty;
			}
			return "Sound/120_SYS_GACHA_CLOUD";
		}

		public static string GetAppearSE(int rarity)
		{
			if(SceneManager.inst.uiSoundConfig.isMuteUi)
			{
				return String.Empty;
			}
			return "Sound/119_SYS_GACHA_APPEAR";
		}

		public static string GetOpenSE(int rarity, int dispRarity)
		{
			if(SceneManager.inst.uiSoundConfig.isMuteUi)
			{
				return String.Empty;
			}
			if(rarity != dispRarity)
			{
				return "Sound/122_SYS_GACHA_OPNE2";
			}
			return "Sound/121_SYS_GACHA_OPNE1";
		}

		public static string GetResultBGM(int rarity)
		{
			if(SceneManager.inst.soundConfig.isMuteBgm)
			{
				return String.Empty;
			}
			return "bgm/Prefab/801_BGM_GACHA_RESULT";
		}

		// 事前ロードリスト
		public static List<string> GetPreLoadPathList()
		{
			var mUi = SceneManager.inst.uiSoundConfig.isMuteUi;
			var mBgm = SceneManager.inst.soundConfig.isMuteBgm;
			// Covers the N, R and SR paths plus the paths for an SR shown as N; muted sounds add
			// an empty path, which downloads skip.
			var list = new List<string>();

			//ロードしない場合・・・通常dispで大丈夫だと思う
			list.AddUnique(GetResultBackMoviePath(RarityN));
			list.AddUnique(GetCloudEffectPath(RarityN));
			list.AddUnique(GetOpenEffectPath(RarityN, RarityN));
			list.AddUnique(GetOpenEffectPath(RarityR, RarityR));
			list.AddUnique(GetOpenEffectPath(RaritySR, RaritySR));
			list.AddUnique(GetFlashEffectPath(RarityN, RarityN));
			list.AddUnique(GetBacksideEffectPath(RarityN));
			list.AddUnique(GetBacksideEffectPath(RarityR));
			list.AddUnique(GetBacksideEffectPath(RaritySR));
			list.AddUnique(GetReversalBacksideEffectPath(RarityN));
			list.AddUnique(GetFlashEffectPath(RaritySR, RarityN));
			list.AddUnique(GetOpenEffectPath(RaritySR, RarityN));
			list.AddUnique(GetCloudSE(RarityN));
			list.AddUnique(GetOpenSE(RarityN, RarityN));
			list.AddUnique(GetOpenSE(RaritySR, RarityN));
			list.AddUnique(GetResultBGM(RarityN));
			return list;
		}

		/// <summary>
		/// Gives a one-second name delay only for prizes whose displayed rarity differs from their
		/// real one.
		/// </summary>
		public static float GetNameDispWait(int rarity, int dispRarity)
		{
			return rarity == dispRarity ? 0.0f : 1.0f;
		}

		/// <summary>
		/// Only SR prizes can be shown lower. With Random.value in [0,1], a value below 0.08 shows
		/// N, below 0.23 shows R and anything else shows SR, about 8%, 15% and 77%; for example,
		/// 0.1 gives R.
		/// </summary>
		public static int GetDispRare(int rarity)
		{
			if(rarity != RaritySR)
			{
				return rarity;
			}
			var dispRandom = UnityEngine.Random.value;
			var norminalMiterPresent = 0.08f; //変異のレアアップ確率パーセント
			var rarminalMiterPresent = norminalMiterPresent + 0.15f; //変異+希少種のレアアップ確率パーセント

			if(dispRandom < norminalMiterPresent)
			{
				return RarityN;
			}
			else if(dispRandom < rarminalMiterPresent)
			{
				return RarityR;
			}
			return rarity;
		}


		//Sorting Order
		public static void SetCanvasSortingOrder(GameObject obj, OrderLayer layer)
		{
			if(obj)
			{
				var canvas = obj.GetComponent<Canvas>();
				// A nested Canvas uses its own sortingOrder only with overrideSorting on; obj is
				// expected to carry a Canvas.
				canvas.overrideSorting = true;
				canvas.sortingOrder = (int)layer;
			}
		}

		public static void SetSortingOrder(GameObject obj, OrderLayer layer)
		{
			SetSortingOrder(obj, (int)layer);
		}

		/// <summary>
		/// Applies the order to every Renderer under obj, including inactive ones.
		/// </summary>
		public static void SetSortingOrder(GameObject obj, int layer)
		{
			if(obj)
			{
				var renderers = obj.GetComponentsInChildren<Renderer>(true);
				for(var i = 0; i < renderers.Length; i++)
				{
					renderers[i].sortingOrder = layer;
				}
			}
		}

		/// <summary>
		/// エフェクトのイベントタイムを返す
		/// </summary>
		/// <param name="gameObject">対象ゲームオブジェクト</param>
		/// <param name="defaultTime">見つからなかったとき/key指定時に探していたものが見つからなかったときに使うデフォルト値</param>
		/// <param name="key">探す対象キー 指定なしなら最初に見つかったもの</param>
		/// <returns>イベントタイム defaultTime見つからないとき</returns>
		/// <see cref="EventTime"/>
		public static float GetEventTime(GameObject gameObject, float defaultTime, string key = null)
		{
			// Uses the first EventTime in the object or its children. Without a key it takes the
			// first element, with a key the first element whose name matches; otherwise, including
			// for an empty list, it returns defaultTime.
			var time = defaultTime;
			if(!gameObject)
			{
				return time;
			}
			var eventTime = gameObject.GetComponentInChildren<EventTime>();
			if(!eventTime)
			{
				return time;
			}
			var elements = eventTime.eventElements;
			for(var i = 0; i < elements.Length; i++)
			{
				if(String.IsNullOrEmpty(key) || elements[i].name == key)
				{
					time = elements[i].time;
					break;
				}
			}
			return time;
		}
	}

	/// <summary>
	/// Dictionaryの拡張
	/// </summary>
	public static class DictionaryExtension
	{
		/// <summary>
		/// Returns false and keeps the existing value when the key is present, and true after
		/// adding.
		/// </summary>
		public static bool AddUnique<TKey, TValue>(this CompactDictionary<TKey, TValue> dic, TKey key, TValue value)
		{
			if(dic.ContainsKey(key))
			{
				return false;
			}
			dic[key] = value;
			return true;
		}
	}

	/// <summary>
	/// Listの拡張
	/// </summary>
	public static class ListExtension
	{
		/// <summary>
		/// The same rule for lists, using a linear Contains check.
		/// </summary>
		public static bool AddUnique<T>(this List<T> dic, T value)
		{
			if(dic.Contains(value))
			{
				return false;
			}
			dic.Add(value);
			return true;
		}
	}
}
