/*
 * Tracks which stamp ids count as unlocked for the player. The list is seeded from global stamp
 * data with every stamp whose unlockType is ENABLE_UNLOCK, and ids from the server are added to
 * it. GetStampData fetches only while getUnlockList is false. After a successful response it sets
 * the flag, so later calls return at once until ClearUnlockIdList resets it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class StampUserData
{
    private List<int> unlockIdList { get; set; }
    public bool getUnlockList { get; set; }

    public StampUserData()
    {
        ClearUnlockIdList();
    }

    public void AddUnlockId(int[] unlockIds)
    {
        unlockIdList.AddRange(unlockIds);
    }

    /// <summary>
    /// 解放済みIdを追加
    /// </summary>
    public void AddUnlockId(int unlockId)
    {
        unlockIdList.Add(unlockId);
    }

    /// <summary>
    /// 解放済みIdを削除
    /// </summary>
    public bool RemoveUnlockID(int unlockId)
    {
        // Removes one occurrence of the id and returns false when the id is not in the list.
        return unlockIdList.Remove(unlockId);
    }

    /// <summary>
    /// 初めから解放されているもの以外を解放済みIdリストからクリア
    /// </summary>
    public void ClearUnlockIdList()
    {
        // Rebuilds the list from stamp data rather than emptying it, so ENABLE_UNLOCK stamps stay
        // unlocked, and resets getUnlockList so the next GetStampData call fetches again.
        unlockIdList = GlobalResources.instance.stampData.FindAll(element => element.unlockType == StampElement.UnlockType.ENABLE_UNLOCK).Select(new Func<StampElement, int>(element => element.id)).ToList();
        getUnlockList = false;
    }

    public int[] GetUnlockList()
    {
        return unlockIdList.ToArray();
    }

    /// <summary>
    /// 解放済みかどうか
    /// </summary>
    public bool IsUnlocked(int stampId)
    {
        return unlockIdList.Contains(stampId);
    }

    /// <summary>
    /// スタンプの解放リストを取得
    /// </summary>
    public static IEnumerator GetStampData()
    {
        //既に取得済みの情報を通信コストカットの為、ホーム、グループ遷移する際再取得しない仕様にしました。
        if (GameSystem.inst.stampUserData.getUnlockList)
        {
            yield break;
        }

        StampListResponsePacket response = null;
        yield return NetManager.inst.ExchangePacket<StampListResponsePacket>(p => response = p, new StampListRequestPacket());

        // On a null or failed response nothing is added and the flag stays false, so the next call
        // retries; on success the fixed chat list is trimmed to the unlocked ids.
        if (response != null && response.result == (ServerApiResult.GAMEAPIRESULT_OK))
        {
            GameSystem.inst.stampUserData.AddUnlockId(response.stampNoS);

            // 固定チャット設定の補正
            GameSystem.inst.fixedChatMessageList.TrimData(GameSystem.inst.stampUserData.GetUnlockList());
            // 取得完了フラグ
            GameSystem.inst.stampUserData.getUnlockList = true;
        }
    }
}
