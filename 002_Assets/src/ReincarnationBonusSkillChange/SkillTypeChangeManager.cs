/*
 * Asks the server to change a reincarnation-bonus skill's type, using a source skill, target skill
 * and item UID set beforehand through properties. The response callback always releases the
 * connection count. On success it also updates the shortcut skill, then hands the result and a
 * message text to the caller's callback.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキルタイプ変更[実装]
	/// </summary>
	public class SkillTypeChangeManager : ISkillTypeChangeManager
	{
		private int m_src_skill_item_id; public int src_skill_item_id   { get { return m_src_skill_item_id; } set { m_src_skill_item_id = value; } }
		private int m_change_bonus_skill_item_id; public int change_bonus_skill_item_id { set { m_change_bonus_skill_item_id = value; } }
		private long m_use_item_uid; public long use_item_uid { set { m_use_item_uid = value; } }

		/// <summary>
		/// スキルタイプ変更開始
		/// </summary>
		/// <param name="dst">コールバック処理</param>
		/// <returns>コルーチンインスタンス</returns>
		public Coroutine ChangeSkillTypeStart(System.Action<ServerApiResult, string> dst)
		{
			// This increment is balanced by MinusCount in the response callback, which runs for
			// every result.
			ConnectCounter.GetInstance().PlusCount();
			// Fields never assigned keep their default of 0, which is what gets sent.
			return CommonApi.ReincarnationBonusSkillChangeStart((response) => {
				ConnectCounter.GetInstance().MinusCount();
				if (response.result == ServerApiResult.GAMEAPIRESULT_OK) {
					//成功したときはショートカットのスキルを変更しておく
					ShortCutManager.m_inst.ChangeSkill(m_src_skill_item_id, m_change_bonus_skill_item_id);
				}
				// The error text is the default and is replaced only when the result is
				// GAMEAPIRESULT_OK.
				string msg = StringTable.GetStringTable(5420); //エラーメッセージ
				switch (response.result) {
					case ServerApiResult.GAMEAPIRESULT_OK: { //成功
						msg = StringTable.GetStringTable(5419);
						break;
					}
				}
				dst(response.result, msg);
			}, m_use_item_uid, m_src_skill_item_id, m_change_bonus_skill_item_id);
		}
	}
}
