/*
 * Shows the result of a gacha draw: a detail side with the item bar and description, and, for
 * items that can be previewed, a furniture, pet or avatar viewer beside it. Create builds the
 * panel and wires its close controls. SetItemInfo stores the chosen item, looks up its pet entry,
 * works out the preview kind and flags that OpenTask must refresh both sides. OpenTask blurs the
 * background and then either refreshes through UpdateScreens or just reboots the last viewer.
 * CloseTask stops the viewers, waits out a 0.25 second sleep and calls the action given to Create.
 * When offline, GetPetStatusEffect and GetCalcString turn a pet's script into stat bonus text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using UGUI.Preview;

namespace GachaResult
{
	public class GachaResultWindow : UGUI.UIPanel 
	{
		private static readonly string RESOURCES_PATH = "UGUI/GachaResultWindow/GachaResultWindow";
		
		private static readonly string CONST_MYROOMSIZE = "ACShopPreviewMyRoomSize";
		
		/// <summary>
		/// Used with no preview: the detail panel is inset 320 units from the left and from the
		/// right edge of its parent.
		/// </summary>
		private static readonly Vector2 UI_NO_PREVIEW_OFFSET_MIN = new Vector2( 320f, 0f );
		private static readonly Vector2 UI_NO_PREVIEW_OFFSET_MAX = new Vector2( -320f, 0f );

		public enum PREVIEW_TYPE
		{
			NO_PREVIEW,
			FURNITURE, 
			PET, 
			AVATAR
		}

		[SerializeField]
		GameObject uiBaseObj;
		
		[SerializeField]
		Button closingBackGround;

		[SerializeField]
		GachaDetailMode detail;

		[SerializeField]
		GachaPreviewMode preview;
		
		[SerializeField]
		Button closeButton;
		
		[SerializeField]
		Button resetButton;

		/// <summary>
		/// Chosen by GetPreviewType in SetItemInfo; it decides the window layout and which viewer
		/// is booted.
		/// </summary>
		PREVIEW_TYPE previewType;
		System.Action callBack;
		BlurView blur;

		PaidShop.AvatarPreviewPack avatarPreviewPack;
		ItemElement selectItemElement;
		PetsElement selectPetElement;

		/// <summary>
		/// Passed to UpdateDetailScreen for items with random extra status; when the status has not
		/// been received yet, a placeholder text is shown instead.
		/// </summary>
		InventoryListResponsePacket.AdditionalStatus_New[] additionalStatus;
		bool isReceivedAddStatus;
		int myRoomSize;
		/// <summary>
		/// Set by SetItemInfo and cleared by OpenTask once the screens have been refreshed.
		/// </summary>
		bool isInfoUpdate;

		/// <summary>
		/// Returns whatever CreatePanelUI gave back; setup and the close action happen only when a
		/// panel was created.
		/// </summary>
		public static GachaResultWindow Create(System.Action res)
		{
			var canvas = CanvasManager.instance;
			var obj = UGUI.UIUtil.CreatePanelUI<GachaResultWindow>(RESOURCES_PATH, CanvasManager.Layer.SceneUI);
			if (obj)
			{
				obj.callBack = res;
				obj.GeneratedProcess();
			}
			return obj;
		}

		/// <summary>
		/// Routes both the close button and the background to the same close path, reads the room
		/// size, then resets to the empty no-preview state.
		/// </summary>
		void GeneratedProcess()
		{
			closeButton.onClick.AddListener( OnCloseButton );
			closingBackGround.onClick.AddListener( OnCloseButton );

			PreviewModeInitialSetting();
			
			Clean();
		}

		void PreviewModeInitialSetting()
		{
			// Reads the first value of the room size constant for the furniture preview; if the
			// entry is absent, myRoomSize keeps its current value.
			ConstElement element = GlobalResources.instance.constData.Find(CONST_MYROOMSIZE);
			if( element != null )
			{
				int val = 2;
				int.TryParse( element.value[0], out val );
				myRoomSize = val;
			}
		}

		void CreateDefaultAvatar(int sex_no)
		{
			preview.avatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(sex_no);
		}

		public void Clean()
		{
			previewType = PREVIEW_TYPE.NO_PREVIEW;
			ChangeWindowStyle(false);
			detail.DispItemBarBase.ItemNone();
			detail.ItemDescPanel.DescText = string.Empty;
			preview.StopAllViewer();
		}
		
		public IEnumerator OpenTask()
		{
			if (!blur)
			{
				// The blur is made the first child so it sits behind the window's other elements;
				// later opens only recapture it.
				blur = BlurView.Create(transform);
				blur.transform.SetSiblingIndex(0);
			}
			else
			{
				blur.Capture();
			}
			yield return null;
			//表示ボタンの復帰
			CommonUtilBase.StartCoroutine(UGUI.UIUtil.Wakeup(gameObject, 0.25f));

			// Without new item info, only the viewer of the last preview type is restarted and the
			// item data is not rebuilt.
			if (isInfoUpdate)
			{
				// 情報が継承されている場合
				if (selectItemElement != null)
				{
					UpdateScreens();
				}
				else
				{
					Clean();
				}

				// プレビュー情報の継承完了ﾌﾗｸﾞをｵﾌ
				isInfoUpdate = false;
			}
			else
			{
				// アセット表示
				yield return JointObjActivateTask(true);
			}
		}

		public IEnumerator CloseTask()
		{
			bool isSleep = false;

			// 通信中ダイアログがある場合。削除する
			CommonUtilBase.DeleteConnectDialog();
			
			// The sleep runs alongside the viewer shutdown; the wait below makes the close action
			// run only after both have finished.
			StartCoroutine(UGUI.UIUtil.Sleep(()=>
			{
				isSleep = true;
			}, gameObject, 0.25f));

			// アセット削除
			yield return JointObjActivateTask(false);
			
			yield return new WaitUntil(() => isSleep);

			callBack();
		}

		/// <summary>
		/// Needs avatarPreviewPack from SetItemInfo with lastPreviewIndex inside playerInfo. The
		/// detail text is filled by a coroutine while the preview starts in parallel.
		/// </summary>
		public void UpdateScreens()
		{
			ChangeWindowStyle(previewType != PREVIEW_TYPE.NO_PREVIEW);
			AvatarPreviewSetting();

			StartCoroutine(UpdateDetailScreen(selectItemElement, selectPetElement, additionalStatus, isReceivedAddStatus));

			UpdatePreviewScreen(previewType, selectItemElement, selectPetElement);
		}

		void AvatarPreviewSetting()
		{
			preview.avatarViewer.BaseAvatar = avatarPreviewPack.playerInfo[avatarPreviewPack.lastPreviewIndex].avatar;
		}

		private IEnumerator JointObjActivateTask(bool active)
		{
			if (active)
			{
				switch (previewType)
				{
					case PREVIEW_TYPE.FURNITURE:
						preview.BootFurnitureViewer();
						break;
					case PREVIEW_TYPE.PET:
						preview.BootPetViewer();
						break;
					case PREVIEW_TYPE.AVATAR:
						preview.BootAvatarViewer();
						break;
				}
			}
			else
			{
				preview.StopAllViewer();
			}
			yield return null;
		}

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

		public void OnCloseButton()
		{
			CommonUtilBase.StartCoroutine(CloseTask());
		}

		private void ChangeWindowStyle(bool isPreview)
		{
			// With a preview the panel fills its parent and the reset button shows. Otherwise it
			// narrows by 320 on each side, for example 640 units less in total.
			RectTransform rect = uiBaseObj.transform as RectTransform;
			
			if (isPreview)
			{
				rect.offsetMin = new Vector2(0f, 0f);
				rect.offsetMax = new Vector2(0f, 0f);
				resetButton.gameObject.SetActive(true);
			}
			else
			{
				rect.offsetMin = UI_NO_PREVIEW_OFFSET_MIN;
				rect.offsetMax = UI_NO_PREVIEW_OFFSET_MAX;
				resetButton.gameObject.SetActive(false);
			}
		}

		public bool SetItemInfo(ItemElement element, PaidShop.AvatarPreviewPack previewPack)
		{
			// A null item leaves all stored state and the update flag untouched.
			if (element == null)
			{
				return false;
			}

			isInfoUpdate = true;
			selectItemElement = element;
			// For pets, generalValue1 is used as the pet number.
			selectPetElement = selectItemElement.isPet ? GlobalResources.instance.petsData.find(selectItemElement.generalValue1) : null;
			avatarPreviewPack = previewPack;
			previewType = GetPreviewType(selectItemElement, selectPetElement);
			
			return true;
		}

		private PREVIEW_TYPE GetPreviewType(ItemElement itemElement, PetsElement petElement)
		{
			// NO_PREVIEW covers non-pet USE items that are not emotions, COLLECTION items that are
			// not furniture, QUEST and ASTERISK items, and ARMOR with sub-kind 4 or 42. Emotion
			// USE items fall through to AVATAR.
			if ( ( ( ( ( petElement == null && itemElement.itemKind == (byte)ItemElementBase.NewItemKind.USE
			            && itemElement.isEmotion == false )
			          || ( itemElement.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION && itemElement.isFurniture == false ) )
			        || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.QUEST )
			      || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ASTERISK )
			    || ( itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && ( itemElement.itemsubKind == 4
			                                        || itemElement.itemsubKind == 42 ) ) )
			{
				// piece(衣装)/emotion/furniture(家具ではないもの)/cos(コスプレ)/weapon(武器)/acce-scroll(スクロール)の場合はプレビュー対象ではない
				return PREVIEW_TYPE.NO_PREVIEW;
			}
			
			// 家具(＠家具ではないものは除く)かどうか
			if( itemElement.isFurniture )
			{
				return PREVIEW_TYPE.FURNITURE;
			}
			else if( itemElement.isPet )
			{
				return PREVIEW_TYPE.PET;
			}
			else
			{
				return PREVIEW_TYPE.AVATAR;
			}
		}
		
		private IEnumerator UpdateDetailScreen(ItemElement _itemElement, PetsElement _petElement, InventoryListResponsePacket.AdditionalStatus_New[] _addStatus, bool _isReceivedAddStatus)
		{
			string descText = string.Empty;

			detail.DispItemBarBase.SetItemInfo(selectItemElement, null);
			
			detail.DispItemBarBase.ElementIconPath = _itemElement.GetFixElementIconPath();
			
			if (_itemElement.isPet)
			{
				//ペットアイコン
				if (_petElement != null )
				{
					AtlasResources.inst.SetItemSpriteAtlas(detail.DispItemBarBase.IconSprite, _petElement.icon_path);
					// Puts the frame on the same atlas as the pet icon just set.
					detail.DispItemBarBase.IconWaku.atlas = detail.DispItemBarBase.IconSprite.atlas;
				}
				
				yield return GetPetAddStatusText((string res)=>
				{
					descText = res;
				}, _itemElement);
			}
			else
			{
				//詳細・追加効果
				if (_itemElement.isVoice || _itemElement.isEmotion || _itemElement.isFurniture)
				{
					descText = _itemElement.jpDescription;
				}
				else
				{
					descText = ItemDescription.CreateDescription(_itemElement);
				}

				// The random status text is skipped when the platform setting ignores gacha extra
				// status.
				if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreGachaAddStatus &&  _itemElement.isRandomStatusItem)
				{
					if (_isReceivedAddStatus)
					{
						if (_addStatus != null && _addStatus.Length > 0)
						{ 
							descText += ItemDescription.SetRandomStatusDesc(_addStatus); 
						}
					}
					else
					{
						descText += StringTable.GetStringTable(StringTable.TableData.HISTORY_54_RECEIVE_DESCRIPTION);
					}
				}
			}

			// All branches end here, so the text is set once, after the pet text coroutine has
			// finished.
			detail.ItemDescPanel.DescText = UGUI.UIUtil.GetModifiedMessage(descText);
		}
		
		System.Collections.IEnumerator GetPetAddStatusText(System.Action<string> result, ItemElement itemElement)
		{
			string resText = string.Empty;

			// Online, the text comes from the pet status window, using pet data at level 1.
			if (NetManager.inst.isLogin)
			{
				PetData data = new PetData();
				data.pet_no = itemElement.generalValue1;
				data.st_lv = 1;
				//ポットにセットされていない場合は、レベル１データを渡して情報を取得する
				yield return PetStatusWindow.GetStatusText((text)=>
				{
					resText = text;
				}, data);
			}
			else
			{
				//ローカルデータで効果を取得する
				string abilityInfo = GetPetStatusEffect(GlobalResources.instance.petsData.find(itemElement.generalValue1));
				if (!string.IsNullOrEmpty(abilityInfo))
				{
					resText = abilityInfo;
				}
			}
			result(resText);
		}
		
		private void UpdatePreviewScreen(PREVIEW_TYPE _previewType, ItemElement itemElement, PetsElement petElement )
		{
			switch (_previewType)
			{
				case PREVIEW_TYPE.FURNITURE:
					StartCoroutine(FurniturePreviewStart(itemElement));
					break;
				case PREVIEW_TYPE.PET:
					StartCoroutine(PetPreviewStart(petElement));
					break;
				case PREVIEW_TYPE.AVATAR:
					StartCoroutine(AvatarPreviewStart(itemElement));
					break;
				case PREVIEW_TYPE.NO_PREVIEW:
				default:
					preview.StopAllViewer();
					break;
			}
		}
		
		private IEnumerator FurniturePreviewStart(ItemElement element)
		{
			CommonUtilBase.CreateConnectDialog();
			// Runs in one frame, so the connect dialog is created and removed at once before the
			// viewer boots.
			preview.furnitureViewer.PreviewStart(new MyRoomFurnitureStatusPreveiwInfo(element.itemNo, myRoomSize).preview_starter);
			CommonUtilBase.DeleteConnectDialog();
			preview.BootFurnitureViewer();
			yield break;
		}
		
		private IEnumerator PetPreviewStart(PetsElement element)
		{
			CommonUtilBase.CreateConnectDialog();
			yield return preview.petViewer.PreviewStartTask(element);
			CommonUtilBase.DeleteConnectDialog();
			preview.BootPetViewer();
			yield break;
		}
		
		private IEnumerator AvatarPreviewStart(ItemElement element)
		{
			if (element.isEmotion)
			{
				EmotionElement emotionElement = GlobalResources.instance.emotionData.findItem(element.itemNo);
				// An emotion item with no emotion entry leaves no at 0, and no emotion preview is
				// started.
				int no = 0;
				if( emotionElement != null )
				{
					no = emotionElement.emotion_no;
				}
				
				if (no != 0)
				{
					preview.avatarViewer.PreviewStart();
					preview.avatarViewer.StartEmotion(no, 0f);
				}
			}
			else
			{
				preview.avatarViewer.PreviewStart(element);
			}
			
			CommonUtilBase.CreateConnectDialog();
			// The connect dialog stays up until the avatar viewer reports its model loaded.
			yield return new WaitUntil(() => preview.avatarViewer.ModelLoadEnd);
			CommonUtilBase.DeleteConnectDialog();
			//ポップアップウィンドウがプレビュー表示に被らないように時間差で表示
			preview.BootAvatarViewer();
		}
		
		/// <summary>
		/// ステータス効果のテキストを返却
		/// </summary>
		public static string GetPetStatusEffect( PetsElement ele )
		{
			if(ele == null)
			{
				return string.Empty;
			}

			string Text = string.Empty;
			PetGetStatusEffectResponse.Info info = new PetGetStatusEffectResponse.Info();
			
			// Each ';' entry is "key value". For example, "upHp 10;upStr ST_PET_RANK*2" with rank
			// 3 gives HP:10 and STR:6. Entries with fewer than two space-separated parts, or with
			// values that do not parse, are skipped.
			string[] status = ele.script.Split( ';' );
			
			// The header always shows level 1 at 0%, matching the level 1 data used online.
			Text += string.Format( " Lv {0} {1}%\n", 1, 0 );
						
			Text += "\n";
			if( status.Length <= 0 )
			{
				Text += ele.pet_desc;
				return Text;
			}
			
			foreach( string line in status )
			{
				string[] stat = line.Split( ' ' );
				
				if( stat.Length <= 1 )
				{
					continue;
				}
				
				int num = 0;
				if(stat[1].Contains("ST_PET_LV"))
				{
					// Placeholders are replaced before evaluation: ST_PET_LV becomes 1 and
					// ST_PET_RANK becomes the pet's rank.
					stat[1] = stat[1].Replace("ST_PET_LV", 1.ToString());
					num = GetCalcString( stat[1] );
				}
				else if(stat[1].Contains("ST_PET_RANK"))
				{
					stat[1] = stat[1].Replace("ST_PET_RANK", ele.rank.ToString());
					num = GetCalcString( stat[1] );
				}
				else if(!int.TryParse( stat[1], out num ))
				{
					continue;
				}
				
				// Keys other than the seven listed are ignored; the same key repeated is added up.
				switch( stat[0] )
				{
					case "upHp": //HP
						info.add_hp += num;
						break;
					case "upSp": //FP
						info.add_sp += num;
						break;
					case "upStr": //STR
						info.add_str += num;
						break;
					case "upVit": //VIT
						info.add_vit += num;
						break;
					case "upInt": //INT
						info.add_int += num;
						break;
					case "upMen": //MEN
						info.add_men += num;
						break;
					case "upDex": //DEX
						info.add_dex += num;
						break;
				}
			}
			
			// Only nonzero totals get a localized line, in a fixed order, followed by a blank line
			// and the pet description.
			if( info.add_hp != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_ITEM_HP)+":{0}\n", info.add_hp );
			}
			if( info.add_sp != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_ITEM_SP)+":{0}\n", info.add_sp );
			}
			if( info.add_str != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_STATUS_STR)+":{0}\n", info.add_str );
			}
			if( info.add_vit != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_STATUS_VIT)+":{0}\n", info.add_vit );
			}
			if( info.add_int != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_STATUS_INT)+":{0}\n", info.add_int );
			}
			if( info.add_men != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_STATUS_MEN)+":{0}\n", info.add_men );
			}
			if( info.add_dex != 0 )
			{
				Text += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_UI_STATUS_DEX)+":{0}\n", info.add_dex );
			}
			
			Text += "\n";
			Text += ele.pet_desc;	
			return Text;
		}
		
		
		/// <summary>
		/// Evaluates one binary operation. Operators are checked in the order + - * /, the text is
		/// split on the first one found, and only the first two pieces are used. A piece that fails
		/// to parse counts as 0. The float result is floored, so "10/3" gives 3 and "1.5*3" gives
		/// 4.
		/// </summary>
		private static int GetCalcString( string text )
		{
			if( text == null || text == string.Empty )
			{
				return 0;
			}
			
			int val = 0;
			
			//数値のみであれば
			if( int.TryParse( text, out val ) )
			{
				return val;
			}

			try
			{
				//与えられているのは足し算
				if( text.Contains( "+" ) )
				{
					string[] vals = text.Split( '+' );
					
					float val1 = 0;
					float val2 = 0;
					if( vals.Length > 0 && float.TryParse( vals[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val1 ) ) {}
					if( vals.Length > 1 && float.TryParse( vals[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val2 ) ) {}
					return Mathf.FloorToInt(val1 + val2);
				}
				
				//引き算
				if( text.Contains( "-" ) )
				{
					string[] vals = text.Split( '-' );
					
					float val1 = 0;
					float val2 = 0;
					if( vals.Length > 0 && float.TryParse( vals[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val1 ) ) {}
					if( vals.Length > 1 && float.TryParse( vals[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val2 ) ) {}
					return Mathf.FloorToInt(val1 - val2);
				}
				
				//かけ算
				if( text.Contains( "*" ) )
				{
					string[] vals = text.Split( '*' );
					
					float val1 = 0;
					float val2 = 0;

					if( vals.Length > 0 && float.TryParse( vals[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val1 ) ) {}
					if( vals.Length > 1 && float.TryParse( vals[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val2 ) ) {}
					return Mathf.FloorToInt(val1 * val2);
				}
				
				//割り算
				if( text.Contains( "/" ) )
				{
					string[] vals = text.Split( '/' );
					
					float val1 = 0;
					float val2 = 0;
					if( vals.Length > 0 && float.TryParse( vals[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val1 ) ) {}
					if( vals.Length > 1 && float.TryParse( vals[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val2 ) ) {}
					return Mathf.FloorToInt(val1 / val2);
				}
			}
			catch
			{ }
			
			return val;
		}
	}
}
