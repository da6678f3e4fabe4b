/*
 * Loads an avatar into a preview object in the background and holds back its destruction until
 * loading ends. DisplayStart copies the display parameters, clears m_loadEnd and starts the
 * Display coroutine. Display builds the avatar parts at the preview quality, lets the skinned mesh
 * animate offscreen, points billboards at the preview camera, then sets m_loadEnd again.
 * DestroyRequest only hides and flags the object, and Update destroys it once loading has ended.
 */
using System ;
using System.Collections ;
using System.Collections.Generic ;
using UnityEngine ;



public class AvatarPreviewPlayer : FieldPlayerController
{
	//--|Const|----------
	//--|Property|-------

	protected override EffectController m_emotion_effect{
		set{
			base.m_emotion_effect = value;
			// Assigning a non-null effect retargets only that effect's billboard children to the
			// preview camera.
			if( m_emotion_effect ) SetBillBoardCamera( previewCamera, m_emotion_effect.gameObject );
		}
		get{	return base.m_emotion_effect;	}
	}
	public bool isLoading {
		get{	return !m_loadEnd;	}
	}

	//--|Field|-------
	private bool m_destroyReq = false ;
	private Camera previewCamera;
	private bool m_loadEnd = true;


	//--|Unity|-------

	protected override void Start()
	{
	}
	protected virtual void Update()
	{
		// Destruction waits for m_loadEnd, so an object is not destroyed while Display is still
		// loading.
		if( m_loadEnd && m_destroyReq ) Destroy( gameObject );
	}
	void FixedUpdate()
	{
	}



	//--|Method|-------

	public virtual void DestroyRequest(){
		transform.parent = null;
		// Detaches the object and moves it far away so it is out of view while destruction waits
		// for loading to end.
		transform.localPosition = new Vector3(10000f,-10000f,-10000f);
		m_destroyReq = true ;
	}
	public virtual void DisplayStart( AvatarDisplay _avatar, Camera previewCamera )
	{
		m_loadEnd = false;
		SetupAvatarParam(_avatar);
		CommonUtilBase.StartCoroutine( Display( _avatar ) );
		// The camera is stored after the coroutine starts, but Display reads it only after its
		// first yield.
		this.previewCamera = previewCamera;
	}
	IEnumerator Display( AvatarDisplay _avatar )
	{
		Config.GraphicConfig.QualityType graphicQuality = SceneManager.inst.graphicConfig.GetPreviewAvatarQuality( this );

		yield return CommonUtilBase.StartCoroutine( AvatarUtil.SetAvatarTask( this , ava.headId, ava.topsId, ava.bottomsId
				, ava.rightWeaponId, ava.leftWeaponId
				, ava.acce1Id, ava.acce2Id, ava.acce3Id, ava.acce4Id
				, 0, 0
				, graphicQuality
				, true ) ) ;

		//ゲームオブジェクト破壊されていたらリターン
		if( this==null ) yield break ;

		//非表示でもアニメーションをする
		SkinnedMeshRenderer renderaer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if( renderaer != null )
		{
			renderaer.updateWhenOffscreen = true;
		}
		SetBillBoardCamera( previewCamera );

		m_loadEnd = true;
	}


	private void SetupAvatarParam( AvatarDisplay _avatar )
	{
		// ava is created on the first call, and later calls reuse it and overwrite it through
		// @set.
		if( ava == null ) ava = new AvatarDisplay();
		ava.@set( _avatar );
		//--武器アバターチェック。左手武器があるのに右手ナシはありえないので設定する--
		CheckAvatarParam();
	}
	public void SetupEmotionEffectRandomValue()
	{
		// Integer Random.Range excludes its maximum, so the value lies between 0 and int.MaxValue
		// - 1.
		emotion_effect_random_value = UnityEngine.Random.Range(0, int.MaxValue);
	}

	private void CheckAvatarParam()
	{
		// This only runs when a left weapon is set. The right weapon is kept when it is missing
		// from item data, can be dual-equipped, or is two-handed with a left item found. Otherwise
		// it is replaced with DEFAULT_RIGHT_WEAPON_NO.
		if( ava.leftWeaponId > 0 )
		{
			ItemElement rightItem = GlobalResources.instance.itemData.find( ava.rightWeaponId );
			ItemElement leftItem = GlobalResources.instance.itemData.find( ava.leftWeaponId );
			if( rightItem == null || rightItem.dualEquip ) return ;

			if( rightItem.isTwoHandWeapon && leftItem != null ) return ;

			if( leftItem == null || ! rightItem.isTwoHandWeapon || leftItem.ItemSubKindId != rightItem.ItemSubKindId )
			{
				ava.rightWeaponId = GameConstants.DEFAULT_RIGHT_WEAPON_NO;
			}
		}
	}

	public void SetBillBoardCamera( Camera previewCamera )
	{
		var bbList = gameObject.GetComponentsInChildren<BillBoardObject>();
		for(int i = 0; i < bbList.Length; i++){
			bbList[i].TargetCamera = previewCamera;
		}
	}
	/// <summary>
	/// This overload searches only the target's children and is used by the emotion effect setter.
	/// </summary>
	public void SetBillBoardCamera( Camera previewCamera, GameObject target )
	{
		var bbList = target.GetComponentsInChildren<BillBoardObject>();
		for(int i = 0; i < bbList.Length; i++){
			bbList[i].TargetCamera = previewCamera;
		}
	}
}
