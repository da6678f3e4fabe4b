/*
 * Sets up the character select scene. Awake fills a key-indexed text table from the string table.
 * Start then runs a coroutine that shows the shared loading window and waits for the settings task
 * and the background map. It removes the loading window and only then builds the character select
 * UI, which is handed this manager through SetMane. CloseAll tears down the character objects,
 * then the window, then this manager, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectWindowManager : MonoBehaviour
{
    /// <summary>
    /// Each member's integer value is its key in m_TextDict, so the order of members fixes the
    /// keys: FIRST_LOGIN_TITLE is 0 and OK is 19. Inserting a member in the middle shifts every key
    /// after it.
    /// </summary>
    public enum TEXT_KEY
    {
            FIRST_LOGIN_TITLE,
            FIRST_LOGIN_MSG,
            NEW_CREATE_BAR_NAME,
            CHR_SELECT_TITLE,
            DELETE_BUTTON,
            DELETE_TITLE,
            DELETE_CANCEL_BUTTON,
            DELETE_CONP,
            DELETE_CONFIRM_A,
            DELETE_CONFIRM_B,
            DELETE_CONFIRM_C,
            DELETE_CONFIRM_D,
            DELETE_CONFIRM_E,
            TITLE_BUTTON,
            TITLE_TITLE,
            TITLE_SHIFT,
            LOGIN_BUTTON,
            YES,
            NO,
            OK
    }

    public const string map_prefab_name = "CharaSelectMap/" + "CharaSelectMap";
    /// <summary>
    /// Unity names an instantiated prefab after its source with "(Clone)" appended, so this path
    /// points at the camera inside the map that LoadBackMap instantiates.
    /// </summary>
    public const string map_camera_name = "CharaSelectMap(Clone)/" + "CS0001_Main_Camera";

    GameObject m_CharacterSelectWindowObj   = null;
    CharacterSelectWindow m_CharaSelWindowCom = null;
    /// <summary>
    /// Maps (int)TEXT_KEY to display text. It is filled once in Awake, before Start creates the
    /// window.
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;
    private void TextLoad()
    {

        m_TextDict = new CompactDictionary<int, string>();
        // Seeds one placeholder entry per enum member, keys 0 to 19, so every key exists before
        // the indexer writes below. A member that later gets no table assignment still has some
        // text instead of a missing key.
        for( int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
        {
            string text = "aa";
            m_TextDict.Add(i,text);
        }
        m_TextDict[(int)TEXT_KEY.FIRST_LOGIN_TITLE] = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_FIRST_LOGIN_TITLE);
        m_TextDict[(int)TEXT_KEY.FIRST_LOGIN_MSG]   = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_FIRST_LOGIN_MSG);
        m_TextDict[(int)TEXT_KEY.NEW_CREATE_BAR_NAME]= StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_NEW_CREATE_BAR_NAME);
        m_TextDict[(int)TEXT_KEY.CHR_SELECT_TITLE]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_TITLE);
        m_TextDict[(int)TEXT_KEY.DELETE_BUTTON]   = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_BUTTON);
        m_TextDict[(int)TEXT_KEY.DELETE_TITLE]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_TITLE);
        m_TextDict[(int)TEXT_KEY.DELETE_CANCEL_BUTTON]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_CANCEL);
        m_TextDict[(int)TEXT_KEY.DELETE_CONP]   = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_AFTER_CONFERM);
        m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_A]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_CONFIRM_A);
        m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_B]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_CONFIRM_B);
        m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_C]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_CONFIRM_C);
        m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_D]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_CONFIRM_D);
        m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_E]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_CONFIRM_E);
        m_TextDict[(int)TEXT_KEY.LOGIN_BUTTON]  = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_LOGIN_BUTTON);
        m_TextDict[(int)TEXT_KEY.TITLE_BUTTON]      = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_TITLE_BUTTON);
        m_TextDict[(int)TEXT_KEY.TITLE_TITLE]       = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_TITLE_TITLE);
        m_TextDict[(int)TEXT_KEY.TITLE_SHIFT]       = StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_TITLE_SHIFT);
        m_TextDict[(int)TEXT_KEY.YES] = StringTable.GetStringTable(StringTable.TableData.YES);
        m_TextDict[(int)TEXT_KEY.NO] = StringTable.GetStringTable(StringTable.TableData.NO);
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);
    }

    private void Awake()
    {
        TextLoad();
    }
    //開始
    IEnumerator Start()
    {
        // The progress values 0 of 1 feed the loading window while the two waits below run. Once
        // loading ends they are set to the max and then both cleared to 0.
        NetManager.inst.CreateLoadingWindow(false);

        NetManager.inst.progress_current = 0;
        NetManager.inst.progress_max = 1;

        // CreateWindow runs only after both waits finish, so the UI is built after the background
        // map is in place.
        yield return CommonUtil.CheckAvabelSettingTask();
        yield return LoadBackMap();

        NetManager.inst.progress_current = NetManager.inst.progress_max;
        NetManager.inst.DestroyLoadingWindow();
        NetManager.inst.progress_max = 0;
        NetManager.inst.progress_current = 0;

        CreateWindow();
    }

    // 画面作成
    private void CreateWindow()
    {
        // The window is created under the "UI Root (2D)" root, and its CharacterSelectWindow
        // component is kept for SetMane and CloseAll.
        m_CharacterSelectWindowObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterSelectWindow/CharacterSelectWindow");
        m_CharaSelWindowCom = m_CharacterSelectWindowObj.GetComponent<CharacterSelectWindow>();

        // Keeps the x and y the window was created with and forces z to 0.
        var pos = m_CharacterSelectWindowObj.transform.localPosition;
        m_CharacterSelectWindowObj.transform.localPosition = new Vector3( pos.x , pos.y , 0);

        m_CharaSelWindowCom.SetMane(this);
    }

    //画面と３Ｄオブジェクトを削除
    public void CloseAll()
    {
        //シーン破壊の前に明示的に呼び出すことで、OndestroyでGameobjectに参照が飛ぶため
        //参照がなくなるまで保持しきるために呼び出している
        m_CharaSelWindowCom.DeleteCharacterObj();
        // DestroyImmediate removes the objects at once rather than at the end of the frame. The
        // character objects are deleted first, while the window component that owns them still
        // exists.
        DestroyImmediate(m_CharacterSelectWindowObj);
        DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// 背景用マップの取得
    /// </summary>
    /// <returns>The back map.</returns>
    private IEnumerator LoadBackMap()
    {
        // Resources.Load returns null when nothing exists at this path, and Instantiate then
        // throws.
        var map_prefab = Resources.Load(map_prefab_name);
        Instantiate(map_prefab);

        // Clears the five UI layers from the main camera's culling mask so it draws only the scene
        // layers. Since << binds tighter than |, each layer index is shifted first and the results
        // are OR-ed. For example, a layer index of 5 becomes bit value 32, and the AND with the
        // inverted mask switches that bit off.
        Camera.main.cullingMask &= ~( 1 << AvabelLayerMask.inst.UGUI
                                    | 1 << AvabelLayerMask.inst.UI
                                    | 1 << AvabelLayerMask.inst.WORK
                                    | 1 << AvabelLayerMask.inst.FULLSCREEN_UI
                                    | 1 << AvabelLayerMask.inst.OVERLAY_UI);

        // Turns off the AudioListener on the main camera.
        Camera.main.GetComponent<AudioListener>().enabled = false;

        PlayerController.inst.SetLightDirection();

        // Nothing in this method waits, so Start's yield on it resumes as soon as the map, camera
        // and light are set up.
        yield break;
    }
}
