/*
 * Shared record for a loaded shop image: texture, path, type, a reference count that callers keep,
 * and an event carrying the texture when loading ends.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PaidShop
{
	/** 画像情報。使用する際には refCount で参照数をカウントするようにしてください */
	public class PaidShopImageInfo
	{
		/** 画像のタイプ */
		public enum ImageType
		{
			Category,	/** カテゴリー */
			Banner,		/** バナー */
			Icon,		/** アイコン */
		}

		/** 画像ロード終了イベント */
		public class FinishEvent : UnityEvent<Texture2D>
		{
		}

		/// <summary>
		/// Created eagerly, so onLoadFinish is never null and listeners can be added before loading
		/// starts.
		/// </summary>
		FinishEvent _onLoadFinish = new FinishEvent();
		
		/** ロード完了時に呼ばれるイベント */
		public FinishEvent onLoadFinish
		{
			get{ return _onLoadFinish; }
		}

		/** このオブジェクトを使用する際は参照Countを一つあげるようにしてください */
		public int refCount
		{
			get;
			set;
		}

		/** 画像 */
		public Texture2D texture
		{
			get;
			set;
		}

		/** 画像パス */
		public string path
		{
			get;
			set;
		}

		/** 画像タイプ */
		public ImageType type
		{
			get;
			set;
		}
	}
}
