using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// NGUI のアトラス（UIAtlas）にあるスプライトを uGUI の Image で表示する
	/// </summary>
	public class AtlasImage : Image
	{
		[SerializeField]
		private UIAtlas _atlas;

		[SerializeField]
		private string _spriteName;

		/// <summary>
		/// スプライトを取り出すアトラス
		/// </summary>
		public UIAtlas atlas
		{
			get { return _atlas; }
			set
			{
				if (_atlas != value)
				{
					_atlas = value;
					UpdateSprite();
				}
			}
		}

		/// <summary>
		/// アトラス内のスプライト名
		/// </summary>
		public string spriteName
		{
			get { return _spriteName; }
			set
			{
				if (_spriteName != value)
				{
					_spriteName = value;
					UpdateSprite();
				}
			}
		}

		/// <summary>
		/// アトラスのテクスチャからスプライトの矩形を切り出して表示する（見つからなければ何も表示しない）
		/// </summary>
		private void UpdateSprite()
		{
			UIAtlas.Sprite atlasSprite = (_atlas != null) ? _atlas.GetSprite(_spriteName) : null;
			Texture2D texture = (_atlas != null) ? _atlas.texture as Texture2D : null;
			if (atlasSprite == null || texture == null)
			{
				sprite = null;
				return;
			}

			Rect outer = atlasSprite.outer;
			if (_atlas.coordinates == UIAtlas.Coordinates.TexCoords)
			{
				outer = new Rect(outer.x * texture.width, outer.y * texture.height, outer.width * texture.width, outer.height * texture.height);
			}
			// NGUI のアトラスは左上原点、Sprite は左下原点
			Rect rect = new Rect(outer.x, texture.height - outer.y - outer.height, outer.width, outer.height);
			sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
		}
	}
}
