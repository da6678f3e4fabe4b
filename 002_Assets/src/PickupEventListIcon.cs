/*
 * A prefab-backed event icon. Create loads it, sets its atlas sprite and the display-limit text,
 * and returns it to the caller for placement. Callers attach click handlers through OnCllickFunc,
 * which exposes the serialized button's onClick event.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public class PickupEventListIcon : UiPanelControl
{
	[SerializeField]
	private AtlasImage _iconSprite;

	[SerializeField]
	private Text _limitTimeLabel;

	[SerializeField]
	private Button _button;

	public AtlasImage iconSprite
	{
		get { return _iconSprite; }
	}

	public Text limitTimeLabel
	{
		get{ return _limitTimeLabel; }
	}

	private Button button
	{
		get { return _button; }
	}

	public Button.ButtonClickedEvent OnCllickFunc
	{
		get { return button.onClick; }
	}

	/// <summary>
	/// Placement is up to the caller; PickupEventListExec registers the icon in the main UI's sale
	/// grid.
	/// </summary>
	public static PickupEventListIcon Create()
	{
		PickupEventListIcon icon = UGUI.UIUtil.CreateUI<PickupEventListIcon>("ui/PickupEventListWindow/PickupEventListIcon", null);

		// アイコン
		AtlasResources.inst.SetMainSpriteAtlas(icon.iconSprite, "shop_event");

		// 表示期間
		icon.limitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.PickupEventListExec_DisplayLimitTime);

		return icon;
	}
}
