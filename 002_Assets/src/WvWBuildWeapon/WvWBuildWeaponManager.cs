/*
 * Holds one shared instance that tracks weapon-build menu state for a single WvW object. Create
 * replaces any previous instance, Init loads that object's menu entries from global resources, and
 * the owned crystal count is compared against costs. Destroy clears the list and the shared
 * reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WvWBuildWeapon
{
    public class WvWBuildWeaponManager
    {
        public static WvWBuildWeaponManager inst;
        public WvWBuildWeaponMenu BuildMenu { get; set; }
        public int PossessionCrystal { get; set; }
        public List<WvWControlObjectMenuElement> buildWeaponList { get; protected set; }
        public int wvwObjID { get; protected set; }

        public static WvWBuildWeaponManager Create()
        {
            if (inst != null)
            {
                inst = null;
            }

            inst = new WvWBuildWeaponManager();
            return inst;
        }

        public static void Destroy()
        {
            if (inst == null)
            {
                return;
            }

            inst.buildWeaponList = null;
            inst = null;
        }

        public void Init(int wvwObjID)
        {
            this.wvwObjID = wvwObjID;
            buildWeaponList = GlobalResources.instance.wvwControlObjectMenuData.findMenuList(wvwObjID);
        }

        public bool CheckEnoughCrystal(int needCrystal)
        {
            // A cost equal to PossessionCrystal counts as enough; only a larger one fails.
            if(needCrystal > PossessionCrystal)
            {
                return false;
            }

            return true;
        }
    }
}
