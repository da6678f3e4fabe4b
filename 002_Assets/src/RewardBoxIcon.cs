/*
 * Shows a single reward box icon on the menu, tracked in the static inst that Awake sets.
 * IconCreate instantiates the prefab only when no instance exists and places it near the top left
 * of the UI root, and IconDelete destroys it and clears inst. Clicking opens the temporary item
 * window and hides the return-home dialog, and ShakeStart runs the shake tween for SHAKE_TIME
 * seconds, which Update then stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBoxIcon : MonoBehaviour
{
	public enum IconType {
		RewardBoxShow,
		RewardBoxUI
	}
	
	private const float SHAKE_TIME = 0.6f;	//このスクリプト単位での揺れる演出時間(秒)

	/// <summary>
	/// Holds when the shake should end: Time.time at ShakeStart plus SHAKE_TIME.
	/// </summary>
	private float shakeStartTime;

	private IconType type;
	
	public static RewardBoxIcon inst;

	/// <summary>
	/// 上部ラベル（でーせと）
	/// </summary>
	[SerializeField]
	private UILabel _nameLabel;
	public UILabel nameLabel{
		get{ return _nameLabel; }
	}
	/// <summary>
	/// アイコンスプライト
	/// </summary>
	[SerializeField]
	private UISprite _iconSprite;
	public UISprite iconSprite{
		get{ return _iconSprite; }
	}
	/// <summary>
	/// ガチャ引かせる地味演出用武器ガタガタトゥイーン
	/// </summary>
	[SerializeField]
	private UITweener _shakeTween;
	private UITweener shakeTween{
		get{ return _shakeTween; }
	}

	public static RewardBoxIcon IconCreate()
	{
		// Returns null rather than a second instance; Awake, run during Instantiate, sets inst for
		// a new one.
		if( inst )
			return null;

		GameObject obj = (GameObject)Resources.Load ("ui/MenuIcon/RewardBoxIcon");
		GameObject newObj = GameObject.Instantiate (obj);
		RewardBoxIcon component = newObj.GetComponent<RewardBoxIcon> ();
		
		//まずはアイコン画像を調べる
		Vector3 iconSize = component.iconSprite.transform.localScale;
		
		newObj.transform.SetParent (UIManager.AnchorCenter.transform, false);
		// Offsets from the top-left corner by half the sprite's local scale plus margins 20 and
		// 310; a 1280x720 root with scale 100 gives x = -640 + 50 + 20 = -570 and y = 360 - 50 -
		// 310 = 0.
		newObj.transform.localPosition = new Vector3 (-GameSystemBase.UIRootWidth * 0.5f + iconSize.x * 0.5f + 20.0f, GameSystemBase.UIRootHeight * 0.5f - iconSize.y * 0.5f - 310.0f, 30.0f);
		
		return component;
	}

	public static void IconDelete()
	{
		if (inst)
		{
			GameObject.Destroy(inst.gameObject);
			inst = null;
		}
	}
	
	private void Awake ()
	{
		inst = this;
		shakeTween.enabled = false;

		type = IconType.RewardBoxShow;
		nameLabel.text = string.Empty;
	}

	//報酬ボックスアイコン本体クリック時
	void OnClick()
	{
		//アイコンクリック時の処理
		TemporaryItemWindow.Create( (bool res) => {} );
		// アイテムボックス誘導ダイアログを消す
		ReturnHomePointDialog dialog = NetManager.inst.returnHomeDialog;
		if( dialog != null ) {
			dialog.SetDialogVisible(false);
		}
	}

	
	//表示非表示設定
	public static void IconOnOff(bool enable)
	{
		if (inst == null) return;
		inst.gameObject.SetActive(enable);
	}

	/// <summary>
	/// 振動演出を開始する
	/// </summary>
	public void ShakeStart()
	{
		// A call while already shaking does not extend the shake.
		if (shakeTween.enabled) return;
		shakeStartTime = Time.time + SHAKE_TIME;
		shakeTween.enabled = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{
		if (shakeTween.enabled && Time.time > shakeStartTime)
		{
			shakeTween.enabled = false;
			// Rotation is reset so the icon does not stay tilted where the tween stopped.
			transform.localRotation = Quaternion.identity;
		}
	}
}
