/*
 * Shows a gacha's prize lineup as a scrollable list of item bars, with a right-hand pane that
 * switches between a text description, a 3D preview (avatar, pet, furniture or emotion) and sound
 * playback for the selected prize. Create builds and wires the panel; the caller then sets the
 * preview pack and gacha info before OpenTask, which rebuilds the list only when new info has
 * arrived since the last open. Selecting a bar runs GachaSetInfo, which fills the description and
 * picks dispMode; DispUpdate then applies that mode and may start a preview coroutine. Dragging or
 * tapping the resizing bar hides or shows the right pane, which stops or reboots the viewers.
 * CloseTask fades out, stops the viewers and then invokes the callback given to Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UGUI;
using UGUI.Preview;

namespace ShopLineup
{
	/// <summary>
	/// 商品ラインナップウィンドウ
	/// </summary>
	public class ShopLineupWindow : UGUI.UIPanel
	{
		/// <summary>
		/// Resource path that CreatePanelUI loads the panel from.
		/// </summary>
		private static readonly string WINDOW_PATH = "UGUI/ShopLineupWindow/ShopLineupWindow";
		/// <summary>
		/// Keys looked up in constData at creation; the parsed values replace the defaults of
		/// emotionStartTime and myRoomSize.
		/// </summary>
		private static readonly string CONST_EMO_START_TIME = "EmotionStartTime";
		private static readonly string CONST_MYROOM_SIZE = "ACShopPreviewMyRoomSize";
		/// <summary>
		/// Drag distance on the resizing bar that flips the right pane: dragging 300 units left
		/// hides it, and dragging 300 units right from the hidden position shows it again.
		/// </summary>
		private const float RESIZING_VALUE = -300f;
		/// <summary>
		/// Fraction of the tween added per frame, not seconds: 0.3 reaches the target on the fourth
		/// frame (0.3, 0.6, 0.9, then 1.2, which Lerp clamps to 1).
		/// </summary>
		private const float RESIZING_TWEEN_SPEED = 0.3f;
		/// <summary>
		/// Offsets applied to the base object while the right pane is hidden, pulling both sides in
		/// by 380 units; the max x of -380 is also the lower clamp for drag resizing.
		/// </summary>
		private static readonly Vector2 NO_R_PANE_OFFSET_MIN = new Vector2(380f, 0f);
		private static readonly Vector2 NO_R_PANE_OFFSET_MAX = new Vector2(-380f, 0f);

		/// <summary>
		/// Mode of the right pane; the icon button cycles DETAIL and PREVIEW, and in SOUND it plays
		/// the voice instead of switching.
		/// </summary>
		public enum DISP_MODE
		{
			DETAIL,
			PREVIEW,
			SOUND,
		}

		//----------------------------------------------------
		// Serialize Field
		//----------------------------------------------------
		[SerializeField] private GameObject uiBaseObj = null;

		[SerializeField] private Button closingBackGround = null;
		[SerializeField] private Text titleText = null;

		[SerializeField] private Scrollbar itemScrollBar = null;
		[SerializeField] private GameObject itemBarParent = null;
		[SerializeField] private ShopLineupItemBar protoItemBar = null;

		[SerializeField] private RectTransform rightPaneMaskTrans = null;
		[SerializeField] private GachaDetailMode detail = null;
		[SerializeField] private GachaPreviewMode preview = null;
		[SerializeField] private Button closeButton = null;
		[SerializeField] private Button resetButton = null;
		[SerializeField] private Button iconButton = null;
		[SerializeField] private GameObject detailIconObj = null;
		[SerializeField] private GameObject previewIconObj = null;
		[SerializeField] private GameObject soundIconObj = null;
		[SerializeField] private ResizingBar resizingBar = null;

		//----------------------------------------------------
		// Private Field
		//----------------------------------------------------
		private DISP_MODE dispMode = DISP_MODE.DETAIL;
		/// <summary>
		/// Box gacha entry grouped by product_id: cnt counts how many prize entries shared that id,
		/// and prize is the first such entry, whose stack accumulates the others.
		/// </summary>
		private struct BoxGachaChunk
		{
			public int cnt;
			public PaidShop.GachaPrize prize;
		}
		
		/// <summary>
		/// Delay passed to StartEmotion; replaced from constData at creation.
		/// </summary>
		private float emotionStartTime = 2.0f;
		/// <summary>
		/// Room size passed to the furniture preview; replaced from constData at creation.
		/// </summary>
		private int myRoomSize = 2;
		/// <summary>
		/// Built by BoxGachaInfoUpdate and read by SetItemBarContents to show "stack/cnt"; null
		/// until a box gacha has been loaded.
		/// </summary>
		private Dictionary<int, BoxGachaChunk> boxGachaCntDic = null;

		/// <summary>
		/// Invoked at the end of CloseTask, after the fade-out and viewer shutdown have both
		/// finished.
		/// </summary>
		private Action callBack = null;
		private RectTransform uiBaseObjTrans = null;
		private PaidShop.GachaDetailInfo gachaDetailInfo = null;
		private PaidShop.GachaPrize[] gachaPrizeArray = null;
		/// <summary>
		/// Pool of bars cloned from protoItemBar; it only grows, and bars beyond the current prize
		/// count are deactivated rather than destroyed.
		/// </summary>
		private List<ShopLineupItemBar> itemBarList = null;
		private ShopLineupItemBar selectBar = null;
		private PaidShop.GachaPrize selectGachaPrize = null;

		private PaidShop.AvatarPreviewPack avatarPreviewPack = null;

		private int prevVoiceNo = 0;
		/// <summary>
		/// When this holds a value, CloseTask stops latestAudioSource and writes the value back to
		/// the scene's BGM volume.
		/// </summary>
		private float? bgmVolume = null;
		private AudioSource latestAudioSource = null;

		private bool isIconVisible = false;
		private bool isRightPane = false;
		/// <summary>
		/// Set by SetGachaInfo so that the next OpenTask rebuilds the lineup; cleared once
		/// UpdateTask has run.
		/// </summary>
		private bool isUpdate = false;
		/// <summary>
		/// Acts as a lock on preview loading: PreviewStartTask waits while it is set, and
		/// WindowResizing does not boot a viewer while a load is running.
		/// </summary>
		private bool isModelChange = false;
		/// <summary>
		/// Guards CloseTask against running twice and makes IsPermitEnabledPreview refuse to boot a
		/// viewer that finishes loading during close.
		/// </summary>
		private bool isCloseTask = false;


		//----------------------------------------------------
		// Public Method
		//----------------------------------------------------

		public static ShopLineupWindow Create(Action res)
		{
			// Unity's bool conversion on the result skips setup when the panel failed to load, and
			// the same result is returned to the caller.
			var window = UGUI.UIUtil.CreatePanelUI<ShopLineupWindow>(WINDOW_PATH, CanvasManager.Layer.SceneUI);

			if (window)
			{
				window.callBack = res;
				window.GeneratedProcess();
			}

			return window;
		}

		private void GeneratedProcess()
		{
			// One-time wiring of listeners and constants; it must run before any other method
			// because later code relies on uiBaseObjTrans and itemBarList being set.
			uiBaseObjTrans = uiBaseObj.RectTransform();

			titleText.text = StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_35);//"商品一覧";

			var el = GlobalResources.instance.constData.Find(CONST_EMO_START_TIME);
			if (el != null)
			{
				// An entry that exists but fails to parse leaves 0, not the default, because
				// TryParse always writes its out argument.
				float.TryParse(el.value[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out emotionStartTime);
			}

			el = GlobalResources.instance.constData.Find(CONST_MYROOM_SIZE);
			if (el != null)
			{
				int.TryParse(el.value[0], out myRoomSize);
			}

			itemBarList = new List<ShopLineupItemBar>();
			// The prototype stays inactive in the hierarchy; only its clones are shown.
			protoItemBar.gameObject.SetActive(false);

			closingBackGround.onClick.AddListener(OnCloseButton);
			closeButton.onClick.AddListener(OnCloseButton);
			iconButton.onClick.AddListener(OnIconButton);

			// The resizing bar reports drags, release and taps through these delegates.
			resizingBar.DragFunc = OnResizingBarDrag;
			resizingBar.PointerUpFunc = OnResizingBarPointerUp;
			resizingBar.TapFunc = OnResizingBarTap;

			iconButton.gameObject.SetActive(isIconVisible);
		}

		public void SetAvatarPreviewPack(PaidShop.AvatarPreviewPack pack)
		{
			avatarPreviewPack = pack;
		}

		public void SetGachaInfo(PaidShop.GachaDetailInfo info)
		{
			isUpdate = true;
			gachaDetailInfo = info;
		}
		
		/// <summary>
		/// Resets selection and mode, snaps the right pane open in a single frame (quick), then
		/// rebuilds the lineup for the stored gacha info.
		/// </summary>
		private void UpdateTask()
		{
			selectBar = null;

			dispMode = DISP_MODE.DETAIL;

			isRightPane = true;
			WindowResizing(isRightPane, true);
			GachaInitTask(gachaDetailInfo);
		}

		private void GachaInitTask(PaidShop.GachaDetailInfo info)
		{
			selectGachaPrize = null;

			// The title is the gacha name followed by the lineup label, with line breaks flattened
			// to spaces so it fits on one line.
			var title = info.name + StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_35);//"商品一覧";
			titleText.text = title.Replace("\n", " ");

			detail.DispItemBarBase.SetItemIconEnable(false);

			// Box gachas have their duplicate prize entries merged before the bars are built, so
			// each product appears once.
			if (info.box_flg)
			{
				BoxGachaInfoUpdate();
			}

			UpdateGachaElements(info);

			// PreviewInit reads avatarPreviewPack, so SetAvatarPreviewPack has to be called before
			// an OpenTask that performs an update.
			PreviewInit();

			DispUpdate();
		}

		/// <summary>
		/// Replaces gacha_prize on the shared info with one prize per product_id. Example: three
		/// entries for product 7 with stacks 1, 1 and 2 become one entry with stack 4 and cnt 3,
		/// shown as "4/3".
		/// </summary>
		public void BoxGachaInfoUpdate()
		{
			boxGachaCntDic = GenerateBoxGachaCountDictionary(gachaDetailInfo);
			var prizeList = GenerateBoxGachaPrizeList(boxGachaCntDic);
			gachaDetailInfo.gacha_prize = prizeList.ToArray();
			gachaDetailInfo.gacha_prize_count = prizeList.Count;
		}

		private void UpdateGachaElements(PaidShop.GachaDetailInfo info)
		{
			gachaPrizeArray = info.gacha_prize;
			// A null prize list is treated as empty, so all existing bars are deactivated.
			if (gachaPrizeArray == null) gachaPrizeArray = new PaidShop.GachaPrize[0];
			itemScrollBar.value = 1f;

			CreateItemBar(gachaPrizeArray);

			// Auto-selects the first bar unless SetItemBarContents hid it, for example a box prize
			// missing from the count table.
			if (itemBarList.Count > 0 && itemBarList[0].gameObject.activeSelf)
				OnItemBar(itemBarList[0]);
		}

		/// <summary>
		/// Reuses pooled bars. Example: with 5 bars and 8 prizes, 3 clones are added; with 8 bars
		/// and 5 prizes, bars 5 to 7 are deactivated and bars 0 to 4 are refilled.
		/// </summary>
		private void CreateItemBar(PaidShop.GachaPrize[] prizes)
		{
			var barCnt = itemBarList.Count;
			var prizeLength = prizes.Length;

			if (barCnt < prizeLength)
			{
				for (int i = 0; i < prizeLength - barCnt; i++)
				{
					ShopLineupItemBar bar = Instantiate<ShopLineupItemBar>(protoItemBar);
					bar.transform.SetParent(itemBarParent.transform, false);

					itemBarList.Add(bar);
				}
			}
			else if (barCnt > prizeLength)
			{
				// The coroutine has no yield before its loop finishes, so the surplus bars are
				// deactivated during this call, before the refill loop below runs.
				StartCoroutine(SleepItemBar(prizeLength));
			}

			for (int i = 0; i < prizes.Length; i++)
			{
				itemBarList[i].gameObject.SetActive(true);
				SetItemBarContents(itemBarList[i], prizes[i]);
			}
		}

		private IEnumerator SleepItemBar(int generateCnt)
		{
			for (int i = itemBarList.Count - 1; i >= generateCnt; i--)
			{
				itemBarList[i].gameObject.SetActive(false);
			}

			yield break;
		}

		private void SetItemBarContents(ShopLineupItemBar bar, PaidShop.GachaPrize prize)
		{
			// Bars whose game_id has no item data are left without new contents, and no tap
			// handler is assigned to them here.
			var element = GlobalResources.instance.itemData.find(prize.game_id);
			if (element == null) return;
			
			bar.ItemElement = element;
			bar.ProductID = prize.product_id;
			bar.PrizeData = prize;
			bar.ProductType = ShopLineupItemBar.PRODUCT_TYPE.GACHA;

			if (gachaDetailInfo.box_flg) 
			{
				bar.NumberText.gameObject.SetActive(true);
				// Only products present in the count table are shown, with the stack-over-count
				// label; any other bar is hidden.
				if (boxGachaCntDic != null && boxGachaCntDic.ContainsKey(prize.product_id))
				{
					bar.NumberText.text = $"{prize.stack}/{boxGachaCntDic[prize.product_id].cnt}";
				}
				else
				{
					bar.gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				bar.NumberText.gameObject.SetActive(false);
				bar.NumberText.text = string.Empty;
			}

			bar.ItemNameText.text = prize.product_name;
			bar.TapFunc = OnItemBar;

			// Purchased prizes get the closed look; others get the normal unselected colour.
			if (prize.is_purchased)
				bar.SetCloseItem();
			else
				bar.ResetSelectColor();
		}

		/// <summary>
		/// Selection handler for bars and for the auto-select; picking the already selected product
		/// does nothing.
		/// </summary>
		private void OnItemBar(ShopLineupItemBar bar)
		{
			if (!bar)
				return;

			if (selectBar)
			{
				if (selectBar.ProductID == bar.ProductID)
					return;
				// The previous bar returns to its closed look if purchased, otherwise to its
				// unselected colour.
				if (selectBar.PrizeData != null && selectBar.PrizeData.is_purchased)
					selectBar.SetCloseItem();
				else
					selectBar.ChangeColor(false);
			}

			selectBar = bar;
			selectBar.ChangeColor(true);

			// Detail loading runs as a coroutine because pet descriptions may wait on
			// GetPetAddStatusText.
			StartCoroutine(GachaSetInfo(selectBar));
		}

		/// <summary>
		/// Fills the detail pane for the bar and chooses dispMode and isIconVisible, then applies
		/// them through DispUpdate.
		/// </summary>
		private IEnumerator GachaSetInfo(ShopLineupItemBar bar)
		{
			var descText = string.Empty;
			if (bar.ItemElement == null) // <== 商品データが空である場合
			{
				selectGachaPrize = bar.PrizeData;
				detail.DispItemBarBase.NameText.text = selectGachaPrize.product_name;
				detail.DispItemBarBase.SetItemIconEnable(false);
				descText = selectGachaPrize.explain1;

				if (bar.ItemElement != null && bar.ItemElement.isVoice)
				{
					dispMode = DISP_MODE.SOUND;
					isIconVisible = true;
				}
				else
				{
					dispMode = DISP_MODE.DETAIL;
					isIconVisible = false;
				}
			}
			else
			{
				var element = bar.ItemElement;
				selectGachaPrize = bar.PrizeData;

				detail.DispItemBarBase.SetItemIconEnable(true);

				// Non-pack prizes take their text from the item data; pack prizes, which need a
				// prize with product_type "pack" and a non-null explain1, use the prize's own name
				// and explanation.
				if (selectGachaPrize == null || selectGachaPrize.explain1 == null || (selectGachaPrize.product_type == null || selectGachaPrize.product_type != "pack"))
				{
					detail.DispItemBarBase.SetItemInfo(element); // <== 商品画像情報をラインナップアイテムに反映

					if (element.isVoice || element.isEmotion || element.isFurniture)
					{
						descText = element.jpDescription;
					}
					else
					{
						descText = ItemDescription.CreateDescription(element);
						detail.DispItemBarBase.ElementIconPath = element.GetFixElementIconPath();
					}
					
					if (element.isPet)
					{
						var ele = GlobalResources.instance.petsData.find(element.generalValue1);
						if (ele != null)
						{
							AtlasResources.inst.SetItemSpriteAtlas(detail.DispItemBarBase.IconSprite, ele.icon_path);
							detail.DispItemBarBase.IconWaku.atlas = detail.DispItemBarBase.IconSprite.atlas;
						}

						// For pets, the status text replaces the description built above once the
						// callback fires.
						yield return GetPetAddStatusText(element, res =>
						{
							descText = UGUI.UIUtil.GetModifiedMessage(res);
						});
					}
				}
				else // <== パッケージ商品である場合
				{
					detail.DispItemBarBase.SetItemInfo(element, null, false);
					// パック商品の場合は名前とエレメント説明文を自前で設定
					detail.DispItemBarBase.NameText.text = selectGachaPrize.product_name;
					descText = selectGachaPrize.explain1;

					// Appends highlighted notes from the string table chosen by the element's
					// trade flags, plus a further note when IsElementFixEquip is true.
					if (!element.isTradeMaster)
						descText += "\n\n<color=#FFFF00>" + StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_31) + "</color>\n\n";
					else if(element.isTradeMaster && element.isTrade == 1)
						descText += "\n\n<color=#FFFF00>" + StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_33) + "</color>\n\n";

					if (element.IsElementFixEquip())
						descText += "<color=#FFFF00>" + StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_305) + "</color>\n\n";
				}

				detail.ItemDescPanel.DescText = UGUI.UIUtil.GetModifiedMessage(descText);

				// Previewable items keep DETAIL or PREVIEW but leave SOUND; voice items switch to
				// SOUND; anything else returns to DETAIL with the icon hidden.
				if (element.isPrev || element.isPet || element.isFurniture || element.isEmotion)
				{
					if (dispMode == DISP_MODE.SOUND)
						dispMode = DISP_MODE.DETAIL;
					isIconVisible = true;
				}
				else if (element.isVoice)
				{
					dispMode = DISP_MODE.SOUND;
					isIconVisible = true;
				}
				else
				{
					dispMode = DISP_MODE.DETAIL;
					isIconVisible = false;
				}
			}

			DispUpdate();
		}

		private void PreviewInit()
		{
			isModelChange = false;

			// The base avatar comes from the player entry at lastPreviewIndex in the pack.
			preview.avatarViewer.BaseAvatar = avatarPreviewPack.playerInfo[avatarPreviewPack.lastPreviewIndex].avatar;
		}

		/// <summary>
		/// The icon button and reset button are only shown while the right pane is open. The icon
		/// shows the mode the button will switch to: the preview icon in DETAIL and the detail icon
		/// in PREVIEW.
		/// </summary>
		private void DispUpdate()
		{
			iconButton.gameObject.SetActive(isRightPane && isIconVisible);
			resetButton.gameObject.SetActive(isRightPane && dispMode == DISP_MODE.PREVIEW);

			if (dispMode == DISP_MODE.DETAIL)
			{
				ChangeIconLook(DISP_MODE.PREVIEW);
				detail.gameObject.SetActive(true);
				preview.StopAllViewer();

				return;
			}

			if (dispMode == DISP_MODE.PREVIEW)
			{
				ChangeIconLook(DISP_MODE.DETAIL);
				detail.gameObject.SetActive(false);

				StartCoroutine(PreviewStartTask(selectBar));

				return;
			}

			if (dispMode == DISP_MODE.SOUND)
			{
				ChangeIconLook(DISP_MODE.SOUND);
				detail.gameObject.SetActive(true);
				preview.StopAllViewer();

				return;
			}

			return;
		}

		/// <summary>
		/// Waits until the right pane is open and no other preview load is running, giving up if
		/// the user selects another product meanwhile; it then holds isModelChange during the load.
		/// </summary>
		private IEnumerator PreviewStartTask(ShopLineupItemBar bar)
		{
			while (true)
			{
				if (selectBar.ProductID != bar.ProductID)
					yield break;
				if (!isModelChange && isRightPane)
					break;
				yield return null;
			}

			isModelChange = true;

			// Chooses the viewer by item type; items that are not pets, furniture or emotions go
			// to the avatar viewer.
			if (bar.ItemElement.isPet)
			{
				yield return PetPreviewStart(bar);
			}
			else if (bar.ItemElement.isFurniture)
			{
				FurniturePreviewStart(bar);
			}
			else if (bar.ItemElement.isEmotion)
			{
				yield return EmotionPreviewStart(bar);
			}
			else
			{
				yield return AvatarPreviewStart(bar);
			}

			isModelChange = false;

			yield break;
		}
		
		private IEnumerator EmotionPreviewStart(ShopLineupItemBar bar)
		{
			// An emotion number of 0, including when no emotion entry matches the item, skips the
			// preview entirely.
			var emotionElement = GlobalResources.instance.emotionData.findItem(bar.ItemElement.itemNo);
			int emotionNo = 0;

			if (emotionElement != null)
			{
				emotionNo = emotionElement.emotion_no;
			}

			if (emotionNo != 0)
			{
				CommonUtilBase.CreateConnectDialog();

				preview.StopAllViewer();

				preview.avatarViewer.PreviewStart();
				preview.avatarViewer.StartEmotion(emotionNo, emotionStartTime);

				// The connect dialog stays up until the avatar model has loaded.
				yield return new WaitUntil(() => preview.avatarViewer.ModelLoadEnd);

				CommonUtilBase.DeleteConnectDialog();

				// Rechecked after loading because the user may have closed the window, hidden the
				// pane, changed mode or picked another item meanwhile.
				if (IsPermitEnabledPreview(bar))
				{
					preview.BootAvatarViewer();
				}
			}
		}

		private IEnumerator AvatarPreviewStart(ShopLineupItemBar bar)
		{
			CommonUtilBase.CreateConnectDialog();

			preview.StopAllViewer();

			preview.avatarViewer.PreviewStart(bar.ItemElement);
			yield return new WaitUntil(() => preview.avatarViewer.ModelLoadEnd);

			if (IsPermitEnabledPreview(bar))
			{
				preview.BootAvatarViewer();
			}

			CommonUtilBase.DeleteConnectDialog();

			yield break;
		}

		private IEnumerator PetPreviewStart(ShopLineupItemBar bar)
		{
			var ele = GlobalResources.instance.petsData.find(bar.ItemElement.generalValue1);

			// Pets without pet data get no preview and no connect dialog.
			if (ele == null)
				yield break;

			CommonUtilBase.CreateConnectDialog();
			
			preview.StopAllViewer();

			yield return preview.petViewer.PreviewStartTask(ele);

			CommonUtilBase.DeleteConnectDialog();

			if (IsPermitEnabledPreview(bar))
			{
				preview.BootPetViewer();
			}

			yield break;
		}

		private void FurniturePreviewStart(ShopLineupItemBar bar)
		{
			CommonUtilBase.CreateConnectDialog();

			preview.StopAllViewer();
			
			// Furniture previews start synchronously, so the connect dialog is shown and removed
			// within this call.
			var starter = new MyRoomFurnitureStatusPreveiwInfo(bar.ItemElement.itemNo, myRoomSize).preview_starter;
			preview.furnitureViewer.PreviewStart(starter);
			
			CommonUtilBase.DeleteConnectDialog();

			if (IsPermitEnabledPreview(bar))
			{
				preview.BootFurnitureViewer();
			}
		}

		/// <summary>
		/// True only while the right pane is open, the window is not closing, the mode is PREVIEW,
		/// and the bar is still the current selection (or nothing is selected).
		/// </summary>
		private bool IsPermitEnabledPreview(ShopLineupItemBar bar)
		{
			if (!isRightPane || isCloseTask || dispMode != DISP_MODE.PREVIEW || (selectBar && selectBar.ProductID != bar.ProductID))
				return false;

			return true;
		}

		public IEnumerator OpenTask()
		{
			// The fade-in runs on the shared runner without being awaited.
			CommonUtilBase.StartCoroutine(UGUI.UIUtil.Wakeup(gameObject, 0.25f));

			if (isUpdate)
			{
				UpdateTask();

				isUpdate = false;
			}
			else
			{
				// Reopening without new info only reboots the viewer for the current selection.
				yield return JointObjActivateTask(true);
			}
		}

		/// <summary>
		/// A second call while closing is ignored; the flag is cleared after the callback so the
		/// window can be closed again after a later reopen.
		/// </summary>
		public IEnumerator CloseTask()
		{
			if (isCloseTask)
				yield break;

			isCloseTask = true;

			CommonUtilBase.DeleteConnectDialog();

			if (bgmVolume != null)
			{
				if (latestAudioSource)
				{
					latestAudioSource.Stop();
				}

				SceneManager.inst.soundConfig.bgmVolume = (float)bgmVolume;
			}

			bool isSleep = false;
			// The fade-out and the viewer shutdown run in parallel; the callback only fires after
			// both have finished.
			StartCoroutine(UGUI.UIUtil.Sleep(() => isSleep = true, gameObject, 0.25f));
			yield return JointObjActivateTask(false);
			yield return new WaitUntil(() => isSleep);

			callBack.Invoke();

			isCloseTask = false;

			yield break;
		}

		private IEnumerator JointObjActivateTask(bool active)
		{
			if (active)
			{
				// Boots the viewer matching the selected item; emotions use the avatar viewer,
				// like the default case.
				if (IsPermitEnabledPreview(selectBar))
				{
					if (selectBar.ItemElement.isPet)
						preview.BootPetViewer();
					else if (selectBar.ItemElement.isFurniture)
						preview.BootFurnitureViewer();
					else
						preview.BootAvatarViewer();
				}
			}
			else
			{
				preview.StopAllViewer();
				// Waits one frame after stopping the viewers.
				yield return null;
			}

			yield break;
		}

		/// <summary>
		/// Moves the right edge with the drag while the pane keeps its state. Open: dir.x of -300
		/// or less hides the pane. Hidden: -380 plus dir.x at -80 or more (a drag of 300 or more)
		/// shows it. Either flip ends the drag, and the pointer-up handler then tweens to the final
		/// layout.
		/// </summary>
		private void OnResizingBarDrag(Vector2 dir)
		{
			var size = 0f;

			if (isRightPane)
			{
				size = Vector2.zero.x + dir.x;
				if (size <= RESIZING_VALUE)
				{
					isRightPane = false;
					resizingBar.ForcedPointerUp();

					return;
				}
			}
			else
			{
				size = NO_R_PANE_OFFSET_MAX.x + dir.x;
				if (size >= NO_R_PANE_OFFSET_MAX.x - RESIZING_VALUE)
				{
					isRightPane = true;
					resizingBar.ForcedPointerUp();

					return;
				}
			}

			// Keeps the edge between the hidden offset (-380) and fully open (0).
			size = Mathf.Clamp(size, NO_R_PANE_OFFSET_MAX.x, 0f);
			uiBaseObjTrans.offsetMax = new Vector2(size, uiBaseObjTrans.offsetMax.y);
		}

		private void OnResizingBarPointerUp()
		{
			WindowResizing(isRightPane);
		}

		private void OnResizingBarTap()
		{
			isRightPane = !isRightPane;
			WindowResizing(isRightPane);
		}

		/// <summary>
		/// Tweens both offsets to the open or hidden layout; quick adds 1 per frame, so the layout
		/// snaps in one frame.
		/// </summary>
		private void WindowResizing(bool rightPane, bool quick = false)
		{
			var speed = quick ? 1f : RESIZING_TWEEN_SPEED;

			if (rightPane)
			{
				StartCoroutine(TweenOffsetSize(res => uiBaseObjTrans.offsetMin = res, uiBaseObjTrans.offsetMin, Vector2.zero, speed));
				StartCoroutine(TweenOffsetSize(res => uiBaseObjTrans.offsetMax = res, uiBaseObjTrans.offsetMax, Vector2.zero, speed));
				iconButton.gameObject.SetActive(isIconVisible);
				resetButton.gameObject.SetActive(dispMode == DISP_MODE.PREVIEW);

				// Reopening in PREVIEW reboots the viewer directly unless a load is running, in
				// which case PreviewStartTask boots it when done.
				if (dispMode == DISP_MODE.PREVIEW && !isModelChange)
				{
					if (selectBar.ItemElement.isPet)
						preview.BootPetViewer();
					else if (selectBar.ItemElement.isFurniture)
						preview.BootFurnitureViewer();
					else
						preview.BootAvatarViewer();
				}
			}
			else
			{
				StartCoroutine(TweenOffsetSize(res => uiBaseObjTrans.offsetMin = res, uiBaseObjTrans.offsetMin, NO_R_PANE_OFFSET_MIN, speed));
				StartCoroutine(TweenOffsetSize(res => uiBaseObjTrans.offsetMax = res, uiBaseObjTrans.offsetMax, NO_R_PANE_OFFSET_MAX, speed));
				iconButton.gameObject.SetActive(false);
				resetButton.gameObject.SetActive(false);
				preview.StopAllViewer();
			}
		}

		/// <summary>
		/// duration is added to the Lerp ratio each frame, so it is a per-frame step; the loop ends
		/// once Lerp's clamped result equals the target.
		/// </summary>
		private IEnumerator TweenOffsetSize(Action<Vector2> reSize, Vector2 from, Vector2 to, float duration)
		{
			float ratio = 0f;
			Vector2 size = from;

			while (true)
			{
				ratio += duration;
				size = Vector2.Lerp(from, to, ratio);
				reSize(size);
				if (size == to)
					break;

				yield return null;
			}
		}

		private void OnIconButton()
		{
			switch (dispMode)
			{
				case DISP_MODE.DETAIL:
					dispMode = DISP_MODE.PREVIEW;
					DispUpdate();
					break;
				case DISP_MODE.PREVIEW:
					dispMode = DISP_MODE.DETAIL;
					DispUpdate();
					break;
				case DISP_MODE.SOUND:
					SoundPlayTask();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Does nothing without gacha info or when category_id is 0; a selection with item data
		/// plays its voice, and one without opens the two-step confirmation.
		/// </summary>
		public void SoundPlayTask()
		{
			if (gachaDetailInfo == null || gachaDetailInfo.category_id == 0) // && category_id が設定されていない場合
				return;

			if (selectBar.ItemElement != null)
			{
				PlayVoice(selectBar.ItemElement);
			}
			else
			{
				StartCoroutine(ResetConfirmation());
			}
		}

		//----------------------------------------------------
		// Public Override Method
		//----------------------------------------------------

		public override bool OnBackKey()
		{
			CommonUtilBase.StartCoroutine(CloseTask());

			return true;
		}

		public override void SelectFirstObject()
		{
			closeButton.Select();
		}

		public override void SelectCancelObject()
		{
			closeButton.Select();
		}

		//----------------------------------------------------
		// Button Event
		//----------------------------------------------------

		public void OnCloseButton()
		{
			CommonUtilBase.StartCoroutine(CloseTask());
		}

		//----------------------------------------------------
		// Button Event ～ Task
		//----------------------------------------------------

		private IEnumerator DownloadVoiceResource(int itemNumber)
		{
			yield break;
		}
		
		private void PlayVoice(ItemElement element)
		{
			StartCoroutine(PlayVoiceTask(element));
		}

		private IEnumerator PlayVoiceTask(ItemElement element)
		{
			yield break;
		}

		/// <summary>
		/// Steps the BGM volume by scale each frame toward end, then sets it exactly to end.
		/// Example: fading in from 0.2 to 1 by 0.25 gives 0.45, 0.7, 0.95, 1.2, and then it is set
		/// to 1. The loop exits without setting end if latestAudioSource is playing.
		/// </summary>
		private IEnumerator FadeBGMTask(bool fadeIn, float end, float scale)
		{
			while (true)
			{
				if (latestAudioSource && latestAudioSource.isPlaying)
					yield break;

				if (fadeIn)
				{
					SceneManager.inst.soundConfig.bgmVolume += scale;
					if (SceneManager.inst.soundConfig.bgmVolume >= end)
						break;
				}
				else
				{
					SceneManager.inst.soundConfig.bgmVolume -= scale;
					if (SceneManager.inst.soundConfig.bgmVolume <= end)
						break;
				}

				yield return null;
			}

			SceneManager.inst.soundConfig.bgmVolume = end;
		}

		/// <summary>
		/// リセット確認の表示
		/// </summary>
		private IEnumerator ResetConfirmation()
		{
			bool sync = true;
			bool onePhase = false;
			// The first dialog's result decides whether the second dialog is shown; sync stays
			// true until a dialog reports back.
			var exec = YesNoExec.Create(result => { sync = false; onePhase = result; }, 
										StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_32),
										StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_34));
			exec.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_40), StringTable.GetStringTable(StringTable.TableData.SERVERERROR_CANCEL));
			
			while (sync)
				yield return null;
			
			if (onePhase)
			{	// 確認しました画面
				sync = true;
				var exec2 = YesNoExec.Create(result => { sync = false; }, 
										StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_39),
										StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_41));

				exec2.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_40), StringTable.GetStringTable(StringTable.TableData.SERVERERROR_CANCEL));
			}

			// Waits for the second dialog's result when it was shown; otherwise sync is already
			// false and this loop exits at once.
			while (sync)
				yield return null;
		}

		/// <summary>
		/// Logged-in players get status text from PetStatusWindow for a level 1 pet; otherwise it
		/// is built locally, and the callback is skipped when that text is empty.
		/// </summary>
		private IEnumerator GetPetAddStatusText(ItemElement ele, Action<string> callBack)
		{
			if (NetManager.inst.isLogin)
			{
				PetData petData = new PetData();
				petData.pet_no = ele.generalValue1;
				petData.st_lv = 1;

				yield return PetStatusWindow.GetStatusText(text =>
				{
					callBack(text);
				}, petData);
			}
			else
			{
				var effectText = GetPetStatusEffect(GlobalResources.instance.petsData.find(ele.generalValue1));
				if (effectText != null && effectText != string.Empty)
					callBack(effectText);
			}
		}

		/// <summary>
		/// Builds level 1 status text from the pet's script, a list of "stat value" pairs separated
		/// by ';'. Example: "upHp 10;upHp ST_PET_LV*5" gives 10 + 1*5, so one HP line showing 15.
		/// Unknown stat names and unparsable values are skipped, and only non-zero totals are
		/// listed, followed by the pet description.
		/// </summary>
		public static string GetPetStatusEffect(PetsElement ele)
		{
			if (ele == null)
				return string.Empty;

			var text = string.Empty;
			var info = new PetGetStatusEffectResponse.Info();

			var scriptLines = ele.script.Split(';');

			text += string.Format(" Lv {0} {1}%\n", 1, 0);
			text += "\n";

			if (scriptLines.Length <= 0)
			{
				text += ele.pet_desc;
				return text;
			}

			foreach (var line in scriptLines)
			{
				var split = line.Split(' ');
				if (split.Length <= 1)
					continue;

				int val = 0;
				if (split[1].Contains("ST_PET_LV"))
				{
					// Placeholders are replaced by the preview level 1 or the pet's rank before
					// the expression is evaluated.
					split[1] = split[1].Replace("ST_PET_LV", 1.ToString());
					val = GetCalcString(split[1]);
				}
				else if (split[1].Contains("ST_PET_RANK"))
				{
					split[1] = split[1].Replace("ST_PET_RANK", ele.rank.ToString());
					val = GetCalcString(split[1]);
				}
				else if (!int.TryParse(split[1], out val))
				{
					continue;
				}

				switch (split[0])
				{
					case "upHp":
						info.add_hp += val;
						break;
					case "upSp":
						info.add_sp += val;
						break;
					case "upStr":
						info.add_str += val;
						break;
					case "upVit":
						info.add_vit += val;
						break;
					case "upInt":
						info.add_int += val;
						break;
					case "upMen":
						info.add_men += val;
						break;
					case "upDex":
						info.add_dex += val;
						break;
				}
			}

			if (info.add_hp != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_HP) + ":{0}\n", info.add_hp);
			}
			if (info.add_sp != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_SP) + ":{0}\n", info.add_sp);
			}
			if (info.add_str != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_STR) + ":{0}\n", info.add_str);
			}
			if (info.add_vit != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_VIT) + ":{0}\n", info.add_vit);
			}
			if (info.add_int != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_INT) + ":{0}\n", info.add_int);
			}
			if (info.add_men != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_MEN) + ":{0}\n", info.add_men);
			}
			if (info.add_dex != 0)
			{
				text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_DEX) + ":{0}\n", info.add_dex);
			}

			text += "\n";
			text += ele.pet_desc;

			return text;
		}

		/// <summary>
		/// Evaluates a single binary expression, checking '+', '-', '*' and '/' in that order and
		/// flooring the result; only the first two operands are used. Example: "10/4" gives 2.
		/// Empty text gives 0.
		/// </summary>
		private static int GetCalcString(string text)
		{
			if (text == null || text == string.Empty)
				return 0;

			int ret = 0;

			if (int.TryParse(text, out ret))
				return ret;

			try
			{
				if (text.Contains("+"))
				{
					var args = text.Split('+');
					float l = 0;
					float r = 0;

					if (args.Length > 0)
					{
						float.TryParse(args[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out l);
					}
					if (args.Length > 1)
					{
						float.TryParse(args[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r);
					}

					return Mathf.FloorToInt(l + r);
				}
				else if (text.Contains("-"))
				{
					var args = text.Split('-');
					float l = 0;
					float r = 0;

					if (args.Length > 0)
					{
						float.TryParse(args[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out l);
					}
					if (args.Length > 1)
					{
						float.TryParse(args[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r);
					}

					return Mathf.FloorToInt(l - r);
				}
				else if (text.Contains("*"))
				{
					var args = text.Split('*');
					float l = 0;
					float r = 0;

					if (args.Length > 0)
					{
						float.TryParse(args[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out l);
					}
					if (args.Length > 1)
					{
						float.TryParse(args[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r);
					}

					return Mathf.FloorToInt(l * r);
				}
				else if (text.Contains("/"))
				{
					var args = text.Split('/');
					float l = 0;
					float r = 0;

					if (args.Length > 0)
					{
						float.TryParse(args[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out l);
					}
					if (args.Length > 1)
					{
						float.TryParse(args[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out r);
					}

					return Mathf.FloorToInt(l / r);
				}
			}
			catch
			{
			}

			// Reached when no operator is found; ret is 0 here because the failed TryParse above
			// set it.
			return ret;
		}

		private Dictionary<int, BoxGachaChunk> GenerateBoxGachaCountDictionary(PaidShop.GachaDetailInfo info)
		{
			Dictionary<int, BoxGachaChunk> table = new Dictionary<int, BoxGachaChunk>();

			foreach (var prize in info.gacha_prize)
			{
				if (table.ContainsKey(prize.product_id))
				{
					// BoxGachaChunk is a struct, so the modified copy has to be stored back; the
					// prize inside is the first entry's object, whose stack gains each later
					// entry's stack.
					var chunk = table[prize.product_id];
					chunk.cnt++;
					chunk.prize.stack += prize.stack;
					table[prize.product_id] = chunk;
				}
				else
				{
					var chunk = new BoxGachaChunk();
					chunk.cnt = 1;
					chunk.prize = prize;
					table.Add(prize.product_id, chunk);
				}
			}

			return table;
		}

		/// <summary>
		/// Takes the grouped prize from each table entry, giving one prize per product_id.
		/// </summary>
		private List<PaidShop.GachaPrize> GenerateBoxGachaPrizeList(Dictionary<int, BoxGachaChunk> dictionary)
		{
			List<PaidShop.GachaPrize> list = new List<PaidShop.GachaPrize>();
			foreach (var kv in dictionary)
			{
				list.Add(kv.Value.prize);
			}

			return list;
		}

		/// <summary>
		/// Hides all three icons, then shows only the one matching changeMode.
		/// </summary>
		public void ChangeIconLook(DISP_MODE changeMode)
		{
			detailIconObj.SetActive(false);
			previewIconObj.SetActive(false);
			soundIconObj.SetActive(false);

			switch (changeMode)
			{
				case DISP_MODE.DETAIL:
					detailIconObj.SetActive(true);
					break;
				case DISP_MODE.PREVIEW:
					previewIconObj.SetActive(true);
					break;
				case DISP_MODE.SOUND:
					soundIconObj.SetActive(true);
					break;
				default:
					break;
			}
		}
	}
}
