/*
 * Drives one player row in a time-attack join list. SetInfo fills the name, level and job labels
 * and records which object and method to notify. A click then forwards the stored player number to
 * that receiver as a Unity message. Index is only stored here for the owner's use.
 */
using UnityEngine;


public class TimeAttackJoinPlayerBar : MonoBehaviour
{
    [SerializeField]
    private UILabel NameLabel;
    [SerializeField]
    private UILabel LevelLabel;
    [SerializeField]
    private UILabel JobLabel;
    [SerializeField]
    private UILabel LevelTextLabel;

    private GameObject eventReceiver;
    private string callWhenSelected;
    private int playerNo;

    int m_Index;

    public int PlayerNo
    {
        set { playerNo = value; }
        get { return playerNo; }
    }

    public string Name
    {
        set { NameLabel.text = value; }
    }

    public int Level
    {
        set { LevelLabel.text = value.ToString(); }
    }

    public string JobName
    {
        set { JobLabel.text = value.ToString(); }
    }

    public int Index
    {
        set { m_Index = value; }
        get { return m_Index; }
    }

    public void SetInfo(GameObject in_eventReceiver, string callName, int in_playerNo, string name, int level, string job, int window_half_size)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        playerNo = in_playerNo;

        NameLabel.text = name;
        LevelLabel.text = level.ToString();
        JobLabel.text = job;
    }

    private void OnClick()
    {
        // Nothing is sent until SetInfo has supplied a receiver, a method name other than the
        // empty string and a player number of 1 or more.
        if (eventReceiver == null || callWhenSelected == string.Empty || playerNo <= 0)
            return;

        // DontRequireReceiver keeps the call silent if the receiver has no method by that name.
        eventReceiver.SendMessage(callWhenSelected, playerNo, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Tints the static level caption as well as the three data labels, so the whole row changes
    /// colour together.
    /// </summary>
    public void LabelColorSet(Color color)
    {
        NameLabel.color = color;
        LevelLabel.color = color;
        JobLabel.color = color;
        LevelTextLabel.color = color;
    }
}
