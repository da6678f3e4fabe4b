/*
 * Builds, from a binary master file, a table that maps a job number byte to that job's list of
 * default terminal shortcuts, and looks those lists up. Create reads each record as a key byte, an
 * index byte, a kind byte and an int id. Find returns a copy of the list for a job, or null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 職業ごとの端末ショートカットマスタデータ
/// </summary>
public class FeaturesDefaultShortcutData : MasterDataDictionary<byte, List<FeaturesDefaultShortcutElement>>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var elements = new CompactDictionary<byte, List<FeaturesDefaultShortcutElement>>();
		List<FeaturesDefaultShortcutElement> buffer = null;
		for( int i = 0 ; i < element_count ; ++i ){
			dis.seekElementAt( i );
			
			byte key = dis.readByte();
			// Records that share a key need not be adjacent; each one is appended to its key's
			// list, so the order within a list follows the order of records in the file.
			if (!elements.TryGetValue(key, out buffer)) {
				buffer = new List<FeaturesDefaultShortcutElement>();
				elements[key] = buffer;
			}

			byte index = dis.readByte();
			byte kind = dis.readByte();
			int id = dis.readInt ();

			buffer.Add( new FeaturesDefaultShortcutElement(index, kind, id ));
		}
		// The table is assigned only after every record has been read, so a read that fails
		// partway leaves the previous table in place.
		this.elements = elements;
	}

	/// <summary>
	/// ビュー上にショートカットを表示する時などに使用する検索処理
	/// </summary>
	/// <returns>ショートカット一覧。見つからない場合はnull。</returns>
	/// <param name="jobId">職業番号</param>
	public FeaturesDefaultShortcutElement[] Find( byte jobId ) {
		if(elements != null)
		{
			List<FeaturesDefaultShortcutElement> result = null;
			if (elements.TryGetValue(jobId, out result))
			{
				return result.ToArray();
			}
		}
		return null;
	}
}
