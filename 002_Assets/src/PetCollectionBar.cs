/*
 * Shows one entry of a pet collection list. Awake gathers the star sprites under the rank grid and
 * hides them, and setting Element then fills in the name, icon, lit star count and rarity text.
 * ChangeNoneBar and ChangeNormal switch between a locked placeholder and the normal layout, and
 * ChangeColor swaps the background for selection. Element relies on the star list that Awake
 * builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetCollectionBar : MonoBehaviour
{
	/// <summary>ペット名ラベル</summary>
	[SerializeField]
	private UILabel m_NameLabel = null;
	/// <summary>ペットアイコンスプライト</summary>
	[SerializeField]
	private UISprite m_IconSprite = null;
	/// <summary>ペット枠スプライト</summary>
	[SerializeField]
	private UISprite m_IconWaku = null;
	/// <summary>背景スプライト</summary>
	[SerializeField]
	private UISprite m_BackSprite = null;
	/// <summary>ランク表示</summary>
	[SerializeField]
	private UIGrid m_RankRoot = null;
	/// <summary>ランク表示切替リスト</summary>
	private List<UISprite> m_StarIconList = null;
	/// <summary>レア度表示ラベル</summary>
	[SerializeField]
	private UILabel m_RarityLabel = null;

	/// <summary>アイコンスプライト</summary>
	public UISprite IconSprite
	{
		get {return m_IconSprite;}
		set {m_IconSprite = value;}
	}

	/// <summary>バーの状態</summary>
	private PetsElement m_Element = null;
	/// <summary>バー情報</summary>
	public PetsElement Element
	{
		get {return m_Element;}
		set {
			m_Element = value;
			if(m_Element != null) {
				// 名前を書き換え
				m_NameLabel.text = m_Element.pet_name;
				m_IconSprite.spriteName = m_Element.icon_path;

				// ランクに応じて表示を切り替え
				for(int i=0; i<m_StarIconList.Count; i++) {
					// Stars are lit up to the rank, so rank 3 shows stars 0 to 2 and rank 0 or
					// below shows none.
					if(i <= m_Element.rank - 1) {
						m_StarIconList[i].gameObject.SetActive(true);
					}
					else {
						m_StarIconList[i].gameObject.SetActive(false);
					}
				}
				
				// レア度を書き換え
				m_RarityLabel.text = ((PetsElement.PetRarity)m_Element.rare).ToString();
			}
		}
	}

	/// <summary>未開放ペット名</summary>
	private readonly string NOT_OPEN_PET_NAME = "？？？";

	/// <summary>頭バーのリソースパス</summary>
	public static readonly string BAR_RES_PATH = "ui/PetWindow/PetCollectionBar";

	/// <summary>
	/// 生成されたときの処理
	/// </summary>
	private void Awake()
	{
		// リストを生成
		m_StarIconList = new List<UISprite>();
		// The star list follows the grid's child order, so the first child is the first star.
		for(int i=0; i<m_RankRoot.transform.childCount; i++) {
			// 子要素を取得
			GameObject ui = m_RankRoot.transform.GetChild(i).gameObject;
			// 各要素を保存しておく
			UISprite sprite	= ui.GetComponent<UISprite>();

			m_StarIconList.Add(sprite);

			// 初期は非表示
			ui.SetActive(false);
		}
	}

	/// <summary>
	/// 色変更処理
	/// </summary>
	/// <param name="isSelect">選択されたか</param>
	public void ChangeColor(bool isSelect)
	{
		// 選択色
		if(isSelect) {
			m_BackSprite.spriteName = "windowFrameWhite";
			// The selected background is tinted green at alpha 80 out of 255.
			m_BackSprite.color = new Color32(84, 255, 0, 80);
		}
		// 非選択色
		else {
			m_BackSprite.spriteName = "windowFrameBlack";
			m_BackSprite.color = new Color32(255, 255, 255, 255);
		}
	}

	/// <summary>
	/// バーの状態を「未開放のペット」にする
	/// </summary>
	public void ChangeNoneBar()
	{
		m_IconSprite.spriteName = "skill";
		m_NameLabel.text = NOT_OPEN_PET_NAME;
		// Only ChangeNormal enables the frame and rarity label again, since the Element setter
		// never touches them.
		m_IconWaku.enabled = false;
		m_RarityLabel.enabled = false;
		foreach(UISprite sprite in m_StarIconList) {
			sprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// バーの状態を通常に戻す
	/// </summary>
	public void ChangeNormal()
	{
		// The name is cleared and the stars stay hidden until Element is set again.
		m_IconSprite.spriteName = "skill";
		m_NameLabel.text = string.Empty;
		m_IconWaku.enabled = true;
		m_RarityLabel.enabled = true;
	}
}
