/*
 * Binds a friend's data to a highlightable list bar and provides comparers that order such bars by
 * name, level or job. Setting MetaData stores the BarMetaData and passes its FriendInfo on to the
 * serialized CharacterBar, so the display follows the data.
 */
using System;

using UnityEngine;

namespace MyRoom
{
  // 権限バー
  public class PermissionBar : HighlightBarBase
  {
    // バーメタデータ
    public class BarMetaData
    {
      public FriendInfo friend_info;

      public BarMetaData() {}
      public BarMetaData(FriendInfo friend_info)
      {
        this.friend_info = friend_info;
      }
    };

    // キャラクターバー
    [SerializeField]
    private CharacterBar m_character_bar;


    // バーメタデータ
    private BarMetaData m_meta_data;


    /***** バー名前A-Zソート *****/
    public static int NameAZSort(object object1, object object2)
    {
      // Each comparer casts both arguments to BarMetaData, so any other type throws
      // InvalidCastException, and a null friend_info throws NullReferenceException.
      BarMetaData meta_data1 = (BarMetaData)object1;
      BarMetaData meta_data2 = (BarMetaData)object2;

      // Ordinal comparison orders names by character code, so uppercase names come before
      // lowercase ones whatever the culture.
      return string.CompareOrdinal(meta_data1.friend_info.inCharaName, (meta_data2.friend_info.inCharaName));
    }


    /***** バーレベル昇順ソート *****/
    public static int LevelAscendingSort(object object1, object object2)
    {
      BarMetaData meta_data1 = (BarMetaData)object1;
      BarMetaData meta_data2 = (BarMetaData)object2;

      // The result is the difference in levels: level 10 against level 25 gives -15, which puts
      // level 10 first.
      return meta_data1.friend_info.inLevel - meta_data2.friend_info.inLevel;
    }


    /***** バーレベル降順ソート *****/
    public static int LevelDescendingSort(object object1, object object2)
    {
      return -(LevelAscendingSort(object1, object2));
    }


    /***** バー職業ソート *****/
    public static int JobSort(object object1, object object2)
    {
      BarMetaData meta_data1 = (BarMetaData)object1;
      BarMetaData meta_data2 = (BarMetaData)object2;

      return meta_data1.friend_info.inJobNo - meta_data2.friend_info.inJobNo;
    }


    /***** バーのメタデータ *****/
    public override System.Object MetaData
    {
      get
      {
        return this.m_meta_data;
      }

      set
      {
        this.m_meta_data = (BarMetaData)value;
        // Setting null gets through the cast but then throws here when friend_info is read;
        // m_character_bar must be assigned in the inspector.
        this.m_character_bar.SetFriendInfo(this.m_meta_data.friend_info);
      }
    }
  }
} // MyRoom
