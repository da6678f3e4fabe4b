/*
 * Shows one item's details in either a preview mode (a 3D model through ModelViewer, PetViewer or
 * AvatarPreview) or a status mode (description text in ItemDescPanel). Create instantiates the
 * prefab and calls Initialize with an item number. Initialize sorts the looked-up element into
 * furniture, pet or other item. Furniture is set up directly. Pets and other items load in
 * coroutines behind a connect dialog and then pick a mode. The preview and status buttons switch
 * modes, and m_dispMode lets them skip a switch to the mode already shown. Closing only
 * deactivates the window, and the avatar viewer's active state follows the window's enable and
 * disable events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaStatusWindow : UiPanelControl
{
	//=========================================================================
	//定数
	//=========================================================================
	// ステータスウインドウのリソースパス
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaStatusWindow";

	//ボタンの一番上の画像
	private static readonly string NON_SELECT_SPRITE = "windowFrameBlack"; //非選択中
	private static readonly string SELECT_SPRITE = "windowFrameWhite"; //選択中

	//ボタンの一番下の画像
	private static readonly Color32 BUTTON_SELECT_COLOR = new Color32(84, 255, 0, 80); //選択中

	//表示モード
	private enum DispMode
	{
		/// <summary>
		/// None is the value of m_dispMode until the first Show call, so neither mode button's
		/// guard blocks the first switch.
		/// </summary>
		None,
		Viewer,
		Status
	}

	//=========================================================================
	//プロパティ
	//=========================================================================
	//データ
	//=========================================================================
	[SerializeField] private UILabel m_title_label; //タイトルラベル
	/// <summary>
	/// Each button is the parent of its label, so the button objects are reached through the
	/// serialized labels.
	/// </summary>
	protected GameObject close_button { get { return m_close_button_label.transform.parent.gameObject; } }
	protected string close_button_label_text { set { m_close_button_label.text = value; } }

	[SerializeField] private UILabel m_preview_button_label; //プレビューボタンラベル
	[SerializeField] private UILabel m_status_button_label; //ステータスボタンラベル
	[SerializeField] private UILabel m_close_button_label; //閉じるボタンラベル

	[SerializeField] private UISprite m_preview_button_back; //プレビューボタンの背景
	[SerializeField] private UISprite m_status_button_back; //ステータスボタンの背景
	[SerializeField] private UISprite m_viewer_back; //イメージビュワーの枠
	[SerializeField] private GameObject m_preview_mode_root; //プレビューモード時のルートオブジェクト
	protected GameObject preview_button { get { return m_preview_button_label.transform.parent.gameObject; } }
	[SerializeField] private PetViewer m_pet_viewer; //ペット表示ビューワー
	[SerializeField] private AvatarPreview m_avatar_viewer; //アバタープレビュー
	[SerializeField] private Camera m_avatar_camera; //アバタープレビュー時のカメラ
	[SerializeField] private Vector3 m_avatar_camera_local_position; //アバタープレビュー時のカメラの座標
	[SerializeField] private UIViewport m_avatar_camera_view_port; //アバタープレビュー時のカメラのビューポート
	[SerializeField] private bool m_avatar_viewer_light;
	[SerializeField] private Transform m_preview_top_left; //モデル回転左かどのTransform
	[SerializeField] private Transform m_preview_bottom_right; //モデル回転右したのTransform
	[SerializeField] private GameObject m_preview_collider; //モデルのビューワー回転コライダ
	[SerializeField] private GameObject m_status_mode_root; //ステータスモード時のルートオブジェクト
	protected GameObject status_button { get { return m_status_button_label.transform.parent.gameObject; } }
	[SerializeField] private ItemDescPanel m_states_desc_panel; //ステータス説明文のパネル
	protected ItemDescPanel item_desc_panel { get { return m_states_desc_panel; } }
	private ItemElement m_element; //アイテムエレメント
	/// <summary>
	/// Write-only, so callers can relabel the status button without touching the label itself.
	/// </summary>
	public string status_button_label_text
	{
		set
		{
			m_status_button_label.text = value;
		}
	}

	private ModelViewer m_model_viewer; //モデルビューワー
	/// <summary>
	/// Set only by ShowPreviewWindow and ShowStatusWindow, and read by the mode buttons' guards.
	/// </summary>
	private DispMode m_dispMode; //表示モードを保存

	//=========================================================================
	//メソッド
	//=========================================================================
	//--------------------------------------------------------------------------
	//初期化
	//--------------------------------------------------------------------------
	//CopperCoinGashaStatusWindow生成
	public static CopperCoinGashaStatusWindow Create(int item_no)
	{
		// Initialize must run after instantiation, because it needs the viewers and labels set up
		// in Awake.
		CopperCoinGashaStatusWindow result = CommonApi.CreateUi("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaStatusWindow>();
		result.Initialize(item_no);
		return result;
	}

	protected override void Awake()
	{
		base.Awake();
		//コンポーネント初期化
		m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		m_preview_button_label.text = StringTable.GetStringTable(StringTable.TableData.PREVIEW);
		m_status_button_label.text = StringTable.GetStringTable(StringTable.TableData.STATUS);

		// Each button's parent object gets an action: close hides the window, while preview and
		// status switch modes through their guarded checks.
		ActionCommandComponent close_button_action = m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
		close_button_action.action = this.ClickCloseButton;
		ActionCommandComponent preview_button_action = m_preview_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
		preview_button_action.action = this.CheckToExecShowPreview;
		ActionCommandComponent status_button_action = m_status_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
		status_button_action.action = this.CheckToExecShowStatus;

		// The model viewer's rotation area is bounded by the two corner transforms and the
		// collider. Its preview flag is toggled by the two Show methods.
		m_model_viewer = ModelViewer.Create(this.gameObject, m_preview_top_left, m_preview_bottom_right, m_preview_collider);

		//フォーカスセットアップ
		SetFocus();
	}

	/// <summary>
	/// Puts the avatar preview's root, model and camera back to their defaults once, before the
	/// first frame.
	/// </summary>
	private void Start()
	{
		m_avatar_viewer.ResetRootPos();
		m_avatar_viewer.ResetModelTransform();
		m_avatar_viewer.ResetPreviewCamera();
	}

	//初期化
	public void Initialize(int item_no)
	{
		m_element = GlobalResources.instance.itemData.find(item_no);

		//資材データが存在しない
		if(m_element == null)
		{
			//モデルの表示を消す
			m_pet_viewer.DestroyModel();
			// When no item data is found, the models, title and text are cleared. The window still
			// opens in preview mode, and because m_element is null, ShowPreviewWindow starts no
			// avatar preview.
			m_avatar_viewer.PreviewEnd();
			m_title_label.text = string.Empty;
			m_states_desc_panel.DescText = string.Empty;
			//プレビュー開始
			ShowPreviewWindow();
			return;
		}

		// Furniture is set up directly, and both mode buttons are shown because it has a model and
		// status text.
		if (m_element.isFurniture)
		{
			SetFurniture(m_element);
			preview_button.SetActive(true);
			status_button.SetActive(true);
		}
		else if (m_element.isPet)
		{
			// generalValue1 of a pet item is used as the key into the pet data. The model and text
			// then load in a coroutine.
			PetsElement pets_element = GlobalResources.instance.petsData.find(m_element.generalValue1);
			StartCoroutine(SetPetsElement(pets_element));
			preview_button.SetActive(true);
			status_button.SetActive(true);
		}
		else
		{
			StartCoroutine(SetItemElement(m_element));

			// Without isPrev, both mode buttons are hidden, leaving the item in whatever mode
			// SetItemElement chooses.
			if(m_element.isPrev)
			{
				preview_button.SetActive(true);
				status_button.SetActive(true);
			}
			else
			{
				preview_button.SetActive(false);
				status_button.SetActive(false);
			}
		}
	}

	//プレビュー画面有効化
	private void ShowPreviewWindow()
	{
		// Preview mode hides the status root and enables model rotation and both viewers. The
		// avatar preview is only started for items flagged isPrev.
		m_status_mode_root.SetActive(false);
		m_preview_mode_root.SetActive(true);
		m_model_viewer.is_enabled_preview = true;

		//ペットのモデル表示
		m_pet_viewer.EnableModel = true;

		//アバターのプレビュー表示
		m_avatar_viewer.gameObject.SetActive(true);
		if(m_element != null && m_element.isPrev)
		{
			m_avatar_viewer.PreviewStart(m_element);
		}

		//ボタンの一番上の階層の見た目変更
		m_preview_button_back.color = BUTTON_SELECT_COLOR;
		m_preview_button_back.spriteName = SELECT_SPRITE;
		m_status_button_back.color = Color.white;
		m_status_button_back.spriteName = NON_SELECT_SPRITE;

		//現在の表示モード保存
		m_dispMode = DispMode.Viewer;
	}

	//ステータス画面有効化
	private void ShowStatusWindow()
	{
		// Mirrors ShowPreviewWindow. The status root is shown, rotation and both viewers are
		// turned off, and the button styles are swapped.
		m_status_mode_root.SetActive(true);
		m_preview_mode_root.SetActive(false);
		m_model_viewer.is_enabled_preview = false;

		//ペットのモデル非表示
		m_pet_viewer.EnableModel = false;

		//アバターのプレビュー非表示
		m_avatar_viewer.gameObject.SetActive(false);

		//ボタンの一番上の階層の見た目変更
		m_preview_button_back.color = Color.white;
		m_preview_button_back.spriteName = NON_SELECT_SPRITE;
		m_status_button_back.color = BUTTON_SELECT_COLOR;
		m_status_button_back.spriteName = SELECT_SPRITE;

		//現在の表示モード保存
		m_dispMode = DispMode.Status;
	}

	//家具エレメントを初期化
	private void SetFurniture(ItemElement element)
	{
		// Defaults to 2 when the ACShopPreviewMyRoomSize entry is missing. If the entry exists but
		// value[0] does not parse, int.TryParse writes 0, so the size becomes 0 rather than 2.
		int preview_room_size = 2;
		ConstElement const_element = GlobalResources.instance.constData.Find("ACShopPreviewMyRoomSize");
		if (const_element != null)
		{
			int.TryParse(const_element.value[0], out preview_room_size);
		}

		//家具エレメントからプレビュー情報を作成
		MyRoomFurnitureStatusPreveiwInfo preview_info = new MyRoomFurnitureStatusPreveiwInfo(element.generalValue1, preview_room_size);

		//プレビュー開始
		m_model_viewer.PreviewStart(preview_info.preview_starter);

		//ステータステキスト作成
		m_states_desc_panel.DescText = preview_info.status_text;

		// The title is set last, just before switching to preview mode.
		this.m_title_label.text = element.jpName; //タイトル
		ShowPreviewWindow();
	}

	//まるごとアイテムエレメントを初期化
	private IEnumerator SetItemElement(ItemElement element)
	{
		//通信ブロック開始
		CommonUtil.CreateConnectDialog();

		//タイトル
		this.m_title_label.text = element.jpName;
		// Only items with unique equip info get a level suffix: name + LEVEL_PREFIX + itemLv.
		if(element.isEquipUniqueInfo)
		{
			this.m_title_label.text += StringTable.GetStringTable(StringTable.TableData.LEVEL_PREFIX) + element.itemLv;
		}

		//ステータステキスト作成
		yield return this.SetStatusText(element);

		//アバターの防具、武器はプレビューが表示される
		if(element.isAvatarWeapon || element.isAvatarArmor)
		{
			// Avatar weapons and armor open on the model preview. Every other item opens on the
			// status text.
			ShowPreviewWindow();
		}
		else
		{
			ShowStatusWindow();
		}

		//通信ブロック終了
		CommonUtil.DeleteConnectDialog();
		yield break;
	}

	//ペットまるごとアイテムエレメントを初期化
	private IEnumerator SetPetsElement(PetsElement element)
	{
		//通信ブロック開始
		CommonUtil.CreateConnectDialog();

		//タイトル
		this.m_title_label.text = element.pet_name;
		// The rank is appended after the level prefix, so a pet's title reads name + LEVEL_PREFIX
		// + rank.
		this.m_title_label.text += StringTable.GetStringTable(StringTable.TableData.LEVEL_PREFIX) + element.rank;

		//ペット表示用タスク設定
		yield return this.m_pet_viewer.InitTask(element);
		// Preview mode is entered once the pet model task has finished, while the status text is
		// still loading.
		ShowPreviewWindow();

		//ステータステキスト作成
		yield return this.SetStatusText(element);

		//通信ブロック解除
		CommonUtil.DeleteConnectDialog();
		yield break;
	}

	//ステータステキスト作成
	private IEnumerator SetStatusText(ItemElement element)
	{
		//アイテム情報作成
		var info = new InventoryListResponsePacket.Bag();
		// A minimal bag entry is built with just the item number and an uneven_reduce of 1, enough
		// to describe the item without an inventory entry.
		info.itemNo = element.itemNo;
		info.uneven_reduce = 1;
		// The description text arrives through the callback and replaces the panel text.
		yield return ItemDescription.SetDescription(info, 0, (ItemDescription.ItemDescInfo dec) =>
		{
			//ステータス項目
			this.m_states_desc_panel.DescText = dec.desc;
		}, false, false, true);
	}

	//ステータステキスト作成
	private IEnumerator SetStatusText(PetsElement element)
	{
		// Built up inside the request callback, then finished after the request completes.
		string text = string.Empty;

		// Requests the stat bonuses for this pet number. If the result is null, the text gets no
		// stat lines and holds only the blank line and the description.
		yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info) =>
		{
			if (info != null)
			{
				// Only non-zero stats are listed, each as "label:value" and a newline. For
				// example, add_hp 30 and add_str 5 give "<HP label>:30\n<STR label>:5\n", then
				// "\n" and the pet description.
				if (info.Value.add_hp != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_HP) + ":{0}\n", info.Value.add_hp); }
				if (info.Value.add_sp != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_SP) + ":{0}\n", info.Value.add_sp); }
				if (info.Value.add_str != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_STR) + ":{0}\n", info.Value.add_str); }
				if (info.Value.add_vit != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_VIT) + ":{0}\n", info.Value.add_vit); }
				if (info.Value.add_int != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_INT) + ":{0}\n", info.Value.add_int); }
				if (info.Value.add_men != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_MEN) + ":{0}\n", info.Value.add_men); }
				if (info.Value.add_dex != 0) { text += string.Format(StringTable.GetStringTable(StringTable.TableData.PET_STATUS_DEX) + ":{0}\n", info.Value.add_dex); }
			}
		}, element.pet_no, 1);

		//改行
		text += "\n";

		//説明文
		text += element.pet_desc;

		//直接テキストに入れる
		m_states_desc_panel.DescText = text;

		//終了
		yield break;
	}
	//--------------------------------------------------------------------------
	//イベント処理
	//--------------------------------------------------------------------------
	//ボタンなどのGameObjectがタッチされたときに呼ばれる
	public override void OnChildClick(GameObject component)
	{
		// The button action runs only if the object has an enabled Collider and a
		// ButtonCommandComponent, so disabling a button's collider also blocks it here.
		Collider cld = component.GetComponent<Collider>();
		ButtonCommandComponent button = component.GetComponent<ButtonCommandComponent>();
		if (cld != null && cld.enabled && button != null)
		{
			button.Execute();
		}
	}

	//--------------------------------------------------------------------------
	//ウインドウを閉じる
	//--------------------------------------------------------------------------

	//端末のバックキーが使われたときに呼ばれる
	public override void OnBackKey()
	{
		// The back key takes the same path as clicking close, so it is subject to the close
		// button's collider check.
		this.OnChildClick(close_button);
	}

	//閉じるボタン
	private void ClickCloseButton()
	{
		// The window is hidden, not destroyed. OnDisable then hides the avatar viewer as well.
		gameObject.SetActive(false);
	}

	//--------------------------------------------------------------------------
	//フォーカス設定
	//--------------------------------------------------------------------------
	public void SetFocus()
	{
		//フォーカスオブジェクト作成
		var focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);

		//デフォルト選択状態を変更
		focus.SelectObject(close_button, false);
	}

	//フォーカス対象取得
	public virtual GameObject[] GetFocusObjects()
	{
		//リスト作成
		List<GameObject> focus = new List<GameObject>(new GameObject[] { preview_button, status_button });
		// The focus order is preview, status, the description panel's own focus objects, then
		// close. Subclasses can change it by overriding.
		focus.AddRange(item_desc_panel.GetFocusObjList());
		focus.Add(close_button);

		//配列に変換して返す
		return focus.ToArray();
	}

	//--------------------------------------------------------------------------
	//表示モード切替ボタン処理
	//--------------------------------------------------------------------------
	//「アバターまるごと取得」用、プレビュー表示状態と現在の表示が一緒だったらプレビュー表示を実行しない
	private void CheckToExecShowPreview()
	{
		//既にプレビュー表示モードだったら何もしない
		if (m_dispMode == DispMode.Viewer)
		{
			// Returning early avoids restarting the avatar preview and rebuilding the viewer state
			// when preview mode is already shown.
			return;
		}
		ShowPreviewWindow();
	}
	//「アバターまるごと取得」用、ステータス表示状態と現在の表示が一緒だったらステータス表示を実行しない
	private void CheckToExecShowStatus()
	{
		//既にステータス表示モードだったら何もしない
		if (m_dispMode == DispMode.Status)
		{
			// The same guard for status mode, skipping a switch when status mode is already
			// showing.
			return;
		}
		ShowStatusWindow();
	}

	//--------------------------------------------------------------------------
	//アバタープレビュー処理
	//--------------------------------------------------------------------------
	//有効になった
	private void OnEnable()
	{
		// The avatar viewer is shown again whenever the window is re-enabled.
		m_avatar_viewer.gameObject.SetActive(true);
	}
	//無効になった
	private void OnDisable()
	{
		// Hiding the window also hides the avatar viewer.
		m_avatar_viewer.gameObject.SetActive(false);
	}
	//オブジェクトが消える時呼ばれる
	private void OnDestroy()
	{
		// The avatar viewer is reactivated from the hidden state OnDisable may leave it in, then
		// destroyed explicitly along with the window.
		m_avatar_viewer.gameObject.SetActive(true);
		Destroy(m_avatar_viewer.gameObject);
	}
}
