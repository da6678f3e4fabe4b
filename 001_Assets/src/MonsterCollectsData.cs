/*
 * Loads per-monster display settings, keyed by monster number, through DataDicAbstract, and links
 * each entry to a preview setting in the global table.
 */
using System.Collections.Generic;
using Avabel;

/// <summary>
/// Monsterデータ
/// </summary>
public class MonsterCollectsData : DataDicAbstract<int, MonsterCollectsElement>
{
	public MonsterCollectsData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	int KeyGet(MonsterCollectsElement element)
	{
		return element.monster_no;
	}

	int ReadKey(BinaryStreamReader reader)
	{
		// The key comes from the same record as the element, after the leading mesh-name string,
		// so this must stay in step with ReadElement's layout.
		reader.SkipShortString();

		return reader.ReadInt();
	}

	MonsterCollectsElement ReadElement(BinaryStreamReader reader)
	{
		var element							= new MonsterCollectsElement();
		element.mesh_name				= reader.ReadShortString();
		element.monster_no					= reader.ReadInt();
		// The int values are converted to float when stored in these fields.
		element.y_correction			= reader.ReadInt();
		element.scale		= reader.ReadInt();
		element.preview_id			= reader.ReadInt();

		return element;
	}

	public MonsterCollectsElement find(int monster_no)
	{
		return FindInternal(monster_no);
	}

	public List<MonsterCollectsElement> AllData()
	{
		return FindAllInternal(check => true);
	}
}

public class MonsterCollectsElement
{
	public string mesh_name;
	public int monster_no;
	public float y_correction;
	public float scale;
	public int preview_id;

	public MonsterCollectsElement()
	{
		mesh_name = string.Empty;
		monster_no = 0;
		y_correction = 0;
		// Default of 400 that ReadElement overwrites.
		scale = 400;
	}

	/// <summary>
	/// Looks up preview_id in the global preview table on each call; the result is not cached.
	/// </summary>
	public PreviewSettingElement GetPreviewElement()
	{
		return GlobalResources.instance.previewSettingData.Find(preview_id);
	}
}
