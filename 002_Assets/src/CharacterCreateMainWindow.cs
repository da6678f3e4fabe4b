/*
 * Runs the character creation screen. The player picks a gender, then pages through ten bars of
 * options for skin, face, hair or hair color. A click on a bar writes that option's absolute index
 * into the manager's character setting and rebuilds the avatar. The Complete button asks for a
 * name, asks for confirmation, sends the add request, and then either logs straight in or returns
 * to character select. SetMane must be called before Start runs, because Start reads the manager
 * and its selection data. TargetPlayer must be set before any change rebuilds the avatar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Child widgets report clicks and presses to this panel, which tells them apart by their
/// GameObject name.
/// </summary>
public class CharacterCreateMainWindow : UiPanelControl
{
	/// <summary>
	/// Write-only. This is the model whose avatar UpdateCreateCharaData rebuilds and whose body
	/// mesh tangents it recalculates afterwards.
	/// </summary>
	public CharacterSelectPlayer TargetPlayer
	{
		set
		{
			this.targetPlayr = value;
		}
	}

	/// <summary>
	/// Gives the index of the first option on the shown page, not the page number. For example,
	/// NowPageAsIdx 2 gives 20, so the ten bars show options 20 through 29.
	/// </summary>
	private int currentPageIndex
	{
		get
		{
			return this.barPageCtrl.NowPageAsIdx * 10;
		}
	}

	/// <summary>
	/// The dialog coroutines clear this flag while a dialog is open and set it again when they
	/// finish, so the back key cannot start a second cancel.
	/// </summary>
	public bool IsBackKey
	{
		set
		{
			this.m_isBackKey = value;
		}
	}

	/// <summary>
	/// Input is ignored while the manager is rebuilding the avatar or while the name input window
	/// is visible.
	/// </summary>
	private bool CanDoProcess
	{
		get
		{
			return (!this.m_Mane.IsAvatarUpdating && !this.nameInputWindow.gameObject.activeSelf) || false;
		}
	}

	/// <summary>
	/// Avatar rotation stays off until the RotCol area is pressed (see OnChildPress).
	/// </summary>
	public void SetMane(CharacterCreateWindowManager in_Mane)
	{
		this.m_Mane = in_Mane;
		this.selDat = this.m_Mane.selDat;
		this.m_Mane.IsRotatable = false;
	}

	/// <summary>
	/// Gives each button a UiComponentControl so that its clicks reach OnChildClick. It also
	/// creates the hidden modal name window and sets up the pager. On a page change the pager
	/// rebuilds the bars and then clears m_NowSelectBar, so ClickBar no longer skips a click on the
	/// highlighted bar.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// The button labels sit inside their buttons, so each label's parent is the clickable
		// button object.
		this.cancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.completeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.hairButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.faceButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.skinButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.hairColorButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.maleButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		this.femaleButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		this.zoomInButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		this.zoomOutButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		this.nameInputWindow = NameInputWindow.Create(true);
		this.nameInputWindow.SetModal();
		this.nameInputWindow.gameObject.SetActive(false);
		// Hair is the category shown first; SetLabel's title text matches it.
		this.m_lastSelectCategory = CharacterCreateMainWindow.SELECT_CATEGORY.Hair;
		// Starts the zoom-out widget at its end scale, so the screen opens looking zoomed out.
		this.zoomOutTween.scale = this.zoomOutTween.to;
		this.hairSalonBarList = new List<HairSalonBar>();
		this.m_NowSelectBar = null;
		// Eight pages is only the starting limit; UpdateBar recalculates it from the real option
		// count.
		this.barPageCtrl.MaxPage = 8;
		this.barPageCtrl.NowPage = 1;
		this.barPageCtrl.UpdateFunc = delegate(int nowPage)
		{
			this.UpdateBar();
			this.m_NowSelectBar = null;
		};
	}

	/// <summary>
	/// Fills every fixed label, and the name window's texts, from the localized string table.
	/// </summary>
	private void SetLabel()
	{
		this.titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HAIR);
		this.cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_CANCELBUTTON);
		this.completeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_OK);
		this.hairButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HAIRBUTTON);
		this.faceButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_FACEBUTTON);
		this.skinButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_SKINBUTTON);
		this.hairColorButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HAIRCOLORBUTTON);
		this.maleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_MALE);
		this.femaleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_FEMALE);
		this.nameInputWindow.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CREATENAME), StringTable.GetStringTable(StringTable.TableData.UI_INPUTCHARANAME), StringTable.GetStringTable(StringTable.TableData.UI_OK), StringTable.GetStringTable(StringTable.TableData.UI_RETURN));
		this.nameInputWindow.DefaultText = StringTable.GetStringTable(StringTable.TableData.UI_RANDOMNAME);
		// The title is a format string with the category name inserted; it starts with the hair
		// button text to match the default category.
		this.selectTypeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_SELECTWINDOWTITLE), StringTable.GetStringTable(StringTable.TableData.UI_HAIRBUTTON));
	}

	/// <summary>
	/// Builds the fixed set of 10 bars from the prefab. Each bar gets its slot index 0 to 9, which
	/// ClickBar and the highlight code add to the page offset.
	/// </summary>
	private void CreateBar()
	{
		this.scrollBarPanel.CreateAndSetBar<HairSalonBar>(delegate(HairSalonBar bar, int idx)
		{
			bar.Idx = idx;
		}, delegate(List<HairSalonBar> list)
		{
			this.hairSalonBarList = list;
		}, 10, "ui/HairSalonMenu/HairSalonBar", this);
	}

	/// <summary>
	/// Picks the option list for the current category and fills the bars starting at
	/// currentPageIndex. Skin and hair color come from the shared selection data; face and hair
	/// come from the gender-specific lists. For example, with 23 hair options on page index 2, bars
	/// 0 to 2 show options 20 to 22 and bars 3 to 9 are hidden.
	/// </summary>
	private void UpdateBar()
	{
		HairSalonMenu.SalonCategory salonCategory = HairSalonMenu.SalonCategory.HairType;
		List<int> list = new List<int>();
		switch (this.m_lastSelectCategory)
		{
		case CharacterCreateMainWindow.SELECT_CATEGORY.Skin:
			list.AddRange(this.selDat.skinColorList);
			salonCategory = HairSalonMenu.SalonCategory.SkinColor;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.Face:
			list.AddRange(this.faceTypeList);
			salonCategory = HairSalonMenu.SalonCategory.FaceType;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.Hair:
			list.AddRange(this.hairTypeList);
			salonCategory = HairSalonMenu.SalonCategory.HairType;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.HairColor:
			list.AddRange(this.selDat.hairColorList);
			salonCategory = HairSalonMenu.SalonCategory.HairColor;
			break;
		}
		// An empty list returns here, leaving the bars, page count and highlight as they were.
		if (list.Count <= 0)
		{
			return;
		}
		int num = this.currentPageIndex;
		using (List<HairSalonBar>.Enumerator enumerator = this.hairSalonBarList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				HairSalonBar hairSalonBar = enumerator.Current;
				if (num < list.Count)
				{
					hairSalonBar.gameObject.SetActive(true);
					// Clears every old highlight first; SetCurrentSelectButtonActive then
					// re-highlights the current value if it is on this page.
					hairSalonBar.ChangeColor(false);
					hairSalonBar.SetSalonElement(salonCategory, list[num]);
				}
				else
				{
					hairSalonBar.gameObject.SetActive(false);
				}
				num++;
			}
		}
		// Recomputes how many pages exist from the option count at 10 options per page.
		this.barPageCtrl.CalcMaxPage(list.Count, 10);
		this.scrollBarPanel.ScrollReset(false);
		this.GetLeftFocusObjList();
		this.SetCurrentSelectButtonActive();
	}

	/// <summary>
	/// Highlights the bar showing the stored value for the current category. Stored values are
	/// absolute indices, so curHairStyle 13 on page index 1 matches the bar in slot 3. If the value
	/// is on another page, this call highlights nothing.
	/// </summary>
	private void SetCurrentSelectButtonActive()
	{
		int num = 0;
		this.curSetting = this.m_Mane.m_CharaSetting;
		switch (this.m_lastSelectCategory)
		{
		case CharacterCreateMainWindow.SELECT_CATEGORY.Skin:
			num = this.curSetting.curSkin;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.Face:
			num = this.curSetting.curFace;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.Hair:
			num = this.curSetting.curHairStyle;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.HairColor:
			num = this.curSetting.curHairColor;
			break;
		}
		using (List<HairSalonBar>.Enumerator enumerator = this.hairSalonBarList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				HairSalonBar hairSalonBar = enumerator.Current;
				if (this.currentPageIndex + hairSalonBar.Idx == num)
				{
					hairSalonBar.ChangeColor(true);
					this.m_NowSelectBar = hairSalonBar;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Turns the clicked bar's slot into an absolute index, stores it in the field for the current
	/// category, moves the highlight and starts the avatar rebuild. The stored value is a position
	/// in the option list, not an id; UpdateSelectVisual and MakeCharaTask turn it into an id.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		HairSalonBar component = obj.GetComponent<HairSalonBar>();
		// A second click on the already highlighted bar does nothing, so the avatar is not rebuilt
		// needlessly.
		if (component == this.m_NowSelectBar)
		{
			return;
		}
		this.curSetting = this.m_Mane.m_CharaSetting;
		int num = this.barPageCtrl.NowPageAsIdx * 10 + component.Idx;
		switch (this.m_lastSelectCategory)
		{
		case CharacterCreateMainWindow.SELECT_CATEGORY.Skin:
			this.curSetting.curSkin = num;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.Face:
			this.curSetting.curFace = num;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.Hair:
			this.curSetting.curHairStyle = num;
			break;
		case CharacterCreateMainWindow.SELECT_CATEGORY.HairColor:
			this.curSetting.curHairColor = num;
			break;
		}
		if (this.m_NowSelectBar != null)
		{
			this.m_NowSelectBar.ChangeColor(false);
		}
		component.ChangeColor(true);
		this.m_NowSelectBar = component;
		base.StartCoroutine(this.UpdateCreateCharaData());
	}

	/// <summary>
	/// Maps each of the four stored indices through its option list to an id, then looks that id up
	/// in the global resource tables to show names and color samples. Every index must be inside
	/// its list, and every id must exist in its table. List.Find returns null when no entry
	/// matches, which would make the name reads throw.
	/// </summary>
	private void UpdateSelectVisual()
	{
		GlobalResources instance = GlobalResources.instance;
		CharactorPartsInfo charactorPartsInfo = instance.charaHairTypeList.Find((CharactorPartsInfo info) => info.id == this.hairTypeList[this.curSetting.curHairStyle]);
		CharactorColorInfo charactorColorInfo = instance.charaHairColorList.Find((CharactorColorInfo info) => info.id == this.selDat.hairColorList[this.curSetting.curHairColor]);
		CharactorPartsInfo charactorPartsInfo2 = instance.charaFaceTypeList.Find((CharactorPartsInfo info) => info.id == this.faceTypeList[this.curSetting.curFace]);
		CharactorColorInfo charactorColorInfo2 = instance.charaSkinColorList.Find((CharactorColorInfo info) => info.id == this.selDat.skinColorList[this.curSetting.curSkin]);
		this.hairNameLabel.text = charactorPartsInfo.name;
		this.hairColorNameLabel.text = charactorColorInfo.name;
		this.faceNameLabel.text = charactorPartsInfo2.name;
		this.skinNameLabel.text = charactorColorInfo2.name;
		this.hairColorSample.color = charactorColorInfo.color;
		this.skinColorSample.color = charactorColorInfo2.color;
	}

	/// <summary>
	/// Unity runs this Start as a coroutine. The face and hair lists begin as the male ones, which
	/// matches gender value 0 in SwitchingGender. The bars must exist before UpdateBar fills them,
	/// so CreateBar runs first.
	/// </summary>
	private IEnumerator Start()
	{
		CharacterCreateWindowManager.CharacterSetting setting = this.m_Mane.m_CharaSetting;
		this.faceTypeList = this.selDat.manFaceTypeList;
		this.hairTypeList = this.selDat.manHairTypeList;
		this.SetLabel();
		this.CreateBar();
		this.UpdateBar();
		this.UpdateSelectVisual();
		yield return this.CheckCharacterExist();
		yield break;
	}

	/// <summary>
	/// Finds out whether the account already has characters. It uses the list packet cached in
	/// CharacterSelectWindow if there is one; otherwise it requests the list inside an auth session
	/// and caches the reply. m_isNotExistCharacter later decides where cancel goes and whether
	/// Complete logs straight in.
	/// </summary>
	private IEnumerator CheckCharacterExist()
	{
		if (CharacterSelectWindow.m_ChrListResPacket == null)
		{
			yield return NetManager.inst.StartAuth();
			yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(delegate(ChrListResponsePacket obj)
			{
				CharacterSelectWindow.m_ChrListResPacket = obj;
				if (obj.inChrNum == 0)
				{
					this.m_isNotExistCharacter = true;
				}
			}, new ChrListRequestPacket());
			NetManager.inst.EndAuth();
		}
		else if (CharacterSelectWindow.m_ChrListResPacket.inChrNum == 0)
		{
			this.m_isNotExistCharacter = true;
		}
		yield break;
	}

	/// <summary>
	/// Dispatches on the clicked object's name; names not listed are ignored. Male sends gender 0
	/// and Female sends gender 1. The four category buttons also move the highlight background to
	/// their own row.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (!this.CanDoProcess)
		{
			return;
		}
		string text = component.name;
		if (text != null)
		{
			if (!(text == "HairSalonBar"))
			{
				if (!(text == "CompleteButton"))
				{
					if (!(text == "MaleButton"))
					{
						if (!(text == "FemaleButton"))
						{
							if (!(text == "ZoomInButton"))
							{
								if (!(text == "ZoomOutButton"))
								{
									if (!(text == "BackButton"))
									{
										if (!(text == "HairButton"))
										{
											if (!(text == "FaceButton"))
											{
												if (!(text == "SkinButton"))
												{
													if (text == "HairColorButton")
													{
														this.ChangeHairColor();
														this.SetDesign(component.transform.localPosition);
													}
												}
												else
												{
													this.ChangeSkinColor();
													this.SetDesign(component.transform.localPosition);
												}
											}
											else
											{
												this.OnChangeFaceType();
												this.SetDesign(component.transform.localPosition);
											}
										}
										else
										{
											this.OnChangeHairType();
											this.SetDesign(component.transform.localPosition);
										}
									}
									else
									{
										base.StartCoroutine(this.ClickCancelButton());
									}
								}
								else
								{
									this.StartZoomOut();
								}
							}
							else
							{
								this.StartZoomIn();
							}
						}
						else
						{
							base.StartCoroutine(this.SwitchingGender(1));
						}
					}
					else
					{
						base.StartCoroutine(this.SwitchingGender(0));
					}
				}
				else
				{
					base.StartCoroutine(this.ClickCompleteButton());
				}
			}
			else
			{
				this.ClickBar(component);
			}
			return;
		}
	}

	/// <summary>
	/// Handles the hardware back key the same way as the Back button, but only while no dialog flow
	/// has turned it off.
	/// </summary>
	public override void OnBackKey()
	{
		if (!this.CanDoProcess || !this.m_isBackKey)
		{
			return;
		}
		base.StartCoroutine(this.ClickCancelButton());
	}

	/// <summary>
	/// Shows a yes/no dialog and polls until the dialog hides itself. The result is read before the
	/// dialog object is destroyed. Yes goes to the title screen when the account had no characters,
	/// and to character select otherwise.
	/// </summary>
	private IEnumerator ClickCancelButton()
	{
		this.m_isBackKey = false;
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CREATECANCEL), StringTable.GetStringTable(StringTable.TableData.UI_CONFIRMRETURN));
		ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.UI_YES), StringTable.GetStringTable(StringTable.TableData.UI_NO));
		ynw.SetModal();
		while (YNWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		bool isYes = ynw.m_result;
		UnityEngine.Object.Destroy(YNWindow);
		if (isYes)
		{
			if (this.m_isNotExistCharacter)
			{
				yield return this.m_Mane.ChangeTitle();
			}
			else
			{
				yield return this.m_Mane.ChangeCharaSelect();
			}
		}
		// The back key is turned on again on every path, including after a screen change.
		this.m_isBackKey = true;
		yield break;
	}

	/// <summary>
	/// Runs the creation flow in order: name entry (repeated until a name is entered or the player
	/// cancels), a confirmation dialog, the add request, and then the next screen. Each early exit
	/// turns the back key back on, so editing can go on.
	/// </summary>
	private IEnumerator ClickCompleteButton()
	{
		this.m_isBackKey = false;
		bool canContinueProcess = false;
		yield return base.StartCoroutine(this.ShowNameInputWindow(delegate(bool res)
		{
			canContinueProcess = res;
		}));
		if (!canContinueProcess)
		{
			this.m_isBackKey = true;
			yield break;
		}
		bool isCreate = false;
		yield return base.StartCoroutine(this.ShowConfirmInputName(delegate(bool res)
		{
			isCreate = res;
		}, this.nameInputWindow.InputName));
		if (!isCreate)
		{
			// Reactivates this panel's object before returning the player to editing.
			base.gameObject.SetActive(true);
			this.m_isBackKey = true;
			yield break;
		}
		// The name must be stored in the manager's setting before MakeCharaTask, which sends the
		// name from there.
		this.m_Mane.m_CharaSetting.name = this.nameInputWindow.InputName;
		ChrAddResponsePacket charaRes = null;
		yield return CommonUtilBase.StartCoroutine(this.MakeCharaTask(delegate(ChrAddResponsePacket result)
		{
			charaRes = result;
		}));
		if (charaRes.inResult != (byte)ChrAddResponsePacket.ChrAddResult.SUCCESS)
		{
			yield return CommonUtilBase.StartCoroutine(this.AlertNameWindow(charaRes.inResult));
			base.gameObject.SetActive(true);
			this.m_isBackKey = true;
			yield break;
		}
		// Sets a per-character flag whose key is the constant followed by the character number, so
		// character 5 gets the constant with "5" appended.
		PlayerPrefs.SetInt(GameConstants.FIRST_LOGIN_PLEASE_TOUCH + charaRes.CharacterNo, 1);
		// The login-notify flag is only set for a nonzero character number.
		if (charaRes.CharacterNo != 0)
		{
			PlayerPrefs.SetInt(GameConstants.LOGIN_NOTIFY_DISABLE + charaRes.CharacterNo, 1);
		}
		// An account that had no characters goes straight into the game with the new one;
		// otherwise the player returns to character select.
		if (this.m_isNotExistCharacter)
		{
			yield return CommonUtilBase.StartCoroutine(this.StartLoginTask());
		}
		else
		{
			yield return CommonUtilBase.StartCoroutine(this.m_Mane.ChangeCharaSelect());
		}
		yield break;
	}

	/// <summary>
	/// Inside one auth session, listens for the avatar packet while it requests the character list,
	/// then logs in with the first listed character. Both lambdas capture the same playerInfo
	/// local, so their SetInfo calls fill in the one value that is later passed to StartLogin.
	/// </summary>
	private IEnumerator StartLoginTask()
	{
		PlayerInfo playerInfo = default(PlayerInfo);
		NetManager netManager = NetManager.inst;
		yield return netManager.StartAuth();
		bool bAvatarLoad = false;
		bool bListLoad = false;
		PacketRecieveHandler chrAvatar2Handler = delegate(PacketType paketType, ResponsePacket packet)
		{
			if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2)
			{
				ChrAvatar2ResponsePacket chrAvatar2ResponsePacket = (ChrAvatar2ResponsePacket)packet;
				playerInfo.SetInfo(chrAvatar2ResponsePacket);
				bAvatarLoad = true;
			}
		};
		// The handler is added before the exchange so that an avatar packet arriving during it is
		// not missed; it is removed once loading is done.
		netManager.packetRecieveEvent += chrAvatar2Handler;
		yield return netManager.ExchangePacket<ChrListResponsePacket>(delegate(ChrListResponsePacket obj)
		{
			if (obj != null)
			{
				playerInfo.SetInfo(obj.inCharaInfo[0]);
				bListLoad = true;
			}
		}, new ChrListRequestPacket(), 15f, 3);
		// Waits for the avatar packet only if the list arrived, and stops as soon as the handler
		// has set bAvatarLoad.
		while (bListLoad && !bAvatarLoad)
		{
			yield return null;
		}
		netManager.packetRecieveEvent -= chrAvatar2Handler;
		netManager.EndAuth();
		// If the list never loaded there is nothing to log in with, so the player returns to
		// character select.
		if (!bListLoad)
		{
			yield return this.m_Mane.ChangeCharaSelect();
			yield break;
		}
		yield return netManager.StartLogin(new PlayerInfo?(playerInfo), true, 0, 0);
		yield break;
	}

	/// <summary>
	/// Shows the name window and waits until it hides itself. Cancel reports false, and a non-empty
	/// name reports true. OK with an empty name shows a warning dialog and then opens the name
	/// window again. The button callback is replaced on each pass so that it writes to that pass's
	/// own flag.
	/// </summary>
	private IEnumerator ShowNameInputWindow(Action<bool> result)
	{
		while (true)
		{
			bool canContinueProcess = false;
			this.nameInputWindow.OnPushButtonFunc = delegate(bool res, string inputName)
			{
				canContinueProcess = res;
			};
			this.nameInputWindow.SetActive(true);
			while (this.nameInputWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			if (!canContinueProcess)
			{
				result(canContinueProcess);
				yield break;
			}
			if (!string.IsNullOrEmpty(this.nameInputWindow.InputName))
			{
				result(canContinueProcess);
				yield break;
			}
			GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			global::OKWindow okw = OKWindow.AddComponent<global::OKWindow>();
			okw.SetModal();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CONFIRM), StringTable.GetStringTable(StringTable.TableData.UI_INPUTCHARANAME));
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.UI_RETURN));
			while (OKWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(OKWindow);
		}
	}

	/// <summary>
	/// Shows a yes/no dialog with the chosen name inserted into the localized text. It reports the
	/// answer through the callback before destroying the dialog.
	/// </summary>
	private IEnumerator ShowConfirmInputName(Action<bool> result, string inputName)
	{
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CONFIRMCREATE), string.Format(StringTable.GetStringTable(StringTable.TableData.UI_CREATECHARA), inputName));
		ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.UI_OK), StringTable.GetStringTable(StringTable.TableData.UI_RETURN));
		ynw.SetModal();
		while (YNWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		result(ynw.m_result);
		UnityEngine.Object.Destroy(YNWindow);
		yield break;
	}

	/// <summary>
	/// Turns the stored indices into ids: skin and hair color through the shared lists, hair and
	/// face through gender-aware lookups. It then sends the add request while a connect dialog is
	/// shown. The default item set number comes from the constants table and is 0 when that entry
	/// is missing; a non-numeric value makes int.Parse throw.
	/// </summary>
	private IEnumerator MakeCharaTask(Action<ChrAddResponsePacket> dst)
	{
		this.curSetting = this.m_Mane.m_CharaSetting;
		int id = this.selDat.skinColorList[this.curSetting.curSkin];
		int id2 = this.selDat.hairColorList[this.curSetting.curHairColor];
		int hairIdBySex = this.selDat.GetHairIdBySex(this.curSetting.curGender, this.curSetting.curHairStyle);
		int faceIdBySex = this.selDat.GetFaceIdBySex(this.curSetting.curGender, this.curSetting.curFace);
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.DEFAULT_ITEMS_SET_NO);
		int set_no = 0;
		if (constElement != null)
		{
			set_no = int.Parse(constElement.value[0]);
		}
		CommonUtilBase.CreateConnectDialog();
		ChrAddResponsePacket charaRes = null;
		yield return CommonApi.MakePlayerStart(delegate(ChrAddResponsePacket result)
		{
			charaRes = result;
		}, this.m_Mane.m_CharaSetting.name, this.m_Mane.m_CharaSetting.curGender, faceIdBySex, hairIdBySex, id2, id, this.m_Mane.m_CharaSetting.job, set_no);
		// Waits one more frame after the request before handing the result to the caller and
		// removing the connect dialog.
		yield return null;
		dst(charaRes);
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	/// <summary>
	/// Tells the player why the add failed. NAME_FAILED shows the NG-word text; FAILED and any
	/// other code show the unable-name text.
	/// </summary>
	private IEnumerator AlertNameWindow(byte in_Result)
	{
		GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		global::OKWindow okw = OKWindow.AddComponent<global::OKWindow>();
		okw.SetModal();
		switch (in_Result)
		{
		case (byte)ChrAddResponsePacket.ChrAddResult.FAILED:
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CONFIRM), StringTable.GetStringTable(StringTable.TableData.UI_UNABLENAME));
			break;
		case (byte)ChrAddResponsePacket.ChrAddResult.NAME_FAILED:
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CONFIRM), StringTable.GetStringTable(StringTable.TableData.UI_NGWORD));
			break;
		default:
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.UI_CONFIRM), StringTable.GetStringTable(StringTable.TableData.UI_UNABLENAME));
			break;
		}
		while (OKWindow.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(OKWindow);
		yield break;
	}

	/// <summary>
	/// Does nothing if the gender is unchanged. Otherwise it moves the gender marker and switches
	/// the face and hair lists. Any index past the end of the new list goes back to 0; for example,
	/// curFace 7 with five female faces becomes 0. The bars are rebuilt only after the avatar
	/// update, so they show the new gender's lists.
	/// </summary>
	private IEnumerator SwitchingGender(int genderType)
	{
		this.curSetting = this.m_Mane.m_CharaSetting;
		if (this.curSetting.curGender == genderType)
		{
			yield break;
		}
		this.curSetting.curGender = genderType;
		switch (genderType)
		{
		case 0:
			this.selectGenderSprite.transform.localPosition = this.maleButtonObj.transform.localPosition;
			this.faceTypeList = this.selDat.manFaceTypeList;
			this.hairTypeList = this.selDat.manHairTypeList;
			break;
		case 1:
			this.selectGenderSprite.transform.localPosition = this.femaleButtonObj.transform.localPosition;
			this.faceTypeList = this.selDat.womanFaceTypeList;
			this.hairTypeList = this.selDat.womanHairTypeList;
			break;
		}
		if (this.curSetting.curFace >= this.faceTypeList.Count)
		{
			this.curSetting.curFace = 0;
		}
		if (this.curSetting.curHairStyle >= this.hairTypeList.Count)
		{
			this.curSetting.curHairStyle = 0;
		}
		this.StartZoomOut();
		yield return base.StartCoroutine(this.UpdateCreateCharaData());
		this.UpdateBar();
		yield break;
	}

	/// <summary>
	/// This and the next three handlers only change the title and rebuild the bars when
	/// CheckChangeCategory reports a real change; a second click on the same category has no effect
	/// on them.
	/// </summary>
	private void OnChangeHairType()
	{
		if (this.CheckChangeCategory(CharacterCreateMainWindow.SELECT_CATEGORY.Hair))
		{
			this.selectTypeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_SELECTWINDOWTITLE), StringTable.GetStringTable(StringTable.TableData.UI_HAIRBUTTON));
			this.UpdateBar();
		}
	}

	private void ChangeHairColor()
	{
		if (this.CheckChangeCategory(CharacterCreateMainWindow.SELECT_CATEGORY.HairColor))
		{
			this.selectTypeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_SELECTWINDOWTITLE), StringTable.GetStringTable(StringTable.TableData.UI_HAIRCOLORBUTTON));
			this.UpdateBar();
		}
	}

	private void OnChangeFaceType()
	{
		if (this.CheckChangeCategory(CharacterCreateMainWindow.SELECT_CATEGORY.Face))
		{
			this.selectTypeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_SELECTWINDOWTITLE), StringTable.GetStringTable(StringTable.TableData.UI_FACEBUTTON));
			this.UpdateBar();
		}
	}

	private void ChangeSkinColor()
	{
		if (this.CheckChangeCategory(CharacterCreateMainWindow.SELECT_CATEGORY.Skin))
		{
			this.selectTypeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_SELECTWINDOWTITLE), StringTable.GetStringTable(StringTable.TableData.UI_SKINBUTTON));
			this.UpdateBar();
		}
	}

	/// <summary>
	/// Returns true only when the category changes. On a change it zooms in and moves the pager to
	/// the page holding the current value. Pages count from 1, so index 23 gives 23 / 10 + 1 = 3.
	/// The category is recorded in both cases.
	/// </summary>
	private bool CheckChangeCategory(CharacterCreateMainWindow.SELECT_CATEGORY value)
	{
		bool flag = false;
		if (this.m_lastSelectCategory != value)
		{
			this.StartZoomIn();
			flag = true;
			int num = 0;
			this.curSetting = this.m_Mane.m_CharaSetting;
			switch (value)
			{
			case CharacterCreateMainWindow.SELECT_CATEGORY.Skin:
				num = this.curSetting.curSkin;
				break;
			case CharacterCreateMainWindow.SELECT_CATEGORY.Face:
				num = this.curSetting.curFace;
				break;
			case CharacterCreateMainWindow.SELECT_CATEGORY.Hair:
				num = this.curSetting.curHairStyle;
				break;
			case CharacterCreateMainWindow.SELECT_CATEGORY.HairColor:
				num = this.curSetting.curHairColor;
				break;
			}
			this.barPageCtrl.NowPage = num / 10 + 1;
		}
		this.m_lastSelectCategory = value;
		return flag;
	}

	/// <summary>
	/// Waits for the manager to rebuild the avatar from curSetting. It then finds the body mesh
	/// under the target player's Hips child and recalculates tangents on its shared mesh. Finally
	/// it stores the setting back in the manager and refreshes the labels. The named child objects
	/// must exist, or Find returns null and the lookup throws.
	/// </summary>
	private IEnumerator UpdateCreateCharaData()
	{
		this.m_isUpdateTask = true;
		yield return base.StartCoroutine(this.m_Mane.UpdateAvatar(this.targetPlayr, this.curSetting));
		this.m_isUpdateTask = false;
		SkinnedMeshRenderer component = this.targetPlayr.transform.transform.Find("cm_0001_base(Clone)").transform.Find("Hips").GetComponent<SkinnedMeshRenderer>();
		TangentSolver.calculateMeshTangents(component.sharedMesh);
		this.m_Mane.m_CharaSetting = this.curSetting;
		this.UpdateSelectVisual();
		yield break;
	}

	/// <summary>
	/// The tweens play only if the manager accepts the zoom: the zoom-in widget forward, the
	/// zoom-out widget in reverse.
	/// </summary>
	private void StartZoomIn()
	{
		if (this.m_Mane.StartZoomIn())
		{
			this.zoomInTween.Play(true);
			this.zoomOutTween.Play(false);
		}
	}

	/// <summary>
	/// Mirror of StartZoomIn: played only when the manager accepts the zoom out.
	/// </summary>
	private void StartZoomOut()
	{
		if (this.m_Mane.StartZoomOut())
		{
			this.zoomInTween.Play(false);
			this.zoomOutTween.Play(true);
		}
	}

	/// <summary>
	/// Sets x to 0 so the highlight keeps its own horizontal place and only moves to the clicked
	/// button's height.
	/// </summary>
	private void SetDesign(Vector3 pos)
	{
		pos.x = 0f;
		this.selectDesignBackground.SetActive(true);
		this.selectDesignBackground.transform.localPosition = pos;
	}

	/// <summary>
	/// Returns a new list of the six left-column controls on each call.
	/// </summary>
	public List<GameObject> GetLeftFocusObjList()
	{
		return new List<GameObject>
		{
			this.maleButtonObj,
			this.femaleButtonObj,
			this.completeButtonLabel.transform.parent.gameObject,
			this.cancelButtonLabel.transform.parent.gameObject,
			this.zoomInButtonObj,
			this.zoomOutButtonObj
		};
	}

	/// <summary>
	/// The avatar can only be rotated while the RotCol area is held down.
	/// </summary>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		string text = component.name;
		if (text != null && text == "RotCol")
		{
			this.m_Mane.IsRotatable = isPressed;
		}
	}

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel completeButtonLabel;

	[SerializeField]
	private UILabel cancelButtonLabel;

	[SerializeField]
	private UILabel hairButtonLabel;

	[SerializeField]
	private UILabel faceButtonLabel;

	[SerializeField]
	private UILabel skinButtonLabel;

	[SerializeField]
	private UILabel hairColorButtonLabel;

	[SerializeField]
	private UILabel hairNameLabel;

	[SerializeField]
	private UILabel faceNameLabel;

	[SerializeField]
	private UILabel skinNameLabel;

	[SerializeField]
	private UILabel hairColorNameLabel;

	[SerializeField]
	private UILabel selectTypeLabel;

	[SerializeField]
	private UISprite hairColorSample;

	[SerializeField]
	private UISprite skinColorSample;

	[SerializeField]
	private UILabel maleLabel;

	[SerializeField]
	private GameObject maleButtonObj;

	[SerializeField]
	private UILabel femaleLabel;

	[SerializeField]
	private GameObject femaleButtonObj;

	[SerializeField]
	private UISprite selectGenderSprite;

	[SerializeField]
	private GameObject selectDesignBackground;

	[SerializeField]
	private GameObject zoomInButtonObj;

	[SerializeField]
	private TweenScale zoomInTween;

	[SerializeField]
	private GameObject zoomOutButtonObj;

	[SerializeField]
	private TweenScale zoomOutTween;

	[SerializeField]
	private ScrollBarPanel scrollBarPanel;

	private List<HairSalonBar> hairSalonBarList;

	[SerializeField]
	private BarPageControl barPageCtrl;

	private CharacterSelectPlayer targetPlayr;

	private NameInputWindow nameInputWindow;

	private CharacterCreateWindowManager m_Mane;

	private CharacterCreateSelectionData selDat;

	/// <summary>
	/// The literal 10 used for paging and bar creation throughout this class has the same value.
	/// </summary>
	private const int MAX_BAR_NUM = 10;

	/// <summary>
	/// The bar currently drawn as selected; ClickBar uses it to ignore repeat clicks and to clear
	/// the old highlight.
	/// </summary>
	private HairSalonBar m_NowSelectBar;

	/// <summary>
	/// The working setting. It is read from the manager before each edit and written back to it
	/// after the avatar update.
	/// </summary>
	private CharacterCreateWindowManager.CharacterSetting curSetting;

	private bool m_isUpdateTask;

	/// <summary>
	/// Set by CheckCharacterExist when the account has no characters.
	/// </summary>
	private bool m_isNotExistCharacter;

	private List<int> faceTypeList;

	private List<int> hairTypeList;

	/// <summary>
	/// Starts true, so the back key works as soon as the screen opens.
	/// </summary>
	private bool m_isBackKey = true;

	private CharacterCreateMainWindow.SELECT_CATEGORY m_lastSelectCategory;

	/// <summary>
	/// Values run from 1 to 4 and there is no zero member; Awake sets the category to Hair, so the
	/// switches in this class always match one case.
	/// </summary>
	private enum SELECT_CATEGORY
	{
		Skin = 1,
		Face,
		Hair = 3,
		HairColor
	}
}
