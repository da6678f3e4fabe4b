/*
 * Shows one bulletin-board entry: SetInfo writes the name and comment, stretches the background's
 * height to the comment's line count, then rebuilds the widget collider to match the new size.
 */
using UnityEngine;

public class BulletinBoradLogBar : MonoBehaviour
{
	//必要な物を登録してもらう必要がある
	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel CommentLabel;

	[SerializeField]
	private GameObject BackGround;


	//ＯＢＪ
	UIPanel m_panel;
	Transform parent;

	void Start(){
		//親を取得
		parent = transform.parent;

		//自身の親のUIPanelを使用する
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	void Update(){
	}

	public void SetInfo(string name, string comment)
	{
		NameLabel.text = name;
		CommentLabel.text = comment;

		//改行コードで区切って、行数取得
		var commentSize = 1 + comment.Split('\n').Length;

		//backgroundの大きさを調整
		var scale = BackGround.transform.localScale;
		// Two comment lines give commentSize 3, so the height is 25*3+15 = 90.
		scale = new Vector3(scale.x, 25 * commentSize +15, scale.z);
		BackGround.transform.localScale = scale;

		//コライダーを計算しなおす
		NGUITools.AddWidgetCollider(this.gameObject);
	}
}
