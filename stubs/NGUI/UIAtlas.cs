// Stand-in for NGUI's UIAtlas (a material and the named sprite rectangles on its texture; a data holder).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public enum Coordinates { Pixels, TexCoords }

	// a blank atlas (missing art) still has its material, as every atlas of NGUI has
	[SerializeField] Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;
	[SerializeField] UIAtlas mReplacement;

	// A reference atlas hands everything over to its replacement.
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value != this ? value : null; }
	}

	public Material spriteMaterial
	{
		get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
		set { if (mReplacement != null) mReplacement.spriteMaterial = value; else material = value; }
	}

	public List<Sprite> spriteList
	{
		get { return mReplacement != null ? mReplacement.spriteList : sprites; }
		set { if (mReplacement != null) mReplacement.spriteList = value; else sprites = value; }
	}

	public Coordinates coordinates
	{
		get { return mReplacement != null ? mReplacement.coordinates : mCoordinates; }
		set { if (mReplacement != null) mReplacement.coordinates = value; else mCoordinates = value; }
	}

	public Texture texture
	{
		get { Material mat = spriteMaterial; return mat != null ? mat.mainTexture : null; }
	}

	public Sprite GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name) || sprites == null) return null;
		foreach (Sprite s in sprites)
			if (s != null && s.name == name) return s;
		return null;
	}

	// A sprite rectangle in pixels of the atlas texture.
	internal Rect ToPixels(Rect r)
	{
		Texture tex = texture;
		if (coordinates == Coordinates.Pixels || tex == null) return r;
		return new Rect(r.x * tex.width, r.y * tex.height, r.width * tex.width, r.height * tex.height);
	}
}
