/*
 * Keeps a text label and a blinking arrow on the 2D UI above a target object: the portal whose
 * toFieldNo is 20101, found in Awake. Each frame, Update projects the target's world position to
 * UI-root coordinates and shows the UI only when that point is in front of the camera and inside
 * the UI area. The arrow's visibility flips roughly every CHANGE_TIME seconds. The static inst
 * refers to the live instance from Awake until DestroyObject clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideArrow : MonoBehaviour {

    /// <summary>
    /// ガイド矢印先のフィールドNo
    /// </summary>
	private const int GUIDE_ARROW_TARGET_NEXT_FIELD_NO = 20101;
	public static GuideArrow inst;

    #region UI
    /// <summary>
    /// テキストの背景
    /// </summary>
	[SerializeField] UISlicedSprite m_TextBack;
    /// <summary>
    /// テキスト
    /// </summary>
	[SerializeField] UILabel m_Text;
    /// <summary>
    /// 行き先矢印
    /// </summary>
	[SerializeField] UISlicedSprite m_TargetArrow;
    #endregion
    /// <summary>
    /// 行き先矢印の位置調整
    /// </summary>
	readonly Vector3 ADJUST_TARGET_ARROW_POS = new Vector3(0, 4, 0);
    /// <summary>
    /// 行き先矢印表示切替時間
    /// </summary>
	readonly float CHANGE_TIME = 1.0f;
    /// <summary>
    /// 対象ゲームオブジェクト
    /// </summary>
	GameObject m_TargetObject;
    /// <summary>
    /// 対象ゲームオブジェクトの高さ
    /// </summary>
	float m_Tall;

    /// <summary>
    /// オン・オフ計算時間
    /// </summary>
	float m_OnOffCnt;
    /// <summary>
    /// 矢印が表示されているかどうか
    /// </summary>
	bool m_isArrowDisp;
    public static void Create()
	{
		// Builds the GuideArrow prefab under the bottom-left anchor, and the new instance's Awake
		// then picks its target.
		CommonApiBase.CreateUi(UIManager.AnchorBottomLeft.gameObject, "UI Root (2D)", "ui/GuideArrow/GuideArrow", false);
	}

    public GameObject TargetObject
    {
        get { return m_TargetObject; }
        set
        {
	        m_TargetObject = value;
			// The height comes from the controller's fieldPlayer or a FieldPlayer; a portal has
			// neither, so m_Tall keeps its earlier value, 0 after Awake.
			FieldPlayerController tmp = m_TargetObject.GetComponent<FieldPlayerController> ();
			FieldPlayer tmp2 = m_TargetObject.GetComponent<FieldPlayer> ();
			if (tmp) {
				m_Tall = tmp.fieldPlayer.tall;
			} else if (tmp2) {
				m_Tall = tmp2.tall;
			}

			// Places the UI at once, so it is correct before the first Update.
			CalcTargetArrowPos ();
        }
    }

	private void Awake()
	{
		inst = this;

        // 矢印表示フラグ初期化
        m_isArrowDisp = true;
        
        // 行き先矢印は見えないように設定
		m_TargetArrow.enabled = false;

		// 高さ初期化
		m_Tall = 0;

		// オン・オフ計算用変数初期化
		m_OnOffCnt = 0;

		// テキスト設定
		m_Text.text = StringTable.GetStringTable (StringTable.TableData.FIELD_ITEM_9);
		
		// 矢印をさす対象オブジェクト設定
		List<PortalController> portal = SceneManager.portalManager.Portal;
		for (int i = 0;i < portal.Count; i++)
		{
			// If several portals match, the last one wins; if none matches, the target stays null
			// and Update keeps everything hidden.
			if(portal[i].toFieldNo == GUIDE_ARROW_TARGET_NEXT_FIELD_NO)
			{
				TargetObject = portal[i].gameObject;
			}
		}
	}

	/// <summary>
	/// 行き先矢印位置計算関数
	/// </summary>
	private void CalcTargetArrowPos()
	{
        // 行き先オブジェクト取得
        Vector3 pos_base = m_TargetObject.transform.position;
        // For example, a target at y = 2 with tall 1.5 gives y = 7.5 after the 4-unit offset.
        pos_base.y +=  m_Tall;
        pos_base += ADJUST_TARGET_ARROW_POS;

        // スクリーンに表示されている位置を取得
        Vector3 pos_state = Camera.main.WorldToScreenPoint(pos_base);

        Vector3 pos_set = GameSystemBase.GetPositionOnUIRoot(pos_state);
        Vector3 pos_temp = pos_set;
        transform.localPosition = pos_temp;
        // 対象が見えて、画像内に収まっているなら、指矢印オンしていたら表示
        if (0 < pos_state.z && 0 <= pos_set.y && pos_set.y < GameSystemBase.UIRootHeight && 0 <= pos_set.x && pos_set.x < GameSystemBase.UIRootWidth)
        {
            // A positive z means the point is in front of the camera, and x and y lie within [0,
            // UIRootWidth) and [0, UIRootHeight).
            m_Text.enabled = true;
            m_TextBack.enabled = true;
            // The text stays visible while the arrow follows the blink flag.
            m_TargetArrow.enabled = m_isArrowDisp;
        }
        else
        {
            m_Text.enabled = false;
            m_TextBack.enabled = false;
            m_TargetArrow.enabled = false;
        }
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// フィールド変更されたらnull
		if(m_TargetObject == null)
		{
			// A target destroyed by a field change compares equal to null in Unity.
			m_Text.enabled = false;
			m_TextBack.enabled = false;
			m_TargetArrow.enabled = false;
			return;
		}

		// Textと矢印の位置を計算
		CalcTargetArrowPos();
		
		// 時間が経ったら矢印表示入れ替え
		m_OnOffCnt += Time.deltaTime;
		// At about 60 fps, the counter passes 1.0 after about 61 frames and resets to 0, so the
		// leftover time is dropped.
		if(CHANGE_TIME < m_OnOffCnt)
		{
			m_OnOffCnt = 0;
			m_isArrowDisp = !m_isArrowDisp;
		}
	}

	/// <summary>
	/// オブジェクトを消す前に呼出
	/// </summary>
	public void DestroyObject()
	{
		// Clears the static reference first, so inst never points at a destroyed object.
		inst = null;
		Destroy(gameObject);
	}
}
