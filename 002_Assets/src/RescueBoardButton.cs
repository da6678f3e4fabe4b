/*
 * Labels a button from the string table and, on click, hides the main UI and opens the rescue
 * board controller. The main UI comes back only through the callback given to that controller.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 救助掲示板ボタンをクリックしてUI作成するクラス
/// </summary>
public class RescueBoardButton : MonoBehaviour {
    [SerializeField]
    private Button button;

    [SerializeField]
    private Text buttonText;

    /// <summary>
    /// 救助連絡UIの起動を防ぐフィールドNoのリスト
    /// </summary>
	private List<int> ignoreFieldNoList;
	
	private void Awake() 
    {
        SetText();
        // The listener is added once in Awake, so each click calls OnClick once.
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// テーブルから文言を取得、セット
    /// </summary>
    private void SetText()
    {
        buttonText.text = StringTable.GetStringTable(StringTable.TableData.CenterLiTheChekinButton);
    }

    private void OnClick()
    {
        UIManager.MainUIVisible = false;
		// The callback given to Create turns the main UI back on. Nothing else in this class
		// restores it.
		RescueBoard.Ctrl.RescueBoardController controller = RescueBoard.Ctrl.RescueBoardController.Create(() => {
			UIManager.MainUIVisible = true;
		});
    }

    /// <summary>
    /// ボタンの表示非表示を外部クラスから切り替えるメソッド
    /// </summary>
    public void SetDisplayable(bool isOptionEnable)
	{
        // Deactivating the whole GameObject hides both the button and its label.
        base.gameObject.SetActive(isOptionEnable);
	}
}
