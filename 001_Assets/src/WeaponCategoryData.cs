/*
 * Loads weapon category records from a versioned binary stream. Each record holds a byte category
 * number, a name, a default skill item and two sheathe placement entries. Create, create(bytes,
 * size) and create(InputStream) chain in that order, and the last one releases old data before
 * reading the header, count and records. find resolves a category number, optionally redirecting
 * dual-wield types to reserved numbers, and relies on create having run first. Outside Japanese,
 * names may be replaced from localized entries.
 */
using UnityEngine;

/// <summary>
/// 武器分類データコンテナクラス
/// </summary>
public class WeaponCategoryData : Avabel.ICreate
{
	/// <summary> 要素数 </summary>
	public int element_count;
	/// <summary> 武器分類要素 </summary>
	public WeaponCategoryElement [] elements;

	/// <summary>
	/// 二刀流の武器タイプ番号オフセット
	/// </summary>
	private readonly int DUAL_TYPE_OFFSET = 150;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WeaponCategoryData ()
	{
		// 初期化
		element_count = 0;
		elements = null;
	}
	/// <summary>
	/// 生成(Avabel.ICreateの実装部)
	/// </summary>
	/// <param name="bytes">バイト配列</param>
	public bool Create (byte [] bytes)
	{
		return create (bytes, bytes.Length);
	}
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="bytes">バイト配列</param>
	/// <param name="size">バイト配列のサイズ</param>
	public bool create (byte [] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream (bytes, size);
		if (bis == null) {
			return false;
		}
		bool s = create (bis);
		bis = null;
		return s;
	}
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="ist">ist</param>
	public bool create (InputStream ist)
	{
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		
		short version;
		
		dis.readHeader(out version);
		
		element_count = dis.readInt();

		if (element_count > 0) {
			elements = new WeaponCategoryElement[element_count];
		}
		for (int i = 0; i < element_count; i++) {
			dis.seekElementAt(i);
			
			WeaponCategoryElement element = elements[i] = new WeaponCategoryElement();
			
			element.weaponCategoryNo 	= dis.readByte();
			element.weaponCategoryName	= dis.readUtf8Len1();
			element.defaultSkillItemNo	= dis.readInt ();

			// Sheathe data is present only from version 1; for version 0 both entries keep their
			// defaults of a null name and zero vectors and time.
			if (version >= 1) {
				// The loop count is the array length set in the element constructor, two, so
				// version 1 data carries two entries of one string and seven floats each.
				for(int son = 0; son < element.sheath_datas.Length; ++son) {
					// sheath_datas is a struct array, so writing through the index updates the
					// stored element in place, including the nested Vector3 components.
					element.sheath_datas[son].storage_name	= dis.readUtf8Len1 ();
					element.sheath_datas[son].set_position.x= dis.readFloat ();
					element.sheath_datas[son].set_position.y= dis.readFloat ();
					element.sheath_datas[son].set_position.z= dis.readFloat ();
					element.sheath_datas[son].set_rotation.x= dis.readFloat ();
					element.sheath_datas[son].set_rotation.y= dis.readFloat ();
					element.sheath_datas[son].set_rotation.z= dis.readFloat ();
					element.sheath_datas[son].set_start_time= dis.readFloat ();
				}
			}


			if(StringTable.languageType != LanguageType.Japanese) {
				string data;

				// For category 3 the key is "WeaponCategories3_1".
				if(StringTable.XlsDataDictionary.TryGetValue("WeaponCategories" + element.weaponCategoryNo + "_1", out data)) {
					element.weaponCategoryName = data;
				}
			}
		}
		return true;
	}


	/// <summary>
	/// 解放
	/// </summary>
	public void dispose ()
	{
		if(elements != null) {
			for(int i = 0; i < element_count; i ++) {
				if(elements[i] != null) {
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// 検索
	/// </summary>
	/// <param name="cateNo">分類Ｎｏ</param>
	public WeaponCategoryElement find (int cateNo)
	{
		return this.find(cateNo, 0);
	}

	/// <summary>
	/// 検索
	/// </summary>
	/// <param name="cateNo">分類No</param>
	/// <param name="dualType">二刀流の種類：0 二刀流ではない、1 双剣二刀流 2︓双闘二刀流</param>
	public WeaponCategoryElement find (int cateNo, int dualType)
	{
		// 二刀流の場合は専用の枠を当てる
		if (dualType > 0) {	
			// For dualType 2 this looks for category 152 first; if no such record exists, the
			// search falls through to cateNo.
			for (int i = 0; i < element_count; i++) {
				if (elements [i].weaponCategoryNo == (dualType + DUAL_TYPE_OFFSET)) {
					return elements [i];
				}
			}
		}

		for(int i = 0; i < element_count; i ++) {
			if(elements[i].weaponCategoryNo == cateNo) {
				return elements[i];
			}
		}
		return (null);
	}
}


/// <summary>
/// 武器分類カテゴリー要素クラス
/// </summary>
public class WeaponCategoryElement
{
	public byte weaponCategoryNo;
	public string weaponCategoryName;
	public int defaultSkillItemNo;

	public struct SheatheData {
		public string storage_name;
		public Vector3 set_position;
		public Vector3 set_rotation;
		public float set_start_time;
	}
	public SheatheData[] sheath_datas;

	public WeaponCategoryElement()
	{
		weaponCategoryNo  = 0;
		weaponCategoryName= string.Empty;
		defaultSkillItemNo= 0;
		sheath_datas = new SheatheData[2];
	}
}
