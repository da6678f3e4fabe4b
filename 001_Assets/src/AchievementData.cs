using System;
using System.Collections.Generic;
using System.Globalization;

//----------------------------
//
// AchievementData : 実績
//
//----------------------------
public class AchievementData : Avabel.ICreate
{
	public int element_count;
	public AchievementElement[] elements;

	public AchievementData()
	{
		element_count = 0;
		elements = new AchievementElement[0];
	}

	public bool Create(byte[] bytes)
	{
		if (bytes == null) {
			return false;
		}
		dispose();

		FileDataInputStream istream = new FileDataInputStream(new ByteArrayInputStream(bytes, bytes.Length));
		short header_version;
		istream.readHeader(out header_version);

		element_count = istream.readInt();
		elements = new AchievementElement[element_count];
		for (int i = 0; i < element_count; i++) {
			istream.seekElementAt(i);
			AchievementElement element = elements[i] = new AchievementElement();
			element.achive_no = istream.readInt();                  // 実績NO
			element.categoryName = istream.readUtf8Len1();          // 分類名
			element.name = istream.readUtf8Len1();                  // 実績名
			element.description = istream.readUtf8Len2();           // 説明文
			element.kind = istream.readByte();                      // 種類
			for (int v = 0; v < AchievementElement.VALUE_MAX; v++) {
				element.value[v] = istream.readUtf8Len1();          // 達成条件値
			}
			element.hide = istream.readByte();                      // 非表示設定
			element.reward_exp = istream.readInt();                 // 報酬経験値
			element.reward_jexp = istream.readInt();                // 報酬生活経験値
			element.reward_money = istream.readInt();               // 報酬金額
			element.kp = istream.readInt();                         // 報酬ポイント
			element.reward_gacha_ticket = istream.readInt();        // 報酬ガチャチケット
			element.reward_shop_coin = istream.readInt();           // 報酬ショップコイン
			for (int r = 0; r < AchievementElement.REWARD_ITEM_MAX; r++) {
				AchievementElement.RewardItemInfo item = element.rewardItems[r] = new AchievementElement.RewardItemInfo();
				item.item_no = istream.readInt();                   // 報酬アイテムNO
				item.item_num = istream.readInt();                  // 報酬アイテム個数
			}
			element.rewardOthers.type = istream.readInt();          // 報酬その他:種別
			element.rewardOthers.id = istream.readInt();            // 報酬その他:ID
			element.buff = istream.readUtf8Len1();                  // 実績バフ
			element.permitLangCSV = istream.readUtf8Len1();         // 表示を許可する言語
			element.startDate = ReadDate(istream, DateTime.MinValue); // 表示開始日時
			element.endDate = ReadDate(istream, DateTime.MaxValue);   // 表示終了日時

			// 言語別
			if (StringTable.languageType != LanguageType.Japanese) {
				string tmp;
				if (StringTable.XlsDataDictionary.TryGetValue("Acheivements" + element.achive_no + "_1", out tmp)) {
					element.name = tmp;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("Acheivements" + element.achive_no + "_2", out tmp)) {
					element.description = tmp;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("Acheivements" + element.achive_no + "_3", out tmp)) {
					element.categoryName = tmp;
				}
			}
		}
		return true;
	}

	static DateTime ReadDate(FileDataInputStream istream, DateTime empty)
	{
		string text = istream.readUtf8Len1();
		DateTime date;
		if (text != string.Empty && DateTime.TryParseExact(text, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
			return date;
		}
		return empty;
	}

	/// <summary>
	/// アカウント実績の報酬ポイント (実績NO, ポイント) を反映する
	/// </summary>
	public void MargeMargeAccountAchieveTelmerexPoint(byte[] bytes)
	{
		if (bytes == null) {
			return;
		}
		FileDataInputStream istream = new FileDataInputStream(new ByteArrayInputStream(bytes, bytes.Length));
		istream.readHeader();
		int num = istream.readInt();
		for (int i = 0; i < num; i++) {
			istream.seekElementAt(i);
			int achive_no = istream.readInt();
			int point = istream.readInt();
			AchievementElement element = find(achive_no);
			if (element != null) {
				element.kp = point;
			}
		}
	}

	public AchievementElement find(int achive_no)
	{
		for (int i = 0; i < element_count; i++) {
			if (elements[i].achive_no == achive_no) {
				return elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 分類名の一覧 (登場順)
	/// </summary>
	public string[] AllCategoryNames
	{
		get {
			List<string> names = new List<string>();
			for (int i = 0; i < element_count; i++) {
				if (!names.Contains(elements[i].categoryName)) {
					names.Add(elements[i].categoryName);
				}
			}
			return names.ToArray();
		}
	}

	public void dispose()
	{
		element_count = 0;
		elements = new AchievementElement[0];
	}
}
