/*
 * Shows short-lived notification texts in a UI window, plus persistent texts that stay until
 * deleted or timed out. Static entry points add requests to a lazily created singleton; each
 * Update moves at most one queued request into the visible list (capped at five), animates each
 * text's height and alpha along curves over its life, and returns finished Text objects to a pool.
 * Persistent texts skip the queue, are created at once and return a key for later deletion. When
 * requests are waiting and the visible list is full, the first entry of the visible list is forced
 * out and young texts are advanced in time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// 情報表示ウィンドウ
	/// </summary>
	public class InformTextWindow : MonoBehaviour
	{
		//テキスト生存時間
		private const float CONTENT_LIFE_TIME = 3f;
		
		//画面に出せるテキストの数
		private const int CONTENT_DISP_MAX = 5;
		
		//プールしておくテキストの最大数
		private const int CONTENT_POOL_MAX = CONTENT_DISP_MAX;
		
		//パス
		private static readonly string UI_PATH = "UGUI/InformTextWindow/InformTextWindow";

		//キャッシュ
		private static InformTextWindow _instance;
		
		//設定用
		[SerializeField] private RectTransform parentTrans;
		[SerializeField] private Text originText;
		/// <summary>
		/// Both curves are sampled at passTime / lifeTime, so a 3-second life maps to 0..1; the
		/// height curve scales the measured text height, while the alpha curve gives the alpha
		/// directly.
		/// </summary>
		[SerializeField] private AnimationCurve alphaFadeCurve;
		[SerializeField] private AnimationCurve heightFadeCurve;

		//テキスト状態
		private class DispContent
		{
			//要素
			public Element element{get;set;}
			
			//Text
			public Text text{ get; set; }
			
			//自身が使用する高さ
			public float height{ get; set; }

			//経過時間
			public float passTime { get; set; }
			
			//生存時間
			public float lifeTime { get; set; }
			
			//キー番号
			public int keyNo { get; set; }
			
			//削除フラグ
			public bool delete { get; set; }
		}
		
		//要素
		private struct Element
		{
			/// <summary>
			/// rawText is the unformatted message, and it is what the duplicate checks and key
			/// lookups compare against.
			/// </summary>
			public readonly string rawText;
			public readonly Color textColor;
			public readonly bool isPersistent;

			public Element(string rawText, Color textColor, bool isPersistent)
			{
				this.rawText = rawText;
				this.textColor = textColor;
				this.isPersistent = isPersistent;
			}
		}
		
		/// <summary>
		/// Singleton
		/// </summary>
		static InformTextWindow instance
		{
			get
			{
				// Unity's bool conversion treats a destroyed instance as missing, so a fresh
				// window is created through Create in that case.
				if(_instance)
				{
					return _instance;
				}
				else
				{
					var obj = Create();
					_instance = obj;
					return obj;
				}
			}
		}
		
		//アクティブになっているテキスト群
		List<DispContent> contentList;
		
		//Persistentなテキスト群
		List<DispContent> persistentContentList;
		
		//テキストプール
		Queue<DispContent> poolContentQueue;
		
		//リクエストリスト
		List<Element> requestList;
		
		//テキスト
		TextGenerator cachedTextGenerator;
		/// <summary>
		/// These settings are captured once from the parent's size, and every text height is
		/// measured with them.
		/// </summary>
		TextGenerationSettings cachedTextGenerationSettings;
		
		//コンテンツキーのカウンター
		int contentKeyNo;
		
		//表示中のテキストカウンター
		int allCount;
		
		//詰まってるか
		bool isJam;
		
		/// <summary>
		/// Create
		/// </summary>
		static InformTextWindow Create ()
		{
			return UIUtil.CreateUI<InformTextWindow>(UI_PATH , CanvasManager.Layer.Notify);
		}
		
		#region MonoBehaviour methods
		
		void Awake ()
		{
			contentList = new List<DispContent>(CONTENT_DISP_MAX);
			persistentContentList = new List<DispContent>();
			poolContentQueue = new Queue<DispContent>(CONTENT_POOL_MAX);
			requestList = new List<Element>();
			
			cachedTextGenerator = originText.cachedTextGeneratorForLayout;
			cachedTextGenerationSettings = originText.GetGenerationSettings(parentTrans.sizeDelta);
			
			// originText serves only as a template for Instantiate, so it stays hidden.
			originText.gameObject.SetActive(false);
		}
		
		void Update ()
		{
			//詰まってるかどうか
			isJam = (requestList.Count > 0) && (contentList.Count == CONTENT_DISP_MAX);
			
			//一番新しいコンテンツかつ、詰まってる場合はDeleteをセット
			if(contentList.Count > 0)
			{
				// Removals are appended at the end of the list, so index 0 holds the earliest
				// added text; when jammed, it is flagged here and dropped in the same RemoveAll
				// pass.
				contentList[0].delete = isJam;
				contentList.RemoveAll(RemoveCheckOrUpdate);
			}
			
			if(persistentContentList.Count > 0)
			{
				persistentContentList.RemoveAll(RemoveCheckOrUpdate);
			}
			
			//もし、リクエストが残っていて、コンテンツに余裕があるなら生成する
			if((requestList.Count > 0) && (contentList.Count < CONTENT_DISP_MAX))
			{
				//生成数を計算
				var addCount = Mathf.Min(new [] {requestList.Count , CONTENT_DISP_MAX - contentList.Count , 1});
				// The minimum includes 1, so at most one request enters per frame; for example, 3
				// requests with 2 free slots still add 1.
				if(addCount > 0)
				{
					//生成
					for(int i = 0 ; i < addCount ; i++)
						contentList.Add(instance.GenerateContents(requestList[i]));
					
					//Reqから削除
					requestList.RemoveRange(0 , addCount);
					
					//SiblingIndexを順に入れ替えてゆく
					for(int i = 0 ; i < contentList.Count ; i++)
						contentList[i].text.rectTransform.SetSiblingIndex(i);
				}
			}
			
			WindowFadeUpdate();
		}
		
		#endregion
		
		/// <summary>
		/// 削除状態ならtrue
		/// </summary>
		bool RemoveCheckOrUpdate (DispContent content)
		{
			//削除状態なら削除
			if(content.delete || (0f < content.lifeTime && content.passTime > content.lifeTime))
			{
				// A lifeTime of zero or below (a persistent text's default of -1) disables expiry,
				// so only the delete flag removes such texts.
				DeleteContents(content);
				return true;
			}
			
			//表示状態ならテキストを更新
			content.passTime += Time.deltaTime;
			// Persistent texts still count passTime but are not redrawn here, so their look stays
			// as set at creation. While jammed, a normal text younger than 0.5 s is pushed to 0.5
			// s, skipping the start of its curves.
			if(!content.element.isPersistent)
			{
				//詰まってるなら余裕を持たせる
				if(isJam && content.passTime < 0.5f)
					content.passTime = 0.5f;
				
				UpdateText(content);
			}
			
			return false;
		}
		
		void UpdateText (DispContent content)
		{
			// For example, passTime 1.5 with lifeTime 3 gives progress 0.5; for persistent texts
			// the value can be negative, but it goes unused.
			var progress = content.passTime / content.lifeTime;
			
			//常時表示の場合は下のように変形しない。
			if(content.element.isPersistent)
			{
				content.text.rectTransform.SetSizeDeltaY(content.height);
				content.text.SetAlpha(1f);
			}else
			{
				content.text.rectTransform.SetSizeDeltaY(heightFadeCurve.Evaluate(progress) * content.height);
				content.text.SetAlpha(alphaFadeCurve.Evaluate(progress));
			}
		}
		
		void WindowFadeUpdate ()
		{
			//表示中のウィンドウ数更新
			var count = contentList.Count + persistentContentList.Count;
			
			// Alpha is written only when the total count crosses zero in either direction, not on
			// every frame.
			if(allCount > 0 && count == 0)
				this.CanvasGroup().alpha = 0f;
			else if(allCount == 0 && count > 0)
				this.CanvasGroup().alpha = 1f;
			
			allCount = count;
		}
		
		/// <summary>
		/// 装備品、アイテム入手(手持ちカバン用)
		/// </summary>
		public static void ShowGainItemWindow (global::ItemElement element, int itemCnt, bool isGarage)
		{
			//Nullチェック
			if(element == null)
				return;
			
			// The count suffix appears only above 1, and the result is inserted into a bag or
			// garage template from the string table.
			var str = element.jpName;
			if(itemCnt > 1)
				str = str + " × " + itemCnt;
			if(!isGarage)
			{
				//カバン用
				str = string.Format(global::StringTable.GetStringTable(global::StringTable.TableData.MES_DIS_ITEM_GET) , str);
			}
			else
			{
				//車庫用
				str = string.Format(global::StringTable.GetStringTable(global::StringTable.TableData.MES_DIS_ITEM_GET_GARAGE) , str);
			}
			
			//アイテム表示
			if(element.IsRareDrop)
			{
				// Rare drops are always shown in yellow, while other items appear only when the
				// notify config flag is set; the chat message is added for every non-null element
				// either way.
				ShowText(str , false  , Color.yellow);
			}else if(global::SceneManager.inst.notifyConfig.rareAllDropNotify)
			{
				ShowText(str , false);
			}
			
			global::Chat.AddSystemMessage(str);
		}

		public static void ShowGainItemWindow (global::ItemElement element, int itemCnt = 1)
		{
			string itemName = string.Empty;
			if(element != null)
			{
				itemName = element.jpName;
			}
			string str = string.Empty;
			// A null element is shown as the gold reward message, and quest progress is updated
			// only for actual items.
			if(element != null)
			{
				str = itemName;
				if(itemCnt > 1)
					str = str + " × " + itemCnt;
				str = string.Format(global::StringTable.GetStringTable(global::StringTable.TableData.QUEST_REWARD_ITEM) , str);
				global::SceneManager.questProgressManager.SetTargetItemInfo(element.itemNo , itemCnt);
			}else{
				str = global::StringTable.GetStringTable(global::StringTable.TableData.QUEST_REWARD_GOLD);
			}
			//アイテム表示
			ShowText(str , false);
		}
		
		public static void ShowText(string message , bool isDuplicationCheck = false)
		{
			ShowText(message , isDuplicationCheck , Color.white);
		}
		
		/// <summary>
		/// 指定文章表示
		/// </summary>
		/// <param name="isDuplicationCheck">重複チェックするならtrue</param>
		public static void ShowText(string message , bool isDuplicationCheck , Color textColor)
		{
			//追加済み、及び要求中の重複チェック
			if(isDuplicationCheck)
			{
				// Duplicates are matched by exact raw text against visible and queued normal texts
				// only, not persistent ones.
				for(int i = 0 ; i < instance.contentList.Count ; i++)
				{
					if(instance.contentList[i].element.rawText == message)
						return;
				}
				
				for(int i = 0 ; i < instance.requestList.Count ; i++)
				{
					if(instance.requestList[i].rawText == message)
						return;
				}
			}
			
			//要求を生成
			instance.requestList.Add(new Element(message , textColor , false));
		}
		
		/// <summary>常時表示するテキストを表示</summary>
		public static int ShowPersistentText (string message , bool isDuplicationCheck , Color textColor , float dispTime = -1f)
		{
			//重複チェックする場合は過去の残留チェックをして、存在する場合は何も変化させないようにする。
			if(isDuplicationCheck)
			{
				// On a match, the existing key is returned and that text's timer is left
				// untouched.
				for(int i = 0 ; i < instance.persistentContentList.Count ; i++)
				{
					if(instance.persistentContentList[i].element.rawText == message)
						return instance.persistentContentList[i].keyNo;
				}
			}
			
			//通常生成
			var element = new Element(message , textColor , true);
			// This bypasses the request queue and the five-entry cap, so the text appears on
			// creation.
			var contents = instance.GenerateContents(element);
			// This overrides the 3-second life set by GenerateContents; the default of -1 means
			// the text never expires.
			contents.lifeTime = dispTime;
			instance.persistentContentList.Add(contents);
			// Update reassigns normal texts to sibling indices 0..n-1, so persistent texts end up
			// after them in the hierarchy.
			contents.text.rectTransform.SetAsLastSibling();
			return contents.keyNo;
		}

		/// <summary>常時表示するテキストを削除する</summary>
		public static void DeletePersistentText(int keyIndex)
		{
			// Every match is flagged, and the actual removal happens in the next Update.
			for(int i = 0 ; i < instance.persistentContentList.Count ; i++)
			{
				if(instance.persistentContentList[i].keyNo == keyIndex)
					instance.persistentContentList[i].delete = true;
			}
		}
		
		/// <summary>常時表示するテキストのキーを取得する</summary>
		public static int GetPersistentTextKey(string message)
		{
			for(int i = 0 ; i < instance.persistentContentList.Count ; i++)
			{
				if(instance.persistentContentList[i].element.rawText == message)
					return instance.persistentContentList[i].keyNo;
			}
			
			// Keys start at 0 and only increase, so -1 cannot be confused with a real key.
			return -1;
		}
		/// <summary>
		/// 表示してる文章当をすべて消す
		/// </summary>
		public static void ClearAllText()
		{
			instance.ClearAllTextInternal();
		}
		
		private void ClearAllTextInternal()
		{
			// Visible texts are only flagged here and are recycled on the next Update, whereas
			// queued requests are discarded immediately.
			contentList.ForEach(content => content.delete = true);
			persistentContentList.ForEach(content => content.delete = true);
			requestList.Clear();
		}


		DispContent GenerateContents (Element element)
		{
			DispContent content = null;
			
			if(0 < poolContentQueue.Count)
			{
				content = poolContentQueue.Dequeue();
			}
			else
			{
				content = new DispContent();
				content.text = Instantiate(originText, parentTrans);
			}
			
			//テキスト
			content.text.text = UIUtil.GetModifiedMessage(element.rawText);
			// The preferred height becomes the full height that heightFadeCurve scales down over
			// the text's life.
			content.height = instance.cachedTextGenerator.GetPreferredHeight(content.text.text , instance.cachedTextGenerationSettings);
			content.text.color = element.textColor;
			
			//キー番号
			content.keyNo = contentKeyNo++;
			
			//要素
			content.element = element;
			
			//経過時間
			content.passTime = isJam ? (CONTENT_LIFE_TIME / 2) : 0;
			
			//生存時間
			content.lifeTime = CONTENT_LIFE_TIME;
			
			//削除フラグ
			content.delete = false;
			
			//更新
			UpdateText(content);
			// UpdateText runs before activation, so the first visible frame already shows the
			// curve values; a text created while jammed starts at 1.5 s, which is curve point 0.5.
			content.text.gameObject.SetActive(true);
			
			return content;
		}

		//必要最低限のテキストを生成しているなら破棄
		void DeleteContents (DispContent content)
		{
			// The comparison is strict, so the pool grows to six entries before any Text is
			// destroyed.
			if(CONTENT_POOL_MAX < poolContentQueue.Count)
			{
				Destroy(content.text.gameObject);
			}
			else
			{
				// Resetting the element drops the reference to the old message while the object
				// waits in the pool.
				content.element = new Element();
				content.text.gameObject.SetActive(false);
				poolContentQueue.Enqueue(content);
			}
		}
	}
}
