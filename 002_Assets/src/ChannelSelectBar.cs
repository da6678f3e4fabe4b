/*
 * Holds one selectable bar's label text, channel number and traffic count, and switches its
 * background between a selected and an unselected look.
 */
using UnityEngine;

// 選択バー
public class ChannelSelectBar : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		// Children named "Label" and "Back" must exist under this object, or the lookup yields
		// null and GetComponent throws.
		m_Label = transform.Find("Label").GetComponent<UILabel>();
		m_Label.text = string.Empty;
		m_ChannelNo = 0;
		m_Traffic = 0;

		m_BackSprite = transform.Find("Back").GetComponent<UISlicedSprite>();
	}

	// 部品

	// 名前
	private UILabel m_Label;
	public string Label {
		get {
			// Reads and writes the child label directly, so it works only after Awake has run.
			return m_Label.text;
		}set {
			m_Label.text = value;
		}
	}

	// 希望のチャンネル番号
	private int m_ChannelNo;
	public int ChannelNo {
		get {
			return m_ChannelNo;
		}set {
			m_ChannelNo = value;
		}
	}

	// トラフィック
	private int m_Traffic;
	public int Traffic {
		get {
			return m_Traffic;
		}set {
			m_Traffic = value;
		}
	}

	// 選択されてないとき
	private UISprite m_BackSprite;
	private readonly string OriginalSpriteName = "windowFrameBlack";
	private readonly Color OriginalColor = new Color32( 255 , 255 , 255 , 255 );

	// 選択されたとき
	private readonly string SelectSpriteName = "windowFrameWhite";
	/// <summary>
	/// The selected tint is green at alpha 80 of 255, roughly 31% opacity.
	/// </summary>
	private readonly Color SelectColor = new Color32( 84 , 255 , 0 , 80 );

	// 色を水色に変える
	public void SetBlueColor(){
		// Only the label text colour changes here; the background set by ChangeColor is left
		// alone.
		m_Label.color = new Color32( 76 , 204 , 255 , 255 );
	}

	// 色を白色に変える
	public void SetWhiteColor(){
		m_Label.color = new Color32( 255 , 255 , 255 , 255 );
	}

	// 選択状態に応じて背景を切り替える
	public void ChangeColor(bool isSelect){
		// Sprite name and tint are set as a pair, so the background always matches one of the two
		// states.
		if(isSelect){
			m_BackSprite.spriteName = SelectSpriteName;
			m_BackSprite.color = SelectColor;
		}else{
			m_BackSprite.spriteName = OriginalSpriteName;
			m_BackSprite.color = OriginalColor;
		}
	}
}
