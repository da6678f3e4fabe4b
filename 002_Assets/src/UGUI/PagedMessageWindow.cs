using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using UnityEngine.UI;

namespace UGUI
{
	public class PagedMessageWindow : UIPanel
	{
		private static readonly string CONST_BGM_VOLUME_CUT_RATE = "ConversationWindowBGMVolumeCutRate";
		private static readonly string CONST_BGM_VOLUME_FADE_TIME = "ConversationWindowBGMVolumeFadeTime";
		private static readonly string UI_PATH = "UGUI/PagedMessageWindow/PagedMessageWindow";
		private const float FADE_TIME = 0.5f;
		private static readonly string NAME_TEXT_COLOR = "<color=#3A3535FF>";
		private static readonly string NEXT_TAG = "<next>";
		private static readonly string EMPTY_TAG = "<Empty>";
		private static readonly string PLAYER_NAME_TAG = "<pcname>";
		private static readonly string TAG_HEAD = "<";
		private static readonly string TAG_BOTTOM = ">";
		private static readonly string MALE_TAG_DIST = "m=";
		private static readonly string FEMALE_TAG_DIST = "f=";
		private static readonly string IMAGE_TAG_DIST = "Image/";
		private static readonly string SOUND_TAG_DIST = "Sound/";
		private static readonly string NPC_NAME_TAG_DIST = "Name/";
		private static readonly string REGEX_PATTERN_MALE = string.Format("\\{0}{1}(.*?)\\{2}", TAG_HEAD, MALE_TAG_DIST, TAG_BOTTOM);
		private static readonly string REGEX_PATTERN_FEMALE = string.Format("\\{0}{1}(.*?)\\{2}", TAG_HEAD, FEMALE_TAG_DIST, TAG_BOTTOM);

		[SerializeField]
		private AudioSource audioSource;
		[SerializeField]
		private Image canvasImage;
		[SerializeField]
		private Text messageText;
		[SerializeField]
		private Image nextArrowImage;
		[SerializeField]
		private Text npcNameText;
		[SerializeField]
		private Button backGroundButton;
		[SerializeField]
		private Button skipButton;

		private static PagedMessageWindow instance;

		private float waitSeconds;
		private Action callBack;
		private string[] messageArray;
		private string defaultNpcName;

		private struct Cell
		{
			public string message;
			public string npcName;
			public string imagePath;
			public string soundPath;
			public bool isEmpty;

			public Cell(string _message, string _npcName, string _imagePath, string _soundPath, bool _isEmpty)
			{
				message = _message;
				npcName = _npcName;
				imagePath = _imagePath;
				soundPath = _soundPath;
				isEmpty = _isEmpty;
			}
		}

		private List<Cell> cellList;
		private Dictionary<string, Sprite> spriteDictionary;
		private int nowPage;
		private int maxPageNum;
		private string currectImagePath;
		private uTools.TweenAlpha tweenImage;
		private bool isImageDrew;
		private bool isInit;

		private Coroutine fadeBGMCoroutine;
		private float bgmInitVolume;
		private float bgmVolumeFadeTime;

		private Config.UISoundConfig _soundConfig;
		private Config.UISoundConfig soundConfig
		{
			get
			{
				if (_soundConfig == null && GameSystem.inst)
				{
					_soundConfig = SceneManager.inst.uiSoundConfig;
				}
				return _soundConfig;
			}
		}

		public static PagedMessageWindow Create(Action callBack)
		{
			return PagedMessageWindow.Create(callBack, 0f);
		}

		public static PagedMessageWindow Create(float waitSeconds)
		{
			return PagedMessageWindow.Create(null, waitSeconds);
		}

		public static PagedMessageWindow Create(Action callBack = null, float waitSeconds = 0f)
		{
			// すでに存在していればデストロイして再生成
			if(PagedMessageWindow.instance)
			{
				if (GameSystem.inst && PagedMessageWindow.instance.fadeBGMCoroutine != null)
				{
					PagedMessageWindow.instance.StopCoroutine(PagedMessageWindow.instance.fadeBGMCoroutine);
					SceneManager.inst.soundConfig.bgmVolume = PagedMessageWindow.instance.bgmInitVolume;
				}
				PagedMessageWindow.instance.CloseTask();
			}

			PagedMessageWindow.instance = UIUtil.CreatePanelUI<PagedMessageWindow>(UI_PATH, CanvasManager.Layer.Overlay);
			PagedMessageWindow.instance.callBack = callBack;
			PagedMessageWindow.instance.waitSeconds = waitSeconds;
			return PagedMessageWindow.instance;
		}

		void Awake()
		{
			cellList = new List<Cell>();
			spriteDictionary = new Dictionary<string, Sprite>();
			UISoundManager.PlaySound(UISoundManager.SoundType.NpcText);
		}

		public void SetMessageInfo(string msg)
		{
			SetMessageInfo(msg, null);
		}

		public void SetMessageInfo(string msg, string npcName)
		{
			isInit = false;
			if (string.IsNullOrEmpty(msg))
			{
				DestroyWindow();
				return;
			}

			msg = UIUtil.GetModifiedMessage(msg);
			messageArray = msg.Split(new string[] { NEXT_TAG }, StringSplitOptions.None);
			defaultNpcName = npcName;
			StartCoroutine(InitSetting());
		}

		private IEnumerator InitSetting()
		{
			nowPage = 0;
			currectImagePath = string.Empty;
			backGroundButton.onClick.AddListener(OnBackGroundButton);
			skipButton.onClick.AddListener(OnSkipButton);

			if (GameSystem.inst)
			{
				bgmInitVolume = SceneManager.inst.soundConfig.bgmVolume;
				var constData = GlobalResources.instance.constData.Find(CONST_BGM_VOLUME_CUT_RATE);
				float cutRate = constData != null ? float.Parse(constData.value[0], CultureInfo.InvariantCulture) : 0.5f;
				constData = GlobalResources.instance.constData.Find(CONST_BGM_VOLUME_FADE_TIME);
				bgmVolumeFadeTime = constData != null ? float.Parse(constData.value[0], CultureInfo.InvariantCulture) : 0.5f;
				fadeBGMCoroutine = StartCoroutine(FadeBGMTask(false, bgmInitVolume * cutRate, bgmVolumeFadeTime));
			}

			SetNPCName(defaultNpcName);

			yield return ExtractingCell();

			messageArray = null;
			maxPageNum = cellList.Count;
			StartCoroutine(NextArrowFlashingTask());
			ChangeNextPage();
			yield return new WaitForSeconds(waitSeconds);
			isInit = true;
		}

		private IEnumerator ExtractingCell()
		{
			string playerName = string.Empty;
			int sexNo = 0;

			if (PlayerController.inst)
			{
				playerName = PlayerController.inst.fieldPlayer.playerName;
				sexNo = PlayerController.inst.fieldPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
			}

			for (int i = 0; i < messageArray.Length; i++)
			{
				string message = messageArray[i];
				if (string.IsNullOrEmpty(message))
				{
					continue;
				}
				Cell cell = new Cell();
				bool isImageFinish = false;
				bool isSoundFinish = false;

				if (IsEmptyTag(message))
				{
					message = message.Replace(EMPTY_TAG, string.Empty);
					cell.isEmpty = true;
				}

				string imageTag = GetTag(IMAGE_TAG_DIST, message);
				if (!string.IsNullOrEmpty(imageTag))
				{
					message = message.Replace(imageTag, string.Empty);
					if (!cell.isEmpty)
					{
						cell.imagePath = RemoveParenthesisTag(imageTag);
						LoadImage((bool res) =>
						{
							if (!res)
							{
								cell.imagePath = string.Empty;
							}
							isImageFinish = true;
						}, cell.imagePath);
					}
					else
					{
						isImageFinish = true;
					}
				}
				else
				{
					isImageFinish = true;
				}

				string soundTag = GetTag(SOUND_TAG_DIST, message);
				if (!string.IsNullOrEmpty(soundTag))
				{
					message = message.Replace(soundTag, string.Empty);
					cell.soundPath = RemoveParenthesisTag(soundTag);
					LoadSound((bool res) =>
					{
						if (!res)
						{
							cell.soundPath = string.Empty;
						}
						isSoundFinish = true;
					}, cell.soundPath);
				}
				else
				{
					isSoundFinish = true;
				}

				if (IsPlayerNameTag(message))
				{
					message = message.Replace(PLAYER_NAME_TAG, playerName);
				}

				string maleTag = GetTag(MALE_TAG_DIST, message);
				if (!string.IsNullOrEmpty(maleTag))
				{
					if (sexNo == 0)
					{
						message = Regex.Replace(message, REGEX_PATTERN_MALE, "$1");
					}
					else
					{
						message = Regex.Replace(message, REGEX_PATTERN_MALE, string.Empty);
					}
				}

				string femaleTag = GetTag(FEMALE_TAG_DIST, message);
				if (!string.IsNullOrEmpty(femaleTag))
				{
					if (sexNo == 1)
					{
						message = Regex.Replace(message, REGEX_PATTERN_FEMALE, "$1");
					}
					else
					{
						message = Regex.Replace(message, REGEX_PATTERN_FEMALE, string.Empty);
					}
				}

				string nameTag = GetTag(NPC_NAME_TAG_DIST, message);
				if (!string.IsNullOrEmpty(nameTag))
				{
					message = message.Replace(nameTag, string.Empty);
					cell.npcName = RemoveParenthesisTag(nameTag).Substring(NPC_NAME_TAG_DIST.Length);
				}

				string[] spritMessage = UIUtil.GetSpritTexts(messageText, message);

				yield return new WaitWhile(() => !isImageFinish || !isSoundFinish);

				if (spritMessage.Length > 0)
				{
					cellList.Add(new Cell(spritMessage[0], cell.npcName, cell.imagePath, cell.soundPath, cell.isEmpty));
					if (spritMessage.Length > 1)
					{
						for (int j = 1; j < spritMessage.Length; j++)
						{
							cellList.Add(new Cell(spritMessage[j], cell.npcName, string.Empty, string.Empty, false));
						}
					}
				}
				else
				{
					cellList.Add(new Cell(string.Empty, cell.npcName, cell.imagePath, cell.soundPath, cell.isEmpty));
				}
			}
		}

		private bool IsEmptyTag(string message)
		{
			string[] spliter = message.Split(new string[] { EMPTY_TAG }, StringSplitOptions.None);
			if (spliter.Length > 1)
			{
				return true;
			}
			return false;
		}

		private bool IsPlayerNameTag(string message)
		{
			string[] spliter = message.Split(new string[] { PLAYER_NAME_TAG }, StringSplitOptions.None);
			if (spliter.Length > 1)
			{
				return true;
			}
			return false;
		}

		private string GetTag(string distinctionTag, string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				return string.Empty;
			}

			int idxHead = message.IndexOf(TAG_HEAD + distinctionTag);
			if (idxHead >= 0)
			{
				int idxBottom = message.IndexOf(TAG_BOTTOM, idxHead);
				if (idxBottom >= 0)
				{
					int distance = idxBottom - idxHead;
					return message.Substring(idxHead, distance + 1);
				}
			}
			return string.Empty;
		}

		private string RemoveParenthesisTag(string tag)
		{
			tag = tag.Substring(1, tag.Length - 2);
			return tag;
		}

		private void LoadImage(Action<bool> result, string path)
		{
			if (!spriteDictionary.ContainsKey(path))
			{
				AssetBundleManager.LoadResourceStart((arg1, arg2) =>
				{
					if (arg2 != null)
					{
						var image = ((GameObject)arg2).GetComponent<Image>();
						if (image)
						{
							spriteDictionary.Add(path, image.sprite);
						}
						else
						{
							var uiimg = ((GameObject)arg2).GetComponent<UITexture>();
							if (uiimg)
							{
								var texure = (Texture2D)uiimg.mainTexture;
								var sprite = Sprite.Create(texure, new Rect(0, 0, texure.width, texure.height), new Vector2(0.5f, 0.5f));
								spriteDictionary.Add(path, sprite);
							}
							else
							{
								var spriteRenderre = ((GameObject)arg2).GetComponent<SpriteRenderer>();
								if (spriteRenderre)
								{
									spriteDictionary.Add(path, spriteRenderre.sprite);
								}
								else
								{
#if UNITY_EDITOR
									Debug.LogError(string.Format("指定されたパスにある画像ファイルの取得に失敗しました．path = {0}", path));
#endif
								}
							}
						}
					}
					result.Invoke(arg2 != null);
				}, path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.HIGH);
			}
			else
			{
				result.Invoke(true);
			}
		}

		private void LoadSound(Action<bool> result, string path)
		{
			StartCoroutine(SoundManager.LoadAudioClipAsync(
				(str, clip) =>
				{
					result.Invoke(clip != null);
				}
				, path, AssetBundleManager.LOAD_PRIORITY.HIGH));
		}

		private IEnumerator NextArrowFlashingTask()
		{
			if (!nextArrowImage)
			{
				yield break;
			}

			bool isFadeIn = false;
			while (true)
			{
				yield return UIUtil.Fade(isFadeIn, nextArrowImage.gameObject, FADE_TIME);
				isFadeIn = !isFadeIn;
				yield return null;
			}
		}

		private IEnumerator FadeBGMTask(bool fadeIn, float end, float time)
		{
			float rate = 0f;
			float startTime = Time.time;
			float startVolume = SceneManager.inst.soundConfig.bgmVolume;
			if (fadeIn)
			{
				float diff = end - startVolume;
				while (true)
				{
					rate = Mathf.Clamp01((Time.time - startTime) / time);
					SceneManager.inst.soundConfig.bgmVolume = startVolume + diff * rate;
					if (SceneManager.inst.soundConfig.bgmVolume >= end)
					{
						break;
					}
					yield return null;
				}
			}
			else
			{
				float diff = startVolume - end;
				while (true)
				{
					rate = Mathf.Clamp01((Time.time - startTime) / time);
					SceneManager.inst.soundConfig.bgmVolume = startVolume - diff * rate;
					if (SceneManager.inst.soundConfig.bgmVolume <= end)
					{
						break;
					}
					yield return null;
				}
			}
		}

		void Update()
		{
			if (PadInput.GetButtonDown(PadInput.Axes.Submit))
			{
				OnBackGroundButton();
			}
		}

		private void OnBackGroundButton()
		{
			if (!isInit)
			{
				return;
			}
			UISoundManager.PlaySound(UISoundManager.SoundType.NpcText);
			if (isImageDrew && IsPossibleFadeOut())
			{
				FadeCampusImage(() =>
				{
					ChangeNextPage();
				}, false);
				isImageDrew = false;
			}
			else
			{
				ChangeNextPage();
			}
		}

		private bool IsPossibleFadeOut()
		{
			int num = nowPage;
			if (num >= maxPageNum)
			{
				return true;
			}
			return IsSwitchImage(num);
		}

		private void ChangeNextPage()
		{
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			if (nowPage < maxPageNum)
			{
				UpdateScene(nowPage);
				++nowPage;
			}
			else
			{
				DestroyWindow();
			}
		}

		private void UpdateScene(int index)
		{
			SetMessageText(cellList[index].message);
			SetNPCName(cellList[index].npcName);
			if (IsSwitchImage(index))
			{
				if (cellList[index].isEmpty)
				{
					EmptyTagTask();
				}
				else
				{
					bool isSwitchSuccess = SwitchImageTask(cellList[index].imagePath);
					if (!isSwitchSuccess)
					{
						NoSwitchImageTask();
					}
				}
			}
			else
			{
				NoSwitchImageTask();
			}
			PlaySound(cellList[index].soundPath);
		}

		private void SetMessageText(string message)
		{
			if (!string.IsNullOrEmpty(message))
			{
				messageText.text = message;
			}
		}

		private void SetNPCName(string name)
		{
			npcNameText.gameObject.SetActive(true);
			if (string.IsNullOrEmpty(name))
			{
				name = defaultNpcName;
				if (string.IsNullOrEmpty(name))
				{
					npcNameText.gameObject.SetActive(false);
					return;
				}
			}

			name = name.Replace("\\n", " ");
			name = NGUITools.StripSymbols(name, string.Empty);
			npcNameText.text = string.Format("{0}{1}</color>", NAME_TEXT_COLOR, name);
		}

		private bool IsSwitchImage(int index)
		{
			if (cellList[index].isEmpty)
			{
				return true;
			}
			string path = cellList[index].imagePath;
			if (string.IsNullOrEmpty(path) || path == currectImagePath)
			{
				return false;
			}

			return true;
		}

		private void NoSwitchImageTask()
		{
			if (tweenImage && tweenImage.isActiveAndEnabled)
			{
				tweenImage.enabled = false;
				float endRate = tweenImage.to;
				if (endRate >= 1f)
				{
					isImageDrew = true;
				}
				else if (endRate <= 0f)
				{
					isImageDrew = false;
				}
				SetCanvasImageAlpha(endRate);
			}
		}

		private void EmptyTagTask()
		{
			isImageDrew = false;
			currectImagePath = string.Empty;
			if (tweenImage)
			{
				tweenImage.enabled = false;
			}
			SetCanvasImageAlpha(0f);
		}

		private bool SwitchImageTask(string path)
		{
			if (!string.IsNullOrEmpty(path) && spriteDictionary.ContainsKey(path))
			{
				currectImagePath = path;
				var sprite = spriteDictionary[currectImagePath];
				canvasImage.sprite = sprite;

				FadeCampusImage(() =>
				{
					isImageDrew = true;
				}, true);
				return true;
			}
			return false;
		}

		private void FadeCampusImage(Action onFinished, bool fadeIn)
		{
			float from = fadeIn ? 0f : 1f;
			float to = fadeIn ? 1f : 0f;
			tweenImage = uTools.TweenAlpha.Begin(canvasImage.gameObject, from, to, FADE_TIME);
			tweenImage.onFinished.RemoveAllListeners();
			tweenImage.onFinished.AddListener(() =>
			{
				onFinished.Invoke();
			});
		}

		private void SetCanvasImageAlpha(float alpha)
		{
			Color color = canvasImage.color;
			color.a = alpha;
			canvasImage.color = color;
		}

		private void PlaySound(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				if (soundConfig == null || soundConfig.isMuteUi)
				{
					return;
				}

				audioSource.volume = soundConfig.uiVolume;
				audioSource.clip = SoundManager.LoadAudioClip(path, true);
				audioSource.Play();
			}
		}

		private void OnSkipButton()
		{
			DestroyWindow();
		}

		public override bool OnBackKey()
		{
			if (this.CanvasGroup().blocksRaycasts)
			{
				DestroyWindow();
			}

			return true;
		}

		public static bool IsCreated()
		{
			return PagedMessageWindow.instance != null;
		}

		public static void DestroyWindow()
		{
			if (PagedMessageWindow.IsCreated())
			{
				if (GameSystem.inst && instance.fadeBGMCoroutine != null)
				{
					instance.StopCoroutine(instance.fadeBGMCoroutine);
					CommonUtilBase.StartCoroutine(instance.FadeBGMTask(true, instance.bgmInitVolume, instance.bgmVolumeFadeTime));
				}
				instance.CloseTask();
			}
		}

		private void CloseTask()
		{
			Destroy(PagedMessageWindow.instance.gameObject);
			PagedMessageWindow.instance = null;

			if (callBack != null)
			{
				callBack();
			}
		}
	}
}
