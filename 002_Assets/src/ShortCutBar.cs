/*
 * Displays one shortcut slot and reports clicks on it. SetInfo stores the receiver, the method
 * name, the kind, the data and the slot index, then fills the name, the level or count, the SP
 * text, the icon and the frame according to the kind. GetShortcutData hands the stored values back
 * through a callback, and OnClick sends the bar itself to the receiver.
 */
using System;
using UnityEngine;

public class ShortCutBar : MonoBehaviour
{
		// ラベル（短い名前のラベル）
	[SerializeField]
	private UILabel m_shortCutName = null;

		// スキルレベル
	[SerializeField]
	private UILabel m_skillLevelLabel = null;
	[SerializeField]
	private UILabel m_skillLevel = null;
	[SerializeField]
	private UILabel	m_skillUseSp = null;

		// テクスチャ（スキルのテクスチャ画像の表示）
	[SerializeField]
	private UISprite m_itemTexture = null;

		// フレームテクスチャ
	[SerializeField]
	private UISprite m_frameTexture = null;
	
		// ショートカットのナンバーラベル
	[SerializeField]
	private UILabel m_shortCutNumLabel = null;

		// 押されたときのメッセージ送信先
	private GameObject eventReceiver;
	private string callWhenSelected;

	public void GetShortcutData(Action<ShortcutKind, object, int, string> dst)
	{
		// Passes the name currently displayed, so the result reflects the last SetInfo call.
		dst(this.shortcutKind, this.shortcutData, this.myIndex, this.m_shortCutName.text);
	}

		// スキルの種類
	private ShortcutKind shortcutKind;

		// ショートカットデータ
	private object shortcutData;

		// 何番目
	private int myIndex;

    private UIPanel m_panel;
    private Transform parent;

		// ウィンドウのハーフサイズ
	private readonly int WINDOW_HALF_SIZE = 180;
	
    private void Start()
    {
        this.parent = this.transform.parent;
        // Needs a grandparent transform; the UIPanel lookup on it returns null if none is
        // attached.
        this.m_panel = this.parent.parent.GetComponent<UIPanel>();
    }
	
		// 初回や更新時に呼び出して設定する
	public void SetInfo<T>(GameObject in_eventReceiver, string callName, T data, int index) where T : ShortcutData
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		this.shortcutKind = data.kind;
		this.shortcutData = data;
		myIndex = index;

		// Each case casts data with as. The while loop runs at most once because of its break, so
		// it acts as a null check, and a failed cast leaves the name and icon as they were.
		switch( data.kind )
		{
				// スキル
			case ShortcutKind.Skill:
			{
				// The level prefix label is shared: "Lv" before a skill level here, "x" before an
				// item count in the item case.
				m_skillLevelLabel.text = "Lv";
				m_skillUseSp.enabled = true;
				SkillShortcutData d;
				d = data as SkillShortcutData;
				while( d != null )
				{
					SkillItemElement ele;
					ele = GlobalResources.instance.skillItemData.find( d.skillInfo.skillItemNo );
					
					AtlasResources.inst.SetSkillSpriteAtlas( m_itemTexture, ele.icon_texture_name );
					
					// フレーム
					m_frameTexture.atlas = m_itemTexture.atlas;
					// In every case the frame uses the sprite "waku" from the same atlas as the
					// icon.
					m_frameTexture.spriteName = "waku";
					
					// スキル名
					m_shortCutName.text = ele.japanese_name;
					
					// スキルレベル
					m_skillLevel.text = ele.skill_level.ToString();

						// スキル消費に使用するSPも取得しておく
					m_skillUseSp.text = string.Format( StringTable.GetStringTable( StringTable.TableData.SkillUseSp ), d.skillInfo.skillUseSp );
					
					// Unique skills hide the level and its prefix; all other skills show them.
					bool isView = ( ele.unique_flg == false );
					m_skillLevelLabel.enabled = isView;
					m_skillLevel.enabled = isView;
					
					break;
				}
			}
			break;
			
				// アイテム
			case ShortcutKind.Item:
			{
				m_skillLevelLabel.text = "x";
				m_skillUseSp.enabled = false;
				ItemShortcutData d;
				d = data as ItemShortcutData;
				while( d != null )
				{
					ItemInfo info = d.itemInfo;
					
					if (info != null)
					{
						AtlasResources.inst.SetItemSpriteAtlas( m_itemTexture, info.m_itemTexture );
						
						// フレーム
						m_frameTexture.atlas = m_itemTexture.atlas;
						m_frameTexture.spriteName = "waku";
						
						// アイテム名
						m_shortCutName.text = info.m_itemName;
						
						// スキルレベル
						m_skillLevel.text = info.m_itemNum.ToString();

						// アイテムのテクスチャ省略不可
						m_itemTexture.spriteName = info.m_itemTexture;
					}

					break;
				}
			}
			break;
			
				// エモーション
			case ShortcutKind.Emotion:
			{
				// Emotions, like the special kinds below, hide all three level and SP labels and
				// set their atlas before the data check, so a failed cast still switches the
				// atlas.
				m_skillLevelLabel.enabled = false;
				m_skillLevel.enabled = false;
				m_skillUseSp.enabled = false;

				m_itemTexture.atlas = AtlasResources.inst.emotion_atlas1;
				
				// フレーム
				m_frameTexture.atlas = m_itemTexture.atlas;
				m_frameTexture.spriteName = "waku";

				EmotionShortcutData d;
				d = data as EmotionShortcutData;
				while( d != null )
				{
					EmotionElement ele = d.emotionEle;
					if( ele != null )
					{
						// エモーション名
						m_shortCutName.text = ele.emotion_name;

						// アイコン
						m_itemTexture.spriteName = ele.iconPath;
					}

					break;
				}
			}
			break;
			case ShortcutKind.Attack:
			case ShortcutKind.Jump:
			case ShortcutKind.Step:
			case ShortcutKind.SkillBoost:
			{
				m_skillLevelLabel.enabled = false;
				m_skillLevel.enabled = false;
				m_skillUseSp.enabled = false;

				m_itemTexture.atlas		= AtlasResources.inst.novice_atlas1;

					// フレーム
				m_frameTexture.atlas = m_itemTexture.atlas;
				m_frameTexture.spriteName = "waku";

				SpecialShortcutData d;
				d = data as SpecialShortcutData;
				while( d != null )
				{
					SkillItemElement ele = d.ele;
					if( ele != null )
					{
							// 名前
							m_shortCutName.text = ele.japanese_name;

							// テクスチャ
						m_itemTexture.spriteName = ele.icon_texture_name;
					}

					break;
				}
			}
			break;
			default:
			{
					// すべてOFFにしてしまう
				m_skillLevelLabel.enabled = false;
				m_skillLevel.enabled = false;
				m_skillUseSp.enabled = false;
				
				// Unknown kinds show the table's no-shortcut text with the generic "skill" sprite.
				m_shortCutName.text = StringTable.GetStringTable( StringTable.TableData.ShortcutNone );
				m_itemTexture.atlas			= AtlasResources.inst.novice_atlas1;
				m_itemTexture.spriteName	= "skill";

					// フレーム
				m_frameTexture.atlas = m_itemTexture.atlas;
				m_frameTexture.spriteName = "waku";
			}
			break;
		}
			// 何番目のショートカットか
			m_shortCutNumLabel.text = myIndex.ToString();
	}

		// コールバック
	private void OnClick()
	{
		// Sends the bar itself, so the receiver can call GetShortcutData on it.
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}
}
