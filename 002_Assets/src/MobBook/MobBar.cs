/*
 * A list bar for one monster, driven by metadata that holds a monster id and an opened flag.
 * Opened monsters show their real name and a formatted element and race line. Unopened ones show
 * the placeholder name from the string table and an empty attribute line. The nested metadata
 * class also builds display strings from global data: the monster name and a newline-separated
 * drop list. In that list, weapon and armor names are followed by a star per item level, and every
 * entry is masked when the monster is not opened.
 */
using UnityEngine;

namespace MobBook
{
    /// <summary>
    /// モンスターバー
    /// </summary>
    public class MobBar : HighlightBarBase
    {
        // Barのメタデータ
        public class BarMetaData
        {
            public int monster_id;
            /// <summary>
            /// Decides whether real names are shown or masked with the placeholder string.
            /// </summary>
            public bool is_opened;
            
            public BarMetaData()
            {
            }

            public BarMetaData( int monster_id, bool is_opened )
            {
                this.monster_id = monster_id;
                this.is_opened = is_opened;
            }

            public string GetMonsterName()
            {
                // The placeholder is the default, so a missing monster entry also falls back to
                // it.
                string monster_name = StringTable.GetStringTable( StringTable.TableData.MOB_LIST_NAME );
                if( is_opened )
                {
                    Monster monster = GlobalResources.instance.monsterData.find( monster_id );
                    if( monster != null )
                    {
                        monster_name = monster.monster_jname;
                    }
                }

                return monster_name;
            }

            // 落とすアイテムをLvに応じて改行した文字列で取得
            public string GetDropItemNames()
            {
                // Returns an empty string when the monster has no drop entry. Items not found in
                // item data are skipped without adding a line.
                MonsterDropElement drop = GlobalResources.instance.monsterDropData.Find( this.monster_id );
                if( drop == null )
                {
                    return string.Empty;
                }
                
                var builder = new System.Text.StringBuilder();
                foreach( var item_id in drop.itemList )
                {
                    var item = GlobalResources.instance.itemData.find( item_id );
                    if( item == null )
                    {
                        continue;
                    }

                    // Unopened monsters still get one placeholder line per found item, so the
                    // number of drops shows while their names stay hidden.
                    if( is_opened )
                    {
                        builder.Append( item.jpName );
                        // 武器・防具は名前の後ろに★をつける
                        if( item.isWeapon || item.isArmor )
                        {
                            // Appends one star per level. For example, itemLv 3 runs i = 2, 1, 0
                            // and gives three stars, while itemLv 0 or below gives none.
                            for( int i = item.itemLv - 1; i >= 0; --i )
                            {
                                builder.Append( StringTable.GetStringTable( StringTable.TableData.MOB_LIST_STAR ) );
                            }
                        }
                    }
                    else
                    {
                        builder.Append( StringTable.GetStringTable( StringTable.TableData.MOB_LIST_NAME ) );
                    }
                    // Every entry, the last one included, ends with a line break.
                    builder.AppendLine();
                }
                
                return builder.ToString();
            }
        }

        // 名前ラベル
        [SerializeField]
        private UILabel m_name_label;
        /// <summary>
        /// Shows the formatted element and race text. It is cleared for unopened monsters.
        /// </summary>
        [SerializeField]
        private UILabel m_attribute_label;
        
        // メタデータ
        private BarMetaData m_meta_data;

        public MobBar()
        {
        }

        private void Awake()
        {
            // Shows the placeholder until MetaData is set, so a bar never shows an empty name.
            m_name_label.text = StringTable.GetStringTable( StringTable.TableData.MOB_LIST_NAME );
        }

        public override object MetaData
        {
            set
            {
                m_meta_data = (BarMetaData)value;

                if( m_meta_data.is_opened )
                {
                    // 登録済みは名前と属性・系統を表示
                    Monster monster = GlobalResources.instance.monsterData.find( m_meta_data.monster_id );
                    // If the monster is not found, both labels keep their previous text.
                    if( monster != null )
                    {
                        ElementType element_type = monster.GetElementType();
                        MonsterRaceElement race = monster.GetRaceElement();
                        m_name_label.text = monster.monster_jname;
                        // Without a race entry the name is still updated, but the attribute label
                        // is left as it was.
                        if( race != null )
                        {
                            m_attribute_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.MOB_LIST_ATTRIBUTE ),
                                                                CommonUtil.GetElementTypeName( element_type, true ),
                                                                race.name );
                        }
                    }
                }
                else
                {
                    // 未登録の場合には名前を隠して属性を空にする
                    m_name_label.text = StringTable.GetStringTable( StringTable.TableData.MOB_LIST_NAME );
                    // Cleared so that a reused bar does not keep an opened monster's attribute
                    // line.
                    m_attribute_label.text = string.Empty;
                }
            }
            get
            {
                return m_meta_data;
            }
        }
    }
}
