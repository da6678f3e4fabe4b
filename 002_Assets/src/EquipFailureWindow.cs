using UnityEngine;

/// <summary>
/// 装備・解除失敗ウィンドウ.
/// 装備変更で失敗した場合時に表示される,失敗理由を表示するウィンドウ.
/// </summary>
public class EquipFailureWindow : UiPanelControl
{
    private static readonly string uiPath = "ui/EquipWindow/EquipFailureWindow";

	/// <summary>
	/// タイトル
	/// </summary>
	[SerializeField]
	private UILabel		titleLabel;

	/// <summary>
	/// メッセージ１
	/// </summary>
	[SerializeField]
	private UILabel		message1Label;

	/// <summary>
	/// メッセージ２
	/// </summary>
	[SerializeField]
	private UILabel		message2Label;

	/// <summary>
	/// OKボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel		okButtonLabel;

	/// <summary>
	/// OKボタンの GameObject.
	/// </summary>
	[SerializeField]
	private GameObject	okButtonObj;

	/// <summary>
	/// 強化ショップボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel		shopButtonLabel;

	/// <summary>
	/// 強化ショップボタンの GameObject.
	/// </summary>
	[SerializeField]
	private GameObject	shopButtonObj;

	/// <summary>
	/// このウィンドウの prefab をロードして, EquipFailureWindow コンポーネントを得る.
	/// </summary>
	/// <returns>生成された EquipFailureWindow コンポーネント</returns>
	public static EquipFailureWindow Create()
	{
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, uiPath).GetComponent<EquipFailureWindow>();
	}

	/// <summary>
	/// initialize. set all labels
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		SetTexts();
	}

	/// <summary>
	/// set all labels.
	/// </summary>
	private void SetTexts()
	{
		titleLabel.text = StringTable.GetStringTable( (StringTable.TableData)1398);
		okButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)11);
		shopButtonLabel.text = StringTable.GetStringTable( (StringTable.TableData)1399);
	}

	/// <summary>
	/// 指定されたメッセージテキストを表示する
	/// </summary>
	/// <param name="message1">表示する１番目のメッセージテキスト.</param>
	/// <param name="message2">表示する２番目のメッセージテキスト.</param>
	public void SetMessages(string message1, string message2)
	{
		message1Label.text = message1;
		message2Label.text = message2;
	}

	/// <summary>
	/// 子ゲームオブジェクトがクリックされた際の処理
	/// </summary>
	/// <param name="component">クリックされた子の gameobject.</param>
	public override void OnChildClick( GameObject component)
	{
		switch (component.name)
		{
                // [ OKボタン ]
			case "OKButton":
				CloseWindowTask();
				break;

			// [ 強化ショップボタン ]
			case "ShopButton":
				gameObject.SetActive(false);

                PaidShop.PaidShopManager.Create(res =>
                {
                    UIManager.MainUIVisible = false;
                    gameObject.SetActive(true);
                }, PaidShop.PaidShopCategory.ItemGacha, null);

				break;
		}
	}

	/// <summary>
	/// バックキー操作処理
	/// </summary>
	public override void OnBackKey()
	{
		CloseWindowTask();
	}

	/// <summary>
	/// close this window.
	/// destroy the GameObject that attach this component.
	/// </summary>
	private void CloseWindowTask()
	{
		Destroy(gameObject);
	}
}
