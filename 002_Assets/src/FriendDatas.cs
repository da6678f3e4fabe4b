/*
 * Keeps a list of friend player numbers. AddFriend skips numbers already present, and DeleteFriend
 * removes one occurrence. SetFriendList replaces the whole list, taking each number from an array
 * of friend info records.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FriendDatas 
{
    List<int> _friendNoList = new List<int>();
    List<int> friendNoList
    {
        get { return _friendNoList; }
    }

    public void AddFriend(int playerNo)
    {
        if (IsFriend(playerNo)) return; // 既に追加済みの場合
        friendNoList.Add(playerNo);     
    }

    public void DeleteFriend(int playerNo)
    {
        friendNoList.Remove(playerNo);
    }

    public void SetFriendList(FriendInfo[] friendInfos)
    {
        SetFriendList(Array.ConvertAll(friendInfos, info => info.inCharaNo));
    }

    public void SetFriendList(IEnumerable<int> friendNos)
    {
        // A bulk replace takes numbers as given; unlike AddFriend, it does not check for
        // duplicates.
        friendNoList.Clear();
        friendNoList.AddRange(friendNos);
    }

    public void ClearFriendList()
    {
        friendNoList.Clear();
    }

    public bool IsFriend(int playerNo)
    {
        return friendNoList.Contains(playerNo);
    }
}
