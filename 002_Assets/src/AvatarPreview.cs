using System ;
using UnityEngine ;



/// <summary>
/// UI の上にアバターを表示するプレビュー。子のカメラでモデルを映し、ドラッグで回転、ドリーで寄り引きする。
/// 表示するアバターは BaseAvatar（既定は自分のアバター）にプレビューする装備を着せたもの。
/// </summary>
public class AvatarPreview : MonoBehaviour
{
	//--|Const|-------

	[SerializeField]
	private Camera _previewCamera;

	[SerializeField]
	private GameObject _resetButton;

	// カメラがモデルに寄れる距離 / 引ける距離
	[SerializeField]
	private float _dollyInLimit = 1.0f;
	[SerializeField]
	private float _dollyOutLimit = 5.0f;

	// ドラッグ 1 ピクセルあたりの回転角度
	[SerializeField]
	private float _rotateSpeed = 0.5f;


	//--|Property|-------

	protected Camera previewCamera { get { return _previewCamera; } }

	/// <summary>表示をリセットするボタン（フォーカス対象）</summary>
	public GameObject resetButton { get { return _resetButton; } }

	protected virtual Vector3 DefaultModelPos { get { return new Vector3(0f, -0.8f, 2.5f); } }
	protected virtual Vector3 DefaultModelRot { get { return new Vector3(0f, 180f, 0f); } }
	protected virtual Vector3 DefaultModelScale { get { return new Vector3(1f, 1f, 1f); } }

	private AvatarPreviewPlayer previewObj { get; set; }
	protected virtual AvatarPreviewPlayer m_previewObj {
		get { return previewObj; }
		set { previewObj = value; }
	}

	/// <summary>表示中のモデル</summary>
	public AvatarPreviewPlayer PreviewModel { get { return m_previewObj; } }

	/// <summary>装備を着せる元のアバター</summary>
	public AvatarDisplay BaseAvatar { get; set; }

	/// <summary>モデルの読み込みが終わったか</summary>
	public bool ModelLoadEnd { get { return m_previewObj ? !m_previewObj.isLoading : true; } }

	/// <summary>モデルを表示するか</summary>
	public bool ModelDisp {
		set {
			modelDisp = value;
			if( m_previewObj ) {
				m_previewObj.gameObject.SetActive( value );
			}
		}
	}

	/// <summary>プレビューのカメラを有効にするか</summary>
	public bool CameraActive { set { previewCamera.enabled = value; } }

	/// <summary>モデルの向き</summary>
	public Vector3 ModelAngle {
		get { return m_ModelRot; }
		set {
			m_ModelRot = value;
			if( m_previewObj ) {
				m_previewObj.transform.localEulerAngles = value;
			}
		}
	}

	/// <summary>カメラの表示範囲（ビューポート）</summary>
	public Rect PreviewViewPort {
		get { return previewCamera.rect; }
		set { previewCamera.rect = value; }
	}


	//--|Field|-------

	protected Vector3 m_ModelPos;
	protected Vector3 m_ModelRot;
	protected Vector3 m_ModelScale;

	private bool modelDisp = true;
	private Vector3 defaultCameraLocalPos;
	private Quaternion defaultCameraLocalRot;
	private Rect defaultViewPort;
	private Vector3? lastTouchPos;


	//--|Unity|-------

	protected virtual void Awake()
	{
		m_ModelPos = DefaultModelPos;
		m_ModelRot = DefaultModelRot;
		m_ModelScale = DefaultModelScale;

		BaseAvatar = PlayerController.inst ? PlayerController.inst.GetAvatar : null;

		defaultViewPort = previewCamera.rect;
		UpdateDefaultCameraLocalPos();
	}

	protected virtual void LateUpdate()
	{
		// ドラッグでモデルを回す
		if( m_previewObj && Input.GetMouseButton( 0 ) ) {
			Vector3 pos = Input.mousePosition;
			if( lastTouchPos.HasValue ) {
				Vector3 angle = ModelAngle;
				angle.y -= ( pos.x - lastTouchPos.Value.x ) * _rotateSpeed;
				ModelAngle = angle;
				lastTouchPos = pos;
			}
			else if( isPreviewCameraTouch( pos ) ) {
				lastTouchPos = pos;
			}
		}
		else {
			lastTouchPos = null;
		}
	}

	protected virtual void OnDestroy()
	{
		PreviewEnd();
	}


	//--|Method|-------

	/// <summary>
	/// 表示に使うモデルを用意する
	/// </summary>
	protected virtual void CheckPreviewObj()
	{
		GameObject go = null;
		if( m_previewObj == null ) {
			go = new GameObject( "PreviewModel" );
			m_previewObj = go.AddComponent<AvatarPreviewPlayer>();
			go.transform.parent = transform;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = m_ModelPos;
			go.transform.localScale = m_ModelScale;
		}
		m_previewObj.transform.localEulerAngles = m_ModelRot;
		m_previewObj.gameObject.SetActive( modelDisp );
	}

	/// <summary>
	/// 画面のその位置がプレビューのカメラの表示範囲内か
	/// </summary>
	protected virtual bool isPreviewCameraTouch( Vector2 _touchPos )
	{
		if( previewCamera == null ) {
			return false;
		}
		Vector3 v3 = previewCamera.ScreenToViewportPoint( _touchPos );
		return v3.x >= 0f && v3.x <= 1f && v3.y >= 0f && v3.y <= 1f;
	}

	/// <summary>
	/// カメラを前後に動かす（正で寄る）。限界まで動いたら false
	/// </summary>
	protected bool Dolly( float _delta )
	{
		if( !m_previewObj || !previewCamera ) {
			return false;
		}
		Transform cam = previewCamera.transform;
		float distance = Vector3.Distance( cam.position, m_previewObj.transform.position );
		float next = Mathf.Clamp( distance - _delta, _dollyInLimit, _dollyOutLimit );
		if( Mathf.Approximately( next, distance ) ) {
			return false;
		}
		cam.position += cam.forward * ( distance - next );
		return true;
	}

	/// <summary>アバターをそのまま表示する</summary>
	public void PreviewStart( AvatarDisplay _avatar )
	{
		CheckPreviewObj();
		m_previewObj.DisplayStart( _avatar, previewCamera );
	}

	/// <summary>装備を着せて表示する</summary>
	public void PreviewStart( int _equipItemId, EquipSite _eqSite )
	{
		AvatarDisplay avatarDisplay = new AvatarDisplay();
		if( BaseAvatar != null ) {
			avatarDisplay.set( BaseAvatar );
		}

		// 左手を装備するときは右手の両手持ち武器を外す
		if( _eqSite == EquipSite.LeftHand ) {
			ItemElement it = GlobalResources.instance.itemData.find( avatarDisplay.rightWeaponId );
			if( it != null && ItemData.IsTwoHanded( it ) ) {
				avatarDisplay.SetEquipItemId( GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.RightHand );
			}
		}
		avatarDisplay.SetEquipItemId( _equipItemId, _eqSite );

		PreviewStart( avatarDisplay );
	}

	/// <summary>装備アイテムなら、その装備場所に着せて表示する</summary>
	public void PreviewStart( ItemElement _item_info )
	{
		if( _item_info == null || !_item_info.isEquipItem ) {
			return;
		}
		PreviewStart( _item_info.itemNo, GetEquipSite( _item_info ) );
	}

	/// <summary>表示をやめてモデルを破棄する</summary>
	public void PreviewEnd()
	{
		if( !m_previewObj ) {
			return;
		}
		m_previewObj.DestroyRequest();
		m_previewObj = null;
	}

	/// <summary>親に付け替えた後、親の原点に戻す</summary>
	public void ResetRootPos()
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	/// <summary>モデルの位置・向き・大きさを既定に戻す</summary>
	public void ResetModelTransform()
	{
		m_ModelPos = DefaultModelPos;
		m_ModelRot = DefaultModelRot;
		m_ModelScale = DefaultModelScale;
		if( m_previewObj ) {
			m_previewObj.transform.localPosition = m_ModelPos;
			m_previewObj.transform.localEulerAngles = m_ModelRot;
			m_previewObj.transform.localScale = m_ModelScale;
		}
	}

	/// <summary>カメラの位置・向き・表示範囲を既定に戻す</summary>
	public void ResetPreviewCamera()
	{
		ResetPreviewCamera( defaultViewPort );
	}

	/// <summary>カメラの位置・向きを既定に戻し、表示範囲を指定する</summary>
	public void ResetPreviewCamera( Rect _viewPort )
	{
		previewCamera.transform.localPosition = defaultCameraLocalPos;
		previewCamera.transform.localRotation = defaultCameraLocalRot;
		previewCamera.rect = _viewPort;
	}

	/// <summary>今のカメラの位置・向きを既定にする</summary>
	public void UpdateDefaultCameraLocalPos()
	{
		defaultCameraLocalPos = previewCamera.transform.localPosition;
		defaultCameraLocalRot = previewCamera.transform.localRotation;
	}

	/// <summary>装備（モデル）の装備場所</summary>
	private EquipSite GetEquipSite( ItemElement _item_info )
	{
		if( _item_info.isArmorCategory ) {
			if( _item_info.isHead )			return EquipSite.Head;
			if( _item_info.isTop )			return EquipSite.Tops;
			if( _item_info.isBottom )		return EquipSite.Bottoms;
			if( _item_info.isAccessory )	return EquipSite.Accessory1;
			if( _item_info.isShield )		return EquipSite.LeftHand;
			// 複合防具は上半身に着せる
			if( _item_info.isCompositeHTU || _item_info.isCompositeHT || _item_info.isCompositeTU || _item_info.isCompositeALL ) {
				return EquipSite.Tops;
			}
		}
		return EquipSite.RightHand;
	}
}
