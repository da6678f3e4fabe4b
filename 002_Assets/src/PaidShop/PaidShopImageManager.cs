/*
 * Loads shop icon, category and banner textures one at a time and shares each texture among all
 * callers of the same path. RequestImage serves a path from the loaded table, joins the load in
 * progress or a queued entry, or queues a new entry ordered by type. Update starts the queue head
 * once nothing is loading and raises onLoadStateChanged when the loading flag flips. GetAcShopImg
 * reads the local cache or downloads, resizes and caches the image, then hands it to its
 * listeners, while reference counts decide whether textures are kept or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using WWW = UnityEngine.WWW;

namespace PaidShop
{
	public class PaidShopImageManager : MonoBehaviour
	{
		private readonly string WEB_RES_PATH_FORMAT 			= "{0}web_res/new_acshop{1}/{2}";
		private readonly string ICON_DIRECTORY 					= "IconImg/";
		private readonly string CATEGORY_DIRECTORY 				= "CategoryImg/";
		private readonly string BANNER_DIRECTORY 				= "BannerImg/";

		private LoadStateChangeEvent _onLoadStateChanged = new LoadStateChangeEvent();
		public virtual LoadStateChangeEvent onLoadStateChanged { get { return _onLoadStateChanged; } }


		/// <summary>
		/// Finished textures keyed by path; an entry stays until its refCount drops below 1 or the
		/// component is destroyed.
		/// </summary>
		private CompactDictionary<string, PaidShopImageInfo> loadedImage { get; set; }
		/// <summary>
		/// Pending loads, front first; holds one entry per path because RequestImage joins an
		/// existing match.
		/// </summary>
		private List<PaidShopImageInfo> reserveQueueList { get; set; }
		/// <summary>
		/// Entry being loaded right now; null when idle, which is what lets Update start the next
		/// one.
		/// </summary>
		private PaidShopImageInfo loadingInfo { get; set; }

		public bool isLoading { get; private set; }


		void Awake()
		{
			loadedImage = new CompactDictionary<string, PaidShopImageInfo>();
			reserveQueueList = new List<PaidShopImageInfo>();
			isLoading = false;
		}

		void Update()
		{
			// Only one load runs at a time; the next starts on a frame after loadingInfo is
			// cleared.
			if (loadingInfo == null && reserveQueueList.Count > 0)
			{
				var info = reserveQueueList[0];
				reserveQueueList.RemoveAt(0);
				CommonUtilBase.StartCoroutine(GetAcShopImg(info));
			}

			var nextIsLoading = loadingInfo != null;
			if (isLoading != nextIsLoading)
			{
				isLoading = nextIsLoading;
				onLoadStateChanged.Invoke(isLoading);
			}
		}

		void OnDestroy()
		{
			foreach (var info in loadedImage.Values)
			{
				if (info.texture)
				{
					UnityEngine.Object.Destroy(info.texture);
				}
			}
		}

		/// <summary>
		/// For an empty or already loaded path the callback runs before this returns; otherwise it
		/// runs when the load finishes.
		/// </summary>
		public void RequestImage(UnityAction<Texture2D> resultAction, PaidShopImageInfo.ImageType type, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				resultAction.Invoke(null);
				return;
			}

			PaidShopImageInfo imageInfo = null;
			if (loadedImage.TryGetValue(path, out imageInfo))
			{
				resultAction.Invoke(imageInfo.texture);
				imageInfo.refCount++;
				return;
			}

			if (loadingInfo != null && loadingInfo.path == path)
			{
				loadingInfo.onLoadFinish.AddListener(resultAction);
				loadingInfo.refCount++;
				return;
			}

			imageInfo = reserveQueueList.Find(
					delegate(PaidShopImageInfo reserved){
				return reserved.path == path;
			});

			if (imageInfo != null)
			{
				imageInfo.onLoadFinish.AddListener(resultAction);
				imageInfo.refCount++;
				return;
			}

			imageInfo = new PaidShopImageInfo();
			imageInfo.type = type;
			imageInfo.path = path;
			imageInfo.refCount = 1;
			imageInfo.onLoadFinish.AddListener(resultAction);
			switch (imageInfo.type)
			{
			case PaidShopImageInfo.ImageType.Icon:
				reserveQueueList.Add(imageInfo);
				break;
			// Goes before the first non-Icon entry: [B1, I1] becomes [C, B1, I1], and [I1, I2]
			// becomes [I1, I2, C].
			case PaidShopImageInfo.ImageType.Category:
				var insertedIndex = -1;
				for (var i = 0; i < reserveQueueList.Count; ++i)
				{
					if (reserveQueueList[i].type != PaidShopImageInfo.ImageType.Icon)
					{
						insertedIndex = i;
						break;
					}
				}
				if (insertedIndex >= 0)
				{
					reserveQueueList.Insert(insertedIndex, imageInfo);
				}
				else
				{
					reserveQueueList.Add(imageInfo);
				}
				break;
			// Goes before the first Icon, behind earlier non-Icon entries: [B1, I1, I2] becomes
			// [B1, B2, I1, I2].
			case PaidShopImageInfo.ImageType.Banner:
				insertedIndex = -1;
				for (var i = 0; i < reserveQueueList.Count; ++i)
				{
					if (reserveQueueList[i].type == PaidShopImageInfo.ImageType.Icon)
					{
						insertedIndex = i;
						break;
					}
				}
				if (insertedIndex >= 0)
				{
					reserveQueueList.Insert(insertedIndex, imageInfo);
				}
				else
				{
					reserveQueueList.Add(imageInfo);
				}
				break;
			}
		}

		/// <summary>
		/// Undoes one RequestImage for the path by removing the listener and dropping one
		/// reference; the type argument is not used.
		/// </summary>
		public void CancelRequestImage(UnityAction<Texture2D> cancelAction, PaidShopImageInfo.ImageType type, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			if (loadingInfo != null && loadingInfo.path == path)
			{
				loadingInfo.onLoadFinish.RemoveListener(cancelAction);
				loadingInfo.refCount--;
				return;
			}

			var imageInfo = reserveQueueList.Find(
					delegate(PaidShopImageInfo reserved){
				return reserved.path == path;
			});

			if (imageInfo != null)
			{
				imageInfo.onLoadFinish.RemoveListener(cancelAction);
				imageInfo.refCount--;
				if (imageInfo.refCount < 1)
				{
					// A queued entry with no callers left is dropped before it is ever loaded.
					reserveQueueList.Remove(imageInfo);
				}
				return;
			}

			if (loadedImage.TryGetValue(path, out imageInfo))
			{
				imageInfo.refCount--;
				if (imageInfo.refCount < 1)
				{
					loadedImage.Remove(path);
					UnityEngine.Object.Destroy(imageInfo.texture);
					imageInfo.texture = null;
				}
				return;
			}
		}


		private IEnumerator GetAcShopImg(PaidShopImageInfo info)
		{
			loadingInfo = info;

			string lowFooter = SceneManager.inst.graphicConfig.LowImageSuffix;

			string imagePath = null;

			switch (info.type)
			{
			case PaidShopImageInfo.ImageType.Icon:
				imagePath = ICON_DIRECTORY + info.path;
				break;
			case PaidShopImageInfo.ImageType.Category:
				imagePath = CATEGORY_DIRECTORY + info.path;
				break;
			case PaidShopImageInfo.ImageType.Banner:
				imagePath = BANNER_DIRECTORY + info.path;
				break;
			}

			// The low-image suffix is part of the cache path, so a different suffix reads and
			// writes a different file.
			var cachePath = PaidShopUtil.imageCacheRootPath + imagePath + lowFooter;

			var texture = PaidShopUtil.LoadImage(cachePath);
			if(texture == null)
			{
				//WWW
				var webResUri = string.Format(WEB_RES_PATH_FORMAT, GameConstants.WebResURL, PaidShopUtil.LanguageEndCode, imagePath);

				string wwwError = null;
				yield return WWWUtil.LoadWWW(
					(error, tex) =>
					{
						wwwError = error;
						texture = tex;
					},
					webResUri,
					new byte[1],
					new Dictionary<string, string>() { { "Cache-Control", "no-cache" } },
					5f,
					2);

				// A destroyed component compares equal to null in Unity; the downloaded texture is
				// freed and nothing is stored or reported.
				if(this == null )
				{
					if(texture != null)
					{
						UnityEngine.Object.Destroy(texture);
						texture = null;
					}
					yield break;
				}

				if(texture != null)
				{
					var tWidth = SceneManager.inst.graphicConfig.GetImageSize(texture.width);
					var tHeight = SceneManager.inst.graphicConfig.GetImageSize(texture.height);
					if (tWidth != texture.width || tHeight != texture.height)
					{
						UGUI.UIUtil.ResizeTexture(texture, tWidth, tHeight);
					}

					PaidShopUtil.SaveImage(texture, cachePath);
				}
			}
			else
			{
				// A cache hit also completes a frame later, not inside the Update call that
				// started the coroutine.
				yield return null;
			}

			// Cleared before the callbacks so Update can start the next queued entry; listeners
			// are removed after this single invocation.
			loadingInfo = null;
			info.onLoadFinish.Invoke(texture);
			info.onLoadFinish.RemoveAllListeners();

			if (texture)
			{
				// If every caller cancelled during the load, the texture is destroyed instead of
				// being kept in loadedImage.
				if (info.refCount > 0)
				{
					info.texture = texture;
					loadedImage[info.path] = info;
				}
				else
				{
					GameObject.Destroy(texture);
					texture = null;
				}
			}
		}

		[Serializable]public class LoadStateChangeEvent : UnityEvent<bool> {}
	}
}
