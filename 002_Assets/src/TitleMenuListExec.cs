/*
 * Sets up the title screen's tool menu in one Awake pass. It labels each known button from the
 * string table, then removes the buttons that the review flag, the platform or the platform
 * settings rule out. The survivors are stacked vertically and the background is stretched to fit
 * them. Removed slots stay as null in m_Buttons, which the layout loop and any caller of
 * GetButtons must skip.
 */
using UnityEngine;


public class TitleMenuListExec : MonoBehaviour
{
    /// <summary>
    /// NGUI colour markup placed before the delete-cache caption, so only that label shows in this
    /// colour.
    /// </summary>
    private const string LIGHTBLUE_COLOR = "[00FFFF]";

    [SerializeField]
    private GameObject[] m_Buttons;

    [SerializeField]
    private UISlicedSprite m_BackGround;

    private void Awake()
    {
        // Buttons whose names match no case keep whatever text the prefab gives them.
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            switch( m_Buttons[i].name )
            {
                case "FriendCodeButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_FRIEND_CODE));
                    break;
                case "InquiryButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_INQUIRY));
                    break;
                case "OptionButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_OPTION));
                    break;
                case "ResourceDownloadButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.RESOURCE_DOWNLOAD));
                    break;
                case "SerialCodeButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_SERIAL_CODE));
                    break;
                case "WebButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_WEB));
                    break;
                case "MyPageButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_MY_PAGE));
                    break;
                case "ShopButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.MY_MENU_SHOP));
                    break;
                case "AffiliateButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_AFFILIATE));
                    break;
                case "InformationButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_INFORMATION));
                    break;
                case "NoahOfferButton":
                    ButtonLabel_SetText(m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.TOOLMENU_NOAH_OFFER));
                    break;
                case "DeleteCacheButton":
                    ButtonLabel_SetText(m_Buttons[i], LIGHTBLUE_COLOR+StringTable.GetStringTable(StringTable.TableData.TOOLMENU_DELETE_CACHE));
                    break;
            }
        }

        // Removal runs as a second pass after every button has been labelled. Each removed button
        // is also nulled, because Destroy only takes effect at the end of the frame and the count
        // below must not include it.
        for (int i = 0; i < m_Buttons.Length; i++)
        {
            if (m_Buttons[i].name == null) continue;
            switch (m_Buttons[i].name)
            {
                case "FriendCodeButton":
                    if (GameSystem.isUnderReview || AvabelSetting.Instance.GetDataOnPlatform().IgnoreFriendCode)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                case "SerialCodeButton":
                    // Serial code entry is removed on iPhone regardless of the platform setting.
                    if (Application.platform == RuntimePlatform.IPhonePlayer || AvabelSetting.Instance.GetDataOnPlatform().IgnoreSerialCode)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                case "AffiliateButton":
                    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreUserAffiliate)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                case "ShopButton":
                    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                // AccountButton and NoahOfferButton are always removed, whatever the settings.
                case "AccountButton":
                    Destroy(m_Buttons[i]);
                    m_Buttons[i] = null;
                    break;
                case "NoahOfferButton":
                    Destroy(m_Buttons[i]);
                    m_Buttons[i] = null;
                    break;
            }
        }

        {
            int cnt = 0;
            foreach (GameObject obj in m_Buttons)
            {
                if (obj == null) continue;
                cnt++;
            }
            if (cnt > 0)
            {
                // key is the vertical step per button: 500 units are shared among the buttons, but
                // never among fewer than 5, so with 3 buttons the step is 100 and with 8 it is
                // 62.5.
                float key = 500.0f / Mathf.Max(5, cnt);

                int offset = 0;
                foreach (GameObject obj in m_Buttons)
                {
                    if (obj == null) continue;

                    offset++;
                    Vector3 pos = obj.transform.localPosition;
                    // Buttons are placed top to bottom in array order, ending at 0; with 3 buttons
                    // they go to 200, 100 and 0.
                    pos.y = key * (cnt - offset);
                    obj.transform.localPosition = pos;
                }

                Vector3 localScale = m_BackGround.transform.localScale;
                // Height becomes key*(cnt-1)+100, the span from top to bottom button plus 100;
                // with 8 buttons that is 62.5*7+100 = 537.5, and with 3 it is 300.
                float right_gap = 100.0f - key;
                localScale.y = key * cnt + right_gap;
                m_BackGround.transform.localScale = localScale;
            }
            else
            {
                // With no buttons left, Destroy on the sprite component removes only the
                // UISlicedSprite, not its GameObject.
                Destroy(m_BackGround);
            }
        }
    }

    /// <summary>
    /// Looks only at direct children; the first one named Label that has a UILabel gets the text,
    /// and a button without one is left unchanged.
    /// </summary>
    private void ButtonLabel_SetText(GameObject _gameObject, string _text)
    {
        for (int i = 0; i < _gameObject.transform.childCount; i++)
        {
            Transform _trans = _gameObject.transform.GetChild(i);
            if (_trans.name != "Label") continue;
    
            UILabel _label = _trans.GetComponent<UILabel>();
            if (_label != null)
            {
                _label.text = _text;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the live array, so callers see the null slots left by removed buttons, and any
    /// change they make affects this menu.
    /// </summary>
    public GameObject[] GetButtons()
    {
        return m_Buttons;
    }
}
