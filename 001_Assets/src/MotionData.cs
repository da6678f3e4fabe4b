/*
 * Loads a versioned binary table of motion entries into an array and answers lookups on it. Create
 * reads from a byte array and resolves move IDs against the global motion-move table.
 * create(InputStream, ...) calls dispose first and then rebuilds everything. Each record gives a
 * lookup ID, an animation name that may carry a prefab path before '@', up to five move IDs, and
 * flags whose presence depends on the header version. GetFirstLoadElements and
 * GetAfterLoadElements split the entries by is_load_first, and the second caches its result until
 * the next create or dispose.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// モーションデータ保持クラス
/// </summary>
public class MotionData : Avabel.ICreate
{
	public int element_count;
	public MotionElement[] elements;
	/// <summary>
	/// Cache for GetAfterLoadElements; null means it has not been built since the last create or
	/// dispose.
	/// </summary>
	private MotionElement[] m_after_load_elements;

	// 要素を生成バイナリから構築可能化用コンストラクタ
	public MotionData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes)
	{
		// Move IDs are resolved against GlobalResources.instance.motionMoveData during this call,
		// so that table has to be loaded before motion data.
		return create(bytes, bytes.Length, GlobalResources.instance.motionMoveData);
	}
	
	// 要素を生成バイナリから構築
	public bool create(byte[] bytes, int size, MotionMoveData motionMoveList)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if (bais == null)
		{
			return false;
		}
		bool result = create(bais, motionMoveList);
		bais = null;
		return result;
	}
	// 要素を生成バイナリストリームから構築
	public bool create(InputStream ist, MotionMoveData motionMoveList)
	{
		// 前のデータがあれば解放
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);
		
		element_count = dis.readInt();
		// A count of zero or less leaves elements null and skips the read loop, so lookups simply
		// find nothing.
		if (element_count > 0)
		{
			elements = new MotionElement[element_count];
		}
		// Dropping the cache here makes GetAfterLoadElements rebuild from the new entries.
		m_after_load_elements = null;

		for (int loop = 0; loop < element_count; loop++)
		{
			dis.seekElementAt(loop);

			MotionElement _element = elements[loop] = new MotionElement();

			_element.dumy_motion_id = dis.readUtf8Len1();
			string motion_name_text = dis.readUtf8Len1();
			// For "abc@walk" this keeps "abc@walk" as the prefab path name and takes "walk" as the
			// animation name; without '@' the path is null and the whole text is the animation
			// name.
			_element.prefab_path_anim_name = motion_name_text.Contains("@") ? motion_name_text : null;
			_element.mot_anim_name = motion_name_text.Contains("@") ? motion_name_text.Split('@')[1] : motion_name_text;

			for (int i = 0; i < 5; i++)
			{
				// IDs for which find returns null are dropped, so mot_move ends up with between
				// zero and five entries.
				MotionMoveElement move = motionMoveList.find(dis.readInt());
				if (move != null)
				{
					_element.mot_move.Add(move);
				}
			}
			_element.gravityDisable = dis.readByteAsBool();

			// Older versions stop before these fields, so the constructor defaults remain:
			// voiceType null, fullStopGravity false, is_load_first true.
			if (version >= 1)
			{
				// Read and discarded only to move past this field.
				dis.readUtf8Len1();
			}

			if (version >= 2)
			{
				dis.readUtf8Len1();
				_element.voiceType = dis.readUtf8Len1();
				_element.voiceStartTime = dis.readFloat();
			}

			// バージョン3以降なら以下の処理を実施
			if (version >= 3)
			{
				_element.fullStopGravity = dis.readByteAsBool();
			}

			// バージョン4以降なら以下の処理を実施
			if (version >= 4)
			{
				_element.is_load_first = dis.readBool();
			}
		}

		return true;
	}

	// データ解放
	public void dispose()
	{
		if (elements != null)
		{
			for (int loop = 0; loop < element_count; ++loop)
			{
				if (elements[loop] != null)
				{
					elements[loop] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
		m_after_load_elements = null;
	}

	// 指定IDの要素を検索
	public MotionElement find(string motion_id)
	{
		// An empty ID returns null; otherwise a linear scan returns the first entry with that ID.
		if (motion_id == string.Empty)
		{
			return null;
		}

		for (int loop = 0; loop < element_count; loop++)
		{
			if (elements[loop].dumy_motion_id == motion_id)
			{
				return elements[loop];
			}
		}

		return null;
	}

	public MotionElement[] GetFirstLoadElements()
	{
		var list = new List<MotionElement>();
		for (var loop = 0; loop < element_count; ++loop)
		{
			// A new array is built on every call; nothing is cached for the first-load set.
			if (elements[loop].is_load_first)
			{
				list.Add(elements[loop]);
			}
		}
		return list.ToArray();
	}
	public MotionElement[] GetAfterLoadElements()
	{
		if (m_after_load_elements != null)
		{
			return m_after_load_elements;
		}

		var list = new List<MotionElement>();
		for (var loop = 0; loop < element_count; ++loop)
		{
			var _element = elements[loop];
			// Entries whose asset path comes back null or empty are left out as well.
			if (!_element.is_load_first && !string.IsNullOrEmpty(_element.GetAssetPath()))
			{
				list.Add(_element);
			}
		}
		this.m_after_load_elements = list.ToArray();
		return this.m_after_load_elements;
	}
}

/// <summary>
/// モーション要素
/// </summary>
public class MotionElement
{
	public List<MotionMoveElement> mot_move;				// Mov_Ctrlﾘｽﾄに移動ID格納配列
	public bool gravityDisable;								// 重力判定を行うかどうか
	public string voiceType = null;							// 音声の再生タイプ
	public float voiceStartTime;							// 音声時間
	public bool fullStopGravity;							// 重力を完全に停止
	public string dumy_motion_id = string.Empty;			// アセットバンドル参照用モーションID
	public string prefab_path_anim_name = string.Empty;		// プレハブパス名_アニメーション名
	public string mot_anim_name = string.Empty;				// アニメーション名
	public bool is_load_first = true;						// ローディング画面時の読み込みを先行するかどうか

	public MotionElement()
	{
		mot_move = new List<MotionMoveElement>();
		gravityDisable = true;
		fullStopGravity = false;
	}

	public string GetAssetPath()
	{
		return CommonUtilBase.GetMotionAssetBundlePath(this.prefab_path_anim_name);
	}
}
