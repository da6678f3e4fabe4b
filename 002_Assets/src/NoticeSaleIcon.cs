/*
 * A prefab-backed sale icon that holds an image, a countdown label and a button, and exposes the
 * button's click event for its owner to subscribe to. Create instantiates the prefab. The owner
 * then sets limitTime and type and calls UpdateLabel with the server time, which shows the largest
 * nonzero unit of remaining time and returns false once the limit has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UGUI;

/// <summary>
/// セールアイコンの制御
/// </summary>
public class NoticeSaleIcon : UiPanelControl
{
    public AtlasImage iconSprite { get { return _iconSprite; } }
    [SerializeField]
    private AtlasImage _iconSprite = null;

    public Text limitTimeLabel { get { return _limitTimeLabel; } }
    [SerializeField]
    Text _limitTimeLabel = null;

    public DateTime? limitTime { get; set; }

    private Button button { get { return _button; } }
    [SerializeField]
    private Button _button = null;

    public Button.ButtonClickedEvent clickEvent { get { return button.onClick; } }

    public NoticeSaleManager.NoticeType type { get; set; }

    /// <summary>
    /// 生成
    /// </summary>
    /// <returns></returns>
    public static NoticeSaleIcon Create()
    {
        GameObject go = UGUI.UIUtil.CreateUI("UGUI/NoticeSale/NoticeSaleIcon");
        return go.GetComponent<NoticeSaleIcon>();
    }

    /// <summary>
    /// ラベル更新
    /// </summary>
    /// <param name="nowTime"></param>
    public bool UpdateLabel(DateTime nowTime)
    {
        // With no limit or an EVENT type there is nothing to count down, so the icon is kept and
        // the label is left unchanged.
        if (!limitTime.HasValue || type == NoticeSaleManager.NoticeType.EVENT)
        {
            return true;
        }

        // A limit equal to nowTime does not count as passed and is shown as one minute.
        if (limitTime.Value < nowTime)
        {
            return false;
        }

        TimeSpan timespan = limitTime.Value - nowTime;

        // Only the largest nonzero unit is shown. For 1 day 5 hours the label shows 1 in the day
        // format, and for 3 hours 20 minutes it shows 3 in the hour format.
        if (timespan.Days > 0)
        {
            _limitTimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5810), timespan.Days);
        }
        else if (timespan.Hours > 0)
        {
            _limitTimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5811), timespan.Hours);
        }
        else if(timespan.Minutes > 0)
        {
            _limitTimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5812), timespan.Minutes);
        }
        else
        {
            // With less than a minute left the minute format is filled with 1, so the label never
            // shows zero.
            _limitTimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5812), 1);
        }

        return true;
    }
}
