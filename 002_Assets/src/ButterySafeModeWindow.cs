using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Text;
using System;

public class ButterySafeModeWindow : UGUI.UIPanel ,
    IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, ICancelHandler
{
    #region unity serialize members
    [SerializeField]private Text _descTitleLabel;
    [SerializeField]private Text _butteryTitleLabel;
    [SerializeField]private Text _butteryTextLabel;
    [SerializeField]private Text _dateTitleLabel;
    [SerializeField]private Text _dateTextLabel;

    [SerializeField]private RectTransform _screenImageRect;
    [SerializeField]private RectTransform _screenOffRect;
    [SerializeField]private RectTransform _screenOnRect;
    [SerializeField]private RectTransform _swipeImageRoot;

    [SerializeField]private GameObject _swipeImageGameObject;
    #endregion

    #region Settigns
    [SerializeField]private float _dragRatioThreshold = 0.2f;

    public float dragRatioThreshold
    {
        get{ return _dragRatioThreshold; }
        set{ _dragRatioThreshold = value; }
    }

    private float dragThreshold
    {
        get{ return dragRatioThreshold * Screen.height;}
    }

    [SerializeField]private float _changeToDarkScreenBrightnessTime = 10;  // 省電力表示までの時間

    public float changeToDarkScreenBrightnessTime
    {
        get{ return _changeToDarkScreenBrightnessTime; }
        set{ _changeToDarkScreenBrightnessTime = value; }
    }

    /// <summary>画面下部のスワイプが必要なイメージを無効にするまでの時間</summary>
    [SerializeField]private float _disableSwipeImageTime = 5;

    private float disableSwipeImageTime
    {
        get{ return _disableSwipeImageTime; }
        set{ _disableSwipeImageTime = value; }
    }
    #endregion

    #region unity serialize componets
    private Text          descTitleLabel
    {
        get{ return _descTitleLabel; }
    }
    private Text          butteryTitleLabel
    {
        get{ return _butteryTitleLabel; }
    }
    private Text          butteryTextLabel
    {
        get{ return _butteryTextLabel; }
    }
    private Text          dateTitleLabel
    {
        get{ return _dateTitleLabel; }
    }
    private Text          dateTextLabel
    {
        get{ return _dateTextLabel; } 
    }
    private RectTransform screenImageRect
    {
        get{ return _screenImageRect; }
    }
    private RectTransform screenOffRect
    {
        get{ return _screenOffRect; }
    }
    private RectTransform screenOnRect
    {
        get{ return _screenOnRect; }
    }
    private RectTransform swipeImageRoot
    {
        get{ return _swipeImageRoot; }
    }

    private GameObject swipeImageGameObject
    {
        get{ return _swipeImageGameObject; }
    }
    #endregion

    #region Backup Members
    private Camera[]    saveMainCameras { get; set; }
    private int[]       saveMainCameraMasks { get; set; }
    private int         saveFramerate { get; set; }
    private float       saveAudioValume { get; set; }
    private float       saveRenderCountSetting { get; set; }
    private float       _saveScreenBrightness;
    private float       saveScreenBrightness
    {
        get
        {
            return (Application.platform == RuntimePlatform.Android) ? -1f : _saveScreenBrightness;
        }
        set
        {
            _saveScreenBrightness = value;
        }
    }
    #endregion

    #region Events
    public event Action onFinishEvent;
    #endregion

    private void BackupSettings()
    {
        saveMainCameras = Camera.allCameras;
        saveMainCameraMasks = new int[saveMainCameras.Length];
        for(var i=0;i<saveMainCameras.Length;i++)
        {
            var mainCamera = saveMainCameras[i];
            saveMainCameraMasks[i] = mainCamera.cullingMask;

            mainCamera.cullingMask = 0;
        }

        saveAudioValume = AudioListener.volume; 
        saveFramerate = Application.targetFrameRate;
        saveScreenBrightness = Valritor.PlatformUtil.Context.systemScreenBrightness;

        Camera.main.cullingMask = 0;
        AudioListener.volume = 0;
    }
    private void RestoreSettings()
    {
        for(var i=0;i<saveMainCameras.Length;i++)
        {
            var mainCamera = saveMainCameras[i];
            if (!mainCamera)
            {
                continue;
            }
            mainCamera.cullingMask = saveMainCameraMasks[i];
        }

        AudioListener.volume = saveAudioValume;
        Application.targetFrameRate = saveFramerate;
        Valritor.PlatformUtil.Context.screenBrightness	= saveScreenBrightness; 	// 画面の輝度を戻す
        if (GameSystem.inst != null)
        {
            SceneManager.inst.graphicConfig.RevertBatterySafeSetting();
        }
    }
    private void ChangeToLowpowerMode()
    {
        if (swipeImageGameObject)
        {
            swipeImageGameObject.SetActive(true);   
        }
        Application.targetFrameRate = 15;
    }
    private void ChangeToNormalMode()
    {
        if (swipeImageGameObject)
        {
            swipeImageGameObject.SetActive(false);   
        }
        Application.targetFrameRate = saveFramerate;
        SetDarkScreenBrightness(false);
    }

    public static ButterySafeModeWindow Create()
    {
        return UGUI.UIUtil.CreatePanelUI<ButterySafeModeWindow>("UGUI/MainUI/ButterySafeModeWindow", UGUI.CanvasManager.Layer.Alert);
    }

    public void Awake()
    {
        descTitleLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.BateryMenu_Title_LowpowerModeDescription));
        butteryTitleLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.BateryMenu_Title_Battery));
        dateTitleLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.BateryMenu_Title_Clock));
    }
    public void OnDestroy()
    {
        RestoreSettings();
        if (this.onFinishEvent != null)
        {
            this.onFinishEvent();   
        }
    }
    public void OnApplicationPause(bool appState)
    {
        if (appState == true)
        {
            ChangeToNormalMode(); // ポーズされたので省電力モードを元に戻す
        }
        else
        {
            saveScreenBrightness = Valritor.PlatformUtil.Context.systemScreenBrightness;
            ChangeToLowpowerMode();  // アプリケーションに戻ったので省電力モードを有効化しておく
        }
    }
    public void Start()
    {
        if (swipeImageGameObject)
        {
            Destroy(swipeImageGameObject, this.disableSwipeImageTime);
        }

        BackupSettings();
        UpdateButteryState();
        UpdateDate();
        SetupUnlockImageToLock();

        ChangeToLowpowerMode();
        SceneManager.inst.graphicConfig.SetBatterySafeSetting();
    }
    public void Update()
    {
        UpdateScreenBrightness();
        UpdateButteryState();
        UpdateDate();
    }

    #region Drag
    private float totalDragDelta { get; set; }
    
    // タッチ開始
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    // ドラッグ中
    public void OnDrag(PointerEventData eventData)
    {
        this.totalDragDelta += eventData.delta.y;
        this.totalDragDelta = Mathf.Clamp(this.totalDragDelta,0,this.dragThreshold);

        var dragRatio = (float)this.totalDragDelta / (float)this.dragThreshold;
        this.SetupUnlockImageToUnLocking(dragRatio);
    }

    // タッチ終了
    public void OnEndDrag(PointerEventData eventData)
    {
        totalDragDelta += eventData.delta.y;
    }
    #endregion

    #region ICancelHandler
    public override bool OnBackKey()
    {
        Destroy(gameObject);
        return true;
    }
    #endregion

    #region IPointerDownHandler, IPointerUpHandler
    // ダウンを検知した
    public void OnPointerDown(PointerEventData eventData)
    {
        ChangeToNormalMode();
        SetupUnlockImageToLock();
        this.totalDragDelta = 0;
    }

    // アップを検知した
    public void OnPointerUp(PointerEventData eventData)
    {
        var dragRatio = (float)this.totalDragDelta / (float)this.dragThreshold;
        if (1 <= dragRatio)
        {
            // 離してもOK
            SetupUnlockImageToUnLock();
            OnBackKey();
        }else{
            SetupUnlockImageToLock();
        }

        ChangeToLowpowerMode();

        return;
    }

    public void OnCancel(BaseEventData eventData)
    {
        ChangeToLowpowerMode();
    }
    #endregion

    #region savemode off-on
    private void SetupUnlockImageToLock()
    {
        this.screenOffRect.sizeDelta = new Vector2(this.screenOffRect.sizeDelta.x,this.screenImageRect.rect.height*1);
        this.screenOnRect.sizeDelta = new Vector2(this.screenOnRect.sizeDelta.x,0);

        this.swipeImageRoot.anchoredPosition = new Vector2(this.swipeImageRoot.anchoredPosition.x,0);

        this.swipeImageRoot.gameObject.SetActive(false);
    }
    private void SetupUnlockImageToUnLock()
    {
        this.screenOffRect.sizeDelta = new Vector2(this.screenOffRect.sizeDelta.x,this.screenImageRect.rect.height*0);
        this.screenOnRect.sizeDelta = new Vector2(this.screenOnRect.sizeDelta.x,this.screenImageRect.rect.height*1);

        this.swipeImageRoot.anchoredPosition = new Vector2(this.swipeImageRoot.anchoredPosition.x,this.screenImageRect.rect.height);

        this.swipeImageRoot.gameObject.SetActive(true);
    }
    private void SetupUnlockImageToUnLocking(float ratio)
    {
        this.screenOffRect.sizeDelta = new Vector2(this.screenOffRect.sizeDelta.x,this.screenImageRect.rect.height*(1-ratio));
        this.screenOnRect.sizeDelta = new Vector2(this.screenOnRect.sizeDelta.x,this.screenImageRect.rect.height*ratio);

        this.swipeImageRoot.anchoredPosition = new Vector2(this.swipeImageRoot.anchoredPosition.x,this.screenImageRect.rect.height*ratio);

        this.swipeImageRoot.gameObject.SetActive(ratio > 0);
    }
    #endregion

    #region screenbrightness
    private float screenBrightnessProgressTime { get; set; }
    private bool  isCurrentDarkScreenBrightness { get; set; }
    private readonly float darkScreenBrightnessValue = 0.01f;
    private void SetDarkScreenBrightness(bool enable)
    {
        if (this.isCurrentDarkScreenBrightness == enable)
        {
            return;
        }

        if (enable)
        {
            saveScreenBrightness = Valritor.PlatformUtil.Context.systemScreenBrightness;
            Valritor.PlatformUtil.Context.screenBrightness = this.darkScreenBrightnessValue;
        }
        else
        {
            Valritor.PlatformUtil.Context.screenBrightness = saveScreenBrightness;
        }
        this.isCurrentDarkScreenBrightness = enable;
    }
    private void UpdateScreenBrightness()
    {
        if (this.isCurrentDarkScreenBrightness)
        {
            return;
        }

        this.screenBrightnessProgressTime += Time.deltaTime;
        if (this.screenBrightnessProgressTime >= this.changeToDarkScreenBrightnessTime)
        {
            this.SetDarkScreenBrightness(true);
            this.screenBrightnessProgressTime = 0;
        }
    }
    #endregion

    #region date
    System.Globalization.CultureInfo _dateCultureInfo;

    private float dateUpdateProgressTime { get; set; }
    private System.Globalization.CultureInfo dateCultureInfo
    {
        get
        {
            return this._dateCultureInfo ?? (this._dateCultureInfo = System.Globalization.CultureInfo.GetCultureInfo(Valritor.PlatformUtil.Context.GetCultureCode(Application.systemLanguage)));
        }
    }

    private void UpdateDate()
    {
        this.dateUpdateProgressTime -= Time.deltaTime;
        if (this.dateUpdateProgressTime > 0)
        {
            return;
        }

        this.dateTextLabel.text = DateTime.Now.ToString(dateCultureInfo.DateTimeFormat.FullDateTimePattern);

        this.dateUpdateProgressTime = 1;
    }
    #endregion

    #region buttery
    private float lastButteryPercent { get; set; }
    private BatteryStatus lastBatteryStatus { get; set; }
    private void UpdateButteryState()
    {

#if UNITY_EDITOR_OSX
        // OSXエディタではSystemInfo系取れない
#else
        if (this.lastButteryPercent == SystemInfo.batteryLevel && this.lastBatteryStatus == SystemInfo.batteryStatus)
        {
            // 更新しなくていいよ
            return;
        }
        this.lastButteryPercent = SystemInfo.batteryLevel;
        this.lastBatteryStatus = SystemInfo.batteryStatus;

        int intValue = (int)(this.lastButteryPercent*100); // 取れることを祈る
        if (intValue < 0)
        {
            intValue = 100;//android等の環境も考えて
        }

        var stb = new StringBuilder();
        stb.AppendFormat("{0}％",intValue);

        if(this.lastBatteryStatus == BatteryStatus.Charging || this.lastBatteryStatus == BatteryStatus.Full)
        {
            stb.AppendFormat("({0})",StringTable.GetStringTable(StringTable.TableData.BateryMenu_Title_Charging));
        }

        this.butteryTextLabel.text = stb.ToString();
        this.butteryTextLabel.SetLayoutDirty();
#endif
    }
    #endregion
}
