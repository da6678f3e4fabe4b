/*
 * Renders one mail row from a MailInfo. Assigning the MailInfo property fills the name and subject
 * labels and sets up to two status icons. The sender text and icon rules depend on whether the
 * mail was sent by the player (SelfSend or SelfSendGuild) or received. NotExist turns the row into
 * a placeholder and disables its collider, and the next MailInfo assignment enables it again.
 */
using UnityEngine;

public class MailListBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_SubjectLabel;
    [SerializeField]
    private UISprite m_Icon1Sprite;
    [SerializeField]
    private UISprite m_Icon2Sprite;
    [SerializeField]
    private Collider m_Collider;

    private MailInfo m_MailInfo;

    public MailInfo MailInfo
    {
        get { return m_MailInfo; }
        set
        {
            m_MailInfo = value;

            // This re-enables the collider that NotExist turns off.
            m_Collider.enabled = true;
            m_SubjectLabel.text = StringTable.GetStringTable(StringTable.TableData.Title) + m_MailInfo.title;

            //送信者
            if (m_MailInfo.group != MailGroup.SelfSend && m_MailInfo.group != MailGroup.SelfSendGuild)
            {
                // Received mail shows the sender's name and uses the unread, key and attachment
                // icons.
                m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.Sender) + m_MailInfo.player_name;

                //アイコン1
                if (!m_MailInfo.is_already_read)
                {
                    // Unread takes precedence, so an unread protected mail shows the unread icon,
                    // not the key.
                    m_Icon1Sprite.enabled = true;
                    m_Icon1Sprite.spriteName = "MailIcon2";
                }
                else if (m_MailInfo.protected_flg)
                {
                    m_Icon1Sprite.enabled = true;
                    m_Icon1Sprite.spriteName = "key";
                }
                else
                {
                    m_Icon1Sprite.enabled = false;
                }

                //アイコン2
                if (m_MailInfo.appended_item_no > 0 && m_MailInfo.appended_item_count > 0)
                {
                    // The clip icon appears only when both the item number and the count are
                    // positive; if either is 0, it is hidden.
                    m_Icon2Sprite.enabled = true;
                    m_Icon2Sprite.spriteName = "ClipIcon";
                }
                else
                {
                    m_Icon2Sprite.enabled = false;
                }
            }
            else
            {
                //送信者
                if (m_MailInfo.group == MailGroup.SelfSend)
                {
                    m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.FromSender) + m_MailInfo.player_name;
                }
                else if (m_MailInfo.group == MailGroup.SelfSendGuild)
                {
                    // Guild-wide sent mail shows the guild-all text in place of a player name.
                    m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.FromSender) + StringTable.GetStringTable(StringTable.TableData.GuildAll);
                }

                //アイコン1
                if (m_MailInfo.is_failed)
                {
                    // A failed send outranks the conserve flag. Sent mail never shows the second
                    // icon.
                    m_Icon1Sprite.enabled = true;
                    m_Icon1Sprite.spriteName = "FailIcon";
                }
                else if (m_MailInfo.is_conserve)
                {
                    m_Icon1Sprite.enabled = true;
                    m_Icon1Sprite.spriteName = "key";
                }
                else
                {
                    m_Icon1Sprite.enabled = false;
                }

                //アイコン2
                m_Icon2Sprite.enabled = false;
            }
        }
    }

    public void SetInfo(GameObject in_eventReceiver, string callName, MailInfo info)
    {
        // The setter fills the row and already enables the collider.
        MailInfo = info;
        m_Collider.enabled = true;
    }

    public void NotExist()
    {
        m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.NotFindData);
        m_SubjectLabel.text = string.Empty;
        m_Icon1Sprite.enabled = false;
        m_Icon2Sprite.enabled = false;

        // With the collider off, the placeholder row cannot be hit until a MailInfo is assigned
        // again.
        m_Collider.enabled = false;
    }
}
