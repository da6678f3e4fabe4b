using UnityEngine;

/// <summary>
/// パーティ招待バー
/// </summary>
public class PartyInviteBar : MonoBehaviour
{
	[SerializeField] private UILabel			NameLabel;	//なまえ
	[SerializeField] private UILabel			LevelLabel;	//レベル
	[SerializeField] private UILabel			JobLabel;	//職業

	private GameObject 	eventReceiver;			//タップ時に呼び出されるサブウィンドウ
	private string		callWhenSelected;		//呼ばれる関数名
	private FriendInfo	friendInfo;				//メンバー情報

	private readonly int WINDOW_HALF_SIZE = 200;    // ウィンドウの大きさの半分

	private UIPanel	m_panel;	//パネルクラスが知りたいので
	private Transform parent;   // 親情報


	/// <summary>
	/// 起動時に一度だけ呼び出される
	/// </summary>
	void Start()
	{
		//親の親、Q カメラにある UIanchor 下の子供
		parent = transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel> ();
	}

	/// <summary>
	/// 毎フレーム
	/// </summary>
	void Update ()
	{
	}

	/// <summary>
	/// 情報セットする
	/// </summary>
	public void SetInfo( GameObject in_eventReceiver, string callName, FriendInfo info )
	{
		eventReceiver		= in_eventReceiver	;
		callWhenSelected	= callName			;
		friendInfo			= info				;
	
		//レベルの情報を更新
		NameLabel.text	= friendInfo.inCharaName	;
		LevelLabel.text	= friendInfo.inLevel.ToString();
		JobLabel.text	= GlobalResources.instance.featuresData.GetShortName(friendInfo.inJobNo ) ;

	} // void SetInfo( in_eventReceiver, callName, info )

	/// <summary>
	/// バーをクリックしたとき
	/// </summary>
	private void OnClick ()
	{
		eventReceiver.SendMessage ( callWhenSelected, friendInfo, SendMessageOptions.DontRequireReceiver);
	}
		

} // public class PartyInviteBar : MonoBehaviour
