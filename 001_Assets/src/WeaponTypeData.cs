/// <summary>
/// 属性データコンテナクラス
/// </summary>
public class WeaponTypeData
{
	/// <summary> 要素数 </summary>
	public int element_count;
	/// <summary> 属性要素 </summary>
	public WeaponTypeElement [] elements;

	/// <summary>
	/// Filled by create from const data and left unchanged when their keys are missing; dispose
	/// does not reset them.
	/// </summary>
	public int changeItemNo;
	public int changecost;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WeaponTypeData ()
	{
		// 初期化
		element_count = 0;
		elements = null;
	}
	/// <summary>
	/// 生成
	/// </summary>
	public bool create()
	{
		// Clears any earlier elements so create can be called again.
		dispose ();

		// Always four slots; a slot whose const key is missing stays null.
		element_count = 4; // TypeDataのIndexがほぼ機能してないので4を固定
		elements = new WeaponTypeElement [ element_count ];

		// Slot i is built from the const entry named by wepType[i].
		string[] wepType = {"WEP_TYPE_BALANCE", "WEP_TYPE_WEAK", "WEP_TYPE_LARGE", "WEP_TYPE_NARROW"};
		for(int i = 0; i < element_count; i ++)
		{
			ConstElement setElement = GlobalResources.instance.constData.Find(wepType[i]);
			
			if(setElement == null) {
				continue;
			}
			
			WeaponTypeElement element = new WeaponTypeElement();
			
			element.type = 0;
			
			// value[0] is the type number, and value[1] and value[2] are "min,max" pairs. For
			// example, "90,110" gives a minimum of 90 and a maximum of 110. A malformed value
			// makes int.Parse throw out of create.
			element.type = int.Parse(GlobalResources.instance.constData.Find(wepType[i]).value[0]);
			string[] AtkAdj = GlobalResources.instance.constData.Find(wepType[i]).value[1].Split(new char[]{','});
			element.minATKAdj = int.Parse(AtkAdj[0]);
			element.maxATKAdj = int.Parse(AtkAdj[1]);

			string[] MatkAdj = GlobalResources.instance.constData.Find(wepType[i]).value[2].Split(new char[]{','});
			element.minMATKAdj = int.Parse(MatkAdj[0]);
			element.maxMATKAdj = int.Parse(MatkAdj[1]);
			
			elements[i] = element;
		}
		// Slots 0, 2 and 3 get display names; slot 1 keeps a null name.
		if(elements[0] != null)
			elements [0].name = StringTable.GetStringTable( StringTable.TableData.WepTypeNameUI1 );
		if(elements[2] != null)
			elements [2].name = StringTable.GetStringTable( StringTable.TableData.WepTypeNameUI2 );
		if(elements[3] != null)
			elements [3].name = StringTable.GetStringTable( StringTable.TableData.WepTypeNameUI3 );


		if(GlobalResources.instance.constData.Find("WEPTYPE_CHANGE_ITEM") != null) {
			changeItemNo = int.Parse(GlobalResources.instance.constData.Find("WEPTYPE_CHANGE_ITEM").value[0]);
		}

		if(GlobalResources.instance.constData.Find("WEPTYPE_CHANGE_ITEM_COST") != null) {
			changecost = int.Parse(GlobalResources.instance.constData.Find("WEPTYPE_CHANGE_ITEM_COST").value[0]);
		}
		// Returns true whenever no exception was thrown, even if every slot stayed null.
		return true;
	}
	/// <summary>
	/// 解放
	/// </summary>
	public void dispose ()
	{
		if ( elements != null ) {
			for ( int i = 0; i < element_count; i ++ ) {
				if ( elements[i] != null ) {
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
	/// <param name="typeNo">属性タイプＮｏ</param>
	public WeaponTypeElement find ( int typeNo )
	{
		// Linear scan that returns the first non-null slot with a matching type. It returns null
		// if nothing matches or if create has not run.
		for ( int i = 0; i < element_count; i++ ) {
			if ( elements[i] != null && elements[i].type == typeNo ) {
				return elements[i];
			}
		}
		return (null);
	}
}
/// <summary>
/// 属性要素クラス
/// </summary>
public class WeaponTypeElement
{
	public int type;
    public string name;
	public int minATKAdj;
	public int maxATKAdj;

	public int minMATKAdj;
	public int maxMATKAdj;
}
