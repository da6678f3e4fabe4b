/*
 * Shows the stamps the player has unlocked as a list of selectable entries and reports the chosen
 * one through a callback. OptionStampSelectWindow builds one OptionStampSelectBar for each
 * unlocked stamp, plus a leading empty entry. Each bar requests its stamp image from
 * SpriteAtlasManager and highlights itself when selected. Init stores the callback and marks the
 * current choice. A click on an entry or on the close button leads to Close, which reports the
 * selection and hides the window so it can be reused.
 */
using System;
using UnityEngine;
using UGUI;

public class OptionStampSelectBar : MonoBehaviour
{
    private const string NON_SELECT_SPRITE = "windowFrameBlack";
    private const string SELECT_SPRITE = "windowFrameWhite";

    [SerializeField]
    private UISprite _backSprite;
    [SerializeField]
    private UITexture _stampImage;

    private StampElement _element;
    private bool _selected;

    /// <summary>
    /// Tints used as the bar's background colour; the selected tint is a translucent green.
    /// </summary>
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    private UISprite backSprite { get { return _backSprite; } }
    private UITexture stampImage { get { return _stampImage; } }

    /// <summary>
    /// Cancels the sprite request for the old element before requesting one for the new element;
    /// setting null only cancels. Assigning the same element again does nothing.
    /// </summary>
    public StampElement element
    {
        get
        {
            return _element;
        }
        set
        {
            if (_element != value)
            {
                if (_element != null)
                {
                    SpriteAtlasManager.instance.CancelRequestSprite(OnLoadedImage, SpriteAtlasManager.AtlasType.Stamp, _element.imageName);
                }
                _element = value;
                if (_element != null)
                {
                    SpriteAtlasManager.instance.RequestSprite(OnLoadedImage, SpriteAtlasManager.AtlasType.Stamp, _element.imageName);
                }
            }
        }
    }

    /// <summary>
    /// 選択中にする
    /// </summary>
    public bool selected
    {
        get { return _selected; }
        // Switches the background sprite and its tint together.
        set
        {
            _selected = value;
            if (selected)
            {
                backSprite.spriteName = SELECT_SPRITE;
                backSprite.color = SELECT_COLOR;
            }
            else
            {
                backSprite.spriteName = NON_SELECT_SPRITE;
                backSprite.color = NON_SELECT_COLOR;
            }
        }
    }

    /// <summary>
    /// なければ0
    /// </summary>
    public int id
    {
        // Returns 0 when no element is set, as on the window's empty entry.
        get { return element != null ? element.id : 0; }
    }

    /// <summary>
    /// スプライトが決定したら反映させる
    /// </summary>
    /// <param name="sprite"></param>
    private void OnLoadedImage(Sprite sprite)
    {
        // Skips the update if the bar was destroyed or no sprite came back.
        if (this && sprite)
        {
            stampImage.gameObject.SetActive(true);
            stampImage.mainTexture = sprite.texture;
            stampImage.uvRect = sprite.GetNGUITextureUVRect();
        }
    }

    private void OnDestroy()
    {
        // Clearing element cancels any sprite request still pending for this bar.
        element = null;
    }
}

/// <summary>
/// 選べるスタンプの一覧
/// </summary>
public class OptionStampSelectWindow : UiPanelControl
{
    [SerializeField]
    private GameObject _closeButton;
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _descriptionLabel;
    [SerializeField]
    private UILabel _closeButtonLabel;
    [SerializeField]
    private OptionStampSelectBar _imagePrefab;

    private GameObject closeButton { get { return _closeButton; } }
    private UILabel titleLabel { get { return _titleLabel; } }
    private UILabel descriptionLabel { get { return _descriptionLabel; } }
    private UILabel closeButtonLabel { get { return _closeButtonLabel; } }
    private OptionStampSelectBar imagePrefab { get { return _imagePrefab; } }

    /// <summary>
    /// Index 0 holds the empty entry, and index i + 1 holds unlocked stamp i.
    /// </summary>
    private OptionStampSelectBar[] bars { get; set; }

    /// <summary>
    /// Reported by Close and then reset to null.
    /// </summary>
    private StampElement selectedElement { get; set; }

    private Action<StampElement> resulAction { get; set; }

    public static OptionStampSelectWindow Create()
    {
        return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/OptionWindow/OptionStampSelectWindow", true).GetComponent<OptionStampSelectWindow>();
    }

    protected override void Awake()
    {
        base.Awake();

        var optionList = new System.Collections.Generic.List<GameObject>();

        titleLabel.text = StringTable.GetStringTable((StringTable.TableData)1618);
        descriptionLabel.text = StringTable.GetStringTable((StringTable.TableData)1619);
        closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);

        // Read only here, so stamp data must be fetched before Create; the entries do not change
        // after that.
        int[] unlockList = GameSystem.inst.stampUserData.GetUnlockList();

        bars = new OptionStampSelectBar[unlockList.Length + 1];

        // Starting at -1 adds the empty entry first. With 3 unlocked stamps, 4 bars are made:
        // bars[0] with no element and bars[1] to bars[3] with the stamps, all cloned under the
        // prefab's parent.
        for (int i = -1; i < unlockList.Length; ++i)
        {
            var bar = bars[i + 1] = Instantiate(imagePrefab, imagePrefab.transform.parent);
            bar.selected = false;
            bar.element = (i < 0) ? null : GlobalResources.instance.stampData.Find(unlockList[i]);
            bar.gameObject.SetActive(true);
            bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            optionList.Add(bar.gameObject);
        }

        optionList.Add(closeButton);

        UIFocusableComponent.CreateAndSetFocus(optionList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    public override void OnBackKey()
    {
        Close();
    }

    /// <summary>
    /// Any click other than the close button also closes the window. A click on an entry first
    /// selects its element, so choosing the empty entry reports null.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // 閉じる
        if (component == closeButton)
        {
            Close();
        }

        // バー
        else
        {
            var bar = component.GetComponent<OptionStampSelectBar>();
            if (bar)
            {
                Select(bar.element);
            }
            Close();
        }
    }

    private void Close()
    {
        // Closing without a choice reports whatever Init selected, so the caller keeps its
        // previous stamp. selectedElement is cleared only when a callback is set, and the window
        // is hidden rather than destroyed.
        if (resulAction != null)
        {
            resulAction(selectedElement);
            selectedElement = null;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 選択肢にする
    /// </summary>
    public void Init(Action<StampElement> resulAction, StampElement nowSelect)
    {
        // Replaces any earlier callback, so each opening reports only to its latest caller.
        this.resulAction = resulAction;
        Select(nowSelect);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// リストに表示したバーで、選ばれているものを選択中にする
    /// </summary>
    /// <param name="selectElement">選ばれている</param>
    private void Select(StampElement selectElement)
    {
        // Compares each bar's element with ==, so null highlights the empty entry and every other
        // bar is unhighlighted.
        for (int i = 0; i < bars.Length; ++i)
        {
            var bar = bars[i];
            bar.selected = (bar.element == selectElement);
        }
        this.selectedElement = selectElement;
    }
}
