/*
 * Component on a placed furniture object. Awake creates a hidden name label under the bottom-left
 * UI anchor. The furniture setter then fills in that label's text and the label height. Each
 * frame, Update projects the object's position, raised by that height, through the main camera and
 * places the label there. OnDestroy removes the label. Pedestal slots are child transforms tagged
 * "PedestalLocation", found again by a recursive walk on every access.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomEdit
{
	/// <summary>
	/// 家具オブジェクト
	/// </summary>
	public class FurnitureObject : MonoBehaviour
	{
		GuildRoom.Furniture	m_furniture;
		UILabel				m_name_label;
		float				m_height;
		FurnitureElement	m_furniture_element;

		public GuildRoom.Furniture furniture
		{
			get{ return m_furniture; }
			set
			{ 
				m_furniture = value;

				// Pattern elements get no name text, and with no element the old height is kept.
				m_furniture_element = m_furniture.furniture_element;
				if(m_furniture_element != null) {
					if (!m_furniture_element.is_pattern) {
						m_name_label.text = m_furniture_element.name;
					}
					m_height = m_furniture_element.name_height;
				}
			}
		}

		public FurnitureElement furniture_element{
			get{
				return m_furniture_element;
			}
		}

		/// <summary>
		/// 台座の置ける数
		/// </summary>
		public int location_count
		{
			get
			{
				int ret = 0;
				// Each read walks the hierarchy again; the count matches the length of locations.
				CommonApiBase.DoActionRecursivelyChildren( (Transform t)=>
				{
					if( t.tag == "PedestalLocation" )
					{
						ret++;
					} 
				}, this.transform );
				return ret;
			}
		}

		/// <summary>
		/// 台座の置けるTransformたち
		/// </summary>
		public Transform[] locations
		{
			get
			{
				List<Transform> location_list_transform = new List<Transform>();
				CommonApiBase.DoActionRecursivelyChildren( (Transform t)=>
				{
					if( t.tag == "PedestalLocation" )
					{
						location_list_transform.Add(t);
					} 
				}, this.transform );
				return location_list_transform.ToArray();
			}
		}

		/// <summary>
		/// 高さ
		/// </summary>
		public float height{ get{ return m_height; }}

		public Vector3 target_effect_position{ get
			{
				Vector3 result = Vector3.zero;
				if( m_furniture_element != null )
				{
					result = m_furniture_element.marker_position;
				}
				// Rotates the marker offset by the object's local Y rotation. For example, offset
				// (1,0,0) at 90 degrees becomes (0,0,-1), which is then added to the world
				// position.
				result = Quaternion.AngleAxis( this.gameObject.transform.localRotation.eulerAngles.y, Vector3.up ) * result;
				return this.gameObject.transform.position + result; 
			}}

		/// <summary>
		/// location_no counts from 1, so 1 returns the first tagged transform, and numbers above
		/// the count return null.
		/// </summary>
		public Transform GetLocation( int location_no )
		{
			Transform[] ts = this.locations;
			if( location_no > ts.Length )
			{
				return null;
			}
			return ts[location_no-1];
		}

		public bool on_pedestal{ get{ return this.gameObject.transform.parent.tag == "PedestalLocation"; } } 

		/// <summary>
		/// Disabling the component also stops Update from moving the label.
		/// </summary>
		public bool name_active{ set{ m_name_label.gameObject.SetActive( value ); this.enabled = value; } }


		//==========================================================
		/// <summary>
		/// 覚醒
		/// </summary>
		void Awake()
		{
			// 名称ラベル構築
			m_name_label = UIUtil.CreateTextLabel( UIManager.AnchorBottomLeft.gameObject );
			m_name_label.gameObject.transform.localScale = new Vector3( 20,20,1 );
			m_name_label.effectStyle = UILabel.Effect.Shadow;
			m_name_label.color = Color.cyan;
			m_name_label.effectColor = new Color( 0.3f, 0.3f, 0.3f, 1.0f );
			m_name_label.text = string.Empty;
			m_name_label.name = "NameLabel(Furniture)";
			m_name_label.gameObject.SetActive( false );
		}

		/// <summary>
		/// 当たり判定設定
		/// </summary>
		public void SetCollider()
		{
			FurnitureElement furniture_element = m_furniture.furniture_element;
			if( furniture_element != null )
			{
				BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
				if( collider == null )
				{
					collider = this.gameObject.AddComponent<BoxCollider>();
				}

				collider.isTrigger = true;
				collider.size = furniture_element.collider_size;
				collider.center = furniture_element.collider_center;
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			Vector3 pos = this.transform.position;
			pos.y += m_height;
			// The raised point is converted to screen space, mapped onto the UI root, and then
			// lifted 4 more units.
			pos = GameSystemBase.GetPositionOnUIRoot( UnityEngine.Camera.main.WorldToScreenPoint( pos ) );
			pos.y += 4f;
			pos.z = 10.0f; // UIRootの奥で表示されてクリックできなくならないよう、UIカメラまで近づける
			m_name_label.transform.localPosition = pos;
		}

		/// <summary>
		/// 破棄された
		/// </summary>
		private void OnDestroy()
		{
			if( m_name_label != null )
			{
				Destroy( m_name_label.gameObject );
			}
		}
	}
}
