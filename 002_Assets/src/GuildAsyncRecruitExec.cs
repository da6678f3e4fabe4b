/*
 * Runs the guild recruitment window, which either posts a new member recruitment or cancels the
 * one already stored on the server. Start fills the policy pull-down and then runs DisplayUpdate,
 * which loads the guild info, the member count, the master's name and any stored recruitment. If a
 * stored recruitment exists, DisplayUpdate locks the inputs and RecruitEnter cancels it. Otherwise
 * RecruitEnter sends the level range, policy and filtered message the user entered. The level,
 * policy and message fields are shared by DisplayUpdate, the submit handler and RecruitEnter; each
 * path that closes the window first reports a GuildManager.Result through the callback given to
 * Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class GuildAsyncRecruitExec : UiPanelControl
{
	/// <summary>
	/// Recruitment settings delivered by the GetGuildRecruitStart callback; DisplayUpdate copies
	/// minLv, maxLv, message and policy into the window's fields.
	/// </summary>
	public struct RecruitData
	{
		public byte amount;

		public short minLv;

		public short maxLv;

		public string message;

		public int policy;

		public RecruitData(byte _amount, short _minLv, short _maxLv, string _message, int _policy)
		{
			this.amount = _amount;
			this.minLv = _minLv;
			this.maxLv = _maxLv;
			this.message = _message;
			this.policy = _policy;
		}
	}

	[SerializeField]
	private UILabel GuildNameLabel;

	[SerializeField]
	private UILabel GuildMasterLabel;

	[SerializeField]
	private UILabel GuildRankLabel;

	[SerializeField]
	private UILabel MemberNumLabel;

	[SerializeField]
	private UILabel GuildInspectionLabel;

	[SerializeField]
	private InputCheck m_limitMinInput;

	[SerializeField]
	private InputCheck m_limitMaxInput;

	[SerializeField]
	private PullDownListButton m_GuildPolicyPullDownListButton;

	[SerializeField]
	private UIButton m_GuildPolicyPullDownListStartButton;

	[SerializeField]
	private InputCheck messageInput;

	[SerializeField]
	private GameObject EnterButton;

	private short minLv;

	private short maxLv;

	private string message;

	/// <summary>
	/// True when DisplayUpdate found a stored recruitment (maxLv above zero); it makes RecruitEnter
	/// cancel instead of post.
	/// </summary>
	private bool recruitState;

	/// <summary>
	/// Null until the pull-down selection or DisplayUpdate assigns it; it is passed as-is to
	/// SetGuildRecruitStart.
	/// </summary>
	private int? policy;

	/// <summary>
	/// Member cap, replaced in DisplayUpdate by the default cap plus any member-extension skill
	/// effect.
	/// </summary>
	private int MemberMaxCount = 10;

	private int memberNum;

	/// <summary>
	/// Set by Create and invoked on every close path, so it must be assigned before any button is
	/// handled.
	/// </summary>
	private Action<GuildManager.Result> result;

	[SerializeField]
	private UILabel RecruitGuildMasterLabel;

	[SerializeField]
	private UILabel RecruitGuildRankLabel;

	[SerializeField]
	private UILabel RecruitMemberNumLabel;

	[SerializeField]
	private UILabel RecruitGuildInspectionLabel;

	[SerializeField]
	private UILabel RecruitLvLabel;

	[SerializeField]
	private UILabel RecruitPolicyLabel;

	[SerializeField]
	private UILabel RecruitCommentLabel;

	[SerializeField]
	private UILabel EnterButtonLabel;

	[SerializeField]
	private UILabel CloseButtonLabel;

	private UIFocusableComponent m_FocusCom;

	public static GuildAsyncRecruitExec Create(Action<GuildManager.Result> res)
	{
		GuildAsyncRecruitExec component = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildAsyncRecruitWindow").GetComponent<GuildAsyncRecruitExec>();
		component.result = res;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		SetTexts();
	}

	private void SetTexts()
	{
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BUTTON_CLOSE);
		RecruitGuildMasterLabel.text = StringTable.GetStringTable(StringTable.TableData.UNKNOW);
		RecruitGuildRankLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_INFO_LEVEL);
		RecruitMemberNumLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_PURPOSE_003);
		RecruitGuildInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_NOW_INSPECTION);
		RecruitLvLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_002);
		RecruitPolicyLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_PURPOSE_001);
		RecruitCommentLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_003);
		EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_004);
		messageInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_009);
		// Pre-fills the maximum level with the cap from the maximum reincarnation count;
		// DisplayUpdate writes this field again after loading.
		m_limitMaxInput.text = ReincarnationUtilBase.GetMaxLevelFromReinCountMax().ToString();
	}

	/// <summary>
	/// The pull-down must be initialised before DisplayUpdate, because DisplayUpdate may call
	/// SelectBar on it; focus is set only after the load finishes.
	/// </summary>
	private IEnumerator Start()
	{
		List<string> guildPolicyList = new List<string>(GuildUtil.GetGuildPolicyList());
		// Maps the chosen label text back to its policy index.
		m_GuildPolicyPullDownListButton.Init(guildPolicyList, delegate(string selLabelText)
		{
			policy = GuildUtil.GetGuildPolicyIndex(selLabelText);
		});
		yield return DisplayUpdate();
		SetFocus();
	}

	private IEnumerator DisplayUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		GuildInfo guildInfo = default(GuildInfo);
		yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] member)
		{
			guildInfo = info;
			// Looks up guild skill entry 2 at the guild's extend_member_lv. With DefaultMemberMax
			// 10 and an effect_value of 5, the cap becomes 15.
			GuildSkillElement extendSkill = GlobalResources.instance.guildSkillData.find(2, (byte)info.extend_member_lv);
			if (extendSkill != null)
			{
				MemberMaxCount = GuildManager.DefaultMemberMax + extendSkill.effect_value;
			}
			else
			{
				MemberMaxCount = GuildManager.DefaultMemberMax;
			}
			memberNum = member.Length;
		}, 0, true, false, true);
		GuildNameLabel.text = guildInfo.name;
		// The master's profile is requested only for an enabled guild; a disabled guild shows the
		// dissolution name and an empty master.
		if (guildInfo.enable)
		{
			yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
			{
				GuildMasterLabel.text = prof.character_name;
			}, guildInfo.leader_no);
		}
		else
		{
			guildInfo.name = StringTable.GetStringTable(StringTable.TableData.GUILD_DISOLUTION_NAME);
			GuildNameLabel.text = guildInfo.name;
			GuildMasterLabel.text = string.Empty;
		}
		GuildRankLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_INFO_LEVEL_001), guildInfo.lv.ToString());
		// Shown as count over cap, e.g. "7/15".
		MemberNumLabel.text = $"{memberNum}/{MemberMaxCount}";
		yield return CommonApi.GetGuildRecruitStart(delegate(RecruitData in_recruitData)
		{
			minLv = in_recruitData.minLv;
			maxLv = in_recruitData.maxLv;
			message = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(in_recruitData.message);
			policy = in_recruitData.policy;
		});
		GuildInspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(guildInfo.guild_inspection, false);
		// A non-positive maxLv means no recruitment is stored, so the defaults are range 1 to the
		// cap, policy 0 and the placeholder text.
		if (maxLv <= 0)
		{
			recruitState = false;
			minLv = 1;
			maxLv = (short)ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
			m_limitMaxInput.text = maxLv.ToString();
			policy = 0;
			messageInput.defaultText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_005);
		}
		else
		{
			// A stored recruitment is shown read-only: the colliders and the message input are
			// disabled, and the enter label changes so that the button acts as cancel.
			m_limitMinInput.text = minLv.ToString();
			m_limitMaxInput.text = maxLv.ToString();
			// Falls back to the first policy entry when policy is null.
			int num2 = 0;
			if (policy.HasValue)
			{
				num2 = policy.Value;
			}
			m_GuildPolicyPullDownListButton.SelectBar(GuildUtil.GetGuildPolicyList()[num2]);
			messageInput.text = message;
			m_limitMinInput.GetComponent<Collider>().enabled = false;
			m_limitMaxInput.GetComponent<Collider>().enabled = false;
			m_GuildPolicyPullDownListStartButton.gameObject.GetComponent<Collider>().enabled = false;
			messageInput.enabled = false;
			EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_006);
			recruitState = true;
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	public IEnumerator RecruitEnter()
	{
		string okTitle = string.Empty;
		string okText = string.Empty;
		if (recruitState)
		{
			CommonUtilBase.CreateConnectDialog();
			// Starts as NO_NETWORK so that a callback that never fires is reported as a failure.
			ServerApiResult s_result = ServerApiResult.NO_NETWORK;
			yield return CommonApi.CancelGuildRecruitStart(delegate(ServerApiResult obj)
			{
				s_result = obj;
			});
			CommonUtilBase.DeleteConnectDialog();
			// ALREADY_COMPLETED is treated as a successful cancel; any other result shows the
			// not-complete message.
			if (s_result == ServerApiResult.ALREADY_COMPLETED)
			{
				okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_COMPLETE_TITLE);
				okText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_COMPLETE);
			}
			else
			{
				okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_NOT_COMPLETE_TITLE);
				okText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_NOT_COMPLETE);
			}
			// The window is hidden while the OK dialog is open; dismissing the dialog reports
			// Close and destroys the window.
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			OkWindowExec.Create(delegate
			{
				result(GuildManager.Result.Close);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}, okTitle, okText);
			yield break;
		}
		// A full guild sends no request; after OK the window is shown again and reloaded through
		// DisplayUpdate.
		if (memberNum >= MemberMaxCount)
		{
			okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_COMPLETE_TITLE);
			okText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_MEMBER_FULL);
			CommonUtilBase.SetActiveRecursively(base.gameObject, false);
			OkWindowExec.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				StartCoroutine(DisplayUpdate());
			}, okTitle, okText);
			yield break;
		}
		ServerApiResult s_result2 = ServerApiResult.NO_NETWORK;
		// Rebuilds the message from the input's displayed text before sending.
		message = GetAdjustedMessageText(messageInput);
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.SetGuildRecruitStart(delegate(ServerApiResult obj)
		{
			s_result2 = obj;
		}, (byte)(MemberMaxCount - memberNum), minLv, maxLv, message, policy);
		CommonUtilBase.DeleteConnectDialog();
		if (s_result2 == ServerApiResult.ALREADY_COMPLETED)
		{
			okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_SUCCESS_TITLE);
			okText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_COMPLETE_001) + "\n" + StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_COMPLETE_002);
		}
		else if (s_result2 == ServerApiResult.JOIN_GUILD)
		{
			okTitle = StringTable.GetStringTable(StringTable.TableData.ERROR);
			okText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_CANCELED);
		}
		else
		{
			okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_COMPLETE_TITLE);
			okText = StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_COMPLETE_ERROR);
		}
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		OkWindowExec.Create(delegate
		{
			result(GuildManager.Result.Close);
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}, okTitle, okText);
	}

	/// <summary>
	/// Takes the label's processed text and removes line breaks that wrapping added and the typed
	/// text lacks, then applies NG-word replacement and invalid-character replacement. Empty input
	/// returns an empty string.
	/// </summary>
	private string GetAdjustedMessageText(InputCheck messageInputCheck)
	{
		if (string.IsNullOrEmpty(messageInputCheck.text.ToString()))
		{
			return string.Empty;
		}
		StringBuilder stringBuilder = new StringBuilder(messageInputCheck.label.processedText);
		int length = stringBuilder.Length;
		// Literal backslash-n sequences in the typed text count as real line breaks during the
		// comparison.
		StringBuilder stringBuilder2 = new StringBuilder(messageInputCheck.text.Replace("\\n", "\n"));
		int length2 = stringBuilder2.Length;
		if (stringBuilder != stringBuilder2)
		{
			int num = 0;
			// Walks both strings by index. Typed "ab cd" displayed as "ab\ncd" gets its newline
			// replaced by the space, and the index then advances past it. Typed "abcd" displayed
			// as "ab\ncd" loses the newline, and the shorter length is checked again at the same
			// index.
			while (length >= num + 1 && length2 >= num + 1)
			{
				if (stringBuilder[num] == '\n' && stringBuilder2[num] != '\n')
				{
					stringBuilder = stringBuilder.Remove(num, 1);
					if (stringBuilder2[num].ToString() == " ")
					{
						stringBuilder = stringBuilder.Insert(num, " ");
					}
					else
					{
						length--;
					}
				}
				else
				{
					num++;
				}
			}
		}
		// NG words are replaced before invalid characters.
		string s = stringBuilder.ToString();
		s = CommonUtilBase.ReplaceInvalidChars_ExcNewLine(GlobalResources.instance.wordNGChatData.changeString(s));
		return s;
	}

	/// <summary>
	/// Runs the click as a coroutine so that RecruitEnter can yield on its server calls.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			// Closing reports Back, not Close, so the caller shows its own window again.
			if (name == "CloseButton")
			{
				result(GuildManager.Result.Back);
				UnityEngine.Object.DestroyImmediate(base.gameObject);
				yield break;
			}
			if (name == "EnterButton")
			{
				yield return RecruitEnter();
			}
		}
	}

	/// <summary>
	/// Submitted values are kept consistent: the message is NG-filtered, and the levels are parsed
	/// with bounds 1 and the cap and written back to the inputs.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		switch (component.name)
		{
		case "MessageInput":
			message = GlobalResources.instance.wordNGChatData.changeString(messageInput.text);
			messageInput.text = message;
			break;
		case "LimitMinLvInput":
			minLv = (short)CommonUtilBase.StringToInt(1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_limitMinInput.text);
			// Keeps min at or below max: with maxLv 50, submitting 60 leaves minLv at 50.
			if (minLv > maxLv)
			{
				minLv = maxLv;
			}
			m_limitMinInput.text = minLv.ToString();
			break;
		case "LimitMaxLvInput":
			maxLv = (short)CommonUtilBase.StringToInt(1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), m_limitMaxInput.text);
			// Keeps max at or above min: with minLv 30, submitting 20 sets maxLv to 30.
			if (maxLv < minLv)
			{
				maxLv = minLv;
			}
			m_limitMaxInput.text = maxLv.ToString();
			break;
		}
	}

	public override void OnBackKey()
	{
		result(GuildManager.Result.Back);
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, base.gameObject);
	}

	/// <summary>
	/// The focus order is the pull-down entries, the min and max inputs, Close, the message and
	/// Enter.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_GuildPolicyPullDownListButton.GetFocusObjList());
		list.Add(m_limitMinInput.gameObject);
		list.Add(m_limitMaxInput.gameObject);
		list.Add(base.transform.Find("CloseButton").gameObject);
		list.Add(messageInput.gameObject);
		list.Add(EnterButton);
		return list;
	}
}
