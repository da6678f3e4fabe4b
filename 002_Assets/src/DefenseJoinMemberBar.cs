using UnityEngine;

public class DefenseJoinMemberBar : MonoBehaviour {

	/// <summary>
	/// Gets or sets the name label.
	/// 名前ラベル
	/// </summary>
	[SerializeField] private UILabel _nameLabel;
	private UILabel nameLabel { get { return _nameLabel; } }

	/// <summary>
	/// Gets or sets the level label.
	/// レベルラベル
	/// </summary>
	[SerializeField] private UILabel _levelLabel;
	private UILabel levelLabel { get { return _levelLabel; } }

	/// <summary>
	/// Gets or sets the job name label.
	/// 職業ラベル
	/// </summary>
	[SerializeField] private UILabel _jobNameLabel;
	private UILabel jobNameLabel { get { return _jobNameLabel; } }

	// データ
	private PvpRoomPalyerInfo _element;
	public PvpRoomPalyerInfo element {
		get {
			return _element;
		}
		set {
			_element = value;
			if(_element.character_no > 0) {
				nameLabel.text = _element.name;
				levelLabel.text = "Lv" + _element.base_lv.ToString();
				var featuresElement = GlobalResources.instance.featuresData.FindByJobID(_element.feature_no);
				jobNameLabel.text = featuresElement != null ? featuresElement.shortname : string.Empty;
			}else {
				nameLabel.text = string.Empty;
				levelLabel.text = string.Empty;
				jobNameLabel.text = string.Empty;
			}
		}
	}

	// バークリックイベント
	private DefenseJoinWindow.MemberBarClickEvent _onClick = new DefenseJoinWindow.MemberBarClickEvent();
	public DefenseJoinWindow.MemberBarClickEvent onClick { get { return _onClick; } }

	/// <summary>
	/// クリック処理
	/// </summary>
	private void OnClick() {
		onClick.Invoke(element);
	}
}
