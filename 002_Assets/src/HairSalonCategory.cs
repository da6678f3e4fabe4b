/*
 * Holds the choices and the current pick for one salon category (hair type, hair color, face type
 * or skin color), and compares that pick with the player avatar's current value. CreateElemntList
 * fills the private list from master data, filtered by avatar sex and by cleared quests.
 * SelectCurrentCharaSetting then picks the entry that matches the avatar and stores its page and
 * bar position, using pages of 10 entries. SetupBar, SetupPriceBarElement, SetupPriceBarItem and
 * SetupCharaModel copy the list and the pick into UI bars and an avatar display. The price and
 * model methods read SelectElement in every case except NONE, so a pick must be set before they
 * are called.
 */
using System;
using System.Collections.Generic;

public class HairSalonCategory
{
	// コンストラクタ.
	public HairSalonCategory(HairSalonMenu.SalonCategory kind)
	{
		// The page starts at 1 and the bar index at 0, matching the one-based page and zero-based
		// bar that SelectCurrentCharaSetting writes.
		SalonCategory = kind;
		ElementList = new List<IHairSatonTypeElement>();
		BeforeSelectBarIndex = 0;
		BeforeSelectPage = 1;
		SelectElement = null;
	}

	// カテゴリ.
	public HairSalonMenu.SalonCategory SalonCategory { get; private set; }
	
	// 選択肢リスト.
	private List<IHairSatonTypeElement> ElementList { get; set; }
	
	// 選択中.
	public IHairSatonTypeElement SelectElement { get; private set; }

	// 次回リスト表示時の選択位置.
	public int BeforeSelectBarIndex { get; private set; }

	// 次回リスト表示時の選択ページ.
	public int BeforeSelectPage { get; private set; }

	// リストカウント.
	public int ElementListCount
	{
		get
		{
			// List がなければ 0 を返す.
			return ElementList != null ? ElementList.Count : 0;
		}
	}

	// 選択したかどうか.
	public bool IsSelected
	{
		get { return SelectElement != null; }
	}

	// 変更したかどうか.
	public bool IsChanged
	{
		// Compares against the avatar's live value, so the result can change when the avatar
		// changes even if the pick does not. For example, avatar hair 5 with pick 7 gives true,
		// and pick 5 gives false.
		get { return this.IsSelected && this.GetSalonKindTargetID() != this.SelectElement.ID; }
	}

	// サーバに送信する用に変更したかどうか.
	public int SendChangeID
	{
		// A changed category sends the picked ID. An unchanged one sends 0, except FaceType, which
		// sends -1.
		get
		{
			// 顔はない、なので *なし* は-1で判定.
			int faceNoShingID = 0;
			if (this.SalonCategory == HairSalonMenu.SalonCategory.FaceType) {
				faceNoShingID = -1;
			}
			// 初期化時にはアバターデータが設定されるので Isが成り立つ.
			return IsChanged ? this.SelectElement.ID : faceNoShingID;
		}
	}

	/// <summary>
	/// Rebuilds the list from scratch on each call. An entry whose clear_quest is 0 has no quest
	/// condition; otherwise its quest number must be in questClearNoList. In debug mode on a
	/// development server, every master entry is listed.
	/// </summary>
	public void CreateElemntList(HashSet<int> questClearNoList)
	{
		// リストをクリア.
		ElementList.Clear();
		
		// 性別は共通なので取得.
		int sexNoValue = PlayerController.inst.GetAvatar.sex_no;

		// デバッグ機能有効かどうか.
			// ※ サーバーでも開発であることを確認する.
		bool isDebugDispAtAllItem = HairSalonManager.IsDebug && GameSystemBase.isDevelopServer;

		// 設定によってリスト作成.
		switch (this.SalonCategory) {
			default:
			case HairSalonMenu.SalonCategory.NONE:
				// 処理しない.
				break;
			// The entry's sex comes from looking up hair_type_id in the hair parts list, because
			// the salon entry does not carry it.
			case HairSalonMenu.SalonCategory.HairType:
				// 男性用・女性用の判断をして、併せてクエスト条件を満たしているかも確認.
				// マスタデータ内で条件にあったものだけを登録.
				foreach(HairSalonTypeListElement e in GlobalResources.instance.hairSalonTypeData.elements) {
					// キャラパーツの性別判定取得.
						// IDをマスターで紐づけするデータがなく、複数所持しているので大変.
					int elementSexNoValue = GlobalResources.instance.charaHairTypeList.Find(
						(CharactorPartsInfo info) => {
							return info.id == e.hair_type_id;
						}
					).sex;
					
					// 生成条件式.
					bool isSexNo = sexNoValue == elementSexNoValue;
					bool isQuest = e.clear_quest == 0 || 
						questClearNoList.Contains(e.clear_quest);
					
					// Debug mode bypasses both the sex check and the quest check.
					if ((isSexNo && isQuest) || isDebugDispAtAllItem) {
						// 登録.
						ElementList.Add(e);
					}
				}
				break;
			// Colors are filtered by quest only; avatar sex is not checked.
			case HairSalonMenu.SalonCategory.HairColor:
				// クエスト条件を満たしているかを確認して、登録.
				foreach(HairSalonColorListElement e in GlobalResources.instance.hairSalonColorData.elements) {
					bool isQuest = e.clear_quest == 0 || 
						questClearNoList.Contains(e.clear_quest);
					if (isQuest || isDebugDispAtAllItem) {
						// 登録.
						ElementList.Add(e);
					}
				}
				break;
			// Same filtering as hair type, with the sex looked up by face_type_id in the face
			// parts list.
			case HairSalonMenu.SalonCategory.FaceType:
				// 男性用・女性用の判断をして、併せてクエスト条件を満たしているかも確認.
				// マスタデータ内で条件にあったものだけを登録.
				foreach(HairSalonFaceListElement e in GlobalResources.instance.hairSalonFaceTypeData.elements) {
					// キャラパーツの性別判定取得.
						// IDをマスターで紐づけするデータがなく、複数所持しているので大変.
					int elementSexNoValue = GlobalResources.instance.charaFaceTypeList.Find(
						(CharactorPartsInfo info) => {
							return info.id == e.face_type_id;
						}
					).sex;
					
					// 生成条件式.
					bool isSexNo = sexNoValue == elementSexNoValue;
					bool isQuest = e.clear_quest == 0 || 
						questClearNoList.Contains(e.clear_quest);
					
					if ((isSexNo && isQuest) || isDebugDispAtAllItem) {
						// 登録.
						ElementList.Add(e);
					}
				}
				break;
			case HairSalonMenu.SalonCategory.SkinColor:
				// クエスト条件を満たしているかを確認して、登録.
				foreach(HairSalonSkinColorListElement e in GlobalResources.instance.hairSalonSkinColorData.elements) {
					bool isQuest = e.clear_quest == 0 || 
						questClearNoList.Contains(e.clear_quest);
					if (isQuest || isDebugDispAtAllItem) {
						// 登録.
						ElementList.Add(e);
					}
				}
				break;
		}
	}

	// アバターで現在選択中のデータを選択状態にする.
	public void SelectCurrentCharaSetting()
	{
		// 有れば記録(可読性の為にile使用して、次回表示ページとバーIdxを計算 (1ページ10個固定で表示).
		int beforeBarIndex = 0;
		int beforePage = 0;
		this.SelectElement = null;
		// Takes the first entry whose ID equals the avatar's current value for this category.
		for (int i = 0; i < this.ElementList.Count; i++) {
			if (this.GetSalonKindTargetID() == this.ElementList[i].ID) {
				// Index 23 gives bar 3 and zero-based page 2.
				beforeBarIndex = i % 10;
				beforePage = i / 10;
				this.SelectElement = this.ElementList[i];
				break;
			}
		}

		// 見つからなかった場合は 0 番を選択.
		if (this.SelectElement == null) {
			// With no match, the first entry is picked and the stored position stays at bar 0,
			// page 1.
			this.SelectElement = this.ElementList[0];
		}

		// 選択率の計算.
		// ※ 表示End位置ではないのでここでは+1をしているが applyポップアップ後に次の計算で+1.
		this.BeforeSelectBarIndex = beforeBarIndex;
		// The page is stored one-based, so index 23 ends up as page 3.
		this.BeforeSelectPage = beforePage + 1;
	}

	// 先にIDが決まっている選択の場合.
	public void SetSelectElement(IHairSatonTypeElement elecctElement)
	{
		this.SelectElement = elecctElement;
	}

	// バーの設定をする.
	public void SetupBar(HairSalonBar bar, int index)
	{
		// バーの表示を有効化.
		if (index < ElementList.Count) {
			bar.gameObject.SetActive(true);
			bar.ChangeColor(false);
			// バーの中身を設定.
			bar.SetSalonElement(SalonCategory, ElementList[index]);
		// バーを無効にしておく.
		} else {
			// An index past the end of the list hides the bar, so a last page with fewer than 10
			// entries shows only its filled bars.
			bar.gameObject.SetActive(false);
		}
	}

	// 価格バーを設定する.
	public void SetupPriceBarElement(HairSalonPriceBar priceBar)
	{
		// 名前情報を種別ごとに判定して入手.
		string elementNameValue = string.Empty;
		// The name is looked up by the picked ID; NONE leaves it as an empty string.
		switch (this.SalonCategory) {
			default:
			case HairSalonMenu.SalonCategory.NONE:
				// 何もしない.
				break;
			case HairSalonMenu.SalonCategory.HairType:
				elementNameValue = HairSalonMenu.GetHairTypeInfo(this.SelectElement.ID).name;
				break;
			case HairSalonMenu.SalonCategory.HairColor:
				elementNameValue = HairSalonMenu.GetHairColorInfo(this.SelectElement.ID).name;
				break;
			case HairSalonMenu.SalonCategory.FaceType:
				elementNameValue = HairSalonMenu.GetFaceTypeInfo(this.SelectElement.ID).name;
				break;
			case HairSalonMenu.SalonCategory.SkinColor:
				elementNameValue = HairSalonMenu.GetSkinColorInfo(this.SelectElement.ID).name;
				break;
		}

		// 変更時に価格表示（無変更なら -1).
		int elementCharmValue = IsChanged ? this.SelectElement.Price : -1;

		// 価格バー設定.
		priceBar.TypeNameText = elementNameValue;
		// An unchanged pick passes -1 as the price.
		priceBar.SetPrice(elementCharmValue);
	}
	
	// 価格バー設定.
	public void SetupPriceBarItem(HairSalonPriceBar priceBarList, CompactDictionary<int, bool> dic)
	{
		// 決済アイテムの設定があり変更されていれば表示する.
		if ((dic.ContainsKey(this.SelectElement.ItemNo)) && (this.IsChanged)) {
			// The notice appears only when the picked entry's item number is a key in dic and the
			// pick differs from the avatar.
			ItemElement itemData = GlobalResources.instance.itemData.find(this.SelectElement.ItemNo);
			priceBarList.ItemNoticeLabelEnable = true;
			// A true value selects the consume text and false the not-possessed text; both are
			// formatted with the item name, "x" and the item count.
			if (dic[this.SelectElement.ItemNo]) {
				priceBarList.ItemNoticeText = string.Format(
					StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_ITEM_CONSUME_TEXT),
					itemData.jpName + "x" + this.SelectElement.ItemCount);
			} else {
				priceBarList.ItemNoticeText = string.Format(
					StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_ITEM_NOT_POSESSION_TEXT),
					itemData.jpName + "x" + this.SelectElement.ItemCount);
			}
		} else {
			priceBarList.ItemNoticeLabelEnable = false;
		}
	}
	
	// キャラクターモデル.
	public void SetupCharaModel(AvatarDisplay avaterDisplay)
	{
		// 変更タイプによって設定先を変更.
		switch (this.SalonCategory) {
			// Each color category sets both the ID and the color value on the display, while the
			// type categories set only the ID.
			default:
			case HairSalonMenu.SalonCategory.NONE:
				break;
			case HairSalonMenu.SalonCategory.HairType:
				avaterDisplay.hairId = HairSalonMenu.GetHairTypeInfo(this.SelectElement.ID).id;
				break;
			case HairSalonMenu.SalonCategory.HairColor:
				CharactorColorInfo elementHairColor = HairSalonMenu.GetHairColorInfo(this.SelectElement.ID);
				avaterDisplay.hairColorId = elementHairColor.id;
				avaterDisplay.hairColor = elementHairColor.color;
				break;
			case HairSalonMenu.SalonCategory.FaceType:
				avaterDisplay.faceId = HairSalonMenu.GetFaceTypeInfo(this.SelectElement.ID).id;
				break;
			case HairSalonMenu.SalonCategory.SkinColor:
				CharactorColorInfo elementSkinColor = HairSalonMenu.GetSkinColorInfo(this.SelectElement.ID);
				avaterDisplay.bodyColorId = elementSkinColor.id;
				avaterDisplay.bodyColor = elementSkinColor.color;
				break;
		}
	}

	// 前回の選択状態をセットする.
	public void SetBeforeSelect(int beforeSelectPage, int beforeSelectBarIndex)
	{
		// Stores the values as given, with no check against the list length.
		BeforeSelectPage = beforeSelectPage;
		BeforeSelectBarIndex = beforeSelectBarIndex;
	}

	// アバターから現在の選択肢IDを返す.
	private int GetSalonKindTargetID()
	{
		// NONE and any unlisted category return 0, so IsChanged compares the pick against 0 in
		// that case.
		switch (this.SalonCategory) {
			default:
			case HairSalonMenu.SalonCategory.NONE:
				return 0;
			case HairSalonMenu.SalonCategory.HairType:
				return PlayerController.inst.GetAvatar.hairId;
			case HairSalonMenu.SalonCategory.HairColor:
				return PlayerController.inst.GetAvatar.hairColorId;
			case HairSalonMenu.SalonCategory.FaceType:
				return PlayerController.inst.GetAvatar.faceId;
			case HairSalonMenu.SalonCategory.SkinColor:
				return PlayerController.inst.GetAvatar.bodyColorId;
		}
	}
}
