/*
 * Loads sprite atlases on demand and hands sprites to callers through callbacks. The lazily
 * created singleton queues pending atlas loads, and Update starts the next one only while no load
 * is running. Each pending entry collects callbacks keyed by sprite name and counts its
 * requesters. When a load ends, every callback gets its sprite or null, and the atlas is kept if
 * it is static or still referenced, otherwise unloaded. Cancelling removes a callback and can drop
 * a queued entry or free a non-static loaded atlas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

namespace UGUI
{
	using UnityEngine.Events;
	public class SpriteAtlasManager : MonoBehaviour
	{
		private class SpriteAtlasSetting
		{
			private SpriteAtlasSetting() { }
			public SpriteAtlasSetting(string atlasName, bool isExternal, bool isStatic, bool isLocalize)
			{
				// The language footer is fixed when the manager is constructed, because
				// settingDict is built in a field initializer.
				this.atlasPath = atlasName + (isLocalize ? AtlasResourcesLoader.GetAtlasLangFooter(StringTable.languageType) : "");
				this.isExternal = isExternal;
				this.isStatic = isStatic;
			}
			public readonly string atlasPath;
			/// <summary>
			/// True loads through AssetBundleManager; false loads through Resources.Load.
			/// </summary>
			public readonly bool isExternal;
			/// <summary>
			/// Static atlases stay loaded even when no requesters remain.
			/// </summary>
			public readonly bool isStatic;
		}

		public enum AtlasType
		{
			Stamp,
		}

		/// <summary>
		/// RequestSprite looks each type up here, so any type that is requested needs an entry.
		/// </summary>
		private readonly CompactDictionary<AtlasType, SpriteAtlasSetting> settingDict = new CompactDictionary<AtlasType, SpriteAtlasSetting>()
		{
			{
				AtlasType.Stamp,
				new SpriteAtlasSetting("UGUI/SpriteAtlas/StampAtlas", true, true, true)
			},
		};

		private static SpriteAtlasManager _instance;
		public static SpriteAtlasManager instance
		{
			get
			{
				// Creates the manager on first access, and again after it is destroyed, since
				// Unity's bool check treats a destroyed object as false.
				return _instance ? _instance : (_instance = Create());
			}
		}

		private static SpriteAtlasManager Create()
		{
			var gameObject = new GameObject("SpriteAtlasManager");
			DontDestroyOnLoad(gameObject);
			return gameObject.AddComponent<SpriteAtlasManager>();
		}

		private CompactDictionary<AtlasType, LoadSpriteAtlasInfo> loadedAtlas { get; set; }
		private List<LoadSpriteAtlasInfo> reserveQueueList { get; set; }
		/// <summary>
		/// The entry being loaded, or null when idle; Update dequeues only while it is null.
		/// </summary>
		private LoadSpriteAtlasInfo loadingInfo { get; set; }
		public bool isLoading { get; private set; }

		void Awake()
		{
			loadedAtlas = new CompactDictionary<AtlasType, LoadSpriteAtlasInfo>();
			reserveQueueList = new List<LoadSpriteAtlasInfo>();
			isLoading = false;
		}

		void Update()
		{
			// Entries load first in, first out, one at a time.
			if(this.loadingInfo == null && this.reserveQueueList.Count > 0)
			{
				var nextLoad = this.reserveQueueList[0];
				this.reserveQueueList.RemoveAt(0);
				StartCoroutine(this.LoadSpriteAtlas(nextLoad));
			}
		}

		/// <summary>
		/// A loaded atlas answers synchronously. Otherwise a running load or a queued entry for the
		/// type takes the callback, and only then is a new entry queued, so a type is never queued
		/// twice.
		/// </summary>
		public void RequestSprite(UnityAction<Sprite> resultAction, AtlasType type, string spriteName)
		{
			if(String.IsNullOrEmpty(spriteName))
			{
				//スプライトの指定がない場合、nullを返す
				resultAction.Invoke(null);
				return;
			}

			LoadSpriteAtlasInfo info = null;
			if(this.loadedAtlas.TryGetValue(type, out info))
			{
				resultAction.Invoke(info.spriteAtlas.GetSprite(spriteName));
				return;
			}

			if(this.loadingInfo != null && this.loadingInfo.atlasType == type)
			{
				//ロード中の画像を取得しようとしている
				this.loadingInfo.AddFinishListener(spriteName, resultAction);
				return;
			}

			info = this.reserveQueueList.Find(imageInfo => imageInfo.atlasType == type);
			if(info != null)
			{
				info.AddFinishListener(spriteName, resultAction);
				return;
			}

			info = new LoadSpriteAtlasInfo(type, this.settingDict[type]);
			info.AddFinishListener(spriteName, resultAction);
			this.reserveQueueList.Add(info);
		}

		public void CancelRequestSprite(UnityAction<Sprite> cancelAction, AtlasType type, string spriteName)
		{
			if (String.IsNullOrEmpty(spriteName))
			{
				return;
			}

			if (this.loadingInfo != null && this.loadingInfo.atlasType == type)
			{
				this.loadingInfo.RemoveFinishListener(spriteName, cancelAction);
				return;
			}

			var cancelInfo = this.reserveQueueList.Find(imageInfo => imageInfo.atlasType == type);
			if(cancelInfo != null)
			{
				cancelInfo.RemoveFinishListener(spriteName, cancelAction);
				// A queued entry that no one waits for is dropped before it loads.
				if (cancelInfo.refCount < 1)
				{
					this.reserveQueueList.Remove(cancelInfo);
				}
				return;
			}

			LoadSpriteAtlasInfo info = null;
			if (this.loadedAtlas.TryGetValue(type, out info))
			{
				info.RemoveFinishListener(spriteName, cancelAction);
				// A non-static atlas is unloaded and forgotten when its reference count falls
				// below one.
				if (!info.setting.isStatic && info.refCount < 1)
				{
					this.loadedAtlas.Remove(type);
					Resources.UnloadAsset(info.spriteAtlas);
					info.spriteAtlas = null;
				}
				return;
			}
		}

        //取得済み画像かつ同期的に同じインスタンスを取得
        public Sprite GetSprite(AtlasType type, string spriteName)
        {
            LoadSpriteAtlasInfo info = null;
            if (loadedAtlas.TryGetValue(type, out info))
            {
                return info.spriteAtlas.GetSprite(spriteName);
            }
            return null;
        }

        IEnumerator LoadSpriteAtlas(LoadSpriteAtlasInfo info)
		{
			// Set before the first yield, so Update and RequestSprite see this load as running as
			// soon as StartCoroutine returns.
			this.loadingInfo = info;

			SpriteAtlas atlas = null;
			if (info.setting.isExternal)
			{
				yield return AssetBundleManager.LoadResourceStart((error, obj) =>
				{
					if (obj && String.IsNullOrEmpty(error))
					{
						atlas = obj as SpriteAtlas;
					}
				}, info.setting.atlasPath);
			}
			else
			{
				atlas = this.GetAtlasOnLocale(info.setting.atlasPath);
				yield return null;
			}

			// Cleared before the callbacks run, so requests made inside them don't join this
			// finished load.
			this.loadingInfo = null;

			// Each callback gets its sprite, or null if the atlas failed to load, and the
			// predicate returning true empties the list.
			info.onFinishedList.RemoveAll(finishEvent =>
			{
				finishEvent.Value.Invoke(atlas ? atlas.GetSprite(finishEvent.Key) : null);
				finishEvent.Value.RemoveAllListeners();
				return true;
			});
			if (atlas)
			{
				// The atlas is kept only if it is static or someone still holds a reference.
				if (info.setting.isStatic || info.refCount > 0)
				{
					info.spriteAtlas = atlas;
					this.loadedAtlas[info.atlasType] = info;
				}
				else
				{
					//誰も管理しないならアンロードしてしまう
					Resources.UnloadAsset(atlas);
					info.spriteAtlas = null;
				}
			}
		}

		private SpriteAtlas GetAtlasOnLocale(string atlasPath)
		{
			return Resources.Load<SpriteAtlas>(atlasPath);
		}

		private class LoadSpriteAtlasInfo
		{
			public class FinishEvent : UnityEvent<Sprite> { }

			private LoadSpriteAtlasInfo() { }
			public LoadSpriteAtlasInfo(AtlasType atlasType, SpriteAtlasSetting setting)
			{
				this.atlasType = atlasType;
				this.setting = setting;
				onFinishedList = new List<KeyValuePair<string, FinishEvent>>();
			}

			public SpriteAtlas spriteAtlas { get; set; }
			public AtlasType atlasType { get; set; }
			public SpriteAtlasSetting setting { get; private set; }
			public List<KeyValuePair<string, FinishEvent>> onFinishedList { get; private set; }
			public int refCount { get; private set; }

			public void AddFinishListener(string imageName, UnityAction<Sprite> listener)
			{
				// A default pair has a null Key, which means no entry exists yet for this name;
				// listeners for one name share one event.
				var info = this.onFinishedList.Find(inf => inf.Key == imageName);
				if (info.Key == null)
				{
					info = new KeyValuePair<string, FinishEvent>(imageName, new FinishEvent());
					this.onFinishedList.Add(info);
				}
				info.Value.AddListener(listener);
				++this.refCount;
			}

			public void RemoveFinishListener(string imageName, UnityAction<Sprite> listener)
			{
				var info = this.onFinishedList.Find(inf => inf.Key == imageName);
				if (info.Key != null)
				{
					info.Value.RemoveListener(listener);
				}
				// Lowers refCount by one on each call, matching the increment in
				// AddFinishListener.
				--this.refCount;
			}
		}
	}
}
