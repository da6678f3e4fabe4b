/*
 * Owns the list of mob controllers, cloning them from a hidden prototype or building installation
 * weapons from scratch, enumerating them for other managers and destroying them on removal or
 * death. Each frame Update drops mobs beyond the local player's receive radius; about once a
 * second it prunes dead or destroyed entries and recomputes which mobs render and show life bars
 * from draw distance, visibility and hiding. A name-keyed resource cache is filled by a coroutine
 * or directly. The createCheckMatch and dstModInfo pair hands one matching controller to a waiting
 * caller and then clears itself.
 */
using Config;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

public class MobManager : MonoBehaviour, IEnumerable<FieldPlayerController>
{
    public class UpdateEvent : UnityEvent<FieldPlayerController>
    {
    }

    /// <summary>
    /// Returns true when the controller and seat are what the waiting caller wants.
    /// </summary>
    public delegate bool CreateMobCheck( FieldPlayerController controller, SeatNo seatno );	//!< MOB作成チェック

    //! 描画距離（施策依頼では内容が実まではっきりしていないので、まずはハードコードで設定）
    enum DrawDistance
    {
        /// <summary>
        /// Distances per graphic setting; GetDrawDist casts them to float.
        /// </summary>
        SHORT               = 20,
        MIDDLE              = 30,
        LONG                = 40,
    };
    private List<FieldPlayerController> mobList;                                            // MOBリスト
    /// <summary>
    /// A null value marks a load that was started but gave nothing; TryGetValue still reports it as
    /// present.
    /// </summary>
    private CompactDictionary<string,UnityEngine.Object> mobResMap;                                 // MOB登録リソース

    private GameObject player;

    /// <summary>
    /// Interval between the prune and draw-list passes in Update.
    /// </summary>
    private float mobExistUpdateWaitTime = 1.0f;
    private float mobExistUpdateWaitStartTime;
    private const float LIFEBAR_DISP_DISTANCE           = 10.0f;                             // ライフバー表示距離
    /// <summary>
    /// Square of LIFEBAR_DISP_DISTANCE (10 × 10); change both together.
    /// </summary>
    private const float LIFEBAR_DISP_DISTANCE_SQR       = 100.0f;                            //  " 2乗
    /// <summary>
    /// Added for scale 1 monsters under Short and Middle, so Middle gives 30 + 20 = 50.
    /// </summary>
    private const float BIG_MONSTER_DISTANCE_ADJUST     = 20f;                               ///< 視聴距離拡大
    /// <summary>
    /// Replaces rather than adds under Long, so a scale 1 monster gets 100 instead of 40.
    /// </summary>
    private const float BIG_MONSTER_DISTANCE_ADJUST_LONG = 100f;                             ///< 施策依頼表示対応ワールド巨大モンスター視聴距離対応

    private UpdateEvent _onAdd = new UpdateEvent();
    public virtual UpdateEvent onAdd { get { return _onAdd; } }
    /// <summary>
    /// Starts as a no-op so it can be called without a null check, and is reset to a no-op after
    /// each use.
    /// </summary>
    public System.Action<FieldPlayerController> dstModInfo = info=>{	//!< 作成対象として渡すMOB情報
	};
	public MobManager.CreateMobCheck createCheckMatch = null;			//!< MOB作成チェックロジック

    private bool visible = true;
    /// <summary>
    /// The setter reruns CreateDrawMobList so renderers switch without waiting for the timed pass.
    /// </summary>
    public bool Visible { get{ return visible; } set{ visible = value; CreateDrawMobList(); } }

	public bool IsMobHideOnOff { get{ return isMobHideOnOff; } }		//!< MOB非表示ON/OFF
	private bool isMobHideOnOff = false;

	void Awake()
    {
        mobList = new List<FieldPlayerController>();
        mobResMap = new CompactDictionary<string, UnityEngine.Object>();

        player = GameObject.Find("MyPlayer");

		// MOB非表示ON/OFFモード判定
		var element = GlobalResources.instance.constData.Find( GameConstants.MOB_HIDE_ON_OFF_FLAG );
		if( element != null )
		{
			// Only a first value of exactly 1 turns the mode on; a missing entry leaves it off.
			isMobHideOnOff = int.Parse( element.value[ 0 ] ) == 1;
		}
    }
	/// <summary>
	/// Built once on first use and kept inactive with disabled components, so each clone starts
	/// disabled until CreateMob turns it on.
	/// </summary>
	private UnityEngine.GameObject		originFieldPlayer;

    /// <summary>
    /// モンスター追加
    /// </summary>
	public FieldPlayerController AddNewMob(SeatNo seatId, Vector3 pos)
    {
        FieldPlayerController mob = CreateMob(seatId, pos);
        // The mob is already in the list when it is returned.
        AddMob(mob);

        return mob;
    }

    private FieldPlayerController CreateMob(SeatNo seatId, Vector3 pos)
    {
    	if( originFieldPlayer == null )
    	{
    		originFieldPlayer = CreatePrototype();
    	}

		// The clone copies the prototype's inactive state, so it is named, activated and then its
		// three components enabled.
		var newObj = Instantiate( originFieldPlayer );

		newObj.name = "Mob" + seatId;
		newObj.SetActive( true );

		// 再設置リソース配置座標
		CommonUtilBase.AdjustHeight( ref pos, GameConstants.GROUND_ADJUST_Y );
		newObj.transform.position = pos;

		var mobCtrl = newObj.GetComponent<FieldPlayerController>();
		mobCtrl.enabled = true;
		mobCtrl.charCtrl.enabled = true;
		mobCtrl.fieldPlayer.enabled = true;
        // This is the value GetMobBySeatId matches.
        mobCtrl.seatId = seatId;
        return mobCtrl;
    }

    /// <summary>
    /// Components are wired together on the prototype so Instantiate gives each clone references to
    /// its own copies.
    /// </summary>
    private GameObject CreatePrototype()
    {
    	var newObj = new GameObject("originMob");
		var mobCtrl = newObj.AddComponent<FieldPlayerController>();
		mobCtrl.enabled = false;
		
		// キャラコン登録
		CharacterController charCtrl = newObj.AddComponent<CharacterController>();
		charCtrl.height = 2.2f;
		charCtrl.radius = 0.5f;
		charCtrl.slopeLimit = 89f;
		charCtrl.stepOffset = 0.3f;
		// A center at half the 2.2 height puts the capsule's bottom at the object's origin.
		charCtrl.center = new Vector3( 0f, 1.1f, 0f );
		charCtrl.enabled = false;
		
		// FieldPlayer
		FieldPlayer mob = newObj.AddComponent<FieldPlayer>();
		mob.enabled = false;
		
		mobCtrl.charCtrl = charCtrl;
		mobCtrl.fieldPlayer = mob;
		
		// レイヤー
		newObj.layer = AvabelLayerMask.inst.ENEMY;
		
		// 非アクティブ化
		newObj.SetActive( false );

		return newObj;
    }

    public FieldPlayerController AddNewWvWMob(SeatNo seatId, Vector3 pos, WvWObjectElement wvwObj)
    {
		FieldPlayerController mobObject = null;
		
		// Installation weapons take their own build path; both kinds get WvWObjectInfo before
		// being listed.
		if( wvwObj.isInstallationWeapon)
		{
			mobObject = CreateInstallationWeapon(seatId, pos);
		}
		else
		{
			mobObject = CreateMob(seatId, pos);
        }
        mobObject.WvWObjectInfo = wvwObj;
		AddMob(mobObject);
        return mobObject;
    }
    
    private FieldPlayerController CreateInstallationWeapon(SeatNo seatId, Vector3 pos)
    {
		// Built directly rather than cloned, so its components start enabled; the capsule and
		// ENEMY layer match the prototype.
		var newObj = new GameObject( "Mob" + seatId );
        
		// 再設置リソース配置座標
		CommonUtilBase.AdjustHeight( ref pos, GameConstants.GROUND_ADJUST_Y );
		newObj.transform.position = pos;

        var controller = newObj.AddComponent<InstallationWeapon.InstallationWeaponController>();
        controller.seatId = seatId;

        // キャラコン登録
		controller.charCtrl = newObj.AddComponent<CharacterController>();
		controller.charCtrl.height = 2.2f;
		controller.charCtrl.radius = 0.5f;
		controller.charCtrl.slopeLimit = 89f;
		controller.charCtrl.stepOffset = 0.3f;
		controller.charCtrl.center = new Vector3( 0f, 1.1f, 0f );
		
		// レイヤー
		newObj.layer = AvabelLayerMask.inst.ENEMY;
    	
    	// FieldPlayer
		controller.fieldPlayer = newObj.AddComponent<FieldPlayer>();

        return controller;
    }
    
    private void AddMob(FieldPlayerController mobObject)
    {
        mobList.Add(mobObject);
    }

    public GameObject GetMob(int idx)
    {
        // idx must be in 0 to GetMobCount() - 1, or List indexing throws.
        return mobList[idx].gameObject;
    }

    public FieldPlayerController GetMobCtrl(int idx)
    {
        return mobList[idx];
    }

	public List<FieldPlayerController> GetMonsterNoMob(int monsterNo)
	{
		return mobList.FindAll(check => 
	   	{
            // Mobs without monster data never match.
            if(check.monster == null) { 
                return false;
            }
	   		return check.monster.monster_no == monsterNo;
	   	});
	}

    public int GetMobCount()
    {
        return mobList.Count;
    }
    /// <summary>
    /// Linear search that returns null when no seat matches.
    /// </summary>
    public FieldPlayerController GetMobBySeatId(SeatNo seatId)
    {
        for( int n = 0; n < mobList.Count; n++ )
        {
            if( mobList[ n ] != null && mobList[ n ].seatId == seatId )
            {
                return mobList[ n ];
            }
        }
        return null;
    }
    public List<FieldPlayerController> GetMobs()
    {
        // Returns the live list, not a copy, so a caller's changes affect this manager.
        return mobList;
    }

    /// <summary>
    /// Walks the live list, so removing a mob during a foreach makes the List enumerator throw.
    /// </summary>
    public IEnumerator<FieldPlayerController> GetEnumerator()
    {
        foreach( var obj in mobList ){
            yield return obj;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
    void Update()
    {
        // Nothing runs until PlayerController.inst exists.
        if( PlayerController.inst == null )
        {
            return ;
        }
        // 距離レンダリングチェック
        if (PlayerController.inst.xxxx_recieve_radius.HasValue)
        {
        	var pl_pos = PlayerController.inst.transform.position;
            // Walks backwards so Remove does not shift entries not yet visited.
            for (int i = mobList.Count - 1; i >= 0; i--)
            {
                var target = mobList[i];
                if(target == null || target.IgnoreRangeDisp)
                {
                    continue;
                }
                // Compares the full 3D squared distance with the squared radius; mobs with
                // IgnoreRangeDisp are kept.
                if (Vector3.SqrMagnitude(target.transform.position - pl_pos) > PlayerController.inst.sqr_xxxx_recieve_radius)
                {
                    Remove(target);//ターゲットのMOB情報事態を破棄
                }
            }

        }
        // The timer is reset inside UpdateExistMobIdList, so both passes run about once per
        // mobExistUpdateWaitTime.
        if (Time.time > mobExistUpdateWaitStartTime + mobExistUpdateWaitTime)
        {
            UpdateExistMobIdList();
            CreateDrawMobList();
        }
    }
    public void UpdateExistMobIdList()
    {
        mobExistUpdateWaitStartTime = Time.time;

        // Walks backwards so removals do not skip entries.
        for (int idx = mobList.Count-1; idx >= 0; idx--)
        {
            FieldPlayerController controller = mobList[idx];

            // Objects Unity has already destroyed compare equal to null and are only dropped from
            // the list.
            if (controller == null)
            {
                mobList.RemoveAt(idx);
                continue;
            }

            if (!controller.IsAlive())
            {
				mobList.Remove( controller );
                Destroy(controller.gameObject);
                continue;
            }
        }
        
    }

	public void Remove(FieldPlayerController mobObj)
	{
        mobList.Remove(mobObj);
    	// Unity destroys the object at the end of the frame; the caller should not use mobObj
    	// afterwards.
    	Destroy( mobObj.gameObject );
	}

    /// <summary>
    /// Destroys every mob, empties the cache and cancels any pending creation check, which notifies
    /// the waiter with null.
    /// </summary>
    public void Reset()
    {
        for (int idx = mobList.Count-1; idx >= 0; idx--)
        {
            FieldPlayerController controller = mobList[idx];
            if (controller != null)
            {
                Destroy(controller.gameObject);
            }
            mobList.RemoveAt(idx);
        }

        mobResMap.Clear();
		InitCheckCreateSeatIDMob ();
    }

    public IEnumerator readyResourceTask(params string[] msh_nameS)
    {
        foreach (string msh_name in msh_nameS)
        {
            // 登録リソースに存在しない
            UnityEngine.Object loadObj = null;
            if (!mobResMap.TryGetValue(msh_name, out loadObj))
            {
                // The path is RESOURCE_PATH_MOB, then the name, a slash and the name again.
                string mobResPath = GameConstants.RESOURCE_PATH_MOB + msh_name + GameConstants.RESOURCE_PATH_SLASH + msh_name;

                // The null placeholder goes in before loading, so a second call for the same name
                // skips it; a failed load leaves it null and the name is not requested again until
                // Reset clears the map.
                mobResMap.Add(msh_name, null);

                string err = null;

                yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => { err = arg1; loadObj = arg2; }, mobResPath);
		        if( loadObj != null )
		        {
                	mobResMap[msh_name] = loadObj;
		        }
            }
        }
    }

    public void readyResource(string msh_name, UnityEngine.Object loadObj)
    {
	    // The first registration for a name wins; later ones are ignored.
	    if( mobResMap.ContainsKey(msh_name) )
	    {      
	        return ;
	    }
        mobResMap.Add(msh_name, loadObj);
    }

    public UnityEngine.Object loadResouce(string msh_name)
    {
        UnityEngine.Object loadObj = null;
        // Returns null both when the name is absent and when it holds a placeholder.
        if (mobResMap.TryGetValue(msh_name, out loadObj))
        {
            return loadObj;
        }
        return null;
    }

    /// <summary>
    /// コルーチンで同期されてない場合無理くり読み込み
    /// 問題対策として
    /// </summary>
    public UnityEngine.Object loadResouceExtra(string msh_name)
    {
        // A name already present, even as a null placeholder, is returned without loading;
        // otherwise loading starts and this call returns null, so the caller has to ask again
        // later.
        UnityEngine.Object loadObj = null;
        if (mobResMap.TryGetValue(msh_name, out loadObj))
        {
            return loadObj;
        }
        StartCoroutine(readyResourceTask(msh_name));
        return null;
    }

    //----------------------------------------------------------------------------
	public float GetDrawDist()
	{
		// Any unlisted setting falls back to SHORT.
		switch ( SceneManager.inst.graphicConfig.drawDistance)
		{
		case GraphicConfig.DrawDistanceType.Long:	return (float)DrawDistance.LONG;
		case GraphicConfig.DrawDistanceType.Middle:	return (float)DrawDistance.MIDDLE;
		case GraphicConfig.DrawDistanceType.Short:
		default:
			return (float)DrawDistance.SHORT;
		}
	}
	private void CreateDrawMobList()
    {
		// Uses horizontal distance only, from x and z; height is ignored.
		float drawDist = GetDrawDist();

		Vector3 pos = player.transform.position;
        for (int idx = 0; idx < mobList.Count; idx++)
        {
		Vector3 mobPos = mobList[idx].transform.position;
		float dx = pos.x - mobPos.x;
		float dz = pos.z - mobPos.z;
			
			// Example: Middle gives 30, so a mob 20 units away on both x and z has len 800, within
			// 900, and renders.
			float dist = drawDist;

			// 巨大モンスターオプション
			if (mobList[idx].monster.scale == 1)
			{
				// l_GPL_Ver2_608 ワールド施策対応：１つだけ視聴距離特別対応
				if( SceneManager.inst.graphicConfig.drawDistance == GraphicConfig.DrawDistanceType.Long)	// 長からのみ特別対応
				{
					dist = BIG_MONSTER_DISTANCE_ADJUST_LONG;
				}
				else
				{ 
					dist += BIG_MONSTER_DISTANCE_ADJUST;
				}
			}

// 表示判定
float len = dx*dx + dz*dz;
		
		// IgnoreRangeDisp skips the distance test, but visible and isHiding still apply.
		bool rendFlg = visible && ( mobList[idx].IgnoreRangeDisp || len <= dist*dist ) && mobList[ idx ].isHiding == false;

		// 設定変換ライフバー表示チェック		
		if( mobList[idx].isRendering != rendFlg )
		{
			// The renderer is switched only when the flag changes.
			CommonUtilBase.RenderChange( mobList[idx].gameObject, rendFlg );
			mobList[idx].isRendering = rendFlg;
		}
		// A life bar shows only for a rendered mob within 10 units horizontally.
		mobList[ idx ].IsInHpBarViewDist( ( rendFlg && len <= LIFEBAR_DISP_DISTANCE_SQR ) );
        }
	}
	// MOB作成チェック実行
	// @Param FieldPlayerController	: アクティブ残し候補キャラクター
	public void CheckCreateSeatIDMob( FieldPlayerController checkPlayer )
	{
		// When a check is set and matches, the controller reaches dstModInfo once; both are then
		// cleared so later mobs are not passed on.
		if( createCheckMatch == null || !createCheckMatch( checkPlayer, checkPlayer.seatId ) ) return;

		dstModInfo( checkPlayer );
		createCheckMatch = null;
		dstModInfo = info=>{};
	}
	public void CancelCreateMobID( FieldPlayerController controller, SeatNo cancelMobSeatID )
	{
		// Uses the same match test with the given seat, and the waiter receives null instead of a
		// controller.
		if( createCheckMatch == null || !createCheckMatch( controller, cancelMobSeatID ) ) return;	//!< 作成不要

		createCheckMatch = null;
		dstModInfo( null );
		dstModInfo = info=>{};
	}
	public void InitCheckCreateSeatIDMob()
	{
		if( dstModInfo != null )
		{
			// Notifies the waiter with null and clears the check; dstModInfo itself is left as it
			// is.
			dstModInfo( null );
		}

		createCheckMatch = null;
	}

	// NavMeshObstacle切り替え
	public void SetMeshObstacleEnable( bool enable )
	{
		for( int idx = 0; idx < mobList.Count; idx++ )
		{
			var navMeshObstacle = mobList[ idx ].GetComponent< UnityEngine.AI.NavMeshObstacle >();
			// Mobs without a NavMeshObstacle are skipped.
			if( navMeshObstacle == null )
			{
				continue;
			}
		navMeshObstacle.enabled = enable;
	}
	}
//Mob Effect表示切り替え
	public void SetRenderQueue(int queue)
	{
		for (int idx = mobList.Count-1; idx >= 0; --idx)
		{
			var mob = mobList[idx];
			// Null entries are skipped.
			if (mob == null)
				continue;

			mob.SetRenderQueue( queue );
		}
	}

	public void ResetRenderQueue()
	{
		for (int idx = mobList.Count-1; idx >= 0; --idx)
		{
			var mob = mobList[idx];
			if (mob == null)
				continue;

			mob.ResetRenderQueue();
		}
	}
	public void UpdateLifeBarPanel( bool updateName, bool updateIcon )
	{
		for (int idx = 0; idx < mobList.Count; ++idx)
		{
			// Passes both flags to every mob's life bar.
			mobList[idx].LifeBarUpdate(updateName, updateIcon);
		}
	}

}
