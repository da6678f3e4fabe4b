/*
 * Shows the voice chat settings panel and edits SceneManager.inst.voiceChatConfig directly,
 * covering receive on/off, send on/off and receive volume. Create builds the prefab under "UI Root
 * (2D)" and keeps an optional close callback. Awake wires up the button clicks, the slider handler
 * and focus. Start fills in the localized text and shows the current settings. Each change takes
 * effect in the config at once, and Close saves it. Receive and send are linked: muting receive
 * forces send off, and send cannot be switched on while receive is muted.
 */
using System;

using UnityEngine;

public class VoiceChatWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_ReceiveLabel;

    [SerializeField]
    private UILabel m_recieiveOnOffButtonLabel;

    [SerializeField]
    private UILabel m_ReceiveVolumeLabel;

    [SerializeField]
    private UISlider m_voiceChatSlider;

    [SerializeField]
    private UILabel m_SendLabel;

    [SerializeField]
    private UILabel m_sendOnOffButtonLabel;

    [SerializeField]
    private UILabel m_OkButtonLabel;

    private Action OnCloseCallback;

    public static VoiceChatWindow Create(Action callback = null)
    {
        // The close callback is stored after the window is created, so it is only used later, when
        // the window closes.
        var win = CommonApiBase.CreateUi("UI Root (2D)", "ui/VoiceChat/VoiceChatWindow").GetComponent<VoiceChatWindow>();
        win.OnCloseCallback = callback;
        return win;
    }

    protected override void Awake()
    {
        base.Awake();
        this.SetFocus();
        this.m_recieiveOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        // The slider calls OnVoiceChatSliderChange on this object by name, so renaming that method
        // stops the volume from updating.
        this.m_voiceChatSlider.eventReceiver = this.gameObject;
        this.m_voiceChatSlider.functionName = "OnVoiceChatSliderChange";
        this.m_sendOnOffButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    }

    private void Start()
    {
        this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WINDOW_TITLE);
        this.m_ReceiveLabel.text = StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WINDOW_RECEIVE);
        this.m_ReceiveVolumeLabel.text = StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WINDOW_RECEIVE_VOLUME);
        this.m_SendLabel.text = StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WINDOW_SEND);
        this.m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_4005_06);
        // The receive label shows the opposite of isMuteVoiceChat, so "ON" means not muted.
        this.SetLabelOnOff(m_recieiveOnOffButtonLabel, !SceneManager.inst.voiceChatConfig.isMuteVoiceChat);
        this.SetLabelOnOff(m_sendOnOffButtonLabel, SceneManager.inst.voiceChatConfig.isSendVoiceChat);
        this.m_voiceChatSlider.sliderValue = SceneManager.inst.voiceChatConfig.voiceChatVolume;
        // A stored volume of 1.0 or more is shown as 0.99. For example, 1.0 is shown as 0.99 and
        // 0.5 stays at 0.5.
        if (1.0f <= this.m_voiceChatSlider.sliderValue)
        {
            this.m_voiceChatSlider.sliderValue = 0.99f;
        }
    }

    public void SetFocus()
    {
        // The cursor moves in this order: receive toggle, volume slider, send toggle, OK button.
        var comp = new System.Collections.Generic.List<GameObject>();
        comp.Add(this.m_recieiveOnOffButtonLabel.transform.parent.gameObject);
        comp.Add(this.m_voiceChatSlider.gameObject);
        comp.Add(this.m_sendOnOffButtonLabel.transform.parent.gameObject);
        comp.Add(this.m_OkButtonLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(comp.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    private void SetLabelOnOff(UILabel label, bool isOn)
    {
        if (isOn)
        {
            label.text = StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WINDOW_ON);
        }
        else
        {
            label.text = StringTable.GetStringTable(StringTable.TableData.VOICE_CHAT_WINDOW_OFF);
        }
    }

    private void ClickReceiveOnOffButton()
    {
        // Flips the mute flag and redraws the label, which again shows the opposite of the mute
        // flag.
        SceneManager.inst.voiceChatConfig.isMuteVoiceChat = !SceneManager.inst.voiceChatConfig.isMuteVoiceChat;
        this.SetLabelOnOff(this.m_recieiveOnOffButtonLabel, !SceneManager.inst.voiceChatConfig.isMuteVoiceChat);

        // Turning receive back on does not turn send back on. The user has to switch send on
        // again.
        if (SceneManager.inst.voiceChatConfig.isMuteVoiceChat)
        {
            SceneManager.inst.voiceChatConfig.isSendVoiceChat = false;     // 受信OFFの時は送信が不可になるので注意.
            this.SetLabelOnOff(this.m_sendOnOffButtonLabel, SceneManager.inst.voiceChatConfig.isSendVoiceChat);
        }
    }

    private void OnVoiceChatSliderChange()
    {
        // Rounds the volume to a whole percent. For example, 0.456 becomes 46 and is stored as
        // 0.46.
        int stepValue = Mathf.RoundToInt(this.m_voiceChatSlider.sliderValue * 100);
        SceneManager.inst.voiceChatConfig.voiceChatVolume = stepValue * 0.01f;
    }

    private void ClickSendOnOffButton()
    {
        // While receive is muted, the send button does nothing and the label keeps showing off.
        if (SceneManager.inst.voiceChatConfig.isMuteVoiceChat)
        {
            return;     // 受信OFFの時は送信不可になるので注意.
        }

        if (SceneManager.inst.voiceChatConfig.isSendVoiceChat)
        {
            SceneManager.inst.voiceChatConfig.isSendVoiceChat = false;
            this.SetLabelOnOff(this.m_sendOnOffButtonLabel, SceneManager.inst.voiceChatConfig.isSendVoiceChat);
        }
        else
        {
            // Switching send on needs confirmation. Only a yes answer sets the flag and updates
            // the label, so declining leaves send off.
            SceneManager.inst.voiceChatConfig.CheckSendWarning((isYes) =>
            {
                if (isYes)
                {
                    SceneManager.inst.voiceChatConfig.isSendVoiceChat = true;
                    this.SetLabelOnOff(this.m_sendOnOffButtonLabel, SceneManager.inst.voiceChatConfig.isSendVoiceChat);
                }
            });
        }
    }

    private void Close()
    {
        // Saving first keeps every change made in the window. Unity's Destroy takes effect at the
        // end of the frame, so the callback below still runs.
        SceneManager.inst.voiceChatConfig.Save();
        Destroy(this.gameObject);

        if (this.OnCloseCallback != null)
        {
            this.OnCloseCallback();
        }
    }
    
    public override void OnChildClick(GameObject component)
    {
        // The cases must match the child GameObject names exactly. Any other name is ignored.
        switch (component.name)
        {
            case "ReceiveOnOffButton":
                this.ClickReceiveOnOffButton();
                break;

            case "SendOnOffButton":
                this.ClickSendOnOffButton();
                break;

            case "OkButton":
                this.Close();
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key works like OK: changes are kept and saved, because there is no cancel path.
        this.Close();
    }
}
