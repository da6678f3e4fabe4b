/*
 * Loads WvW control-object menu entries from a binary table and looks them up by control object
 * and menu type. Each record holds a type byte, three flags, six generic text columns, three
 * skipped strings, the control id, a menu id and three display strings. ReadElement reinterprets
 * the six text columns according to the type. ReadKey reaches the control id by skipping the same
 * leading layout, and KeyGet returns that id from a built element, so entries are grouped under
 * object_control_id. On non-Japanese clients, the name and explanation are replaced from the
 * string table when an entry exists.
 */
using System.Collections.Generic;
using System.Globalization;

public class WvWControlObjectMenuData : Avabel.DataListAbstract<int, WvWControlObjectMenuElement>
{
    /// <summary>
    /// Width of the type byte plus the three bool flags that precede the strings in each record.
    /// </summary>
    readonly int skipByte = 4;

    public WvWControlObjectMenuData()
    {
    }

    public override bool Create( byte[] bytes )
    {
        return Create( bytes, ReadKey, ReadElement, KeyGet );
    }

    int KeyGet( WvWControlObjectMenuElement element )
    {
        return element.object_control_id;
    }

    private int ReadKey( Avabel.BinaryStreamReader reader )
    {
        // 先頭の4バイトをスキップする
        reader.Skip( this.skipByte );

        // 先頭付近にあるダミー文字列、9個を無視する
        for ( int idx = 0; idx < 9; idx++ )
        {
            reader.SkipShortString();
        }
        // The four bytes and nine strings skipped above match what ReadElement consumes before
        // object_control_id (type, three bools, str_1 to str_6 and three skipped strings), so this
        // int is that same control id.
        return reader.ReadInt();
	}

    private WvWControlObjectMenuElement ReadElement( Avabel.BinaryStreamReader reader )
    {
        WvWControlObjectMenuElement element = new WvWControlObjectMenuElement();
        element.type = reader.ReadByte();
        element.enable_obelisk = reader.ReadBool();
        element.enable_gatedef = reader.ReadBool();
        element.enable_core = reader.ReadBool();

        // Read as text whatever the type is; the switch below decides which ones to parse and into
        // which fields, and the unused ones are dropped.
        string str_1 = reader.ReadShortString();
        string str_2 = reader.ReadShortString();
        string str_3 = reader.ReadShortString();

        string str_4 = reader.ReadShortString();
        string str_5 = reader.ReadShortString();
        string str_6 = reader.ReadShortString();

        // 正しい位置を伝えられていない
        reader.SkipShortString();
        reader.SkipShortString();
        reader.SkipShortString();

        element.object_control_id = reader.ReadInt();
        element.id = reader.ReadInt();
        element.skill_name = reader.ReadShortString();
        element.skill_explain = reader.ReadShortString();
        element.icon_name = reader.ReadShortString();

        // Every parse uses TryParse, so an empty or malformed column leaves its target 0 instead
        // of throwing; types with no case here, such as PASS or TRANSPORT, keep only the common
        // fields.
        switch( (WvWControlObjectMenuElement.CONTROL_MENU_TYPE)element.type )
        {
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.HEAL: // 回復
                {
                    double heal_rate = 0;
                    double heal_rank_rate = 0;

                    // The invariant culture keeps '.' as the decimal separator whatever the device
                    // locale, so 1.5 is read as 1.5 rather than failing or, with AllowThousands
                    // under a comma-decimal locale, as 15.
                    double.TryParse( str_1, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out heal_rate );
                    double.TryParse( str_2, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out heal_rank_rate );

                    element.HealInfo = new WvWControlHealInfo( heal_rate, heal_rank_rate );
                }
                break;
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP: // 人員補充
                {
                    // Columns pair up per tier: str_1/str_2, str_3/str_4 and str_5/str_6 give
                    // add_max and occupy_time for tiers 0, 1 and 2.
                    int.TryParse( str_1, out element.add_info[0].add_max );
                    int.TryParse( str_2, out element.add_info[0].occupy_time );

                    int.TryParse( str_3, out element.add_info[1].add_max );
                    int.TryParse( str_4, out element.add_info[1].occupy_time );

                    int.TryParse( str_5, out element.add_info[2].add_max );
                    int.TryParse( str_6, out element.add_info[2].occupy_time );
                }
                break;

            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE: // 時間充電
                {
                    int.TryParse( str_1, out element.charge_min );
                    int.TryParse( str_2, out element.charge_max );
                    int.TryParse( str_3, out element.charge_interval );
                }
                break;
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1: // 防御と魔防の増強
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2: // 防御と魔防の増強
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3: // 防御と魔防の増強
                {
                    // All three defence levels share one column layout; only type tells them
                    // apart.
                    int.TryParse( str_1, out element.add_defmdef_need_cost );
                    int.TryParse( str_2, out element.add_defmdef_occupy_time );
                    int.TryParse( str_3, out element.add_defmdef_num );
                }
                break;
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1: // スペシャル門番喚起
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2: // スペシャル門番喚起
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3: // スペシャル門番喚起
                {
                    int.TryParse( str_1, out element.summon_need_cost );
                    int.TryParse( str_2, out element.summon_rule );
                    int.TryParse( str_3, out element.summon_rule_option );
                }
                break;
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.MOVE: // 移動
                // Parsed through a local because WvWMoveId is a property, and a property cannot be
                // passed as an out argument.
                int wvw_move_id = 0;
                int.TryParse(str_1, out wvw_move_id);
                element.WvWMoveId = wvw_move_id;
                break;
            case WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CREATE_WEAPON: // アイテム作成
                // The object id comes from str_1 and the weapon id from str_2; the cost in str_3
                // goes into summon_need_cost, the same field SP_SUMMON entries use.
                int.TryParse(str_1, out element.createWeaponObjID);
                int.TryParse(str_2, out element.createWeaponID);
                int.TryParse(str_3, out element.summon_need_cost);
                break;
        }


        // Lookup keys are built from id rather than object_control_id, e.g.
        // WvWControlObjectMenu12_1 for the name and _2 for the explanation. A missing key keeps
        // the text read from the record, and icon_name is not replaced here.
        if (StringTable.languageType != LanguageType.Japanese)
        {
            string str;
            if (StringTable.XlsDataDictionary.TryGetValue("WvWControlObjectMenu" + element.id + "_1", out str))
            {
                element.skill_name = str;
            }
            if (StringTable.XlsDataDictionary.TryGetValue("WvWControlObjectMenu" + element.id + "_2", out str))
            {
                element.skill_explain = str;
            }
        }

        return element;
    }

    /// <summary>
    /// Scans the entries grouped under the control id and returns the first whose type byte
    /// matches, or null if none does.
    /// </summary>
    public WvWControlObjectMenuElement find( int object_control_id, WvWControlObjectMenuElement.CONTROL_MENU_TYPE type )
    {
        List<WvWControlObjectMenuElement> ret_list = FindInternal( object_control_id );
        byte byte_type = (byte)type;

        for ( int i = 0; i < ret_list.Count; i++ )
        {
            if ( ret_list[ i ].type == byte_type )
            {
                return ret_list[ i ];
            }
        }
        return null;
    }

    public List<WvWControlObjectMenuElement> findMenuList( int object_control_id )
    {
        return FindInternal( object_control_id );
    }
}
