/*
 * Carries the enhancement element a type bar stands for; null marks the none bar.
 */
using UnityEngine;

public class EquipTypeEnhanceTypeSelectBar : MonoBehaviour
{
    public ItemTypeEnhanceElement ItemTypeEnhanceElement { get; set; }
}
