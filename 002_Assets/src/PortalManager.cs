/*
 * Owns every live PortalController in the scene plus a list of portals whose creation is
 * postponed. The AddNew methods build a GameObject through CreatePortalObjBase or
 * CreateChallengePortal, attach a controller and its look effect, call Init and register the
 * result with AddPortal, which raises onAdd. Time-limited portals outside their display window,
 * and user raid portals, go into the reserve list instead, and Update creates them once their
 * conditions hold. Awake subscribes to the quest manager's clear event, which reruns every
 * portal's unlock check, and OnDestroy unsubscribes. Reset destroys all portals and drops every
 * reservation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/*
 * PortalManager.cs
 * ポータルオブジェクトの管理を行なう
 */

public class PortalManager : MonoBehaviour
{
    private List<PortalController> portalList; //!< ポータルのリスト
    /// <summary>
    /// AddPortal raises this after the portal is already in the list, so listeners can find it
    /// through Portal.
    /// </summary>
    private UpdateEvent _onAdd = new UpdateEvent();

    public List<PortalController> Portal { get { return portalList; } }
    public virtual UpdateEvent onAdd { get { return _onAdd; } }

    public class UpdateEvent : UnityEngine.Events.UnityEvent<PortalController> { }

    /// <summary>
    /// Effect names used by PortalController.SetPortalDisable: the first for enabled portals, the
    /// second for disabled ones.
    /// </summary>
    public static readonly string RELESE_PORTAL_EFF_NAME = "pe_portal2_up";   //解除
    public static readonly string NOT_RELESE_PORTAL_EFF_NAME = "pe_portal5";  //未解除
    //ポータル生成予約
    class PortalCreateReserve
    {
        public enum ReserveType
        {
            USER_RAID = 0,
            TIME_LIMIT = 1,
        }
        /// <summary>
        /// These defaults describe an empty user raid reservation. The Init methods below overwrite
        /// the fields that matter for each kind, and create_skip_dist is 2 in every case.
        /// </summary>
        public PortalCreateReserve()
        {
            reserve_type = ReserveType.USER_RAID;
            pos = new Vector3(0,0,0);
            type = PortalController.PortalType.NORMAL;
            looks = PortalLooksType.Entrance;
            toField = 0;
            toEnt = 0;
            name = string.Empty;
            DispNameTall = 0f;
            raid_uid = 0;
            raid_id = 0;
            reception_index = 0;
            create_skip_dist = 2f;

            portalEle = null;
        }

        public ReserveType reserve_type;
        public Vector3 pos;

        public PortalController.PortalType type;
        public PortalLooksType looks;
        public int toField;
        public int toEnt;

        public string name;         //常時表示
        public float DispNameTall;
        public int raid_uid;        //選択用
        public int raid_id;         //data
        public int reception_index;
        public float create_skip_dist;   //作成スキップ距離

        public FieldPortalElement portalEle;

        /// <summary>
        /// The name is formatted from a string table entry using reception_index. The name height
        /// 2.5 is copied onto the portal when Update creates it.
        /// </summary>
        public void InitUserRaidPortal(Vector3 pos, int toField, int toEnt, int raid_uid, int reception_index, int raid_id)
        {
            this.reserve_type = ReserveType.USER_RAID;

            this.pos = pos;

            this.toField = toField;
            this.toEnt = toEnt;
            this.raid_uid = raid_uid;
            this.reception_index = reception_index;
            this.raid_id = raid_id;
            type = PortalController.PortalType.USER_RAID;
            looks = PortalLooksType.Entrance;
            create_skip_dist = 2f;

            this.name = string.Format(StringTable.GetStringTable(StringTable.TableData.FSTR_USER_RAID_PORTAL_NAME),this. reception_index);
            DispNameTall = 2.5f;

        }
        /// <summary>
        /// A time-limited reservation keeps the whole field element, because Update later builds
        /// the portal from it through CreateNormalPortal once server time enters its window.
        /// </summary>
        public void InitDispTimeLimitPortal(FieldPortalElement ele)
        {
            reserve_type = ReserveType.TIME_LIMIT;
            portalEle = ele;
            this.pos = ele.position;
            type = PortalController.PortalType.NORMAL;
            looks = PortalLooksType.Entrance;
            create_skip_dist = 2f;
        }
    };
    //作成まで保留しておくポータル情報
    List<PortalCreateReserve> reserve_potalList;


    /*
     * Awake
     * @param none
     * @return void
     */
    void Awake()
    {
        portalList = new List<PortalController>();
        reserve_potalList = new List<PortalCreateReserve>();

        //ポータル開放イベントにフック
        if (GameSystem.inst != null && GameSystem.inst.questManager != null)
        {
            // The handler is attached only here, and OnDestroy detaches it under the same check,
            // so a destroyed manager is not called back.
            GameSystem.inst.questManager.OnClearQuestEvent += OnClearQuest;
        }
    }
    void OnDestroy()
    {
        if (GameSystem.inst != null && GameSystem.inst.questManager != null)
        {
            GameSystem.inst.questManager.OnClearQuestEvent -= OnClearQuest;
        }
    }

    /*
     * Update
     * @param none
     * @return void
     */
    void Update()
    {
        if (PlayerController.inst == null || reserve_potalList.Count <= 0) return;
        // Walks the reservations from the end, so RemoveAt(i) does not shift any entry that has
        // not been visited yet.
        for (int i = reserve_potalList.Count - 1; i >= 0; --i)
        {
            PortalCreateReserve ele = reserve_potalList[i];
            // A reservation is skipped this frame, and tried again next frame, while
            // CommonUtilBase.IsInDistance reports the player within create_skip_dist (2 units) of
            // its position.
            if (CommonUtilBase.IsInDistance(ele.create_skip_dist, ele.pos,
                PlayerController.inst.transform.position)) continue;
            if (ele.reserve_type == PortalCreateReserve.ReserveType.USER_RAID)
            {
                //リソースからエフェクト取得
                UserRaidElement _e = GlobalResources.instance.userRaidData.find(ele.raid_id);
                string _raidPortal_effect = String.Empty;
                // A missing raid entry leaves the effect name empty, which selects the plain
                // creation path below.
                if (_e != null) _raidPortal_effect = _e.portal_effect;

                //------------------------------------------------

                PortalController _Newportal;
                // Without a raid effect, the short CreatePortal is used and Init unlocks the
                // portal at once. With an effect, the long CreatePortal attaches it with distance
                // 1 and no unlock quests. That Init leaves the portal locked, so UnlockCheck is
                // started, and with both quest IDs at 0 it unlocks the portal straight away.
                if (_raidPortal_effect == String.Empty)
                {
                    //ポータル作成
                    _Newportal = CreatePortal(ele.pos,
                        ele.type,
                        ele.looks,
                        ele.toField,
                        ele.toEnt);
                }
                else
                {
                    //ポータル作成
                    _Newportal = CreatePortal(
                        0,
                        ele.pos,
                        ele.type,
                        ele.looks,
                        ele.toField,
                        ele.toEnt,
                        null,
                        _raidPortal_effect,
                        string.Empty,
                        1f,
                        0,0);
                    StartCoroutine(_Newportal.UnlockCheck());
                }

                // Tags the portal with its raid UID so AddReserveNewUserRaidPortal and
                // RemoveFromPortalUserRaidUId can find it.
                _Newportal.UserRaidUID = ele.raid_uid;

                //ポータル名格納
                _Newportal.SetText(ele.name);

                // A height of 0 or less keeps the controller's default of 4.
                if (ele.DispNameTall > 0) _Newportal.DispNameTall = ele.DispNameTall;

                AddPortal(_Newportal);
                reserve_potalList.RemoveAt(i);
            }
            else if (ele.reserve_type == PortalCreateReserve.ReserveType.TIME_LIMIT)
            {
                // Both bounds are inclusive. A reservation whose window has not started, or has
                // already ended, stays in the list and is checked again next frame.
                if (SceneManager.serverTimeManager.SeverTime >= ele.portalEle.dispStartDate 
                    && SceneManager.serverTimeManager.SeverTime <= ele.portalEle.dispEndDate)
                {
                    PortalController _Newportal = CreateNormalPortal(ele.portalEle);
                    StartCoroutine(_Newportal.UnlockCheck());
                    reserve_potalList.RemoveAt(i);
                }
            }
        }

    }

    //終了日が設定されたポータルリストがあるか
    bool CheckExistDispEndDatePortalList()
    {
        // Returns true at the first portal with a display end date set, and false for an empty
        // list or when no portal has one.
        for (var i = 0; i < portalList.Count; i++)
        {
            if (portalList[i].isSetDispEnd) return true;
        }

        return false;
    }

    //通常ポータル作成共通部分
    PortalController CreateNormalPortal(FieldPortalElement portalEle)
    {
        PortalController _Newportal = null;
        var position = portalEle.position;
        // Uses the long CreatePortal with the element's effect names, collision distance and
        // unlock quests. The new controller's unlock flag starts false, so the portal stays locked
        // until an UnlockCheck runs on it.
        _Newportal = CreatePortal(portalEle.portal_id, position,
            PortalController.PortalType.NORMAL,
                        PortalLooksType.Entrance,
                        portalEle.to_field_no,
                        portalEle.to_spwan_no,
                        portalEle.to_position,
                        portalEle.effect_file_name,
                        portalEle.no_release_effect_file_name,
                        portalEle.collided_dist,
                        portalEle.unlock_quest_id1,
                        portalEle.unlock_quest_id2);
        _Newportal.portal_id = portalEle.portal_id;
        _Newportal.SetText(portalEle.disp_name);
        _Newportal.DispNameTall = portalEle.disp_name_tall;
        _Newportal.IsMinimapEnable = portalEle.is_minimap_enable;
        // The end date is copied only for time-limited elements, so only those are removed by
        // PortalController.Update once server time passes it.
        if (portalEle.isDispTimeLimit) _Newportal.DispEndDate = portalEle.dispEndDate;
        AddPortal(_Newportal);

        return _Newportal;
    }
    /*
     * AddNewPortal 
     * @param FieldPortalElement portalEle ...フィールドポータルの構造体
     * @return PortalController           ...生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewPortal(FieldPortalElement portalEle)
    {
        // Elements without a display limit are always created. A limited element is created only
        // if server time lies between its start and end dates, inclusive; otherwise it is reserved
        // and null is returned. For example, a start date one hour ahead yields null now, and
        // Update creates the portal an hour later.
        bool isDisp = true;
        if (portalEle.isDispTimeLimit)
        {
            isDisp = (SceneManager.serverTimeManager.SeverTime >= portalEle.dispStartDate &&
                SceneManager.serverTimeManager.SeverTime <= portalEle.dispEndDate) ? true : false;
        }
        if (isDisp)
        {
            return CreateNormalPortal(portalEle);
        }

        //表示予約
        PortalCreateReserve addEle = new PortalCreateReserve();
        addEle.InitDispTimeLimitPortal(portalEle);
        reserve_potalList.Add(addEle);
        return null;
    }

    /*
     * AddNewPortal 
     * @param int        to_field_no ...移動先フィールド番号
     * @param int        to_spwan_no ...移動先スポーン番号
     * @param Vector3    position    ...ポータルの位置
     * @return PortalController      ...生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewPortal(int to_field_no, int to_spwan_no, Vector3 position)
    {
        // These AddNewPortal overloads all lead into the six-argument one, filling in portal ID 0,
        // a null destination position and the Entrance look where they are not given.
        return AddNewPortal(0, to_field_no, to_spwan_no, position);
    }
	public PortalController AddNewPortal(int portalId, int to_field_no, int to_spwan_no, Vector3 position)
	{
        return AddNewPortal(portalId, to_field_no, to_spwan_no, position, null);
	}
	public PortalController AddNewPortal(int portalId, int to_field_no, int to_spwan_no, Vector3 position,Vector3? toPos)
	{
		return AddNewPortal(portalId,to_field_no,to_spwan_no,position,PortalLooksType.Entrance,toPos);
	}
    public PortalController AddNewPortal(int to_field_no, int to_spwan_no, Vector3 position, PortalLooksType looks)
    {
		return AddNewPortal(0,to_field_no,to_spwan_no,position,looks,null);
    }
	public PortalController AddNewPortal(int portalId, int to_field_no, int to_spwan_no, Vector3 position,
	                                     PortalLooksType looks,Vector3? toPos)

	{
		// Builds a NORMAL portal through the short CreatePortal, so it is unlocked at once and has
		// a collision distance of 1.
		Vector3 specifiedPos = position;

		PortalController newPortal = CreatePortal(portalId, specifiedPos,
		                                     PortalController.PortalType.NORMAL,
		                                     looks,
		                                     to_field_no,
		                                     to_spwan_no,
		                                     toPos);
		AddPortal(newPortal);

		return newPortal;
	}


    //ポータルの出口構造物の入口ポータル状態変更
    public void ChangeNearPortal(Vector3 pos, PortalLooksType new_typr)
    {
        // Picks the first registered portal within 5 units of pos. If its look differs, a
        // replacement with the new look is created at the same place with the same destination
        // field and entrance, and the old portal is then removed and destroyed immediately. The
        // replacement comes from the four-argument AddNewPortal, so it has portal ID 0 and no
        // destination position.
        PortalController portal = portalList.Find(obj => (obj.transform.position - pos).magnitude < 5.0f);
        if (portal != null && portal.locksType != new_typr)
        {
            AddNewPortal(portal.toFieldNo, portal.toEntransNo, portal.transform.position, new_typr);
            portalList.Remove(portal);
            UnityEngine.MonoBehaviour.DestroyImmediate(portal.gameObject);
        }
    }

    /*
     * マイタワー用のポータルを作る
     * @param Vector3 pos ポータルの場所
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewMyTowerPortal(Vector3 pos)
    {
        // Destination field and entrance are both 0 and no position is given, so Init registers a
        // NavMesh obstacle rather than a link.
        PortalController newPortal = CreatePortal(pos, PortalController.PortalType.MYTOWER, PortalLooksType.Entrance, 0, 0);
        AddPortal(newPortal);

        return newPortal;
    }

    /*
     * 進化用のポータルを作る
     * @param Vector3 pos ポータルの場所
     * @param int toField ポータルから飛べるフィールド番号
     * @param int toEnt ポータルから移動したときに生成する設置物番号
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewEvolutionPortal(Vector3 pos, int toField, int toEnt)
    {
        PortalController newPortal = CreatePortal(pos, PortalController.PortalType.EVOLUTION, PortalLooksType.Entrance, toField, toEnt);
        AddPortal(newPortal);

        return newPortal;
    }

    /*
     * クエストマップ用のポータルを作る
     * @param Vector3 pos ポータルの場所
     * @param int toField ポータルから飛べるフィールド番号
     * @param int toEnt ポータルから移動したときに生成する設置物番号
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewMapQuestPortal(Vector3 pos, int toField, int toEnt)
    {
        PortalController newPortal = CreatePortal(pos, PortalController.PortalType.QUEST_MAP, PortalLooksType.Entrance, toField, toEnt);
        AddPortal(newPortal);

        return newPortal;
    }

    /*
     * グレイドクエスト連結用ポータルを作る
     * @param Vector3 pos ポータルの場所
     * @param int toField ポータルから飛べるフィールド番号
     * @param int toEnt ポータルから移動したときに生成する設置物番号
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewGraidQuestNextPortal(Vector3 pos, int toField, int toEnt, int next_quest_id)
    {
        PortalController newPortal = CreatePortal(pos, PortalController.PortalType.GRAID_QUEST_NEXT, PortalLooksType.Entrance, toField, toEnt);
        // This is set after Init and before AddPortal, so onAdd listeners already see the next
        // quest ID.
        newPortal.NextQuestID = next_quest_id;
        AddPortal(newPortal);

        return newPortal;
    }

    /*
     * etc用のポータルを作る
     * @param Vector3 pos ポータルの場所
     * @param int toField ポータルから飛べるフィールド番号
     * @param int toEnt ポータルから移動したときに生成する設置物番号
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewEtcPortal(Vector3 pos, int toField, int toEnt)
    {
        PortalController newPortal = CreatePortal(pos, PortalController.PortalType.ETC, PortalLooksType.Entrance, toField, toEnt);
        AddPortal(newPortal);

        return newPortal;
    }

    /*
     * チャレンジダンジョン用のポータルを作る
     * @param int to_field_no ...移動先フィールド番号
     * @param int to_spwan_no ...移動先スポーン番号
     * @param Vector3    position    ...ポータルの位置
     * @return PortalController  生成したポータルコントローラへのポインタ
     */
    public PortalController AddNewChallengePortal(int to_field_no, int to_spwan_no, Vector3 position)
    {
        // CreateChallengePortal only builds the object; registration happens here.
        PortalController newPortal = CreateChallengePortal(
            position,
            PortalLooksType.Entrance,
            to_field_no,
            to_spwan_no);
        AddPortal(newPortal);

        return newPortal;
    }

    /// <summary>
    /// ユーザーレイド用のポータルを作る
    /// </summary>
    /// <param name="toField">移動先フィールド番号</param>
    /// <param name="toEnt">移動先スポーン番号</param>
    /// <param name="pos">ポータルの位置</param>
    public void AddReserveNewUserRaidPortal(int toField, int toEnt, Vector3 pos, int raid_uid, int reception_index,int raid_id)
    {
        //すでに生成済み
        PortalController _ep = portalList.Find(obj => obj.UserRaidUID == raid_uid);
        // A raid UID that is already on a live portal or already reserved is ignored, so repeated
        // calls for the same raid produce one portal. Every portal starts with UserRaidUID 0, so a
        // raid_uid of 0 matches any non-raid portal and the call does nothing.
        if (_ep != null) return;

        //生成予約済み
        PortalCreateReserve _pcr = reserve_potalList.Find(obj => obj.raid_uid == raid_uid);
        if (_pcr != null) return;

        //------------------------------------------------

        PortalCreateReserve _ne = new PortalCreateReserve();
        _ne.InitUserRaidPortal(pos, toField, toEnt, raid_uid, reception_index, raid_id);
        reserve_potalList.Add(_ne);

    }

    /*
     * ポータルを作る
     * @param Vector3 pos ポータルの場所
     * @param PortalType type ポータルの種類
     * @param PortalLooksType looks   見た目状態
     * @param int toFldNo ポータルから飛べるフィールド番号
     * @param int toEntransNo ポータルから移動したときに生成する設置物番号
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    private PortalController CreatePortal(Vector3 pos, PortalController.PortalType type, PortalLooksType looks, int toFldNo, int toEntNo)
    {
        // Forwards with portal ID 0 and no destination position.
        return CreatePortal(0, pos, type, looks, toFldNo, toEntNo, null);
    }

    /*
     * ポータルを作る(生成座標指定バージョン)
     * @param int        portalId    表示制御とマニュアルのジャンプ用に使用している。この値がないと表示フラグテーブルへの登録が行われない(表示が制御できない)
     * @param Vector3 pos ポータルの場所
     * @param PortalType type ポータルの種類
     * @param PortalLooksType looks   見た目状態
     * @param int toFldNo ポータルから飛べるフィールド番号
     * @param int toEntransNo ポータルから移動したときに生成する設置物番号
     * @param Vector3? toPos生成座標(nullable)
     * @return PortalController 生成したポータルコントローラへのポインタ
     */
    private PortalController CreatePortal(int portalId, Vector3 pos, PortalController.PortalType type, PortalLooksType looks, int toFldNo, int toEntNo, Vector3? toPos)
    {
        // Builds the bare object, adds the controller, places the look effect at the portal's
        // origin and then calls the short Init, so the portal ends up unlocked with collision
        // distance 1.
        GameObject portalObj = CreatePortalObjBase(pos, type, toFldNo, toEntNo);

        PortalController portalController = portalObj.AddComponent<PortalController>();

        // ポータルのエフェクト
        GameObject effObj = EffectManager.GetPortalObject(looks);
        // If this look has no effect, the portal has no EffectObject, but the rest of creation
        // still runs.
        if (effObj)
        {
            effObj.transform.parent = portalObj.transform;
            effObj.transform.localPosition = Vector3.zero;
            portalController.EffectObject = effObj;
        }

        portalController.Init(portalId, type, toFldNo, toEntNo, looks,toPos);

        return portalController;
    }

    /// <summary>
    /// ポータルを作る(エフェクト・開放クエスト指定バージョン)
    /// </summary>
    private PortalController CreatePortal(int portal_id, Vector3 pos, PortalController.PortalType type, PortalLooksType looks, int toFldNo, int toEntNo, Vector3? toPos, string effFileName, string no_rel_effFileName, float dist, int unlock_quest_id1, int unlock_quest_id2)
    {
        GameObject portalObj = CreatePortalObjBase(pos, type, toFldNo, toEntNo);

        PortalController portalController = portalObj.AddComponent<PortalController>();

        // ポータルのエフェクト
        GameObject effObj = EffectManager.GetPortalObject(effFileName);
        // The attached effect is the released effect file. The unreleased name is only stored, for
        // UnlockCheck to apply later.
        if (effObj)
        {
            effObj.transform.parent = portalObj.transform;
            effObj.transform.localPosition = Vector3.zero;
            portalController.EffectObject = effObj;
        }

        portalController.Init(portal_id, type, toFldNo, toEntNo, looks, toPos, dist, unlock_quest_id1, unlock_quest_id2,effFileName,no_rel_effFileName);
        return portalController;
    }

    private GameObject CreatePortalObjBase(Vector3 pos, PortalController.PortalType type, int toFldNo, int toEntNo)
    {
        // Creates the object at pos and names it by type. NORMAL names include the destination
        // field and entrance; for example, field 12 and entrance 3 give "portal(12:3)". CHALLENGE
        // has no case and keeps the default name that new GameObject() assigns.
        GameObject portalObj = new GameObject();
        portalObj.transform.position = pos;

        // 名前の設定
        switch (type)
        {
            case PortalController.PortalType.NORMAL:
                portalObj.name = "portal(" + toFldNo + ":" + toEntNo + ")";
                break;
            case PortalController.PortalType.MYTOWER:
                portalObj.name = "portal(MyTowerExit)";
                break;
            case PortalController.PortalType.EVOLUTION:
                portalObj.name = "portal(Evolution)";
                break;
            case PortalController.PortalType.QUEST_MAP:
                portalObj.name = "portal(QuestMap)";
                break;
            case PortalController.PortalType.ETC:
                portalObj.name = "portal(Etc)";
                break;
            case PortalController.PortalType.GRAID_QUEST_NEXT:
                portalObj.name = "portal(GraidQuestNext)";
                break;
            case PortalController.PortalType.USER_RAID:
                portalObj.name = "portal(UserRaid)";
                break;

        }
        return portalObj;
    }

    private PortalController CreateChallengePortal(Vector3 pos, PortalLooksType looks, int toFldNo, int toEntNo)
    {
        // Attaches a ChallengeDungeonPortalController in place of the plain controller and names
        // the object directly. It is not registered here, so callers pass it to AddPortal.
        GameObject portalObj = new GameObject();
        portalObj.transform.position = pos;

        ChallengeDungeonPortalController portalController = portalObj.AddComponent<ChallengeDungeonPortalController>();

        // ポータルのエフェクト
        GameObject effObj = EffectManager.GetPortalObject(looks);
        if (effObj)
        {
            effObj.transform.parent = portalObj.transform;
            effObj.transform.localPosition = Vector3.zero;
            portalController.EffectObject = effObj;
        }

        // 名前の設定
        portalObj.name = "portal(Challenge)";

        // The four-argument Init gives portal ID 0 and collision distance 1, and marks the portal
        // as unlocked.
        portalController.Init(PortalController.PortalType.CHALLENGE, toFldNo, toEntNo, looks);
        portalController.SetPortalDisable(true);    //生成時はエフェクトを変えておく

        return portalController;
    }

    /*
     * ポータルのリストに登録
     * @param PortalController portalObj ポータルコントローラ
     * @return void
     */
    private void AddPortal(PortalController portalObj)
    {
        portalList.Add(portalObj);
        onAdd.Invoke(portalObj);
    }

    /*
     * ポータル情報のリセット
     * @param none
     * @return void
     */
    public void Reset()
    {
        // Runs from the end so RemoveAt keeps the indexes valid; entries that are already null are
        // simply removed. Unity defers Destroy to the end of the frame, while the list empties at
        // once.
        for (int i = portalList.Count - 1; i >= 0; i--)
        {
            PortalController portalObj = portalList[i];
            if (portalObj != null)
            {
                UnityEngine.GameObject.Destroy(portalObj.gameObject);
            }
            portalList.RemoveAt(i);
        }

        // Pending reservations are dropped too, so nothing reserved before Reset is created
        // afterwards.
        reserve_potalList.Clear();
    }

    /*
     * 衝突した(可能性のある)ポータルを返す
     * @param Vector3 pos 距離を調べたい箇所
     * @return PortalController 衝突した(可能性のある)ポータルがあればそのポインタ、なければnull
     */
    public PortalController GetCollidedPortal(Vector3 pos)
    {
        // Checks portals in list order. The first unlocked portal in range is returned through
        // GetComponentInChildren, which also searches the portal's own object. A locked portal in
        // range shows the lock message and the search continues, so several locked portals in
        // range show the message several times in one call.
        foreach (PortalController portalObj in portalList)
        {
            // nullだった
            if (portalObj == null)
            {
                continue;
            }

            //範囲衝突判定
            if (CommonUtilBase.IsInDistance(portalObj.collidedDist, portalObj.transform.position, pos))
            {
                if (portalObj.UnlockPortal == true)
                    return portalObj.GetComponentInChildren<PortalController>();
                else UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.STR_MISSION_PORTAL_LOCK), true, Color.yellow);
            }
        }
        return null;
    }

    public IEnumerator PortalUnlockCheck()
    {
        // Runs each portal's check in turn, waiting for one to finish before the next starts.
        foreach (PortalController portal in portalList) yield return portal.UnlockCheck();
    }

    /// <summary>
    /// クエストクリア通知
    /// </summary>
    /// <param name="questId">クリアしたクエストID</param>
    void OnClearQuest(int questId)
    {
        //シーンにあるポータル全部調べておかないと関連が分からん
        StartCoroutine(PortalUnlockCheck());
    }

    public void RemoveFromPortalId(int portal_id)
    {
        // Removes only the first portal with this ID. Many portals share ID 0, so calling with 0
        // removes only the earliest registered of them.
        var p = portalList.Find(obj => obj.portal_id == portal_id);
        if (p != null)
        {
            UnityEngine.Object.Destroy(p.gameObject);
            portalList.Remove(p);
        }
    }

    public void Remove(PortalController portalObj)
    {
        // Destroys the object (deferred to the end of the frame) and drops it from the list;
        // PortalController.Update calls this when its display end date has passed.
        UnityEngine.Object.Destroy(portalObj.gameObject);
        portalList.Remove(portalObj);
    }

    public bool ExistFromPortalId(int portal_id)
    {
        // True if any registered portal has this ID; 0 matches every portal created without an ID.
        return (portalList.FindIndex(obj => obj.portal_id == portal_id) >= 0);
    }

    /// <summary>
    /// ユーザーレイド専用のためのポータルを無くす操作
    /// </summary>
    public void RemoveFromPortalUserRaidUId(int raid_uid)
    {
        //生成済みの破棄
        PortalController _p = portalList.Find(obj => obj.UserRaidUID == raid_uid);
        // Removes at most one live portal and at most one reservation with the given raid UID; a
        // raid that was never added changes nothing.
        if (_p != null)
        {
            UnityEngine.Object.Destroy(_p.gameObject);
            portalList.Remove(_p);
        }

        //生成予約も破棄
        PortalCreateReserve _pcr = reserve_potalList.Find(obj => obj.raid_uid == raid_uid);
        if (_pcr != null)
        {
            reserve_potalList.Remove(_pcr);
        }
    }

    /*
     * 指定した座標と距離の近いポータルに ON OFF切り替え
     * @param Vector3 pos : 検索する座標
     * @param float : radius : 検索する半径
     * @param bool val : ON_OFFのフラグをtrueだとOFFに falseだとオンに表示切り替え
     * @return void
     */
    public void SetPortalDisableNear(Vector3 pos, float radius, bool val)
    {
        // Reuses the newest portal within radius. If there is none, a portal with destination
        // field 0 and entrance 0 is created at pos: a challenge portal when CDgnController.m_inst
        // is set, a normal one otherwise. Its effect is then switched. The new portal is
        // registered with SceneManager.portalManager.
        PortalController _p = GetNear(pos, radius);

        if (_p == null)
        {
            //CHALLENGEダンジョンの場合
            if (CDgnController.m_inst != null)
            {
                _p = SceneManager.portalManager.AddNewChallengePortal(0, 0, pos);
            }
            else
            {
                _p = SceneManager.portalManager.AddNewPortal(0, 0, pos);
            }
        }

        if (_p != null)
        {
            _p.SetPortalDisable(val);
        }
    }

    /*
     * 指定した座標と距離の近いポータルに対して フロアIDの変更
     * @param Vector3 pos : 検索する座標
     * @param float : radius : 検索する半径
     * @param int floor_id : 設定するフロアID
     * @return void
     */
    public void SetPortalFloorIdNear(Vector3 pos, float radius, int floor_id)
    {
        // A portal in range gets the floor ID. If it is not a challenge portal, it is replaced by
        // one built at the same position with the same look, field and entrance; the replacement
        // carries the floor ID and takes the old portal's place in the list. With no portal in
        // range, a challenge portal to field 0, entrance 0 is created and given the floor ID.
        PortalController _p = GetNear(pos, radius);

        //タイプをチャレンジダンジョン(Challenge)に変更してフロアを加える
        if (_p != null)
        {
            _p.ToFloorId = floor_id;

            // ゲームオブジェクト差し替え
            if (!(_p is ChallengeDungeonPortalController))
            {
                var controller = CreateChallengePortal(_p.transform.position, _p.locksType, _p.toFieldNo, _p.toEntransNo);

                if (controller != null)
                {
                    controller.ToFloorId = floor_id;
                    Remove(_p);
                    AddPortal(controller);
                }
            }
        }
        else
        {
            // 生成
            _p = AddNewChallengePortal(0, 0, pos);
            if (_p != null)
            {
                _p.ToFloorId = floor_id;
            }
        }
    }

    /*
     * 指定した座標と距離の近いポータルを返す 最初に検出したポータルを返す。無ければnull
     * @param Vector3 pos :起点となる中心座標
     * @param float    radius : 近封と判断する半径
     * @return PortalController 検出したポータルを返す。なければnull
     */
    public PortalController GetNear(Vector3 pos, float radius)
    {
        // Searches from the end, so the most recently added portal within radius is returned. The
        // comparison is strict, so a portal exactly radius away is not found. Only null entries
        // met before a match are removed; for example, with [A, null, C] and C in range, C is
        // returned and the null entry stays.
        for (var i = portalList.Count - 1; i >= 0; i--)
        {
            if (portalList[i] != null)
            {
                if ((portalList[i].transform.position - pos).magnitude < radius)
                {
                    return portalList[i];
                }
            }
            else
            {
                portalList.RemoveAt(i);
            }
        }
        return null;
    }
}
