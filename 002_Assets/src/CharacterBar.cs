/*
 * Fills a character information bar's labels either from a FriendInfo record or from separate
 * name, level and job values. Each label is written only when its serialized reference is
 * assigned, so one prefab can leave out any label it does not show. Level, online status and ID
 * text come from StringTable format strings, and the job label uses the short name from
 * GlobalResources feature data.
 */
using UnityEngine;

/// <summary>
/// キャラクター情報の表示するコンテンツ
/// </summary>
public class CharacterBar : MonoBehaviour
{
    /// <summary>
    /// キャラクター名
    /// </summary>
    [SerializeField]
    UILabel m_character_name_label;

    /// <summary>
    /// LVラベル
    /// </summary>
    [SerializeField]
    UILabel m_level_label;

    /// <summary>
    /// 職業名
    /// </summary>
    [SerializeField]
    UILabel m_job_name_label;

    /// <summary>
    /// ログイン状態
    /// </summary>
    [SerializeField]
    UILabel m_login_status_label;

    /// <summary>
    /// キャラID
    /// </summary>
    [SerializeField]
    UILabel m_id_label;

    /// <summary>
    /// 精霊情報のフレンド情報をセットする
    /// </summary>
    /// <param name="friend_info"></param>
    public void SetFriendInfo(FriendInfo friend_info)
    {
        // Each label is null-checked on its own, so a missing reference skips only that field.
        // friend_info is still read for every assigned label, so it must not be null when any
        // label is set.
        if (m_character_name_label != null)
        {
            //名前
            m_character_name_label.text = friend_info.inCharaName;
        }

        if (m_level_label != null)
        {
            //レベル
            m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AcAssembleReader_LvCharaWindow_09), friend_info.inLevel);
        }

        if (m_job_name_label != null)
        {
            //職業名
            m_job_name_label.text = GlobalResources.instance.featuresData.GetShortName(friend_info.inJobNo);
        }

        // Online status inserts the login channel into one table string, while offline status uses
        // a separate fixed string with no arguments.
        if (m_login_status_label != null)
        {
            //ログインステータス
            if (friend_info.inLogined)
            {
                //オンライン
                m_login_status_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AcAssembleReader_LvCharaWindow_12), friend_info.login_channel);
            }
            else
            {
                //オフライン
                m_login_status_label.text = StringTable.GetStringTable(StringTable.TableData.AcAssembleReader_LvCharaWindow_13);
            }
        }

        if (m_id_label != null)
        {
            //ID
            m_id_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AcAssembleReader_LvCharaWindow_14), friend_info.inCharaNo);
        }
    }

    /// <summary>
    /// Sets only the name, level and job labels; the login status and ID labels keep whatever text
    /// they already had.
    /// </summary>
    public void SetInfo(string name, int level, int job_id)
    {
        if (m_character_name_label != null)
        {
            //名前
            m_character_name_label.text = name;
        }

        if (m_level_label != null)
        {
            //レベル
            m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AcAssembleReader_LvCharaWindow_09), level);
        }

        if (m_job_name_label != null)
        {
            //職業名
            m_job_name_label.text = GlobalResources.instance.featuresData.GetShortName(job_id);
        }
    }
}
