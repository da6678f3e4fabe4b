/*
 * Shows one inventory slot as a bar. SetBag looks the item number up in the global item data and
 * fills the count, icon and lock mark. If no item is found, it switches the bar to an off mode
 * with a placeholder name and a disabled collider. The SetWeaponInfo and SetArmorInfo overloads
 * then add labels and an element icon, and may ask the bag manager for an element upgrade; its
 * reply starts a timed effect that Update counts down and destroys. OnClick forwards the stored
 * bag entry to the receiver set by SetEventReceiver, while BackColorCheck, ChangeColor,
 * EnableSelect and DisableSelect restyle the bar.
 */
using UnityEngine;

public class ItemInfoBar : MonoBehaviour
{
		// アイテム名前用ラベル
	[SerializeField]
	private UILabel m_ItemNameLabel = null;

		// アイテムの個数を表示するラベル
	[SerializeField]
	private UILabel	m_ItemNumLabel	= null;

		// アイテム効果説明用ラベル
	[SerializeField]
	private UILabel m_ItemEffectLabel = null;

		// 装備マーク
	[SerializeField]
	private UILabel	m_EquipMark	= null;

		// 鍵アイコン用変数
	[SerializeField]
	private UISprite m_KeyIcon = null;

		// 属性アイコン
	[SerializeField]
	private UISprite m_ElementIcon = null;

		// 背景用スプライト
	[SerializeField]
	private UISlicedSprite m_Background = null;

		// ランクマーク用
	[SerializeField]
	private UIGrid m_RankRoot = null;

		// slash
	[SerializeField]
	private UILabel m_SlashLabel = null;

		// 選択不可の理由を表示するためのラベル
	[SerializeField]
	private UILabel m_labelForwardCenter = null;

		// アイテムアイコン（コントロール用）
	[SerializeField]
	private GameObject	m_ItemIconRoot = null;

		// アイテムアイコン制御クラス
	private ItemIcon	m_ItemIcon = null;

		// 押されたときのメッセージ送信先
	private GameObject	m_EventReceiver = null;
	/// <summary>
	/// Method name invoked on m_EventReceiver through SendMessage in OnClick; an empty string
	/// suppresses the call.
	/// </summary>
	private string		m_CallMethodName;


	/// <summary>
	/// Background sprite and tint pairs; BackColorCheck and ChangeColor always switch the sprite
	/// and the color together, so the two stay matched.
	/// </summary>
	private readonly string			NON_SELECT_SPRITE	= "windowFrameBlack";
	private readonly string			SELECT_SPRITE		= "windowFrameWhite";
	private readonly Color32		NON_SELECT_COLOR	= new Color32 (255, 255, 255, 255);
	/// <summary>
	/// Paired with SELECT_SPRITE; an alpha of 80 out of 255 leaves the selected background partly
	/// transparent.
	/// </summary>
	private readonly Color32		SELECT_COLOR		= new Color32 (84, 255, 0, 80);

		// BAGフィールドから取得した情報
	private InventoryListResponsePacket.Bag	m_Bag = new InventoryListResponsePacket.Bag();

		// 親のパネル情報
	private UIPanel	m_ParentPanel = null;

		// 親のトランスフォーム情報
	private Transform	m_ParentTr = null;

		// ハーフサイズ
	private float		m_WindowHalfSize = 0;

		// バフエフェクトに使用
	private GameObject	m_BuffEffectObj = null;
	/// <summary>
	/// Layer given to the effect object and its direct children in EffectCreate; Awake overwrites
	/// it with the UI layer, so a value set through BuffEffectLayer only sticks if it is set after
	/// Awake.
	/// </summary>
	private int			m_BuffEffectLayer = 0;
	/// <summary>
	/// Seconds left before Update destroys the buff effect; the upgrade callback sets it and SetBag
	/// zeroes it.
	/// </summary>
	private float		m_BuffRemainingTime = 0.0f;

		// 持っている要素の情報
	private ItemElement			m_Element = null;

		// 装備中かどうか
	private bool	m_IsEquip = false;

		// バー自体をオフにした状態かの確認用
	private bool	m_IsOffMode = false;

		// ウィンドウのハーフサイズを決める
	public float WindowHalfSize
	{
		set { m_WindowHalfSize = value; }
	}

		// Bagの情報を取得するためのプロパティ
	public InventoryListResponsePacket.Bag Bag
    {
		get { return m_Bag; }
    }

		// 装備中かそうでもないかを知るためのプロパティ
	public bool IsEquip
	{
		// Read by EffectCreate, which spawns nothing unless it is true; SetBag resets it to false,
		// so set it after SetBag and before an upgrade callback arrives.
		set { m_IsEquip = value; }
	}

		// アイテム情報を取得
	public ItemElement Element
    {
		get { return m_Element; }
        set { m_Element = value; }
    }

		// OFFmode取得のためのプロパティ
	public bool IsOffMode
    {
		get { return m_IsOffMode; }
    }

		// バフエフェクトのレイヤー設定。デフォルトはUIレイヤー
	public int BuffEffectLayer
	{
		set { m_BuffEffectLayer = value; }
	}

	/// <summary>
	/// Name label position captured in Awake, so that DefNameLabelSetting can undo
	/// NameLabelSetting.
	/// </summary>
	private Vector3	m_DefNameLabelPos;

		// アイテム名ラベルの設定を変える
		// 通常時は呼ばない
	public void NameLabelSetting( Vector3 pos, UIWidget.Pivot piv )
	{
		m_ItemNameLabel.pivot = piv;
		m_ItemNameLabel.transform.localPosition = pos;
	}

		// デフォルトに戻す
	public void DefNameLabelSetting()
	{
		m_ItemNameLabel.pivot = UIWidget.Pivot.TopLeft;
		m_ItemNameLabel.transform.localPosition = m_DefNameLabelPos;
	}
	
		// アイテムアイコン用
	public void ItemIconOnOff( bool enable )
	{
		m_ItemIcon.SetIconEnable( enable );
	}
    protected ItemBarCommonParts CommonParts;

		// 初期化
	private void Awake()
    {

        this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);

			// 属性アイコンはプレハブでは無効にしておく
        this.m_ElementIcon.enabled = false;
        if (this.m_labelForwardCenter != null)
        {
            this.m_labelForwardCenter.enabled = false;
        }

        this.m_IsEquip = false;
        this.m_DefNameLabelPos = this.m_ItemNameLabel.transform.localPosition;

        this.m_BuffEffectLayer = AvabelLayerMask.inst.UI;

        // Builds the icon controller under the icon root; ItemIconOnOff, SetBag, SetOffMode and
        // EffectCreate all use it, so they need Awake to have run first.
        this.m_ItemIcon = ItemIcon.Create(this.m_ItemIconRoot.transform);
    }
	
		// スタート
	private void Start()
    {
        this.m_ParentTr    = base.transform.parent;
        // Expects the bar to sit two levels below a transform that carries a UIPanel; a missing
        // grandparent transform throws here.
        this.m_ParentPanel = this.m_ParentTr.parent.GetComponent<UIPanel>();
    }
	
		// 描画更新
	private void Update()
	{
			// 持ち物情報取れてなかったらこなくてOK
		if( m_Bag.itemUniqueNo <= 0 || m_IsOffMode )
		{
			// Empty slots (unique number 0 or below) and off-mode bars keep their effect timer
			// frozen.
			return;
		}

			// エフェクトを消す処理
		if( 0.0f < m_BuffRemainingTime )
		{
			// Counts down while time remains; once it reaches zero or below, the else branch
			// destroys the effect.
			m_BuffRemainingTime -= Time.deltaTime;
		}
		else
		if( m_BuffEffectObj != null )
		{
			// After DestroyImmediate, Unity's overloaded null check reports the field as null, so
			// this branch destroys each effect only once.
			DestroyImmediate( m_BuffEffectObj );
		}
	}


		// メッセージ送信先の設定用
	public void SetEventReceiver( GameObject in_receiver, string in_methodName )
	{
		m_EventReceiver = in_receiver;
		m_CallMethodName = in_methodName;
	}
	
		// ラベル文字列セット
	public void SetLabel( string in_name, string in_effect )
	{
		m_ItemNameLabel.text		= in_name;
		m_ItemEffectLabel.text		= in_effect;
	}

		// OFFモード用ENABLEをしたくない時
	public void SetOffMode()
	{
			// 削除のモード
		m_IsOffMode = true;
		// The name shows the table's empty-item text. The collider is disabled so the bar gets no
		// clicks, and OnClick also checks m_IsOffMode.
		SetLabel( StringTable.GetStringTable( StringTable.TableData.NullItem ), string.Empty );
		gameObject.GetComponent<Collider>().enabled = false;

		m_ItemIcon.NonItemState();
        this.CommonParts.Reset();

		if( m_ItemNumLabel != null )
		{
			m_ItemNumLabel.enabled	= false;
		}
		if( m_EquipMark != null )
		{
			m_EquipMark.enabled = false;
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.enabled = false;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.enabled = false;
		}
		if (m_labelForwardCenter != null)
		{
			m_labelForwardCenter.enabled = false;
		}
	}
	
	/**
     * 選択不可にする 
     */
	public void DisableSelect( string reason )
	{
		// 選択不可の理由を表示する
		m_labelForwardCenter.enabled = true;
		m_labelForwardCenter.text = reason;
		m_labelForwardCenter.color = Color.cyan;


		// Greys every part of the bar except the background; EnableSelect restores them to white.
		var color = Color.gray;
		if (m_ItemNumLabel != null)
		{
			m_ItemNumLabel.color = color;
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.color = color;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.color = color;
		}
		if( m_EquipMark != null )
		{
			m_EquipMark.color = color;
		}

		m_SlashLabel.color		= color;
		m_ItemEffectLabel.color = color;
		m_ItemNameLabel.color	= color;
        this.CommonParts.ChangeColor(color);
	}

	/**
     * 選択可能にする 
     */
	public void EnableSelect()
	{
		// 選択不可の理由の表示をオフにする
		m_labelForwardCenter.enabled = false;

		var color = Color.white;
		if (m_ItemNumLabel != null)
		{
			m_ItemNumLabel.color = color;
		}
		if( m_KeyIcon != null )
		{
			m_KeyIcon.color = color;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.color = color;
		}
		if( m_EquipMark != null )
		{
			m_EquipMark.color = color;
		}
		m_SlashLabel.color		= color;
		m_ItemEffectLabel.color = color;
		m_ItemNameLabel.color	= color;
		m_ItemNumLabel.color	= color;
        this.CommonParts.ChangeColor(color);
	}
	
		// アイテムのバッグ情報をセットする
	public void SetBag( InventoryListResponsePacket.Bag in_Bag )
	{
		// Clears off mode and all per-item state before the lookup, so a bar reused for another
		// slot keeps no equip flag, effect or forward label.
		m_IsOffMode = false;

		// forward
		if (m_labelForwardCenter != null)
		{
			m_labelForwardCenter.enabled = false;
		}

		m_ElementIcon.enabled = false;
		gameObject.GetComponent<Collider>().enabled = true;
		m_IsEquip = false;
		m_BuffRemainingTime = 0.0f;
		if( m_BuffEffectObj != null )
		{
			DestroyImmediate( m_BuffEffectObj );
		}


		// Stored before the lookup, so Bag returns the new entry even when the bar falls back to
		// off mode.
		m_Bag = in_Bag;

			/// アイテム情報を取得
		m_Element = GlobalResources.instance.itemData.find( in_Bag.itemNo );
		// An item number missing from the item data turns the bar into an empty slot.
		if( m_Element == null )
		{
				// OFFモードへ
			SetOffMode();
			return;
		}

		if( m_ItemNumLabel != null )
		{
			m_ItemNumLabel.enabled = true;
			m_ItemNumLabel.text = m_Bag.itemCount.ToString();
		}
		
			// アイテムアイコンを取得する
		m_ItemIcon.SetItemInfo( m_Element );

		if( m_KeyIcon != null )
		{
			// The key icon shows exactly when the bag entry is locked.
			m_KeyIcon.enabled = m_Bag.locked;
		}

        // 共通パーツ位置補正
        this.CommonParts.SetInfoEx(in_Bag);
    }

		// 武器情報のセット
	public void SetWeaponInfo( CommonUtilBase.WeaponUniqueInfos weapon )
	{
			// ラベル設定
		SetLabel (weapon.name, weapon.param);
		
			// 属性アイコン
		if( weapon.ElementIconPath != string.Empty )
		{
			// ElementIconPath is used directly as the sprite name; an empty path hides the icon.
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = weapon.ElementIconPath;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}

        // 共通パーツ位置補正
        this.CommonParts.SetInfoEx(weapon);
    }

		// 武器情報をセット
	public void SetWeaponInfo( CommonUtilBase.WeaponUniqueInfos weapon, bool isEffCreate )
	{
			// ラベル設定
		SetLabel (weapon.name, weapon.param);
		
			// 属性アイコン
		if( weapon.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = weapon.ElementIconPath;

				// エフェクト生成（取得時しか呼ばれない）
			if( isEffCreate && ItemBagUIManager.m_inst != null )
			{
				// The reply may come later. When res is true it starts the effect timer and calls
				// EffectCreate, which still requires m_IsEquip to be true.
				ItemBagUIManager.m_inst.GetElementUpgradeType( 
					weapon.uid, (bool res, ElementType type, float time)=>
					{
						if( res )
						{
							m_BuffRemainingTime = time;
							EffectCreate( type );
						}
					}
				);
			}
		}
		else
		{
			m_ElementIcon.enabled = false;
		}

        // 共通パーツ位置補正
        this.CommonParts.SetInfoEx(weapon);
    }

		// 防具情報のセット
	public void SetArmorInfo( CommonUtilBase.ClothUniqueInfos cloth )
	{
			// ラベル設定
		SetLabel (cloth.name, cloth.param);

			// 属性アイコン
		if( cloth.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = cloth.ElementIconPath;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}

        // 共通パーツ位置補正
        this.CommonParts.SetInfoEx(cloth);
    }

		// 防具情報をセット
	public void SetArmorInfo( CommonUtilBase.ClothUniqueInfos cloth, bool isEffCreate )
	{
			// ラベル設定
		SetLabel (cloth.name, cloth.param);
		
			// 属性アイコン
		if( cloth.ElementIconPath != string.Empty )
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = cloth.ElementIconPath;

				// エフェクト生成（取得時しか呼ばれない）
			if( isEffCreate && ItemBagUIManager.m_inst != null )
			{
				// Same upgrade request as in the weapon overload, keyed by the cloth's uid.
				ItemBagUIManager.m_inst.GetElementUpgradeType( 
					cloth.uid, (bool res, ElementType type, float time)=>
					{
						if( res )
						{
							m_BuffRemainingTime = time;
							EffectCreate( type );
						}
					}
				);
			}
		}
		else
		{
			m_ElementIcon.enabled = false;
		}

		// 共通パーツ位置補正
        this.CommonParts.SetInfoEx(cloth);
    }

		// コールバック
	private void OnClick()
	{
			// 何も設定されていない
		if( m_EventReceiver == null || m_CallMethodName == string.Empty || m_IsOffMode )
		{
			return;
		}

		// Passes the bag entry as the message argument; DontRequireReceiver avoids an error when
		// the receiver lacks the method.
		m_EventReceiver.SendMessage( m_CallMethodName, m_Bag, SendMessageOptions.DontRequireReceiver );
	}

		// 背景色を正しくする
	public void BackColorCheck( long in_uniqueID )
	{
			// そのスペース何も持ってない
		if( m_Bag.itemUniqueNo <= 0 )
		{
			// Empty slots keep whatever background they already had.
			return;
		}

		// Example: with in_uniqueID 42, the bar holding unique number 42 switches to the selected
		// sprite, and every other filled bar switches to the non-selected one. The sprite-name
		// checks skip the assignment when nothing changes.
		if( m_Bag.itemUniqueNo == in_uniqueID )
		{
				// 選択状態だったら白色にする
			if( m_Background.spriteName != SELECT_SPRITE )
			{
				m_Background.spriteName = SELECT_SPRITE;
				m_Background.color = SELECT_COLOR;
			}
		}
		else
		{
				// 非選択色を指定
			if( m_Background.spriteName != NON_SELECT_SPRITE )
			{
				m_Background.spriteName = NON_SELECT_SPRITE;
				m_Background.color = NON_SELECT_COLOR;
			}
		}
	}

		// 色切り替えチェンジ
	public void ChangeColor( bool isSelect )
	{
        // Unlike BackColorCheck, this sets the background unconditionally, empty slots included.
        if( isSelect )
		{
			m_Background.spriteName = SELECT_SPRITE;
			m_Background.color = SELECT_COLOR;
		}
		else
		{
			m_Background.spriteName = NON_SELECT_SPRITE;
			m_Background.color = NON_SELECT_COLOR;
		}
	}

		// 装備マークをセットする
	public void SetEquipMark( bool in_enable, string in_mark, Color in_color, Color in_effectColor )
	{
		if( m_EquipMark == null )
		{
			return;
		}

		// Disabling returns early and leaves the previous text and colors in place for the next
		// enable.
		m_EquipMark.enabled	= in_enable;
		if( !in_enable )
		{
			return;
		}

		m_EquipMark.text	= in_mark;
		m_EquipMark.color	= in_color;
		m_EquipMark.effectColor = in_effectColor;
	}

		// エフェクト用プレハブを作成
	private void EffectCreate( ElementType type )
	{
		// バフなしの時はNONが来る
		byte index = (byte)type;
		// Type values below 10 produce no effect, and only equipped bars get one. Example: a value
		// of 13 passes the check, and 13 % 10 gives index 3.
		if( index < 10 || !m_IsEquip )
		{
			return;
		}


		index %= 10;
		GameObject obj = m_ItemIcon.itemSpriteObj;
		// Effect size is the icon sprite's x scale times the icon root's x scale; for example, 0.5
		// × 2 gives 1.
		m_BuffEffectObj = EffectManager.GetBurstLightObject( index, obj.transform.localScale.x * m_ItemIconRoot.transform.localScale.x ) ;
		if( m_BuffEffectObj != null )
		{
			// Parented to the bar and placed at the icon root's local position so it sits over the
			// icon; SetBag and Update destroy it.
			m_BuffEffectObj.transform.parent = this.transform;
			m_BuffEffectObj.transform.localPosition = m_ItemIconRoot.transform.localPosition;
			m_BuffEffectObj.layer = m_BuffEffectLayer;

			// Only direct children get the layer; deeper descendants keep theirs.
			for( int idx=0; idx < m_BuffEffectObj.transform.childCount; idx++ )
			{
				m_BuffEffectObj.transform.GetChild(idx).gameObject.layer = m_BuffEffectLayer;
			}
		}
	}
}
