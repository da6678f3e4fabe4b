using UnityEngine;

// PvP部屋・ルール・メンバーのバー
public class PvRoomBar : MonoBehaviour {

    public enum BarColor {
        NORMAL,
        SELECT,
    }

    /** 表示ラベル */
    public UILabel Label;

    [SerializeField]
    UISprite m_BackSprite;

    //鍵付き部屋のアイコン
    [SerializeField]
    GameObject m_KeyIcon;

    //バー番号（ルールID・メンバー番号）
    public int BarNo;

    //部屋のユニークID
    public long RoomID;

    //ルールなしマップのバーか
    public bool IsNonRuleBar;

    private readonly Color NormalColor = new Color32(255, 255, 255, 255);
    private readonly Color SelectColor = new Color32(84, 255, 0, 80);

    //鍵付きか
    private bool m_IsSetKey;
    public bool IsSetKey {
        get {
            return m_IsSetKey;
        }
        set {
            m_IsSetKey = value;
            if (m_KeyIcon != null) {
                m_KeyIcon.SetActive(value);
            }
        }
    }

    //コライダーを有効にする範囲（親のローカルY座標の下限・上限）
    private Vector2 m_ColOffPos;
    private bool m_IsColOff;
    private UIPanel m_ClipPanel;
    private float m_ClipBaseY;
    public Vector2 ColOffPos {
        get {
            return m_ColOffPos;
        }
        set {
            m_ColOffPos = value;
            m_IsColOff = true;
            m_ClipPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            m_ClipBaseY = (m_ClipPanel != null) ? m_ClipPanel.clipRange.y : 0f;
        }
    }

    // 選択状態に応じて背景の色を切り替える
    public void ColorChange(BarColor color) {
        if (m_BackSprite != null) {
            m_BackSprite.color = (color == BarColor.SELECT) ? SelectColor : NormalColor;
        }
    }

    void Update() {
        if (!m_IsColOff) {
            return;
        }
        Collider col = GetComponent<Collider>();
        if (col == null) {
            return;
        }
        //スクロールした分だけ範囲をずらす
        float scroll = (m_ClipPanel != null) ? m_ClipPanel.clipRange.y - m_ClipBaseY : 0f;
        float y = transform.localPosition.y;
        col.enabled = (m_ColOffPos.x + scroll <= y && y <= m_ColOffPos.y + scroll);
    }
}
