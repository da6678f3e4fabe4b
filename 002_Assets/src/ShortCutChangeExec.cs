/*
 * Shows a confirmation panel with a shortcut slot's current content beside the content that would
 * replace it, and saves or clears the slot when the player confirms. Create builds the window from
 * a prefab under the 2D UI root and calls Init. Init stores the callback, the slot number, the
 * previous name and both data objects, then fills each column through ShortCutLabelSet. Awake
 * fills the fixed wording and puts focus on the Enter and Cancel buttons. Enter leads to
 * ShortCutRejist, which writes through ShortCutManager and opens an OK window whose callback
 * reports true and destroys the panel. Cancel and the back key report false and destroy the panel
 * at once.
 */
using UnityEngine;

public class ShortCutChangeExec : UiPanelControl
{
    //ショートカット情報タイプ
    private enum ShortCutType
    {
        /// <summary>
        /// Index 0 in every per-column array: the slot's current content.
        /// </summary>
        Before,
        /// <summary>
        /// Index 1 in every per-column array: the content that would replace it and the only one
        /// that is saved.
        /// </summary>
        After,
        /// <summary>
        /// Not a column; ShortCutLabelSet returns early when given this value.
        /// </summary>
        Max
    }

    //ショートカット番号
    private int shortcutIndex;

    //結果
    private System.Action<bool> result;

    //ラベル
    [SerializeField]
    private UILabel[] WordingLabels;
    //ショートカット名
    [SerializeField]
    private UILabel[] m_shortCutName = new UILabel[2];
    //レベルの指示ラベル
    [SerializeField]
    private UILabel[] m_skillLevelLabel = new UILabel[2];
    //スキルレベル
    [SerializeField]
    private UILabel[] m_skillLevel = new UILabel[2];
    //SP消費量
    [SerializeField]
    private UILabel[] m_skillUseSp = new UILabel[2];
    //アイテム画像
    [SerializeField]
    private UISprite[] m_itemTexture = new UISprite[2];
    //ショートカット番号
    [SerializeField]
    private UILabel[] m_shortCutNumLabel = new UILabel[2];

    //ショートカットデータ
    private object[] m_shortCutDatas = new object[2];

    //名前保持用
    private string beforeShortcutName = string.Empty;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static ShortCutChangeExec m_inst;

    /// <summary>
    /// The index is shown to the player as passed and saved one lower, so index 3 is labelled "3"
    /// and written to slot 2.
    /// </summary>
    public static ShortCutChangeExec Create(System.Action<bool> res, object beforeData, object afterData ,int index,string beforeName)
    {
        GameObject prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/ItemBag/ShortCutChangeWindow");

        // コンポーネント取得.
        ShortCutChangeExec ctrl = prefab.GetComponent<ShortCutChangeExec>();
        // Init fills both columns before the control is returned, so callers get a populated
        // window.
        ctrl.Init(res, beforeData, afterData, index,beforeName);
       
        return ctrl;
    }

    private void Init(System.Action<bool> res, object beforeData, object afterData,int index,string beforeName)
    {
        result = res;
        shortcutIndex = index;

        // Used only in the messages for clearing a slot, where the new data has no name to show.
        beforeShortcutName = beforeName;

        // The before data is only displayed; ShortCutRejist reads only the after data.
        m_shortCutDatas[(int)ShortCutType.Before] = beforeData;
        m_shortCutDatas[(int)ShortCutType.After] = afterData;

        //ショートカット情報セット
        ShortCutLabelSet(ShortCutType.Before);
        ShortCutLabelSet(ShortCutType.After);
    }

    protected override void Awake()
    {
        // The base Awake runs before this panel sets its own labels and focus.
        base.Awake();

        m_inst = this;

        // WordingLabels must hold at least four entries; entry 1 joins two table strings with a
        // line break.
        WordingLabels[0].text = StringTable.GetStringTable((StringTable.TableData)1165);
        WordingLabels[1].text = StringTable.GetStringTable((StringTable.TableData)1166)+"\n"+ StringTable.GetStringTable((StringTable.TableData)1167);
        WordingLabels[2].text = StringTable.GetStringTable((StringTable.TableData)1168);
        WordingLabels[3].text = StringTable.GetStringTable((StringTable.TableData)1169);

        // Focus is set up here, independent of Init, so it is ready as soon as the object awakes.
        SetFocus();
    }

    /// <summary>
    /// ショートカットに登録する
    /// </summary>
    private void ShortCutRejist()
    {
        string titleStr = string.Empty;

        // The kind checks below rely on the after data being a ShortcutData.
        ShortcutData afterShortcut = m_shortCutDatas[(int)ShortCutType.After] as ShortcutData;

        // In emotion mode, writes go to the per-character emotion shortcut set, keyed by the field
        // player's number, not to the general shortcut set.
        if (ShortCutManager.m_inst.Mode == ShortcutMode.Emotion)
        {
            int playerNo = PlayerController.inst.fieldPlayer.playerNo;

            // Only an emotion can be stored in emotion mode; any other kind of after data clears
            // the slot instead.
            if (afterShortcut.kind == ShortcutKind.Emotion)
            {
                EmotionShortcutData emotionData = afterShortcut as EmotionShortcutData;

                if (emotionData != null)
                {
                    // The stored key is the emotion number as text, and the slot is one below the
                    // displayed number.
                    ShortCutManager.m_inst.myEmotionCharaShortcut.ShortcutSave(emotionData, ShortcutKind.Emotion, shortcutIndex - 1, emotionData.emotionEle.emotion_no.ToString(), playerNo);
                    // Save messages quote the new content's name in corner brackets followed by a
                    // line break.
                    titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1171), "「" + emotionData.emotionEle.emotion_name + "」\n");
                }
            }
            else
            {
                ShortCutManager.m_inst.myEmotionCharaShortcut.ShortcutReset(shortcutIndex - 1, playerNo);
                titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1172), "「" + beforeShortcutName + "」\n");
            }
        }
        else
        {
            // In the other modes the kind of the after data picks the data type, the stored key
            // and the name quoted in the message.
            switch (afterShortcut.kind)
            {
                case ShortcutKind.Skill:
                    SkillShortcutData skillData = afterShortcut as SkillShortcutData;

                    if (skillData != null)
                    {
                        // The full skill element is looked up by number to get the key, the name
                        // and the effects to preload.
                        SkillItemElement data = GlobalResources.instance.skillItemData.find(skillData.skillInfo.skillItemNo);

                        ShortCutManager.m_inst.ShortcutSave(skillData, ShortcutKind.Skill, shortcutIndex - 1, data.skill_item_no.ToString());
                        titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1171), "「" + data.japanese_name + "」\n");
                        // Effects for the newly assigned skill are loaded at assignment time.
                        EffectManager.inst.LoadEffectsBySkillItem(data);
                    }
                    break;
                case ShortcutKind.Item:
                    ItemShortcutData itemData = afterShortcut as ItemShortcutData;

                    if (itemData != null)
                    {
                        // Items are keyed by their unique ID, not by item type.
                        ShortCutManager.m_inst.ShortcutSave(itemData, ShortcutKind.Item, shortcutIndex - 1, itemData.itemUniqueID.ToString());
                        titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1171), "「" + itemData.itemInfo.m_itemName + "」\n");
                    }
                    break;
                case ShortcutKind.Emotion:
                    EmotionShortcutData emotionData = afterShortcut as EmotionShortcutData;

                    if(emotionData != null)
                    {
                        ShortCutManager.m_inst.ShortcutSave(emotionData, ShortcutKind.Emotion, shortcutIndex - 1, emotionData.emotionEle.emotion_no.ToString());
                        titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1171), "「" + emotionData.emotionEle.emotion_name + "」\n");
                    }
                    break;
                case ShortcutKind.Attack:
                case ShortcutKind.Jump:
                case ShortcutKind.Step:
                case ShortcutKind.SkillBoost:
                    // All four action kinds share SpecialShortcutData; the original kind is passed
                    // to the save so the slot keeps which action it holds.
                    SpecialShortcutData attackData = afterShortcut as SpecialShortcutData;

                    if(attackData != null)
                    {
                        ShortCutManager.m_inst.ShortcutSave(attackData, afterShortcut.kind, shortcutIndex - 1, attackData.ele.skill_item_no.ToString());
                        titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1171), "「" + attackData.ele.japanese_name + "」\n");
                    }
                    break;
                default:
                    // A kind not listed above clears the slot, then saves the after data as kind
                    // Non with an empty key; the message quotes the previous name.
                    ShortCutManager.m_inst.ShortcutReset(shortcutIndex - 1);
                    titleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)1172), "「" + beforeShortcutName + "」\n");
                    ShortCutManager.m_inst.ShortcutSave(afterShortcut, ShortcutKind.Non, shortcutIndex - 1, string.Empty);
                    break;
            }
        }

        // The shortcut buttons are refreshed before the dialog opens, so the new assignment is
        // visible behind it.
        ShortCutManager.m_inst.ShortCutButtonUpdate();

        //子要素のみ非表示
        CommonUtilBase.SetActiveRecursively(gameObject, false);

        OkWindowExec.Create(
            (res) => 
            {
                // The OK window's own result is ignored; confirming the message always reports
                // success to the caller.
                result(true);
                DestroyImmediate(gameObject);
            },
            StringTable.GetStringTable((StringTable.TableData)1170),
            titleStr
            );
    }

    /// <summary>
    /// ショートカットUIにセットするデータのタイプ
    /// </summary>
    private void ShortCutLabelSet(ShortCutType in_type)
    {
        // Guards the only enum value that is not a valid column index.
        if (in_type == ShortCutType.Max)
        {
            return;
        }

        // workIndex is 0 or 1 and indexes every per-column array; the label arrays must hold at
        // least two entries.
        int workIndex = (int)in_type;

        switch ((m_shortCutDatas[workIndex] as ShortcutData).kind)
        {
            case ShortcutKind.Skill:

                // Skills show an "Lv" prefix before the level value, and the SP cost.
                m_skillLevelLabel[workIndex].text = "Lv";
                m_skillLevelLabel[workIndex].enabled = true;
                m_skillLevel[workIndex].enabled = true;
                m_skillUseSp[workIndex].enabled = true;

                SkillShortcutData skillData = m_shortCutDatas[workIndex] as SkillShortcutData;

                if (skillData != null)
                {
                    SkillItemElement data = GlobalResources.instance.skillItemData.find(skillData.skillInfo.skillItemNo);

                    //アイコン
                    AtlasResources.inst.SetSkillSpriteAtlas(m_itemTexture[workIndex], data.icon_texture_name);
                    //SP
                    m_skillUseSp[workIndex].text = string.Format(StringTable.GetStringTable((StringTable.TableData)128), skillData.skillInfo.skillUseSp);

                    m_shortCutName[workIndex].text = data.japanese_name;
                    m_skillLevel[workIndex].text = data.skill_level.ToString();

                    // These overrule the true set above: a unique skill hides the level prefix and
                    // value but keeps its SP cost.
                    m_skillLevelLabel[workIndex].enabled = !data.unique_flg;
                    m_skillLevel[workIndex].enabled = !data.unique_flg;
                }

                break;
            case ShortcutKind.Item:

                // Items reuse the level pair as a count, so 5 in the bag shows "x" and "5"; SP is
                // hidden.
                m_skillLevelLabel[workIndex].text = "x";
                m_skillLevelLabel[workIndex].enabled = true;
                m_skillLevel[workIndex].enabled = true;
                m_skillUseSp[workIndex].enabled = false;

                ItemShortcutData itemData = m_shortCutDatas[workIndex] as ItemShortcutData;

                if (itemData != null)
                {
                    ItemInfo itemInfoData = itemData.itemInfo;

                    if (itemInfoData != null)
                    {
                        AtlasResources.inst.SetItemSpriteAtlas(m_itemTexture[workIndex], itemInfoData.m_itemTexture);

                        m_shortCutName[workIndex].text = itemInfoData.m_itemName;
                        m_skillLevel[workIndex].text = itemInfoData.m_itemNum.ToString();
                    }
                }
                break;
            case ShortcutKind.Emotion:
                m_skillLevelLabel[workIndex].enabled = false;
                m_skillLevel[workIndex].enabled = false;
                m_skillUseSp[workIndex].enabled = false;
                // The atlas is assigned before the sprite name so the name is looked up in the
                // emotion atlas.
                m_itemTexture[workIndex].atlas = AtlasResources.inst.emotion_atlas1;

                EmotionShortcutData emotionData = m_shortCutDatas[workIndex] as EmotionShortcutData;

                if (emotionData != null)
                {
                    EmotionElement eleData = emotionData.emotionEle;

                    if (eleData != null)
                    {
                        m_shortCutName[workIndex].text = eleData.emotion_name;
                        m_itemTexture[workIndex].spriteName = eleData.iconPath;
                    }
                }
                break;
            case ShortcutKind.Attack:
            case ShortcutKind.Jump:
            case ShortcutKind.Step:
            case ShortcutKind.SkillBoost:
                m_skillLevelLabel[workIndex].enabled = false;
                m_skillLevel[workIndex].enabled = false;
                m_skillUseSp[workIndex].enabled = false;
                // Action shortcuts draw their icon from the novice atlas, named by the skill
                // element's icon name.
                m_itemTexture[workIndex].atlas = AtlasResources.inst.novice_atlas1;

                SpecialShortcutData attackData = m_shortCutDatas[workIndex] as SpecialShortcutData;

                if (attackData != null)
                {
                    SkillItemElement specialSkillData = attackData.ele;

                    if (specialSkillData != null)
                    {
                        m_shortCutName[workIndex].text = specialSkillData.japanese_name;
                        m_itemTexture[workIndex].spriteName = specialSkillData.icon_texture_name;
                    }
                }
                break;
            default:
                // An empty or unlisted kind shows a name from the string table and the "skill"
                // sprite.
                m_skillLevelLabel[workIndex].enabled = false;
                m_skillLevel[workIndex].enabled = false;
                m_skillUseSp[workIndex].enabled = false;
                m_itemTexture[workIndex].atlas = AtlasResources.inst.novice_atlas1;

                m_shortCutName[workIndex].text = StringTable.GetStringTable((StringTable.TableData)1161);
                m_itemTexture[workIndex].spriteName = "skill";
                break;
        }

        // Both columns show the same number, the one passed in and not the lower saved slot.
        m_shortCutNumLabel[workIndex].text = shortcutIndex.ToString();
    }

    /// <summary>
    /// UIの子要素クリック
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Buttons are matched by GameObject name, so the prefab's child names must equal these
        // strings.
        switch (component.name)
        {
            case "CancelButton":
                // The caller is told before the panel is destroyed.
                result(false);
                DestroyImmediate(gameObject);
                break;
            case "EnterButton":
                // Enter does not destroy the panel here; that waits for the OK window's callback.
                ShortCutRejist();
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key acts exactly like the Cancel button.
        result(false);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// フォーカス初期化
    /// </summary>
    private void SetFocus()
    {
        // The focus list is Enter, then Cancel, in the order GetFocusObjList adds them.
        var focusList = GetFocusObjList().ToArray();
        // フォーカスコンポーネント追加.
        UIFocusableComponent.CreateAndSetFocus(focusList, UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// フォーカス設定オブジェクト群を取得
    /// </summary>
    /// <returns>フォーカス設定オブジェクト群</returns>
    private System.Collections.Generic.List<GameObject> GetFocusObjList()
    {
        var mAdjustObjList = new System.Collections.Generic.List<GameObject>();

        // transform.Find searches direct children only, so both buttons must sit directly under
        // the panel with these names.
        mAdjustObjList.Add(transform.Find("EnterButton").gameObject);
        mAdjustObjList.Add(transform.Find("CancelButton").gameObject);

        return mAdjustObjList;
    }
}
