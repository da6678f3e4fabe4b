/*
 * Displays a waiting label that gains one dot character per interval and falls back to its base
 * text after passing the maximum count. Create instantiates the prefab under the 2D UI root and
 * stores the text and timing settings that Start and Update read afterwards. SetModal can enlarge
 * the collider to block input behind it.
 */
using UnityEngine;

public class WaitingDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel msgLabel = null;
	[SerializeField]
	private BoxCollider boxCollider= null;
	float timer = 0.0f;
	int dotCnt = 0;
	private int _maxDotNum = 0;
	private float _updateIniterval = 0.0f;
	private string _dotChar = "";

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="baseText">ベースとなるテキスト</param>
	/// <param name="dotChar">挿入されるチャー</param>
	/// <param name="updateInterval">更新間隔</param>
	/// <param name="maxDot">最大の増数</param>
	public static WaitingDialog Create( string baseText, string dotChar = ".", float updateInterval = 0.7f ,int maxDot = 4 )
	{
		GameObject createObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/WaitingDialog/WaitingDialog" );

		WaitingDialog ret = createObj.GetComponent<WaitingDialog>();
		ret.baseText = baseText;
		ret.dotChar = dotChar;
		ret.maxDotNum = maxDot;
		ret.updateInterval = updateInterval;
		return ret;
	}

	/// <summary>
	/// ベーステキスト設定
	/// </summary>
	public string baseText
	{
		get;
		set;
	}

	/// <summary>
	/// 更新数の設定(戻るときに-1してしまうので、-1しない)
	/// </summary>
	public int maxDotNum 
	{
		set{ _maxDotNum = value; }
	}

	/// <summary>
	/// 更新するインターバル
	/// </summary>
	public float updateInterval
	{
		set { _updateIniterval = value; }
	}

	/// <summary>
	///点滅での表示文字列
	/// </summary>
	public string dotChar
	{
		set { _dotChar = value; }
	}

	private void Start()
	{
		timer = 0.0f;
		msgLabel.text = baseText;
	}

	private void Update()
	{
		timer += Time.deltaTime;
		// The comparison is strict, so the timer must exceed the interval. With interval 0.7 and
		// maxDot 4, each tick raises dotCnt: ticks 1 to 4 append a dot, and tick 5 restores the
		// base text and resets the count, so five label states repeat.
		if( _updateIniterval < timer )
		{
			timer = 0.0f;
			dotCnt++;

			if(  ( _maxDotNum < dotCnt ) )
			{
				msgLabel.text = baseText;
				dotCnt = 0;
			}
			else
			{
				msgLabel.text += _dotChar;
			}
		}
	}

	/// <summary>
	/// 子UIを出した時に全てのオブジェクトを操作できなくするためにつける
	/// </summary>
	public void SetModal()
	{
		// Sizes the collider to the full UI root, so touches anywhere land on it.
		boxCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1);
		Vector3 pos = gameObject.transform.position;
		pos.z = -595f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;
	}


	public void Destroy()
	{
		Destroy( gameObject );
	}
}
