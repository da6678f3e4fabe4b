/*
 * Keeps a list of scene objects whose tags match a fixed tag table, filled by walking a root
 * object's descendants, and answers nearest-object queries over that list. Awake creates the list,
 * so it must run before anything is added; Remove, Cleanup and Reset shrink the list. Tag names
 * map to enum values by array index, with Non as the fallback.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour {
	//オブジェクト全体管理用
	List<GameObject> m_ObjectList;
    public enum  ObjType
    {
        Chair = 0,
        Non,
    }

    public static string GetTagName( ObjType type )
    {
        int i=(int)type;
        if( 0<=i && i<ObjTagNames.Length ) return ObjTagNames[i];
        return string.Empty;
    }

    public static ObjType GetObjType( string tag_name )
    {
        // The loop stops at Non's value (1), so each enum value before Non needs a name at the
        // same index in ObjTagNames; an unknown tag returns Non.
        for( int i=0, count=(int)ObjType.Non; i<count; ++i ) {
            if( ObjTagNames[i]==tag_name )
                return (ObjType)i;
        }
        return ObjType.Non;
    }

    static string[] ObjTagNames =
    {
        "Chair"
    };

    void Awake( )
    {
        m_ObjectList = new List<GameObject>();
    }

    public void AddObject( GameObject map_obj )
    {
        AddHasTag( map_obj, ObjTagNames );
    }

    public void AddHasTag( GameObject root_obj, string tag )
    {
        int count = root_obj.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject child = root_obj.transform.GetChild(i).gameObject;
            if (child.tag == tag)
            {
                m_ObjectList.Add(child);
            }

            // The recursion scans descendants at any depth, and nothing checks for repeats, so
            // adding the same root twice lists its objects twice.
            AddHasTag( child, tag );
        }
    }

    public void AddHasTag( GameObject root_obj, string[] tags )
    {
        var count = root_obj.transform.childCount;
        for( var i=0; i<count; ++i )
        {
            var child = root_obj.transform.GetChild(i).gameObject;
            foreach( var tag in tags ) {
                if( child.tag == tag ) {
                    m_ObjectList.Add(child);
                    // The break adds a child only once, even if several tags in the array match
                    // it.
                    break;
                }
            }

            AddHasTag( child, tags );
        }
    }

    public void Remove( GameObject root_object )
    {
        if( m_ObjectList == null || root_object == null ) {
            return;
        }

        // Only direct children are checked, not deeper descendants, and each child loses only its
        // last list entry.
        for( int i = root_object.transform.childCount - 1; i >= 0; --i )
        {
            var child = root_object.transform.GetChild( i ).gameObject;
            for( int j = m_ObjectList.Count - 1; j >= 0; --j )
            {
                if( child == m_ObjectList[j] ) {
                    m_ObjectList.RemoveAt( j );
                    break;
                }
            }
        }
    }

	public void Cleanup()
	{
        if (m_ObjectList == null) return;
		for (int i = m_ObjectList.Count-1;i>=0;--i) {
            // Unity's bool test is false for destroyed objects, so this drops them; the backward
            // loop keeps indices valid after RemoveAt.
            if (!m_ObjectList[i]) {
                m_ObjectList.RemoveAt(i);
            }
		}
	}

    public void Reset()
    {
        // Unlike Remove and Cleanup, this throws if Awake has not run.
        m_ObjectList.Clear();
    }

	//近くにタグを持ったオブジェクトがいるか
	public GameObject GetNearPosObject(Vector3 in_pos, float in_dis, string tag)
	{
		//距離が一番近いものを返す
		GameObject resObj = null;
		float nearDis = 0.0f;
		for (int i = 0; i<m_ObjectList.Count; i++)
		{
			GameObject chkObj = m_ObjectList[i];
			//nullチェック(予防線の為だけに置いておく)
			if (chkObj == null) continue;

			//タグ名の一致
			if (chkObj.tag != tag) continue;

			//近さチェック
			float dis = Vector3.Distance(in_pos, chkObj.transform.position);
			// A distance equal to in_dis still counts; on a tie, the strict less-than keeps the
			// earlier entry.
			if (dis <= in_dis)
			{
				if (resObj == null)
				{
					resObj = chkObj;
					nearDis = dis;
				}
				else if (dis < nearDis)
				{
					resObj = chkObj;
					nearDis = dis;
				}
			}
		}

		//返す
		return resObj;
	}

	public static Vector3 GetSitInChairPos( Transform obj_tr )
	{
        // With localScale.z 2 and forward (0,0,1), the offset is (0,0,1); the next line lowers it
        // to (0,-0.5,1).
        var shift_offset = 0.5f * obj_tr.localScale.z * obj_tr.forward;
        shift_offset.y -= 0.5f;

		return obj_tr.position + shift_offset;

	}

}
