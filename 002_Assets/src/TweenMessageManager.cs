/*
 * Queues four kinds of notification popups and shows them one at a time. Callers add Info values
 * through the Add methods. Each frame, if nothing is on screen, Update picks the first non-empty
 * queue whose popup IsPermit allows, in the order apply, inspection, achievement, quest report.
 * The chosen coroutine dequeues into its now-field and creates the popup from a prefab loaded in
 * Awake. It waits until the popup is destroyed or the player logs out, then clears the field so
 * the next one can start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

public class TweenMessageManager : MonoBehaviour
{
	/// <summary>
	/// SceneType.GAMEの場合は振り分けられて生成できるが、
	/// SceneType.LOGIN、SceneType.ENTRANCEだと専用のSceneを使用しないと無限ループ状態になる
	/// その為、ApplyMessage生成用プレハブをここで保持しておき、ここから生成する
	/// </summary>
	const string APPLY_UI_PATH = "UGUI/TweenMessage/ApplyMessage";
	const string ACHIEVE_UI_PATH = "UGUI/TweenMessage/AchieveMessage";
	const string INSPECTION_UI_PATH = "UGUI/TweenMessage/InspectionMessage";
	const string QUEST_REPORTABLE_UI_PATH = "UGUI/TweenMessage/QuestReportableMessage";

	/// <summary>
	/// Key of the constant-data entry holding the inspection popup's display time.
	/// </summary>
	const string CONST_INSPECTION_MESSAGE_DISPTIME = "InspectionMessageDispTime";

	Queue<ApplyMessage.Info> messageQueue = new Queue<ApplyMessage.Info>();
	Queue<AchieveMessage.Info> achieveMessageQueue = new Queue<AchieveMessage.Info>();
	Queue<InspectionMessage.Info> inspInfoQueue = new Queue<InspectionMessage.Info>();
	Queue<QuestReportableMessage.Info> questReportableMessageQueue = new Queue<QuestReportableMessage.Info>();

	/// <summary>
	/// Each is non-null while a popup of its kind is on screen; if any one is set, Update does not
	/// create another popup of any kind.
	/// </summary>
	ApplyMessage.Info? nowDispMessage;
	AchieveMessage.Info? nowAchieveMessage;
	InspectionMessage.Info? nowInspMessage;
	QuestReportableMessage.Info? nowQuestReportableMessage;

	GameObject applyMessagePre;
	GameObject achieveMessagePre;
	GameObject inspMessagePrefab;
	GameObject questReportableMessagePrefab;

	/// <summary>
	/// Stays at its default 0 when constant data has no entry, and becomes 3 when the entry's first
	/// value does not parse.
	/// </summary>
	float inspMessageDispTime;

	static TweenMessageManager instance;
	public static TweenMessageManager Instance
	{
		get
		{
			// Unity's overloaded null test also treats a destroyed instance as missing, so a fresh
			// object with the component is created in its place.
			if (!instance)
			{
				GameObject obj = new GameObject();
				instance = obj.AddComponent<TweenMessageManager>();
			}

			return instance;
		}
	}

	void Awake()
	{
		messageQueue = new Queue<ApplyMessage.Info>();
		achieveMessageQueue = new Queue<AchieveMessage.Info>();
		inspInfoQueue = new Queue<InspectionMessage.Info>();
		questReportableMessageQueue = new Queue<QuestReportableMessage.Info>();

		applyMessagePre = (GameObject)Resources.Load(APPLY_UI_PATH);
		achieveMessagePre = (GameObject)Resources.Load(ACHIEVE_UI_PATH);
		inspMessagePrefab = (GameObject)Resources.Load(INSPECTION_UI_PATH);
		questReportableMessagePrefab = (GameObject)Resources.Load(QUEST_REPORTABLE_UI_PATH);

		ConstElement inspMsgDispTimeSetting = GlobalResources.instance.constData.Find(CONST_INSPECTION_MESSAGE_DISPTIME);
		if (inspMsgDispTimeSetting != null)
		{
			// Parses the first value with the invariant culture, so "4.5" reads as 4.5 whatever
			// the device locale and "1,000" reads as 1000.
			if (!float.TryParse(
				GlobalResources.instance.constData.Find(CONST_INSPECTION_MESSAGE_DISPTIME).value[0],
				NumberStyles.Float | NumberStyles.AllowThousands,
				CultureInfo.InvariantCulture,
				out inspMessageDispTime))
			{
				inspMessageDispTime = 3f;
			}
		}
	}

	void Update()
	{
		if (messageQueue.Count <= 0 && inspInfoQueue.Count <= 0 && achieveMessageQueue.Count <= 0 && questReportableMessageQueue.Count <= 0)
			return;

		//表示中の時には実行しない
		if (nowDispMessage != null || nowAchieveMessage != null || nowInspMessage != null || nowQuestReportableMessage != null)
			return;

		// 生成許可状態であれば生成
		if (messageQueue.Count > 0 && ApplyMessage.IsPermit())
		{
			// StartCoroutine runs the coroutine up to its first yield at once, so the now-field is
			// set before the next Update. For example, an apply message that waits while
			// ApplyMessage.IsPermit is false does not block a permitted achievement message.
			StartCoroutine(MessageCreate());
		}
		else if (inspInfoQueue.Count > 0 && InspectionMessage.IsPermit())
		{
			StartCoroutine(InspectionMessageCreate());
		}
		else if (achieveMessageQueue.Count > 0 && AchieveMessage.IsPermit())
		{
			StartCoroutine(AchievementMessageCreate());
		}
		else if (questReportableMessageQueue.Count > 0 && QuestReportableMessage.IsPermit())
        {
			StartCoroutine(QuestReportMessageCreate());
		}
	}

	/// <summary>
	/// 通知キューに追加
	/// </summary>
	public void AddMessageQueue(ApplyMessage.Info info)
	{
		//ワールドイベントは他のイベントを潰すことができる
		if (info.type != ApplyMessage.TYPE.WvW)
		{
			// Non-WvW messages are dropped only while an apply popup is showing, and then only
			// when their type matches the shown one or the same type and text is already queued;
			// with nothing shown, every message is queued.
			if (nowDispMessage != null && (nowDispMessage.Value.type == info.type || FindIsType(info)))
			{
				return;
			}
		}
		messageQueue.Enqueue(info);
	}
	
	public void AddAchieveQueue(AchieveMessage.Info info)
	{
		achieveMessageQueue.Enqueue(info);
	}

	/// <summary>
	/// インスペクションキューに追加
	/// </summary>
	public void AddInspectionQueue(int oldIndex, int newIndex)
	{
		// Notices are skipped when the scene manager disables them or when nothing changed, for
		// example 5 to 5.
		if (!SceneManager.inst.InspectionChangeNotifyEnable || oldIndex == newIndex)
			return;

		InspectionMessage.Info info = new InspectionMessage.Info();
		info.oldIndex = oldIndex;
		info.newIndex = newIndex;

		inspInfoQueue.Enqueue(info);
	}

	public void AddQuestReportQueue(QuestReportableMessage.Info info)
	{
		questReportableMessageQueue.Enqueue(info);
	}

	/// <summary>
	/// 指定したApplyMessage.Infoがキューに存在しているか判定する
	/// </summary>
	bool FindIsType(ApplyMessage.Info info)
	{
		foreach(ApplyMessage.Info msg in messageQueue)
		{
			if(msg.type == info.type && msg.message == info.message)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 通常通知UI生成
	/// </summary>
	IEnumerator MessageCreate()
	{
		// Setting the now-field before any yield keeps Update from starting a second popup.
		nowDispMessage = messageQueue.Dequeue();

		var comp = UGUI.UIUtil.CreateUI<ApplyMessage>(applyMessagePre, UGUI.CanvasManager.Layer.Notify);
		comp.SetMessage(nowDispMessage.Value);

		// Resumes once the popup object is gone, whether it closed itself on tap or was destroyed
		// on logout.
		yield return WaitUntilMessageDestroy(comp.gameObject);

		nowDispMessage = null;
	}

	/// <summary>
	/// 実績通知UI生成
	/// </summary>
	IEnumerator AchievementMessageCreate()
	{
		nowAchieveMessage = achieveMessageQueue.Dequeue();

		var comp = UGUI.UIUtil.CreateUI<AchieveMessage>(achieveMessagePre, UGUI.CanvasManager.Layer.Notify);
		comp.SetMessage(nowAchieveMessage.Value);

		yield return WaitUntilMessageDestroy(comp.gameObject);

		nowAchieveMessage = null;
	}

	/// <summary>
	/// インスペクション通知UI生成
	/// </summary>
	IEnumerator InspectionMessageCreate()
	{
		nowInspMessage = inspInfoQueue.Dequeue();

		var comp = UGUI.UIUtil.CreateUI<InspectionMessage>(inspMessagePrefab, UGUI.CanvasManager.Layer.Notify);
		// Passes the time read in Awake instead of a fixed display time.
		comp.SetMessage(nowInspMessage.Value, inspMessageDispTime);

		yield return WaitUntilMessageDestroy(comp.gameObject);

		nowInspMessage = null;
	}

	IEnumerator QuestReportMessageCreate()
	{
		nowQuestReportableMessage = questReportableMessageQueue.Dequeue();

		var comp = UGUI.UIUtil.CreateUI<QuestReportableMessage>(questReportableMessagePrefab, UGUI.CanvasManager.Layer.Notify);
		comp.SetMessage(nowQuestReportableMessage.Value);

		yield return WaitUntilMessageDestroy(comp.gameObject);

		nowQuestReportableMessage = null;
	}

	/// <summary>
	/// 通知ポップアップが破棄されるまでコルーチンで待機させる
	/// </summary>
	/// <remarks>ログアウトして画面を破棄（戻っても復活しない）したら抜ける</remarks>
	IEnumerator WaitUntilMessageDestroy(GameObject messageObj)
	{
		while (messageObj)
		{
			if (!NetManager.inst.isLogin)
			{
				// Destroy takes effect at the end of the frame, so the local reference is cleared
				// to end the loop on the next check.
				Destroy(messageObj);
				messageObj = null;
			}
			yield return null;
		}
	}
}
