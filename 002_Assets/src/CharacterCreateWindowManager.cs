/*
 * Runs the character-creation scene. Start logs the login state, starts a KPI task in parallel,
 * loads the backdrop map, builds the main window and the default avatar, places the camera, fades
 * in, and shows a one-time notice before waiting on the KPI task and logging again. m_CharaSetting
 * holds the current picks as list indices, and UpdateAvatar turns them into an AvatarDisplay using
 * selDat and the GlobalResources colour and equipment tables. Update spins the model while
 * m_isRotatable is set and moves the camera between two fixed positions once StartZoomIn or
 * StartZoomOut has armed a move.
 */
using System.Collections;
using System.Collections.Generic;
using Avabel.Context.Config;
using UnityEngine;

public class CharacterCreateWindowManager : MonoBehaviour
{
    /// <summary>
    /// Used both as the camera lerp duration in seconds and as the fade-in and fade-out duration.
    /// </summary>
    private const float CAMERA_MOVE_TIME = 0.3f;

    [SerializeField]
    public CharacterSetting m_CharaSetting;

    /// <summary>
    /// The two camera local positions that zooming moves between. Start places the camera at
    /// START_CAMERA_POS, so the first zoom-in begins from there.
    /// </summary>
    private readonly Vector3 START_CAMERA_POS = new Vector3(3.25f, 0.5f, 15f);
    private readonly Vector3 ZOOM_CAMERA_POS = new Vector3(3.36f, 0.7f, 13.1f);

    private GameObject m_CCMainObj;
    private CharacterCreateMainWindow m_CCMainCom;
    private GameObject m_ModelSet;
    private GameObject m_CharacterModel;
    private GameObject m_Camera;

    /// <summary>
    /// Overwritten by StartMoveCamera at the start of every move, so any value set from outside
    /// only lasts until the next zoom.
    /// </summary>
    public Vector3 m_StartLerpCameraPos;
    private Vector3 m_EndLerpCameraPos;
    private float m_StartTime;
    private bool m_isCameraMoving = false;
    /// <summary>
    /// Flips only when a move finishes, so during a move it still reports the state the camera is
    /// leaving.
    /// </summary>
    private bool m_isZoomIn = false;
    private bool m_isRotatable;
    public bool IsCameraMoving { get { return m_isCameraMoving; } }

    /// <summary>
    /// True from the start of UpdateAvatar until its avatar task has finished and the connect
    /// dialog is removed.
    /// </summary>
    public bool IsAvatarUpdating { get; private set; }

    /// <summary>
    /// Maps gender plus index to face and hair ids and holds the skin and hair colour id lists. It
    /// must be set before any UpdateAvatar call.
    /// </summary>
    public CharacterCreateSelectionData selDat;

    public bool IsRotatable
    {
        set { m_isRotatable = value; }
    }

    /// <summary>
    /// The cur fields are indices into selDat lists, not ids. UpdateAvatar reads gender, face,
    /// skin, hair style and hair colour from it.
    /// </summary>
    [System.Serializable]
    public struct CharacterSetting
    {
        public string name;
        public int job;
        public int curGender;
        public int curFace;
        public int curSkin;
        public int curHairStyle;
        public int curHairColor;
        public int curVoice;
    }

    private void Awake()
    {
        // Awake resets every pick to index 0 and job to 1, which replaces any values set in the
        // inspector.
        m_CharaSetting.name = string.Empty;
        m_CharaSetting.job = 1;
        m_CharaSetting.curFace = 0;
        m_CharaSetting.curGender = 0;
        m_CharaSetting.curHairColor = 0;
        m_CharaSetting.curHairStyle = 0;
        m_CharaSetting.curSkin = 0;
        m_CharaSetting.curVoice = 0;

        IsRotatable = false;

        selDat = GlobalResources.instance.charCreateSelDat;

        // Awake runs before Start, so this instance already exists when CreateWindow looks up its
        // child named CharacterModel.
        m_ModelSet = Instantiate(Resources.Load("ui/CharacterCreateWindow/CharacterCreateModelShow")) as GameObject;

        // Read every frame by Update for the drag rotation.
        m_touchMane = CommonUtilBase.FindUnityComponent<TouchManager>();
    }

    private IEnumerator Start()
    {
        yield return NetManager.inst.FirstLoginLog(LaunchState.TitleDisp);

        // The KPI coroutine runs alongside the loading and fade steps and is only awaited at the
        // end of Start.
        Coroutine kpi_co = CommonUtilBase.StartCoroutine(CommonApi.KpiCallTask(KpiEventRequest.KpiType.MakingSetup));

        // The map must load first: Unity names its instance CharaSelectMap(Clone), and the camera
        // lookup below depends on that name.
        yield return StartCoroutine(LoadBackMap());
		yield return StartCoroutine(CreateWindow());

		// m_CharacterModelを動かすため、カメラの位置を少しキャラクターに寄せる
        m_Camera = GameObject.Find("CharaSelectMap(Clone)/CS0001_Main_Camera");
        m_Camera.transform.localPosition = START_CAMERA_POS;

        yield return UGUI.FadeView.instance.FadeInTask(CAMERA_MOVE_TIME);
        while (UGUI.FadeView.instance.isFadeOut)
        {
            yield return null;
        }
        // The main window's IsBackKey is held false while the first-time notice is up and set back
        // to true afterwards.
        m_CCMainCom.IsBackKey = false;

		yield return StartCoroutine(ShowFirstCharacterCreate());

        m_CCMainCom.IsBackKey = true;

        yield return kpi_co;
        yield return StartCoroutine(NetManager.inst.FirstLoginLog(LaunchState.TitleDisp));
    }

    private IEnumerator CreateWindow()
    {
        m_CCMainObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterCreateWindow/CharacterCreateMainWindow");
        m_CCMainCom = m_CCMainObj.GetComponent<CharacterCreateMainWindow>();

		// 白背景回避
        m_CCMainObj.transform.localPosition = new Vector3(
            m_CCMainObj.transform.localPosition.x,
            m_CCMainObj.transform.localPosition.y, 0);
        
        // Gives the main window a reference to this manager.
        m_CCMainCom.SetMane(this);

        //デフォルトの見た目を構築する
        CharacterSelectPlayer fpc = m_ModelSet.transform.Find("CharacterModel").GetComponent<CharacterSelectPlayer>();
        m_CharacterModel = m_ModelSet.transform.Find("CharacterModel").gameObject;
        // Waits for the avatar to finish before handing the model to the window and before the
        // tangent step, which finds child objects by fixed names. If one of those names is
        // missing, Find returns null and the chained call throws.
        yield return StartCoroutine(UpdateAvatar(fpc, m_CharaSetting));

        m_CCMainCom.TargetPlayer = fpc;

        SkinnedMeshRenderer sMesh = m_CharacterModel.transform.Find("cm_0001_base(Clone)").transform.Find("Hips").GetComponent<SkinnedMeshRenderer>();
        TangentSolver.calculateMeshTangents(sMesh.sharedMesh);

        // Runs after the window exists, because it reads the window's focus list.
        SetFocus();
    }

    /// <summary>
    /// Builds the default avatar the same way as CreateWindow, but runs UpdateAvatar inside this
    /// coroutine and finds the mesh with GetComponentInChildren instead of a fixed path.
    /// </summary>
    private IEnumerator SettingDefaultChara()
    {
        m_CharacterModel = m_ModelSet.transform.Find("CharacterModel").gameObject;
        CharacterSelectPlayer fpc = m_CharacterModel.GetComponent<CharacterSelectPlayer>();
        yield return UpdateAvatar(fpc, m_CharaSetting);
        m_CCMainCom.TargetPlayer = fpc;

        SkinnedMeshRenderer sMesh = m_CharacterModel.GetComponentInChildren<SkinnedMeshRenderer>();
        TangentSolver.calculateMeshTangents(sMesh.sharedMesh);
    }

    private void SetFocus()
    {
        List<GameObject> objList = new List<GameObject>();
        objList.AddRange(m_CCMainCom.GetLeftFocusObjList());
        // Builds a cursor-mode focus group from the window's left-side objects and asks the focus
        // manager to make it active.
        UIFocusableComponent ufc = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(),
            UIFocusableComponent.OperationMode.Cursor, m_CCMainCom.gameObject);
        UIFocusManager.RequestFocus(ufc);
    }

    private IEnumerator ShowFirstCharacterCreate()
    {
        // The notice appears only while the CHARA_CREATE pref is still 0. The pref is set to 1
        // before the window opens, so leaving mid-notice still counts as shown.
        bool isShow = (PlayerPrefs.GetInt("CHARA_CREATE", 0) == 0);
        if (!isShow) yield break;

        PlayerPrefs.SetInt("CHARA_CREATE", 1);

        GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        // global:: is needed because the local variable named OKWindow hides the type of the same
        // name.
        global::OKWindow okw = OKWindow.AddComponent<global::OKWindow>();
        okw.SetModal();
        okw.SetText(
            StringTable.GetStringTable(StringTable.TableData.CHR_CRE_WINDOW_TITLE_RACE),
            StringTable.GetStringTable(StringTable.TableData.CHR_CRE_BUTTON_OK));
        okw.SetButtonText(
            StringTable.GetStringTable(StringTable.TableData.OK));

        // Polls each frame until the window deactivates itself, then destroys it.
        while (OKWindow.activeSelf)
        {
            yield return null;
        }
        DestroyImmediate(OKWindow);
    }

    private TouchManager m_touchMane;

    /// <summary>
    /// UpdateAvatarの拡張版。
    /// キャラクター作成付近だとどの処理が影響しているのか分かり辛いので、条件判断はすべて呼び出し側に任せて
    /// 処理に影響を与える箇所はAvatarの指定のみにします。
    /// </summary>
    /// <param name="tgtPl"></param>
    /// <param name="setting"></param>
    /// <returns></returns>
    public IEnumerator UpdateAvatar(FieldPlayerController tgtPl, CharacterSetting setting)
    {
        IsAvatarUpdating = true;
        // The cur values index straight into the lists, so an out-of-range skin or hair colour
        // index throws before any dialog is shown.
        int face_id = selDat.GetFaceIdBySex(setting.curGender, setting.curFace);
        int hair_id = selDat.GetHairIdBySex(setting.curGender, setting.curHairStyle);
        int bodyColor_id = selDat.skinColorList[setting.curSkin];
        int hairColor_id = selDat.hairColorList[setting.curHairColor];

        // The connect dialog stays up while the avatar builds and is removed once the avatar task
        // has finished.
        CommonUtilBase.CreateConnectDialog();

        AvatarDisplay disp = new AvatarDisplay();

        //AvatarDisplayのマテリアルパラメータはIDを指定する場合Unityのマテリアルのインスタンスを使う必要がある
        GlobalResources gr = GlobalResources.instance;
        // Colour ids are looked up in the global tables, with a fallback to the first entry. For
        // example, an id that is not in the list gives FindIndex -1, so entry 0's colour is used.
        int skinIdx = gr.charaSkinColorList.FindIndex((CharactorColorInfo obj) => obj.id == bodyColor_id);
        Color bodyColor = gr.charaSkinColorList[skinIdx >= 0 ? skinIdx : 0].color;

        int hairColIdx = gr.charaHairColorList.FindIndex((CharactorColorInfo obj) => obj.id == hairColor_id);
        Color hairColor = gr.charaHairColorList[hairColIdx >= 0 ? hairColIdx : 0].color;

        disp.faceId = face_id;
        disp.hairId = hair_id;
        disp.bodyColor = bodyColor;
        disp.hairColor = hairColor;
        disp.bodyColorId = bodyColor_id;
        disp.hairColorId = hairColor_id;

        disp.sex_no = setting.curGender;

        // All slots start at 0, and the loop below treats 0 as an empty slot.
        disp.rightWeaponId = 0;
        disp.leftWeaponId = 0;
        disp.bottomsId = 0;
        disp.topsId = 0;
        disp.headId = 0;
        disp.acce1Id = 0;
        disp.acce2Id = 0;

        // Zero item numbers and items that are not found in itemData are skipped. When two items
        // share a slot, the later item wins.
        foreach (int itemNo in gr.charaCreateEquips)
        {
            if (itemNo == 0)
            {
                continue;
            }

            ItemElement e = GlobalResources.instance.itemData.find(itemNo);
            if (e == null)
            {
                continue;
            }

            if (e.itemKind == ItemKind.WEAPON || e.itemKind == ItemKind.SHIELD)
            {
                // The first weapon or shield goes to the right hand and any later one to the left.
                // With three such items, right gets the first and left gets the third.
                if (disp.rightWeaponId == 0)
                {
                    disp.rightWeaponId = e.itemNo;
                }
                else
                {
                    disp.leftWeaponId = e.itemNo;
                }
            }
            else if (e.itemKind == ItemKind.BARE_WEAPON)
            {
                switch (e.itemsubKind)
                {
                    case ItemSubKind.HEAD_BARE:
                        disp.headId = e.itemNo;
                        break;
                    case ItemSubKind.SHIRT_BARE:
                        disp.topsId = e.itemNo;
                        break;
                    case ItemSubKind.PANTS_BARE:
                        disp.bottomsId = e.itemNo;
                        break;
                    case ItemSubKind.DECORATION_BARE:
                        // A decoration overwrites leftWeaponId, replacing any weapon placed there
                        // earlier.
                        disp.leftWeaponId = e.itemNo; // とりあえずでPL_bare_AWの表示を紛れさせてしのいでおく(笑)
                        break;
                }
            }
            else if (e.itemKind == ItemKind.HOTNPAN)
            {
                switch (e.itemsubKind)
                {
                    case ItemSubKind.HEAD_H:
                        disp.headId = e.itemNo;
                        break;
                    case ItemSubKind.SHIRT_H:
                        disp.topsId = e.itemNo;
                        break;
                    case ItemSubKind.PANTS_H:
                        disp.bottomsId = e.itemNo;
                        break;
                    case ItemSubKind.DECORATION_H:
                        disp.leftWeaponId = e.itemNo; // とりあえずでPL_bare_AWの表示を紛れさせてしのいでおく(笑)
                        break;
                    case ItemSubKind.ACCESSORY_H:
                        // The first accessory fills acce1Id. Every later accessory overwrites
                        // acce2Id, so the last one is kept there.
                        if (disp.acce1Id == 0)
                        {
                            disp.acce1Id = e.itemNo;
                        }
                        else
                        {
                            disp.acce2Id = e.itemNo;
                        }
                        break;
                    default:
                        {
                            // Any other HOTNPAN subkind is shown only if it is composite armor,
                            // which goes in the tops slot.
                            if (e.isCompositeArmor)
                            {
                                disp.topsId = e.itemNo;
                            }
                        }
                        break;
                }
            }
        }

        // Called after every id has been set, so the display is built from the final values.
        disp.SetFromIds();
        yield return CommonUtilBase.StartCoroutine(AvatarUtil.SetAvatarTask(tgtPl, disp, SceneManager.inst.graphicConfig.GetPreviewAvatarQuality(tgtPl)));

        CommonUtilBase.DeleteConnectDialog();
        IsAvatarUpdating = false;
    }

    private void Update()
    {

        if (m_isRotatable && m_CharacterModel != null)
        {
            float angle = 0.0f;

            // A drag across the full screen width turns the model 360 degrees. For example, a
            // 100-pixel drag on a 1000-pixel-wide screen turns it by -36 degrees.
            angle = 360 * m_touchMane.deltaMousePos.x / Screen.width;
            m_CharacterModel.transform.Rotate(Vector3.up, -angle);

            int key = 0;
            if (Input.GetKey(KeyCode.L))
            {
                key = 1;
            }
            else if (Input.GetKey(KeyCode.K))
            {
                key = -1;
            }
            // Pad input is checked after the keys, so a held stick direction overrides L or K. Key
            // 1 turns at -180 degrees per second and key -1 at +180, in addition to any drag.
            if (PadController.inst.isDown(ControllerAnalogSticks.LAS_RIGHT))
            {
                key = 1;
            }
            else if (PadController.inst.isDown(ControllerAnalogSticks.LAS_LEFT))
            {
                key = -1;
            }

            if (key == 1)
            {
                m_CharacterModel.transform.Rotate(Vector3.up, -180.0f * Time.deltaTime);
            }
            else if (key == -1)
            {
                m_CharacterModel.transform.Rotate(Vector3.up, 180.0f * Time.deltaTime);
            }
        }
        if (m_isCameraMoving)
        {
            // Normalised progress. For example, 0.15 s into a move gives 0.5 and the camera sits
            // midway. Vector3.Lerp clamps values above 1, and once progress passes 1 the camera is
            // snapped to the end, the move flag clears and the zoom state flips.
            float flcTime = (Time.time - m_StartTime) / CAMERA_MOVE_TIME;
            m_Camera.transform.localPosition = Vector3.Lerp(m_StartLerpCameraPos, m_EndLerpCameraPos, flcTime);
            if (flcTime > 1.0f)
            {
                m_Camera.transform.localPosition = m_EndLerpCameraPos;
                m_isCameraMoving = false;
                m_isZoomIn = !m_isZoomIn;
            }
        }
    }

    public bool StartZoomIn()
    {
        // Returns false without moving if the camera is already zoomed in or a move is running, so
        // callers can tell whether the zoom started.
        if (m_isZoomIn || m_isCameraMoving)
        {
            return false;
        }
        StartMoveCamera(START_CAMERA_POS, ZOOM_CAMERA_POS);
        return true;
    }

    public bool StartZoomOut()
    {
        if (!m_isZoomIn || m_isCameraMoving)
        {
            return false;
        }
        StartMoveCamera(ZOOM_CAMERA_POS, START_CAMERA_POS);
        return true;
    }

    private void StartMoveCamera(Vector3 startPos, Vector3 endPos)
    {

        // The start time drives the progress value in Update, and setting the moving flag last
        // arms the lerp.
        m_StartTime = Time.time;
        m_StartLerpCameraPos = startPos;
        m_EndLerpCameraPos = endPos;
        m_isCameraMoving = true;
    }

    // white out
    public IEnumerator ChangeCharaSelect()
    {
        // Fades out over the same duration before loading the scene.
        yield return UGUI.FadeView.instance.FadeOutTask(CAMERA_MOVE_TIME);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneCharaSelect");
    }

    // white out
    public IEnumerator ChangeTitle()
    {
        yield return UGUI.FadeView.instance.FadeOutTask(CAMERA_MOVE_TIME);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneTitle");
    }

    public void Close()
    {
        // Destroys the main window as well as this manager's own object.
        Destroy(m_CCMainObj);
        Destroy(gameObject);
    }

	private IEnumerator LoadBackMap()
	{
        Instantiate(Resources.Load("CharaSelectMap/CharaSelectMap"));
        // Clears the five UI layer bits from the main camera's culling mask and leaves every other
        // layer bit unchanged.
        Camera.main.cullingMask &= ~((1 << AvabelLayerMask.inst.UGUI) | (1 << AvabelLayerMask.inst.UI) | (1 << AvabelLayerMask.inst.WORK) | (1 << AvabelLayerMask.inst.FULLSCREEN_UI) | (1 << AvabelLayerMask.inst.OVERLAY_UI));
        Camera.main.GetComponent<AudioListener>().enabled = false;
        PlayerController.inst.SetLightDirection();
		// Has no yield before the end, so all the setup above runs as soon as the coroutine
		// starts.
		yield break;
	}
}
