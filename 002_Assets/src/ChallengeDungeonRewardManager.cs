/*
 * Spawns one reward box NPC for each floor of a challenge dungeon that has reward data on the
 * server, and opens that floor's reward window on request. A single instance is kept in the static
 * inst. Init reads the box spacing from constant data, fetches the reward list, places the boxes
 * and adds the exit portal. Boxes sit in rows of up to five centred on a field position, and each
 * box stores its floor id in GeneralValue. RewardInfoUpdate runs again from Update and after each
 * reward window closes, adding boxes only for floors that don't have one yet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ChallengeDungeonRewardManager : MonoBehaviour
{
	public static ChallengeDungeonRewardManager inst;
	private readonly int ONE_ROW_MAX_BOX = 5;
	private readonly float BOX_SPACE = 5.0f;
	/// <summary>
	/// NPC data entry used for every reward box.
	/// </summary>
	private readonly int REWARD_BOX_NPC_NO = 637;

	private Vector3 m_BoxSpace = Vector3.zero;
	private float m_BoxSpaceX = 5.0f;
	private float m_BoxSpaceZ = 5.0f;

	private int m_CDungeonNo;
	private ChallengeItemListResponse.BoxInfo[] m_RewardInfos;
	private List<NPCController> m_RewardBoxList;
	private NPCElement m_RewardBoxNpcEle;
	private ChallengeDungeonFloorElement[] m_CDFloorElements;
	/// <summary>
	/// Time of the last reward list refresh, checked by Update against a ten-second interval.
	/// </summary>
	private System.DateTime m_PrevInfoTime;
	private float m_RowSpaceY;
	private int m_FloorFieldNo;

	public int CDungeonNo { get { return m_CDungeonNo; } }
	public ChallengeItemListResponse.BoxInfo[] RewardInfos { get { return m_RewardInfos; } }

	public static ChallengeDungeonRewardManager Create( int in_dungeon_no )
	{
		// Returns the existing instance unchanged, so a different dungeon number passed later is
		// ignored.
		if( inst != null )
		{
			return inst;
		}

		// AddComponent runs Awake at once, setting inst; the dungeon number and floors are set
		// before Start calls Init.
		ChallengeDungeonRewardManager obj = new GameObject( "ChallengeDungeonRewardManager" ).AddComponent<ChallengeDungeonRewardManager>();
		obj.m_CDungeonNo = in_dungeon_no;
		obj.m_CDFloorElements = GlobalResources.instance.challeDungeonFloorData.Find( in_dungeon_no );
		return obj;
	}

	private void Awake( )
	{
		inst = this;
		m_RewardBoxList = new List<NPCController>();
		m_RewardBoxNpcEle = GlobalResources.instance.npcData.find( REWARD_BOX_NPC_NO );
		m_PrevInfoTime = System.DateTime.Now;
	}

	private IEnumerator Start( )
	{
		yield return( Init() );
	}

	public IEnumerator Init( )
	{
		RewardBoxSpaceSet();

		yield return( RewardInfoUpdate() );
		AddRewardRoomPortal();
	}

	private void RewardBoxSpaceSet( )
	{
		// Reads the floor entry numbered 999 for this dungeon to get the field number used by
		// spacing and centre lookups.
		ChallengeDungeonFloorElement cdf_ele = GlobalResources.instance.challeDungeonFloorData.Find( m_CDungeonNo, 999 );
		if( cdf_ele == null )
		{
			return;
		}

		m_FloorFieldNo = cdf_ele.field_no;
		ConstElement ele = null;
		foreach( ConstElement con in GlobalResources.instance.constData.elements )
		{
			if( con.const_name == GameConstants.CHALLE_DUN_REWARD_SPACE )
			{
				// Constant entries are matched on value[1] equal to the field number in text form,
				// and value[0] holds the spacing as "x,y,z".
				if( con.value[1] == m_FloorFieldNo.ToString() )
				{
					ele = con;
					break;
				}
			}
		}

		// データが見つからなければ抜ける
		if( ele == null )
		{
			// If no entry matches, m_BoxSpace stays as it was (zero at start), so every box is
			// placed on the centre position.
			return;
		}

		// 場所情報のデータを分割
		string[] new_space = ele.value[0].Split( ',' );
		m_BoxSpace.x = float.Parse( new_space[0], CultureInfo.InvariantCulture );
		m_BoxSpace.y = float.Parse( new_space[1], CultureInfo.InvariantCulture );
		m_BoxSpace.z = float.Parse( new_space[2], CultureInfo.InvariantCulture );
	}

	private void Update( )
	{
		// 10秒おきに更新
		if( System.DateTime.Now - m_PrevInfoTime >= System.TimeSpan.FromSeconds( 10 ) )
		{
			m_PrevInfoTime = System.DateTime.Now;
			StartCoroutine( RewardInfoUpdate() );
		}
	}

	public IEnumerator RewardInfoUpdate( )
	{
		yield return( CommonApi.ChallengeItemListStart( ( arg1 )=> 
		{ 
			// A null response keeps the previous reward list.
			if( arg1 != null && arg1.infoS != null )
			{
				m_RewardInfos = arg1.infoS;
			}
		} ) );

		yield return( CreateRewardBoxNpc() );

		// Resetting the timer after the boxes are built makes the next refresh come ten seconds
		// after this one finished.
		m_PrevInfoTime = System.DateTime.Now;
	}

	public IEnumerator CreateRewardBoxNpc( )
	{
		Vector3 center_pos = Vector3.zero;
		FieldSpecialInfo? fs = FieldSpecials.Find(
			GlobalResources.instance.fieldSpecialInfoList,
			FieldSpecialInfo.FieldSpecialType.CHALLE_DUN_REWARD_BOX_CENTER_POS,
			m_FloorFieldNo );

		// FieldSpecialInfoに住んでいる場合はその座標を指定する
		if( fs != null )
		{
			FieldSpecialInfo _fs = (FieldSpecialInfo)fs;
			center_pos = _fs.pos;
		}

		// フロアの個数や、1行の最大数から行数を算出
		int floor_num = m_CDFloorElements.Length;
		// Rows needed for five boxes per row: 12 floors gives ceil(2.4) = 3 rows.
		int row_num = (int)Mathf.Ceil( floor_num / (float)ONE_ROW_MAX_BOX );

		// 箱の個数が5個までなので、それより多い場合は縦軸に重ねていく
		float center_row = row_num % 2 == 0 ? row_num / 2 + 0.5f : Mathf.Ceil( row_num / 2.0f );
		// ONE_ROW_MAX_BOX / 2 is integer division, so center_no is 2 and columns 0–4 get x offsets
		// of 2, 1, 0, -1, -2 spacings.
		int center_no = (int)Mathf.Ceil( ONE_ROW_MAX_BOX / 2 );

		for( int i = 0; i < row_num; i++ )
		{
			// 箱は5個までしか配置しないので、それを超える場合は縦に重ね合わせる
			for( int col = 0; col < ONE_ROW_MAX_BOX; col++ )
			{
				// もし配置できる最大数に満たない場合は終わる
				if( i * ONE_ROW_MAX_BOX + col >= floor_num )
				{
					break;
				}

				int f_id = m_CDFloorElements[ i * ONE_ROW_MAX_BOX + col ].floor_id;

				// 存在していたら置かない
				if( IsExistFloorBox( f_id ) )
				{
					// Boxes are never removed here, so each refresh only adds floors that gained
					// reward data since the last one.
					continue;
				}

				if( !GetRewardInfo( f_id ).HasValue )
				{
					continue;
				}

				// x座標設定
				float pos_x = ( center_no - col ) * m_BoxSpace.x + center_pos.x;

				// y座標設定
				float pos_y = ( ( i + 1 ) - center_row ) * m_BoxSpace.y + center_pos.y;

				// z座標設定
				float pos_z = ( center_row - ( i + 1 ) ) * m_BoxSpace.z + center_pos.z;

				yield return SceneManager.npcManager.AddNPCTask( ( res )=>
				{
					if( res != null )
					{
						// NPCを指定個数分追加しておく
						Transform npc_trans = res.transform;
						npc_trans.position = new Vector3( pos_x, pos_y, pos_z );
						npc_trans.rotation = Quaternion.identity;

						NPCController con = res as NPCController;
						if( con != null )
						{
							// フロアIDを記憶しておく
							con.GeneralValue = f_id;
							m_RewardBoxList.Add( con );

							// フロアIDを突っ込む
							con.SetName( string.Format( StringTable.GetStringTable( StringTable.TableData.CHALLENGE_DNG_RW_MESSAGE_014 ), f_id ) );
						}
					}
				}, m_RewardBoxNpcEle );
			}
		}
	}

	/// <summary>
	/// Linear search returning the first entry for the floor, or null while no list has been
	/// fetched.
	/// </summary>
	private ChallengeItemListResponse.BoxInfo? GetRewardInfo( int f_id )
	{
		if( m_RewardInfos != null )
		{
			foreach( ChallengeItemListResponse.BoxInfo wk_l in m_RewardInfos )
			{
				if( wk_l.floor_id == f_id )
				{
					return wk_l;
				}
			}
		}

		return null;
	}

	private bool IsExistFloorBox( int f_id )
	{
		foreach( NPCController wk_con in m_RewardBoxList )
		{
			if( wk_con.GeneralValue == f_id )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ウィンドウが何も表示されていない時のみ呼び出す
	/// </summary>
	public IEnumerator CreateRewardWindow( int f_id )
	{
		ChallengeItemListResponse.BoxInfo? info = GetRewardInfo( f_id );

		if( info == null )
		{
			yield break;
		}

		GameObject go;
		// An opened box shows the bag window with the items still inside; an unopened one shows
		// the window for opening it.
		if( info.Value.is_opened )
		{
			go = ChallengeDungeonRewardBagWindow.Create( ( res )=>
			{
			}, f_id ).gameObject;
		}
		else
		{
			go = ChallengeDungeonRewardWindow.Create( ( res )=>
			{

			}, f_id ).gameObject;
		}

		// Unity's overloaded bool turns false once the window object is destroyed, so this waits
		// for the window to close before refreshing.
		while( go )
		{
			yield return null;
		}

		yield return( RewardInfoUpdate() );
	}

	public void AddRewardRoomPortal( )
	{
		ChallengeDungeonElement cd = GlobalResources.instance.challeDungeonData.Find( m_CDungeonNo );

		// The portal appears at the dungeon's configured position and leads back to the last
		// entered field.
		SceneManager.portalManager.AddNewEvolutionPortal( cd.portal_pop_pos, NetManager.inst.LastEnteredFieldNo, GameConstants.GetDungeonEntranceNo() );
	}

	/// <summary>
	/// デバッグ用のインスペクタで稼働中に呼び出してる
	/// </summary>
	public static IEnumerator DebugCreateRewardBoxNpc( )
	{
		Vector3 center_pos = Vector3.zero;
		FieldSpecialInfo? fs = FieldSpecials.Find(
			GlobalResources.instance.fieldSpecialInfoList,
			FieldSpecialInfo.FieldSpecialType.CHALLE_DUN_REWARD_BOX_CENTER_POS );

		// FieldSpecialInfoに住んでいる場合はその座標を指定する
		if( fs != null )
		{
			FieldSpecialInfo _fs = (FieldSpecialInfo)fs;
			center_pos = _fs.pos;
		}

		// The dungeon number, the NPC entry and the five-per-row layout are fixed here, and every
		// floor gets a box with no reward or duplicate check.
		ChallengeDungeonFloorElement[] m_CDFloorElements = GlobalResources.instance.challeDungeonFloorData.Find( 90001 );
		int floor_num = m_CDFloorElements.Length;

		int row_num = (int)Mathf.Ceil( floor_num / 5.0f );

		// 箱の個数が5個までなので、それより多い場合は縦軸に重ねていく
		float center_row = row_num % 2 == 0 ? row_num / 2 + 0.5f : Mathf.Ceil( row_num / 2.0f );
		int center_no = (int)Mathf.Ceil( 5 / 2 );

		float m_BoxSpaceX = 5.0f;
		float m_BoxSpaceZ = 5.0f;
		float m_RowSpaceY = 0.0f;
		// Unlike RewardBoxSpaceSet, spacing comes from three separate X, Z and Y constants, with
		// defaults of 5, 5 and 0.
		ConstElement cons = GlobalResources.instance.constData.Find( GameConstants.CHALLE_DUN_REWARD_SPACE_X );
		if( cons != null )
		{
			m_BoxSpaceX = float.Parse( cons.value[0], CultureInfo.InvariantCulture );
		}
		cons = GlobalResources.instance.constData.Find( GameConstants.CHALLE_DUN_REWARD_SPACE_Z );
		if( cons != null )
		{
			m_BoxSpaceZ = float.Parse( cons.value[0], CultureInfo.InvariantCulture );
		}
		cons = GlobalResources.instance.constData.Find( GameConstants.CHALLE_DUN_REWARD_SPACE_Y );
		if( cons != null )
		{
			m_RowSpaceY = float.Parse( cons.value[0], CultureInfo.InvariantCulture );
		}

		NPCElement m_RewardBoxNpcEle = GlobalResources.instance.npcData.find( 637 );


		for( int i = 0; i < row_num; i++ )
		{
			// 箱は5個までしか配置しないので、それを超える場合は縦に重ね合わせる
			for( int col = 0; col < 5; col++ )
			{
				// もし配置できる最大数に満たない場合は終わる
				if( i * 5 + col >= floor_num )
				{
					break;
				}

				int f_id = m_CDFloorElements[ i * 5 + col ].floor_id;

				// x座標設定
				float pos_x = ( center_no - col ) * m_BoxSpaceX + center_pos.x;

				// z座標設定
				float pos_z = ( center_row - ( i + 1 ) ) * m_BoxSpaceZ + center_pos.z;
				float pos_y = ( ( i + 1 ) - center_row ) * m_RowSpaceY + center_pos.y;

				// Each NPC task runs as a coroutine on NetManager.inst and is awaited. The boxes
				// are not added to any instance's m_RewardBoxList.
				yield return NetManager.inst.StartCoroutine( SceneManager.npcManager.AddNPCTask( ( res )=>
				{
					if( res != null )
					{
						// NPCを指定個数分追加しておく
						Transform npc_trans = res.transform;
							npc_trans.position = new Vector3( pos_x, pos_y, pos_z );
							npc_trans.rotation = Quaternion.identity;

							NPCController con = res as NPCController;
							if( con != null )
							{
								// フロアIDを記憶しておく
								con.GeneralValue = f_id;

								// フロアIDを突っ込む
								con.SetName( string.Format( StringTable.GetStringTable( StringTable.TableData.CHALLENGE_DNG_RW_MESSAGE_014 ), f_id ) );
							}
						}
					}, m_RewardBoxNpcEle ) );
				}
			}
		}
}
