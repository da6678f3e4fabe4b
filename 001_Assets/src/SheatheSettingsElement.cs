/*
 * Holds two sheathe slots for one weapon pairing. SheatheSettingsData.Find matches slot 0 against
 * the right weapon category and slot 1 against the left.
 */
using UnityEngine;

public class SheatheSettingsElement 
{
    public struct SheatheData
    {
        public byte weaponCategoryNo;
        // 指定された名前でプレハブを Resources/Equip_strage に探しに行く.
        public string storage_name;
        // 装備位置.
        public Vector3 set_position;
        // 装備角度.
        public Vector3 set_rotation;
        // モーション開始をどれくらい進めてから おくか.
        public float set_start_time;
    }
    public SheatheData[] sheath_datas;
    
    public SheatheSettingsElement()
    {
        sheath_datas = new SheatheData[2];
    }
}
