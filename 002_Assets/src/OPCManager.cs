/*
 * Tracks the other players' characters shown in the field and decides each second which of them
 * are drawn. AddNewOPC clones a hidden template object per seat, reusing any avatar display cached
 * for that seat by AddAvatarInfoTemp, and puts the controller in opcList. Update drops characters
 * outside the local player's receive radius, calls UpdateExistOPCIdList and CreateDrawOPCList
 * about once a second, and expires cached avatars. CreateDrawOPCList first calls CheckPvField,
 * which picks between the PvP limits and the graphics-config limits, then switches rendering on
 * for the nearest characters within budget and off for the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

public class OPCManager : MonoBehaviour, IEnumerable<FieldPlayerController>
{
	/// <summary>
	/// Avatar display cached for a seat before its character exists; entries expire in Update 30
	/// seconds after creation unless AddNewOPC consumes them first.
	/// </summary>
	private struct AvatarInfo
	{
		public SeatNo seatId;

		public AvatarDisplay disp;

		public float available;

		public AvatarInfo(SeatNo seatId, AvatarDisplay disp)
		{
			this.seatId = seatId;
			this.disp = disp;
			available = Time.time + 30f;
		}
	}

	public class UpdateEvent : UnityEvent<FieldPlayerController>
	{
	}

	private enum DrawDistance
	{
		SHORT = 20,
		MIDDLE = 30,
		LONG = 0x28
	}

	private enum DrawPersonNum
	{
		LOW = 0,
		MIDDLE = 10,
		HIGH = 20
	}

	/// <summary>
	/// Set in Awake; the last instance to wake replaces any earlier one.
	/// </summary>
	public static OPCManager inst;

	private List<FieldPlayerController> opcList;

	private Transform m_playerTrans;

	private GameConstants.TeamType m_playerType;

	private bool m_isPvpField;

	/// <summary>
	/// Character budget on PvP fields, overwritten in Awake by the MaxPvpPersonNum constant when
	/// that constant exists.
	/// </summary>
	private int MAX_PVP_PERSON_NUM = 20;

	/// <summary>
	/// Draw radius on PvP fields, overwritten in Awake by MaxPvpDistance, parsed with the invariant
	/// culture so a decimal point reads the same in every locale.
	/// </summary>
	public float MAX_PVP_DRAW_DISTANCE = 40f;

	/// <summary>
	/// Inactive template created on the first CreateOPC and cloned for every later character.
	/// </summary>
	private GameObject originFieldPlayer;

	private List<AvatarInfo> avaInfoTemp;

	private bool visible = true;

	private float opcExistUpdateWaitTime = 1f;

	/// <summary>
	/// Time.time of the last UpdateExistOPCIdList; Update waits opcExistUpdateWaitTime seconds past
	/// it before refreshing again.
	/// </summary>
	private float opcExistUpdateWaitStartTime;

	private UpdateEvent _onAdd = new UpdateEvent();

	public List<FieldPlayerController> GetOpcs()
	{
		return opcList;
	}

	public bool IsPvpField => m_isPvpField;

	/// <summary>
	/// Setting this re-runs CreateDrawOPCList at once; false makes it treat the character budget as
	/// zero.
	/// </summary>
	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
			CreateDrawOPCList();
		}
	}

	public virtual UpdateEvent onAdd => _onAdd;

	private void Awake()
	{
		inst = this;
		opcList = new List<FieldPlayerController>();
		avaInfoTemp = new List<AvatarInfo>();
		// Falls back to the scene object named MyPlayer when no PlayerController exists yet; this
		// transform is the origin for every distance check.
		m_playerTrans = ((!(PlayerController.inst != null)) ? GameObject.Find("MyPlayer").transform : PlayerController.inst.transform);
		ConstElement constElement = GlobalResources.instance.constData.Find("MaxPvpPersonNum");
		if (constElement != null)
		{
			MAX_PVP_PERSON_NUM = int.Parse(constElement.value[0]);
		}

		constElement = GlobalResources.instance.constData.Find("MaxPvpDistance");
		if (constElement != null)
		{
			MAX_PVP_DRAW_DISTANCE = float.Parse(constElement.value[0], CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Returns true only when the player is blacklisted and the field setting hides blacklisted
	/// players; the out flag reports membership alone.
	/// </summary>
	public bool CheckAddBlackListRegist(int playerNo, out bool isBlackListRegist)
	{
		isBlackListRegist = BlackListManager.Contains(playerNo);
		if (isBlackListRegist && BlackListManager.isBackListUndispField)
		{
			return true;
		}

		return false;
	}

	public FieldPlayerController AddNewOPC(ref SeatNo seatId, GameConstants.PlayerType plType, ref Vector3 pos, ref int plNo, ref string plName, int guildNo, ref int alliNo)
	{
		FieldPlayerController fieldPlayerController = CreateOPC(seatId, pos);
		AvatarDisplay disp = null;
		// A cached display for this seat is handed to InitOPC and removed from the cache; without
		// one, InitOPC gets null.
		int avatarInfoTempIndex = GetAvatarInfoTempIndex(seatId);
		if (avatarInfoTempIndex >= 0)
		{
			disp = avaInfoTemp[avatarInfoTempIndex].disp;
			RemoveAvatarInfoTemp(seatId);
		}

		fieldPlayerController.InitOPC(disp, plType, plNo, plName, guildNo, alliNo);
		AddOPC(fieldPlayerController);
		return fieldPlayerController;
	}

	private FieldPlayerController CreateOPC(SeatNo seatId, Vector3 pos)
	{
		// Components are disabled on the template so the template itself never runs them; each
		// clone switches them back on.
		if (originFieldPlayer == null)
		{
			originFieldPlayer = new GameObject("OPCorigin");
			originFieldPlayer.SetActive(false);
			FieldPlayerController fieldPlayerController = originFieldPlayer.AddComponent<FieldPlayerController>();
			fieldPlayerController.enabled = false;
			FieldPlayer fieldPlayer = originFieldPlayer.AddComponent<FieldPlayer>();
			fieldPlayer.enabled = false;
			CharacterController characterController = originFieldPlayer.AddComponent<CharacterController>();
			characterController.height = 2.2f;
			characterController.radius = 0.5f;
			characterController.slopeLimit = 89f;
			characterController.stepOffset = 0.3f;
			characterController.center = new Vector3(0f, 1.1f, 0f);
			characterController.enabled = false;
		}

		GameObject gameObject = UnityEngine.Object.Instantiate(originFieldPlayer);
		gameObject.SetActive(value: true);
		gameObject.name = "PC" + seatId;
		// Ground height is corrected before positioning so the clone does not appear below or
		// above the floor.
		CommonUtilBase.AdjustHeight(ref pos, GameConstants.GROUND_ADJUST_Y);
		gameObject.transform.position = pos;
		FieldPlayerController component = gameObject.GetComponent<FieldPlayerController>();
		component.enabled = true;
		component.seatId = seatId;
		CharacterController component2 = gameObject.GetComponent<CharacterController>();
		component2.enabled = true;
		return component;
	}

	private void AddOPC(FieldPlayerController opcObject)
	{
		opcList.Add(opcObject);
	}

	public GameObject GetOPC(int idx)
	{
		return opcList[idx].gameObject;
	}

	public FieldPlayerController GetOPCCtrl(int idx)
	{
		return opcList[idx];
	}

	public int GetOPCCount()
	{
		return opcList.Count;
	}

	/// <summary>
	/// Linear search returning the first match, or null when no character has the seat.
	/// </summary>
	public FieldPlayerController GetOPCBySeatId(SeatNo seatId)
	{
		for (int i = 0; i < opcList.Count; i++)
		{
			if (opcList[i].seatId == seatId)
			{
				return opcList[i];
			}
		}

		return null;
	}

	public FieldPlayerController GetOPCByPlayerNo(int playerNo)
	{
		foreach (FieldPlayerController opc in opcList)
		{
			if (opc.fieldPlayer.playerNo == playerNo)
			{
				return opc;
			}
		}

		return null;
	}

	public FieldPlayerController GetOPCByPlayerName(string name)
	{
		foreach (FieldPlayerController opc in opcList)
		{
			if (opc.fieldPlayer.playerName == name)
			{
				return opc;
			}
		}

		return null;
	}

	/// <summary>
	/// Yields straight from opcList, so the list must not be changed while a foreach over this
	/// manager is running.
	/// </summary>
	public IEnumerator<FieldPlayerController> GetEnumerator()
	{
		foreach (FieldPlayerController opc in opcList)
		{
			yield return opc;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public List<FieldPlayerController> GetOPCList()
	{
		return opcList;
	}

	private void Update()
	{
		if (null == PlayerController.inst)
		{
			return;
		}
		// When the radius is set, characters whose squared distance exceeds
		// sqr_xxxx_recieve_radius are destroyed; the loop runs backwards so removals do not skip
		// entries.
		float? xxxx_recieve_radius = PlayerController.inst.xxxx_recieve_radius;
		if (xxxx_recieve_radius.HasValue)
		{
			for (int i = opcList.Count - 1; i >= 0; i--)
			{
				FieldPlayerController fieldPlayerController = opcList[i];
				if (fieldPlayerController != null && (fieldPlayerController.transform.position - PlayerController.inst.transform.position).sqrMagnitude > PlayerController.inst.sqr_xxxx_recieve_radius)
				{
					Remove(fieldPlayerController);
				}
			}
		}

		if (Time.time > opcExistUpdateWaitStartTime + opcExistUpdateWaitTime)
		{
			// The local team type is cached here for IsSpectator.
			m_playerType = PlayerController.inst.fieldPlayer.teamType;
			UpdateExistOPCIdList();
			CreateDrawOPCList();
		}

		// Backward walk so RemoveAt keeps the remaining indexes valid.
		for (int j = avaInfoTemp.Count - 1; j >= 0; j--)
		{
			if (avaInfoTemp[j].available <= Time.time)
			{
				avaInfoTemp.RemoveAt(j);
			}
		}
	}

	/// <summary>
	/// Also resets the one-second timer, so a direct call postpones Update's next refresh.
	/// Destroyed controllers compare equal to null and are only dropped from the list; dead but
	/// existing ones are destroyed through Remove.
	/// </summary>
	public void UpdateExistOPCIdList()
	{
		opcExistUpdateWaitStartTime = Time.time;
		for (int i = opcList.Count - 1; i >= 0; i--)
		{
			FieldPlayerController fieldPlayerController = opcList[i];
			if (fieldPlayerController == null)
			{
				opcList.RemoveAt(i);
			}
			else if (!fieldPlayerController.IsAlive())
			{
				Remove(fieldPlayerController);
			}
		}
	}

	/// <summary>
	/// Clears the seat's cached avatar, then removes and destroys the character.
	/// </summary>
	public void Remove(FieldPlayerController opcObj)
	{
		FieldPlayerController fieldPlayerController = opcObj;
		RemoveAvatarInfoTemp(fieldPlayerController.seatId);
		opcList.Remove(opcObj);
		UnityEngine.Object.Destroy(opcObj.gameObject);
	}

	/// <summary>
	/// Destroys every character and empties the list; the avatar cache is left as is.
	/// </summary>
	public void Reset()
	{
		for (int i = opcList.Count - 1; i >= 0; i--)
		{
			FieldPlayerController fieldPlayerController = opcList[i];
			if (fieldPlayerController != null)
			{
				UnityEngine.Object.Destroy(fieldPlayerController.gameObject);
			}

			opcList.RemoveAt(i);
		}
	}

	/// <summary>
	/// Keeps the first display for a seat; later calls for the same seat are ignored until that
	/// entry expires or is consumed.
	/// </summary>
	public void AddAvatarInfoTemp(SeatNo seatId, AvatarDisplay ava)
	{
		if (GetAvatarInfoTempIndex(seatId) < 0)
		{
			avaInfoTemp.Add(new AvatarInfo(seatId, ava));
		}
	}

	private void RemoveAvatarInfoTemp(SeatNo seatId)
	{
		for (int i = avaInfoTemp.Count - 1; i >= 0; i--)
		{
			if (avaInfoTemp[i].seatId == seatId)
			{
				avaInfoTemp.RemoveAt(i);
			}
		}
	}

	private int GetAvatarInfoTempIndex(SeatNo seatId)
	{
		for (int i = 0; i < avaInfoTemp.Count; i++)
		{
			if (avaInfoTemp[i].seatId == seatId)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Non-PvP radii: Long 40, Middle 30, anything else 20. m_isPvpField is only as current as the
	/// last CheckPvField call.
	/// </summary>
	public float GetDrawDist()
	{
		if (m_isPvpField)
		{
			return MAX_PVP_DRAW_DISTANCE;
		}
		switch (SceneManager.inst.graphicConfig.drawDistance)
		{
		case Config.GraphicConfig.DrawDistanceType.Long:
			return 40f;
		case Config.GraphicConfig.DrawDistanceType.Middle:
			return 30f;
		default:
			return 20f;
		}
	}

	/// <summary>
	/// Non-PvP budgets: High 20, Middle 10, anything else 0, and 0 makes CreateDrawOPCList hide all
	/// but party members and event staff.
	/// </summary>
	public int GetDrawPersonNum()
	{
		if (m_isPvpField)
		{
			return MAX_PVP_PERSON_NUM;
		}
		switch (SceneManager.inst.graphicConfig.drawNum)
		{
		case Config.GraphicConfig.DrawNumType.High:
			return 20;
		case Config.GraphicConfig.DrawNumType.Middle:
			return 10;
		default:
			return 0;
		}
	}

	private void CreateDrawOPCList()
	{
		CheckPvField();
		float drawDist = GetDrawDist();
		int drawPersonNum = GetDrawPersonNum();
		if (FirstLoginPleaseTouch.inst != null || !Visible)
		{
			drawPersonNum = 0;
		}

		// With no budget, party members and event staff are forced visible and every other
		// character that renders is hidden, skipping the distance sort.
		if (drawPersonNum == 0)
		{
			for (int i = 0; i < opcList.Count; i++)
			{
				if ((PartyManager.inst != null && PartyManager.inst.IsPartyMemberBySeatId(opcList[i].seatId)) || opcList[i].EventstaffType != GameConstants.PlayerEventStaffType.NONE)
				{
					CommonUtilBase.RenderChange(opcList[i].gameObject, visible: true);
					opcList[i].isRendering = true;
					if (opcList[i].PetCtrl != null)
					{
						opcList[i].PetCtrl.IsVisible = true;
					}
				}
				else if (opcList[i].isRendering || opcList[i].IsModelRender)
				{
					CommonUtilBase.RenderChange(opcList[i].gameObject, visible: false);
					opcList[i].isRendering = false;
					if (opcList[i].PetCtrl != null)
					{
						opcList[i].PetCtrl.IsVisible = false;
					}
				}
			}

			return;
		}
		// Nearest first, so the budget is spent on the closest characters.
		opcList.Sort(CompareDistance);
		int drawCount = 0;
		for (int j = 0; j < opcList.Count; j++)
		{
			Vector3 vector = m_playerTrans.position - opcList[j].transform.position;
			// Event staff are always drawn and still use up budget. Example: budget 10, radius 30,
			// character 25 away gives 625 <= 900, so it is drawn if fewer than 10 have been
			// counted before it.
			if (opcList[j].EventstaffType != GameConstants.PlayerEventStaffType.NONE || (drawCount < drawPersonNum && vector.sqrMagnitude <= drawDist * drawDist))
			{
				// Characters already rendering, or marked isHiding, are counted but not touched
				// again.
				if (!opcList[j].isRendering && !opcList[j].isHiding)
				{
					CommonUtilBase.RenderChange(opcList[j].gameObject, visible: true);
					opcList[j].isRendering = true;
					if (opcList[j].PetCtrl != null)
					{
						opcList[j].PetCtrl.IsVisible = true;
					}
					// A character mid-emotion with its weapon drawn has the weapon display turned
					// off when it reappears.
					if (!opcList[j].IsSheathe() && opcList[j].getIsEmotioning())
					{
						opcList[j].WeaponDispChange(enable: false);
					}
				}

				drawCount++;
			}
			else if (opcList[j].isRendering || opcList[j].IsModelRender)
			{
				CommonUtilBase.RenderChange(opcList[j].gameObject, visible: false);
				opcList[j].isRendering = false;
				if (opcList[j].PetCtrl != null)
				{
					opcList[j].PetCtrl.IsVisible = false;
				}
			}
		}
	}

	private int CompareDistance(FieldPlayerController a, FieldPlayerController b)
	{
		// Difference of squared distances cast to int: a 3 away (9) and b 5 away (25) give -16,
		// ordering a before b.
		return (int)((m_playerTrans.position - a.transform.position).sqrMagnitude - (m_playerTrans.position - b.transform.position).sqrMagnitude);
	}

	/// <summary>
	/// Special rule fields, siege fields, WvW worlds, official PvP, PvGv and tower-attack rooms,
	/// and an open NicoEventMenuManager all count as PvP. The result also sets the network display
	/// cap, either MAX_PVP_PERSON_NUM or 25.
	/// </summary>
	public void CheckPvField()
	{
		DungeonControllerSuperClass.RoomType dungeonRoomType = GameSystem.inst.dungeonRoomType;
		FieldElement currentField = SceneManager.currentField;
		if ((currentField != null && (currentField.field_rule != FieldVsRule.PvM || TowerAttackController.CheckSiegeField(currentField.field_no))) || GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) || dungeonRoomType == DungeonControllerSuperClass.RoomType.OfficialPv || dungeonRoomType == DungeonControllerSuperClass.RoomType.PvGv || dungeonRoomType == DungeonControllerSuperClass.RoomType.TowerAttack || NicoEventMenuManager.m_instance != null)
		{
			NetManager.inst.opcDispMaxCount = MAX_PVP_PERSON_NUM;
			m_isPvpField = true;
		}
		else
		{
			NetManager.inst.opcDispMaxCount = 25;
			m_isPvpField = false;
		}
	}

	/// <summary>
	/// True only on a PvP field where the local team is known and the given team is Spectator; null
	/// counts as not a spectator.
	/// </summary>
	public bool IsSpectator(GameConstants.TeamType? fpc)
	{
		if (m_isPvpField && m_playerType != GameConstants.TeamType.Empty && fpc.HasValue && fpc == GameConstants.TeamType.Spectator)
		{
			return true;
		}
		return false;
	}

	public void SetBlackListEffectRender(bool flag)
	{
	}

	public void UpdateLifeBarPanel(bool updateName, bool updateIcon)
	{
		for (int i = 0; i < opcList.Count; i++)
		{
			opcList[i].LifeBarUpdate(updateName, updateIcon);
		}
	}

	public void UpdatePetInfo()
	{
		for (int i = 0; i < opcList.Count; i++)
		{
			opcList[i].UpdatePetInfo();
		}
	}

	/// <summary>
	/// Backward walk skipping destroyed entries; ResetRenderQueue below follows the same pattern.
	/// </summary>
	public void SetRenderQueue(int queue)
	{
		for (int i = opcList.Count - 1; i >= 0; i--)
		{
			FieldPlayerController fieldPlayerController = opcList[i];
			if (!(fieldPlayerController == null))
			{
				fieldPlayerController.SetRenderQueue(queue);
			}
		}
	}

	public void ResetRenderQueue()
	{
		for (int i = opcList.Count - 1; i >= 0; i--)
		{
			FieldPlayerController fieldPlayerController = opcList[i];
			if (!(fieldPlayerController == null))
			{
				fieldPlayerController.ResetRenderQueue();
			}
		}
	}
}
