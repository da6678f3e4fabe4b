/*
 * Holds the state of one portal object: its kind, destination field and entrance, look, collision
 * distance, unlock quest IDs and visual effect. PortalManager adds it to a new GameObject and then
 * calls one of the Init overloads. Init either builds a one-way OffMeshLink to a point in the same
 * field or registers a NavMesh obstacle. UnlockCheck asks for the clear state of the unlock
 * quests, sets the unlock flag through DispPortal and swaps the effect to match. Update has
 * PortalManager remove the portal once server time passes a display end date that has been set.
 */
using UnityEngine;
using System;
using System.Collections;

using NaviPathHelper = Avabel.AutoGuide.AutoGuideUtils;


using System.Collections.Generic;

/*
 * PortalController.cs
 */

public class PortalController : MonoBehaviour
{
    /// <summary>
    /// PortalManager names each created GameObject after this value; CHALLENGE has no case there
    /// and is named by its own creation method.
    /// </summary>
    public enum PortalType
    {
        NORMAL,                 //!< 通常
        MYTOWER,                //!< マイタワーの出口
        EVOLUTION,              //!< 進化
        QUEST_MAP,              //!< クエストマップ
        CHALLENGE,              //!< チャレンジダンジョン
        GRAID_QUEST_NEXT,       //!< グレイドクエスト連結

        USER_RAID,              //ユーザーレイド

        ETC,                    //!< etc

    }

    private PortalType m_portalType;      //!< ポータルの種類
    private int m_toFieldNo;              //!< 遷移先フィールド番号
    private int m_toEntransNo;            //!< 遷移先設置物番号
    private PortalLooksType m_locksType;  //!< ポータルの見た目状態
    private float m_collidedDist;         //!< 衝突判定距離
    private int m_portal_id;
    int UnlockQuestID1 = 0;               //!< 開放されるクエストID
    int UnlockQuestID2 = 0;               //!< 開放されるクエストID

    //プロパティ
    public PortalType portalType { get { return m_portalType; } }
    public int toFieldNo { get { return m_toFieldNo; } }
    public int toEntransNo { get { return m_toEntransNo; } }
    public PortalLooksType locksType { get { return m_locksType; } }
    public float collidedDist { get { return m_collidedDist; } }
    public int portal_id { get { return m_portal_id; } set { m_portal_id = value; } }

    /// <summary>
    /// Floor ID stored for challenge portals; PortalManager writes it through ToFloorId when it
    /// places or converts them.
    /// </summary>
    protected int toFloorId = 0;
    public virtual int ToFloorId { get { return toFloorId; } set { toFloorId = value; } }

    protected GameObject m_effectObject   = null;
    protected bool m_unlockPortal         = false;
    private bool m_IsMinimapEnable        = true;

    public bool UnlockPortal { get { return m_unlockPortal; } }

    public GameObject EffectObject { get { return m_effectObject; } set { m_effectObject = value; } }
    protected string m_releaseEffFileName = string.Empty;
    protected string m_noReleaseEffFileName = string.Empty;

    protected int m_NextQuestID = 0;
    public int NextQuestID { get { return m_NextQuestID; } set { m_NextQuestID = value; } }

    protected int m_UserRaidUID = 0;
    public int UserRaidUID { get { return m_UserRaidUID; } set { m_UserRaidUID = value; } }

    /// <summary>
    /// The default DateTime has zero Ticks, so until DispEndDate is assigned isSetDispEnd stays
    /// false and Update never removes the portal.
    /// </summary>
    protected System.DateTime m_dispEndDate = new System.DateTime();
    public System.DateTime DispEndDate { get { return m_dispEndDate; } set { m_dispEndDate = value; } }

    public bool isSetDispEnd { get { return m_dispEndDate.Ticks > 0; } }

    private float m_DispNameTall = 4f;
    public float DispNameTall { get { return m_DispNameTall; } set { m_DispNameTall = value; } }

    public bool IsMinimapEnable { get { return m_IsMinimapEnable; } set { m_IsMinimapEnable = value; } }

    protected OverheadPanel.OverheadPanelPortal overheadPanel;

    //現在のポータル座標とリンク先ポータル座標のセット
    public Vector3? sendPosition { get; set; }
    //NavMeshObstacleの登録
    public UnityEngine.AI.NavMeshObstacle navMeshObstacle { get; private set; }

    /*
     * update
     * @param none
     * @return void
     */
    protected virtual void Update()
    {
        // The portal is removed only when an end date is set and server time is strictly later.
        // PortalManager.Remove destroys the GameObject and drops it from the list, and the return
        // keeps this frame from doing anything more.
        if (isSetDispEnd && SceneManager.serverTimeManager.SeverTime > m_dispEndDate)
        {
            SceneManager.portalManager.Remove(this);
            return;
        }
    }

    public void SetText(string text)
    {
        // A panel is created only for non-empty text. Once a panel exists, null or empty text is
        // still written to it, so SetText("") on a named portal updates that panel instead of
        // being skipped.
        if (!string.IsNullOrEmpty(text) || overheadPanel)
        {
            if (!overheadPanel) overheadPanel = UIManager.inst.overheadRoot.AddPanelPortal(this);
            overheadPanel.portalName = text;
        }
    }
    /// <summary>
    /// Uses portal ID 0 and no destination position, so a portal built this way always gets a
    /// NavMesh obstacle.
    /// </summary>
    public void Init(PortalType type, int toFldNo, int toEntNo, PortalLooksType locksType)
    {
        Init(0, type, toFldNo, toEntNo, locksType);
    }
	public void Init(int portalId, PortalType type, int toFldNo, int toEntNo, PortalLooksType locksType)
	{
        Init(portalId, type, toFldNo, toEntNo, locksType, null);
	}
  
    /// <summary>
    /// Uses the fixed collision distance 1.0, clears both unlock quest IDs and ends with
    /// DispPortal(true), so a portal built this way can be entered at once without any quest check.
    /// </summary>
    public void Init(int portalId, PortalType type, int toFldNo, int toEntNo, PortalLooksType locksType,Vector3? toPos)
    {
        var t = type;
        m_portal_id = portalId;
        m_portalType = t;
        m_toFieldNo = toFldNo;
        m_toEntransNo = toEntNo;
        m_locksType = locksType;

        // 衝突判定距離の初期設定
        m_collidedDist = 1.0f;

        // A field number of 0 together with a position means a jump inside the current field,
        // which is wired as an OffMeshLink. Every other case gets an obstacle from the helper, and
        // navMeshObstacle is not assigned on the link path.
        if (toFldNo == 0 && toPos != null) CreateNaVMeshLink((Vector3)toPos);
        else navMeshObstacle = NaviPathHelper.SetPortalObstacle(this);
        UnlockQuestID1 = 0;
        UnlockQuestID2 = 0;

        //現在のポータル座標とリンク先ポータル座標のセット
        sendPosition = toPos;

        DispPortal(true);
    }

    /*
     * Init
     * @param PortalID               識別ID
     * @param PortalType type        種類
     * @param int         toFldNo     遷移先フィールド番号
     * @param int         toEntNo     遷移先設置物番号
     * @param PortalLooksType locksType 見た目状態
     * @param float : dist 衝突判定距離
     * @param int : unlock_quest_id1 開放されるクエストID
     * @param int : unlock_quest_id2 開放されるクエストID
     * @return void
     */
	public void Init(int portalId, PortalType type, int toFldNo,
	                 int toEntNo, PortalLooksType locksType,
	                 Vector3? toPos,
                     float dist,
                     int unlock_quest_id1,
                     int unlock_quest_id2,
                     string rel_effFileName,
                     string no_rel_effFileName)
    {
        // Unlike the short Init, this one takes the collision distance, unlock quests and both
        // effect names from the caller. It leaves sendPosition unset and does not call DispPortal,
        // so the unlock flag stays as it was until UnlockCheck runs.
        var t = type;
        portal_id = portalId;
        m_portalType = t;
        m_toFieldNo = toFldNo;
        m_toEntransNo = toEntNo;
        m_locksType = locksType;


        // 衝突判定距離の初期設定
        m_collidedDist = dist;

        if (toFldNo == 0 && toPos != null) CreateNaVMeshLink((Vector3)toPos);
        else navMeshObstacle = NaviPathHelper.SetPortalObstacle(this);

        UnlockQuestID1 = unlock_quest_id1;
        UnlockQuestID2 = unlock_quest_id2;

        m_releaseEffFileName = rel_effFileName;
        m_noReleaseEffFileName = no_rel_effFileName;
    }

    /// <summary>
    /// Creates a marker object named after the portal plus "_destination" and joins the portal to
    /// it with a one-way OffMeshLink, so agents can cross from the portal to the target but not
    /// back.
    /// </summary>
    void CreateNaVMeshLink(Vector3 toPos)
    {
        var dest_obj = new GameObject(this.gameObject.name + "_destination");
        var dest_obj_t = dest_obj.transform;

        // The ground probe result replaces only the height; when the probe returns null,
        // GetNearGroundPosition moves the whole position instead.
        var ground = CommonUtilBase.GetGroundHeight(toPos, 1000);
        if (ground != null) toPos.y = (float)ground;
        else CommonUtilBase.GetNearGroundPosition(ref toPos);
        dest_obj_t.position = toPos;
        
        var offMeshLink = this.gameObject.AddComponent<UnityEngine.AI.OffMeshLink>();

        offMeshLink.startTransform = this.transform;
        offMeshLink.endTransform = dest_obj_t;
        offMeshLink.biDirectional = false;
    }

    /*
     * ポータル開通チェック
     * @param none
     * @return void
     */
    public virtual IEnumerator UnlockCheck()
    {
        // With no unlock quests (both IDs 0 or below) the portal is simply unlocked. Otherwise the
        // callback receives a result code from the quest clear check: only 16 unlocks the portal,
        // any other value locks it, and the effect switches to the stored released or unreleased
        // file name.
        if (UnlockQuestID1 > 0 || UnlockQuestID2 > 0)
        {
            yield return CommonApi.QuestClearCheckStart((int _result) =>
            {
                DispPortal((_result == 16));
                if (m_unlockPortal == false) SetPortalEffect(m_noReleaseEffFileName);
                else SetPortalEffect(m_releaseEffFileName);
                return;
            },
                UnlockQuestID1, UnlockQuestID2);
        }
        else DispPortal(true);
    }

    /*
     * ポータル表示切り替え
     * @param bool _b : 開通状態
     * @return void
     */
    protected void DispPortal(bool _b) 
    {
        // GetCollidedPortal checks this flag before letting the player through. The GameObject and
        // its children are activated whether the flag is true or false.
        m_unlockPortal = _b;

        if(this.gameObject != null) CommonUtilBase.SetActiveRecursively(this.gameObject, true);
    }

    /*
     * ポータルエフェクトセット
     * @param string eff_name .....エフェクトの名前。フルパスではない
     * @return void
     */
    public void SetPortalEffect(string eff_name) 
    {
        // The current effect is destroyed before the new one is loaded, so calling this twice
        // leaves one effect. If the name resolves to nothing, the portal gets no new effect
        // object.
        if (m_effectObject != null)
        {
            UnityEngine.GameObject.Destroy(m_effectObject);
        }

        GameObject obj = EffectManager.GetPortalObject(eff_name);

        if (obj != null)
        {
            m_effectObject = obj;
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
        }
    }

    /*
     * ポータルエフェクトセット(パス付き)
     * @param string path ..エフェクトのパスを含む名前
     * @return void
     */
    public void SetPortalEffectToPath(string path)
    {
        // Replaces the effect in the same way as SetPortalEffect, but the argument is a name that
        // includes its path, resolved by EffectManager.GetPortalObjectToPath.
        if (m_effectObject != null)
        {
            UnityEngine.GameObject.Destroy(m_effectObject);
        }

        GameObject obj = EffectManager.GetPortalObjectToPath(path);
        m_effectObject = obj;
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// ポータルの有効無効を指示
    /// </summary>
    /// <param name="disable">true=disable</param>
    public virtual void SetPortalDisable(bool disable)
    {
        // true selects the manager's unreleased effect name and false the released one; only the
        // effect changes, not the unlock flag.
        string eff_file = disable ? PortalManager.NOT_RELESE_PORTAL_EFF_NAME : PortalManager.RELESE_PORTAL_EFF_NAME;
        SetPortalEffect(eff_file);
    }
}
