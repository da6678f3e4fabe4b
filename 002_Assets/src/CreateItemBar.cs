/*
 * Shows one selectable recipe bar. SetInfo stores the click target, the label text and the recipe
 * number, BackColorCheck highlights the bar when its recipe is the selected one, and a click sends
 * that number to the stored receiver.
 */
using UnityEngine;

public class CreateItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel Label; //バーの名前ラベル
	[SerializeField]
	private UISlicedSprite Background; //バーの名前ラベル用の背景
	[SerializeField]
	private UILabel NewLabel; //バーのNewマーク
	[SerializeField]
	private Transform itemIconRoot; // アイテムアイコンがセットされるトランスフォーム
	private GameObject eventReceiver; //呼び先オブジェクト
	private string callWhenSelected; //呼び先メソッド名
	private int recipe_no; //渡すレシピNo
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private UIPanel m_panel;

	private Transform parent;
	private float windowSize;
	private ItemIcon itemIcon;

	//New表示
	public void NewLabelEnable(bool enable)
	{
		NewLabel.enabled = enable;
	}

	private void Awake()
	{
		// Awake runs when the bar is instantiated, so the icon exists before any IconSet call.
		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	private void Start()
	{
		parent = transform.parent;
		// This expects the bar's grandparent to carry a UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	//渡されたレシピNoで選択中か判定し色を変える
	public void BackColorCheck(int select_recipe_no)
	{
		// For example, recipe 3 checked against 3 gets the white frame tinted green at alpha 80;
		// checked against 5, it gets the black frame in plain white.
		if (recipe_no == select_recipe_no)
		{
			if (Background.spriteName != SELECT_SPRITE)
			{
				Background.spriteName = SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if (Background.spriteName != NON_SELECT_SPRITE)
			{
				Background.spriteName = NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}

	//値セット
	public void SetInfo(GameObject in_eventReceiver, string callName, string in_name, int in_recipe_no, float in_windowSize)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		Label.text = in_name;
		recipe_no = in_recipe_no;
		windowSize = in_windowSize;
	}
	//アイコンセット
	public void IconSet(UIAtlas atlas, string spriteName)
	{
		itemIcon.SetIcon(atlas, spriteName );
	}
    public void IconSet(ItemElement itemInfo)
    {
        itemIcon.SetItemInfo(itemInfo);
    }

	//クリック時
	private void OnClick()
	{
		// A negative recipe number makes the bar ignore clicks, so -1 sends nothing.
		if (0 > recipe_no)
		{
			return;
		}
		// DontRequireReceiver means no error is raised if the receiver has no method of that name.
		eventReceiver.SendMessage(callWhenSelected, recipe_no, SendMessageOptions.DontRequireReceiver);
	}
}
