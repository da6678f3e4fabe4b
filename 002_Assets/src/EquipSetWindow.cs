//
// 装備のセット登録専用のウィンドウ
// 
// 装備登録の進行を妨げないように、画面制御と部品コントロールを切り離す。
//

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Wraps the equipment set registration window's labels, parts bar panel and buttons, and turns
/// child clicks into public Action callbacks so the code driving registration can react without
/// touching the widgets. Awake attaches UiComponentControl to the close and change buttons so their
/// clicks reach OnChildClick, and points the effect viewport at the UI root camera. OnChildClick
/// and OnBackKey both return early while AllowClick is false, so the caller can block input while
/// it works. The focus helpers expose the buttons and parts bars, and CreateTutorialGuideFinger
/// shows or hides one reusable guide finger near the close button.
/// </summary>
public class EquipSetWindow : UiPanelControl
{
	//==============================================================

	[SerializeField]
	private UILabel titleLabel;				// ウィンドウのタイトル ラベル
	[SerializeField]
	private UILabel closeButtonLabel;		// 閉じるボタンのボタン ラベル
	[SerializeField]
	private UILabel equipsetNoButtonLabel;	// 変更ボタンのボタン ラベル
	[SerializeField]
	private ScrollBarPanel partsBarPanel;	// 装備部位バーのパネル

	[SerializeField]
	private GameObject helpBookButtonObject;// 図鑑に対応する為のボタン

	// チュートリアル時の指誘導オブジェクト
	private GameObject guideFingerObj;

    //==============================================================

    // 見た目を変更するレンダーテクスチャをカメラにセットするためのViewport
    [SerializeField]
    UIViewport effectCameraPV;

	//==============================================================
	// 主に情報参照インターフェースとして機能するメンバ

	// ウィンドウタイトル
	public string TitleLabel {
		get { return titleLabel.text; }
		set { titleLabel.text = value; }
	}
	// 閉じるボタンのボタン ラベル
	public string CloseButtonLabel {
		get { return closeButtonLabel.text; }
		set { closeButtonLabel.text = value; }
	}

	// 変更ボタンのボタン ラベル
	public string EquipsetNoButtonLabel {
		get { return equipsetNoButtonLabel.text; }
		set { equipsetNoButtonLabel.text = value; }
	}

	// 装備部位バーのパネル
	public ScrollBarPanel PartsBarPanel {
		get { return partsBarPanel; }
	}
	
	// ヘルプブックボタンのオブジェクト
	public GameObject HelpBookButtonObject {
		get { return helpBookButtonObject; }
	}

	// キャンセルボタンのオブジェクト（フォーカスの取得に利用）
	public GameObject cancelObject {
		// Set in Awake to the close label's parent object, so it is null until Awake has run.
		get;
		private set;
	}

    //==============================================================
    // 主に情報参照インターフェースとして機能するメンバ

    // ウィンドウの先頭オブジェクト
    public GameObject TopObject
    {
        // Returns the change button object, which is also the first entry in GetFocusObjList.
        get { return nextEquipsetNoObject; }
    }

    // 装備セット完了ボタン
    private GameObject nextEquipsetNoObject
	{
		get;
		set;
	}

    //==============================================================
    // 主にイベントインターフェースとして機能するメンバ

    // 閉じるボタンを押されたらFireされるイベント
    private Action onCloseButtonClick = () => { };
	/// <summary>
	/// Callers replace this delegate. The default no-op lets OnChildClick call it without a null
	/// check, so assigned values must not be null.
	/// </summary>
	public Action OnCloseButtonClick {
		get { return onCloseButtonClick; }
		set { onCloseButtonClick = value; }
	}
	// 変更ボタンを押されたらFireされるイベント
	public Action OnEquipSetNoChangeButtonClick = () => { };
	// 登録しようとする装備部位が押されたらFireされるイベント
	public Action<GameObject> OnPartsClick = (GameObject obj) => { };
	// 図鑑ボタンがクリックされたらFireさせるイベント
	public Action OnHelpBookButtonClick = () => { };
	// Androidの「戻る」キーが押されたらFireされるイベント
	public Action OnBackKeyClick = () => { };

	/// <summary>
	/// Starts true in Awake. While it is false, neither the click handler nor the back key handler
	/// fires any event.
	/// </summary>
	public bool AllowClick { get; set; }

	// ウィンドウキャッチャク時、オブジェクト取得
	protected override void Awake()
	{
		base.Awake();

		AllowClick = true;

		// キャッチャー設定
		this.cancelObject		= closeButtonLabel.transform.parent.gameObject;
		// Both button objects are the labels' parent objects, and the UiComponentControl added to
		// each routes its clicks to this panel's OnChildClick.
		this.nextEquipsetNoObject	= equipsetNoButtonLabel.transform.parent.gameObject;

		// 閉じるボタンに対してコントローラを用意
		cancelObject.AddComponent<UiComponentControl>().panelControll = this;

		// 変更ボタンに対してコントローラを用意
		nextEquipsetNoObject.AddComponent<UiComponentControl>().panelControll = this;


		//------------------------------------------------------------------------------------------
		/// ウィンドウ描画に必要な値の設定

		// ルートからカメラを入手してセット
		UIRoot ui_root = GameSystemBase.UIRoot;
		// Camera setup is skipped when there is no UI root or it has no child named Camera. In
		// that case effectCameraPV is left as it is.
		if( ui_root != null )
		{
			Transform set_camera_transform = ui_root.transform.Find("Camera");

			if( set_camera_transform != null )
			{
				Camera set_camera = set_camera_transform.gameObject.GetComponent<Camera>();

				// フルサイズを取得する
				effectCameraPV.sourceCamera = set_camera;
				// The orthographic size is divided by the viewport rect height. For example, a
				// size of 1 and a rect height of 0.5 give a fullSize of 2.
				effectCameraPV.fullSize = set_camera.orthographicSize / set_camera.rect.height;
			}
		}
	}

	//==============================================================
	// 主にイベントインターフェースとして機能するメンバ

	// ユーザ操作ハンドリングメソッド
	public override void OnChildClick(GameObject component)
	{
		if(AllowClick == false)
			return;

		// Dispatches on the clicked GameObject's name, so renaming a bar or button in the prefab
		// silently stops its event. Both parts bar names fire OnPartsClick with the clicked
		// object, and unknown names are ignored.
		switch(component.name) {
		// パーツ行がクリックされた
		case "EquipPartsBar":
		case "AvatarChangePartsBar":
			OnPartsClick(component);
			break;
		// 変更ボタンがクリック
		case "ArmorAvatarSetButton":
			OnEquipSetNoChangeButtonClick();
			break;
		// 閉じるボタンがクリック
		case "CloseButton":
			OnCloseButtonClick();
			break;
		// 図鑑ヘルプボタンがクリック
		case "HelpBookButton":
			OnHelpBookButtonClick();
			break;
		}
	}

	// Androidの戻るキーハンドリングメソッド
	public override void OnBackKey()
	{
		if(AllowClick == false)
			return;

		OnBackKeyClick();
	}

	//==============================================================

	// フォーカスを管理する用のリスト化して返す
	public List<GameObject> GetFocusObjList() {
		// Order of entries: change button first, then every parts bar as the panel returns them,
		// then the close button.
		List<GameObject> list = new List<GameObject>();
		list.Add(nextEquipsetNoObject);
		list.AddRange(partsBarPanel.GetAllBarArray());
		list.Add(cancelObject);
		return list;
	}

	// フォーカスのつながりを設定
	public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right) {
		GameObject[] bars = partsBarPanel.GetAllBarArray();
		for (int i = 0; i < bars.Length; ++i) {
			GameObject obj = bars [i].gameObject;
			// Each bar gets a link element with two null neighbours and the given right and left
			// objects, so every bar links sideways to the same two targets.
			UIFocusableItemLinkElem link = new UIFocusableItemLinkElem (obj.gameObject, null, null, right, left);
			focus.AddItemLinkElem (link);
		}
	}

	//--------------------------------------------------------------
	// チュートリアルガイド作成

	public void CreateTutorialGuideFinger(EquipSetPartsController.TUTORIAL_STATE state)
	{
		// クローズ時は閉じるボタンに誘導
		if(state == EquipSetPartsController.TUTORIAL_STATE.CLOSE) {
			// The finger is created only once. Later CLOSE states just reactivate the existing
			// object.
			if(guideFingerObj) {
				guideFingerObj.SetActive(true);
			} else {

				// Built with a fixed local offset, scale 1, multiplier 0.8, no rotation and the
				// close button object, then parented to this window so it is destroyed along with
				// it.
				Vector3 tmp_pos	= new Vector3( 120,-48,-100 );

				Vector3 scale    = new Vector3(1f, 1f, 1.0f);
				float multi      = 0.8f;
				float rot        = 0;
				GameObject cancel = closeButtonLabel.transform.parent.gameObject;
				
				guideFingerObj = TutorialGuideCreate.CreateTapGuide(tmp_pos, scale.x, multi, rot, null, cancel);
				guideFingerObj.transform.parent = transform;
			}
		} else {
			// Any state other than CLOSE only hides an existing finger. It is never destroyed
			// here.
			if ( guideFingerObj != null )
			{
				guideFingerObj.SetActive(false);
			}
		}
	}
}
