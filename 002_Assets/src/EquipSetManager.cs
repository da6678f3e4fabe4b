/*
 * Runs the equipment-set and avatar-set screens as one component. Create builds the object with a
 * UI type, Awake sizes the set array, and Start picks mode-specific delegates before Init loads
 * every set, the character stats, the equip list and the mode's inventory data, then builds the
 * window. Current set numbers are 1-based and index equipsetArray as the number minus one. They
 * are restored from PlayerPrefs keyed by player number and written back to it. Item collections
 * are cleared and refilled on each info refresh, and per-item detail requests run as separate
 * coroutines that GetBagItemList waits for by counting. Close saves every set, refreshes the equip
 * list, starts the avatar and quest updates and destroys the object.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetManager : MonoBehaviour
{
    /// <summary>
    /// Number of sets: the constant's value, or 3 when the constant is absent. ChangeNextEquipSetNo
    /// and ChangeNextAvatarSetNo also wrap back to 1 above this value.
    /// </summary>
    private int equipSetNumMax;
    /// <summary>
    /// After Init, slot i holds set number i + 1.
    /// </summary>
    private EquipSet[] equipsetArray;


    /// <summary>
    /// Assigned in Start: CurrentEquipSet in EQUIP mode, CurrentAvatarSet in AVATAR mode. Save and
    /// the set-change coroutines read it to choose which set number to send, so it is null until
    /// Start runs.
    /// </summary>
    public Func<EquipSet> CurrentEquipAvatarSetInfo;
    /// <summary>
    /// 1-based. The getters below subtract one, so a value of 0 or one above equipSetNumMax throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int CurrentEquipSetNo { get; private set; }
    /// <summary>
    /// Returns the set's own array, so writing to its elements changes the stored set.
    /// </summary>
    public long[] CurrentSelectedEquipmentList { get { return equipsetArray[CurrentEquipSetNo - 1].equipItemList; } }
    public int CurrentAvatarSetNo { get; private set; }
    public long[] CurrentSelectedAvatarList { get { return equipsetArray[CurrentAvatarSetNo - 1].avatarItemList; } }
    EquipSet CurrentEquipSet() { return equipsetArray[CurrentEquipSetNo - 1]; }
    EquipSet CurrentAvatarSet() { return equipsetArray[CurrentAvatarSetNo - 1]; }


    /// <summary>
    /// Latest equip list from the server. Init, UpdateInfoRequiredEquipAvatarSet, both set-change
    /// coroutines and Close replace it.
    /// </summary>
    private EquipListResponsePacket equipListRes;
    public EquipListResponsePacket EquipListRes { get { return equipListRes; } }
    /// <summary>
    /// Level-limit release items, one entry per itemNo with counts summed across the garage and the
    /// bag. UpdateInfoRequiredEquipAvatarSet clears it, and only EQUIP mode sorts it.
    /// </summary>
    List<InventoryListResponsePacket.Bag> lvUnlimitItemList = new List<InventoryListResponsePacket.Bag>();
    public List<InventoryListResponsePacket.Bag> LvUnlimitItemList { get { return lvUnlimitItemList; } }
    List<InventoryListResponsePacket.Bag> bagItemList = new List<InventoryListResponsePacket.Bag>();
    public List<InventoryListResponsePacket.Bag> BagItemList { get { return bagItemList; } }

    /// <summary>
    /// Keyed by item unique number and filled asynchronously by AddDicWeaponInfo. GetBagItemList
    /// clears it first.
    /// </summary>
    CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueInfoDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
    public CompactDictionary<long, ItemInfoWeaponResponsePacket> WeaponUniqueInfoDic { get { return m_WeaponUniqueInfoDic; } }
    CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueInfoDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
    public CompactDictionary<long, ItemInfoClothingResponsePacket> ClothUniqueInfoDic { get { return m_ClothUniqueInfoDic; } }

    private EnableItemSpecialBuffResponsePacket m_EnableItemSpecialBuffRes = null;
    public EnableItemSpecialBuffResponsePacket EnableItemSpecialBuffRes { get { return m_EnableItemSpecialBuffRes; } }
    /// <summary>
    /// Taken with DateTime.Now right after the special buff response is stored, so it marks when
    /// that response's values were received.
    /// </summary>
    private DateTime m_InitEnableItemSpecialBufftime;
    public DateTime InitEnableItemSpecialBufftime{ get { return m_InitEnableItemSpecialBufftime; } }

    private BuffExInfo[] m_BuffInfos;
    public BuffExInfo[] BuffInfos {get { return m_BuffInfos; }}

    private ChrStatResponsePacket charaStatus;
    public ChrStatResponsePacket CharaStatus { get { return charaStatus; } }

    public UI_TYPE currentUiType { get; private set; }
    public enum UI_TYPE
    {
        EQUIP,
        AVATAR,
    }

    /// <summary>
    /// AddComponent runs Awake at once, so currentUiType is set only after Awake. Start, which runs
    /// later, is the first code to read it.
    /// </summary>
    public static GameObject Create(UI_TYPE type)
    {
        GameObject obj = new GameObject("EquipSet");
        EquipSetManager mngr = obj.AddComponent<EquipSetManager>();
        mngr.currentUiType = type;
        return obj;
    }

    void Awake()
    {
        UIManager.MainUIVisible = false;
        // Both numbers start at 1 so the index getters are valid before Init restores the saved
        // choices.
        CurrentEquipSetNo = CurrentAvatarSetNo = 1;

        int? equipSetNumMax = GlobalResources.instance.constData.GetIntValueTry(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX);

        this.equipSetNumMax = equipSetNumMax.HasValue ? (int)equipSetNumMax : 3;
        this.equipsetArray = new EquipSet[this.equipSetNumMax];
        for (int i = 0; i < this.equipsetArray.Length; i++)
        {
            // A fresh set has setNo 0 and zeroed arrays until Init calls Set.
            this.equipsetArray[i] = new EquipSet();
        }
    }


    EquipSetWindow equipSetWindow;
    EquipSetAvatarPartsController avatarCtrl;
    EquipSetPartsController equipCtrl;

    Func<IEnumerator> InitUiTypeUniqueProces;
    Func<IEnumerator> UpdateInfoUniqueProcess;

    IEnumerator Start()
    {
        if (currentUiType == UI_TYPE.EQUIP)
        {
            CurrentEquipAvatarSetInfo = CurrentEquipSet;
            InitUiTypeUniqueProces    = InitEquipSet;
            UpdateInfoUniqueProcess   = GetInfoRequiredEquip;
        }
        else//AVATAR
        {
            CurrentEquipAvatarSetInfo = CurrentAvatarSet;
            InitUiTypeUniqueProces    = InitAvatarSet;
            UpdateInfoUniqueProcess   = GetInfoRequiredAvatar;
        }
        yield return Init();
    }
    /// <summary>
    /// The order matters. SetEquipmentList needs equipListRes, which
    /// UpdateInfoRequiredEquipAvatarSet loads, and it writes into whichever sets are current, so
    /// the saved set numbers must be restored first. The UI is built last, when all data is ready.
    /// </summary>
    IEnumerator Init()
    {
        CommonUtilBase.CreateConnectDialog();

        for (int i = 0; i < equipsetArray.Length; i++)
        {
            // Sets are requested one after another because each request is awaited. Set number i +
            // 1 fills slot i.
            yield return CommonApi.EquipSetLoadStart(
                (EquipSetLoadResponse dst) =>
                {
                    equipsetArray[i].Set(i + 1, dst);
                }, i + 1);
        }

        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            (ChrStatResponsePacket obj) =>
            {
                charaStatus = obj;
            }, new ChrStatRequestPacket());
        yield return UpdateInfoRequiredEquipAvatarSet();

        //装備に関する情報
        SettingEquipSetCurrentEquip();
        SettingAvatarSetCurrentAvatar();
        // Overwrites the current equip set's equipment and the current avatar set's avatar slots
        // with the server's live lists. The equip and avatar set numbers can differ, so two
        // different sets may change.
        SetEquipmentList(equipListRes);

        //UI
        yield return InitUiTypeUniqueProces();

        CommonUtilBase.DeleteConnectDialog();
    }

    IEnumerator InitEquipSet()
    {
        equipSetWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipSet/EquipSetWindow").GetComponent<EquipSetWindow>();
        // Waits one frame after creating the window before the controller uses it.
        yield return null;

        //コンポーネントを追加し、初期化
        equipCtrl = gameObject.AddComponent<EquipSetPartsController>();
        equipCtrl.Mane = this;
        equipCtrl.CreateWindow(equipSetWindow);
        // A close request from the controller starts Close on this component.
        equipCtrl.OnClose = () => { StartCoroutine(Close()); };
        equipCtrl.DisableWindow();
        equipCtrl.OnChangeUiCategory();
    }
    IEnumerator InitAvatarSet()
    {
        equipSetWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipSet/EquipSetWindow").GetComponent<EquipSetWindow>();
        yield return null;

        //アバター着せ替え用 コンポーネントを追加し、初期化
        avatarCtrl = gameObject.AddComponent<EquipSetAvatarPartsController>();
        avatarCtrl.Mane = this;
        avatarCtrl.CreateWindow(equipSetWindow);
        avatarCtrl.OnClose = () => { StartCoroutine(Close()); };
        avatarCtrl.DisableWindow();
        avatarCtrl.SettingUiWords();

        // A second frame wait follows in avatar mode before the category is applied.
        yield return null;
        avatarCtrl.OnChangeUiCategory();
    }



    public IEnumerator UpdateInfoRequiredEquipAvatarSet()
    {
        //装備一覧
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
            (EquipListResponsePacket obj) =>
            {
                equipListRes = obj;
            }, new EquipListRequestPacket());

        // Cleared here because GetLvUpLimitItemGarage and GetBagItemList only append to these
        // lists or merge into them.
        bagItemList.Clear();
        lvUnlimitItemList.Clear();

        yield return UpdateInfoUniqueProcess();
    }

    /// <summary>
    /// The garage is listed before the bag, so bag counts merge into entries that already exist.
    /// The sort runs only after both lists are merged.
    /// </summary>
    IEnumerator GetInfoRequiredEquip()
    {
        //アイテム装備品のスペシャルバフ情報を取得する
        yield return CommonApi.GetEquipBuffListStart((BuffExInfo[] arg1) =>
        {
            m_BuffInfos = arg1;
        });
        yield return NetManager.inst.ExchangePacket<EnableItemSpecialBuffResponsePacket>(res =>
        {
            m_EnableItemSpecialBuffRes = res;
        }, new EnableItemSpecialBuffRequestPacket());
        m_InitEnableItemSpecialBufftime = DateTime.Now;

        //レベル上限解放アイテム
        yield return GetLvUpLimitItemGarage();

        yield return GetBagItemList();
        // Ascending by generalValue1, with ties broken by jpName. Example: values 5, 3 and 3 sort
        // to the two 3s first, ordered by name, then the 5.
        lvUnlimitItemList.Sort((a, b) =>
        {
            int valueCmp = a.itemElement.generalValue1 - b.itemElement.generalValue1;
            if (valueCmp == 0)
            {
                valueCmp = a.itemElement.jpName.CompareTo(b.itemElement.jpName);
            }
            return valueCmp;
        });
    }

    IEnumerator GetInfoRequiredAvatar()
    {
        // 手持ち所持品閲覧（アイテムHave/Needの表示）
        yield return GetBagItemList();
    }


    /// <summary>
    /// SetEquipmentList runs first, so the arrays saved are the live server lists for the current
    /// sets. The set number sent comes from CurrentEquipAvatarSetInfo and so follows the UI mode.
    /// </summary>
    public IEnumerator Save()
    {
        SetEquipmentList(equipListRes);

        yield return CommonApi.EquipSetSaveStart(
            (EquipSetSaveResponse dst) =>
            {

            }, CurrentEquipAvatarSetInfo().setNo, CurrentEquipAvatarSetInfo().equipItemList, CurrentEquipAvatarSetInfo().avatarItemList);
    }


    /// <summary>
    /// _equipList must not be null. The arrays are assigned, not copied, so the sets share them
    /// with the packet.
    /// </summary>
    void SetEquipmentList(EquipListResponsePacket _equipList)
    {
        CurrentEquipSet().equipItemList = _equipList.inEquipItemList;
        CurrentAvatarSet().avatarItemList = _equipList.avatarItemList;
    }


    IEnumerator GetLvUpLimitItemGarage()
    {
        //リストアップ
        yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] items, int arg2) =>
        {
            foreach (InventoryListResponsePacket.Bag item in items)
            {
                ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
                if (null == itemElement)
                {
                    continue;
                }
                //レベル上限解放アイテムのリスト
                if (itemElement.isCollectItem == true && itemElement.itemsubKind == 41)
                {
                    // Reads the entry, adds to it and stores it back, so each itemNo has one
                    // entry. Example: 2 in the garage plus 3 in the bag gives one entry with a
                    // count of 5.
                    int index = lvUnlimitItemList.FindIndex(it => it.itemNo == item.itemNo);
                    if (index >= 0)
                    {
                        InventoryListResponsePacket.Bag uslint = lvUnlimitItemList[index];
                        uslint.itemCount += item.itemCount;
                        lvUnlimitItemList[index] = uslint;
                    }
                    else
                    {
                        InventoryListResponsePacket.Bag uslint = item;
                        // The ItemElement is attached so the sort can read generalValue1 and
                        // jpName.
                        uslint.itemElement = itemElement;
                        lvUnlimitItemList.Add(uslint);
                    }
                }
            }
        });
    }

    IEnumerator GetBagItemList()
    {
        
        GenericDictionaryExtention.Clear(m_WeaponUniqueInfoDic);
        GenericDictionaryExtention.Clear(m_ClothUniqueInfoDic);

        // Counts the weapons and armor whose detail request has started. The loop at the end
        // compares it with the dictionaries' sizes.
        int equipCount = 0;

        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) =>
        {
            foreach (InventoryListResponsePacket.Bag item in arg1.inBag)
            {
                ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
                if (null == itemElement)
                {
                    continue;
                }
                //レベル上限解放アイテムのリスト
                if (itemElement.isCollectItem == true && itemElement.itemsubKind == 41)
                {
                    int index = lvUnlimitItemList.FindIndex(it => it.itemNo == item.itemNo);
                    if (index >= 0)
                    {
                        InventoryListResponsePacket.Bag uslint = lvUnlimitItemList[index];
                        uslint.itemCount += item.itemCount;
                        lvUnlimitItemList[index] = uslint;
                    }
                    else
                    {
                        InventoryListResponsePacket.Bag uslint = item;
                        uslint.itemElement = itemElement;
                        lvUnlimitItemList.Add(uslint);
                    }
                }

                //全所持アイテムのリスト
                {
                    // Every item with a known ItemElement is added, whether or not it is
                    // equipment.
                    InventoryListResponsePacket.Bag invItem = item;
                    invItem.itemElement = itemElement;
                    bagItemList.Add(invItem);
                    GetEquipUniqueInfo(
                        () =>
                        {
                            equipCount++;
                        }, item, itemElement);
                }
            }
        });

        // Polls once per frame until every started request has added its entry. Example: 2 weapons
        // and 1 armor give an equipCount of 3, and the loop ends when the two dictionaries hold 3
        // entries together.
        while (m_WeaponUniqueInfoDic.Count + m_ClothUniqueInfoDic.Count < equipCount)
            yield return null;
    }

    /// <summary>
    /// OnAdd runs before the request starts, so the count already includes the item when the wait
    /// loop checks it. isWeapon is tested first, so an item flagged as both counts as a weapon.
    /// Items that are neither start no request.
    /// </summary>
    void GetEquipUniqueInfo(Action OnAdd, InventoryListResponsePacket.Bag in_Bag, ItemElement itemEle)
    {
        if (itemEle.isWeapon)
        {
            OnAdd();
            StartCoroutine(AddDicWeaponInfo(in_Bag.itemUniqueNo));
        }
        else if (itemEle.isArmor)
        {
            OnAdd();
            StartCoroutine(AddDicArmorInfo(in_Bag.itemUniqueNo));
        }
    }

    IEnumerator AddDicWeaponInfo(long itemUID)
    {
        ItemInfoWeaponResponsePacket weaponRes = null;

        NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemUID), true);
        // Replies are matched by packet type and inUniqueNo, so replies for other items sharing
        // the event are ignored.
        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) =>
        {
            ItemInfoWeaponResponsePacket res = packet as ItemInfoWeaponResponsePacket;
            if (res != null && res.inUniqueNo == itemUID)
            {
                weaponRes = res;
            }
        };
        NetManager.inst.packetRecieveEvent += handler;
        // Waits frame by frame for a matching reply. Without one, this coroutine and
        // GetBagItemList's loop never finish.
        yield return new WaitWhile(() => weaponRes == null);
        // Unsubscribing after the match stops the handler from receiving later packets.
        NetManager.inst.packetRecieveEvent -= handler;

        GenericDictionaryExtention.Add(m_WeaponUniqueInfoDic, itemUID, weaponRes);
    }

    IEnumerator AddDicArmorInfo(long itemUID)
    {
        ItemInfoClothingResponsePacket clothRes = null;

        // Same request-and-wait pattern as AddDicWeaponInfo, matched on the clothing reply type.
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemUID), true);
        PacketRecieveHandler handler = (PacketType packetType, ResponsePacket packet) =>
        {
            ItemInfoClothingResponsePacket res = packet as ItemInfoClothingResponsePacket;
            if (res != null && res.inUniqueNo == itemUID)
            {
                clothRes = res;
            }
        };
        NetManager.inst.packetRecieveEvent += handler;
        yield return new WaitWhile(() => clothRes == null);
        NetManager.inst.packetRecieveEvent -= handler;

        GenericDictionaryExtention.Add(m_ClothUniqueInfoDic, itemUID, clothRes);
    }

    /// <summary>
    /// Returns 0 when no special buff response is held or the item is not listed. Otherwise it
    /// returns RemainingTime exactly as received, without subtracting the time elapsed since
    /// InitEnableItemSpecialBufftime.
    /// </summary>
    public long GetItemSpecialBuffRemainingTime(long itemUid)
    {
        if (m_EnableItemSpecialBuffRes == null)
        {
            return 0;
        }
        int index = m_EnableItemSpecialBuffRes.InfoList.FindIndex((info) => info.ItemUid == itemUid);
        if (index < 0)
        {
            return 0;
        }
        return m_EnableItemSpecialBuffRes.InfoList[index].RemainingTime;
    }


    //========
    //SetNo選択
    void SettingEquipSetCurrentEquip()
    {
        // The key is "EquipSetNo" followed by the player number. A missing key gives 1.
        int LastEquipSetNo = PlayerPrefs.GetInt("EquipSetNo" + PlayerController.inst.fieldPlayer.playerNo, 1);

        int arrayNo = Array.FindIndex(equipsetArray, 
            equipset => equipset.setNo == LastEquipSetNo
            );

        // データがないときは計算されないように
        if (arrayNo < 0)
        {
            return;
        }

        CurrentEquipSetNo = equipsetArray[arrayNo].setNo;
    }

    void ChangeNextEquipSetNo()
    {
        CurrentEquipSetNo++;

        // Wraps around. With a maximum of 3, the number goes 3 to 4 and is reset to 1. The new
        // number is stored at once.
        if (CurrentEquipSetNo > equipSetNumMax)
        {
            CurrentEquipSetNo = 1;
        }
        PlayerPrefs.SetInt("EquipSetNo" + PlayerController.inst.fieldPlayer.playerNo, CurrentEquipSetNo);
    }
    public IEnumerator ChangeEquipList()
    {
        ChangeNextEquipSetNo();
        
        //着せ替えセットを変更して受信
        EquipSetEquipResponse res = null;
        // The flag pair asks the server to equip this number as an equipment set, where
        // ChangeNextAvatarSet passes the reverse pair.
        yield return CommonApi.EquipSetEquipStart( (EquipSetEquipResponse arg)=> res = arg, CurrentEquipSetNo, true, false);

        // On OK, the lists for the new number are saved and the set is equipped again. Otherwise
        // both steps are skipped, but the equip list is still refreshed.
        if (res.result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // 変更後の設定選択はまだ保存してないので保存
            yield return CommonApi.EquipSetSaveStart(
                (EquipSetSaveResponse dst) =>
                {
                }, CurrentEquipAvatarSetInfo().setNo, CurrentSelectedEquipmentList, CurrentSelectedAvatarList);

            yield return CommonApi.EquipSetEquipStart(
                (EquipSetEquipResponse arg) => res = arg, CurrentEquipSetNo, true, false);
        }

        // The refreshed list is copied into the current sets, so they reflect what the server
        // applied.
        yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket arg) => equipListRes = arg);

        SetEquipmentList(equipListRes);
    }

    void SettingAvatarSetCurrentAvatar()
    {
        // Same as SettingEquipSetCurrentEquip, but uses the "AvatarSetNo" key and
        // CurrentAvatarSetNo.
        int LastAvatarSetNo = PlayerPrefs.GetInt("AvatarSetNo" + PlayerController.inst.fieldPlayer.playerNo, 1);

        int arrayNo = Array.FindIndex(equipsetArray, 
            equipset => equipset.setNo == LastAvatarSetNo
            );

        // データがないときは計算されないように
        if (arrayNo < 0)
        {
            return;
        }

        CurrentAvatarSetNo = equipsetArray[arrayNo].setNo;
    }
    void ChangeNextAvatarSetNo()
    {
        CurrentAvatarSetNo++;

        // Same wrap rule as ChangeNextEquipSetNo, applied to the avatar set number.
        if (CurrentAvatarSetNo > equipSetNumMax)
        {
            CurrentAvatarSetNo = 1;
        }
        PlayerPrefs.SetInt("AvatarSetNo" + PlayerController.inst.fieldPlayer.playerNo, CurrentAvatarSetNo);
    }
    public IEnumerator ChangeNextAvatarSet()
    {
        ChangeNextAvatarSetNo();

        //着せ替えセットを変更して受信
        EquipSetEquipResponse res = null;
        // Mirrors ChangeEquipList, with the flags reversed and the avatar set number.
        yield return CommonApi.EquipSetEquipStart((EquipSetEquipResponse arg) => res = arg, CurrentAvatarSetNo, false, true);

        if (res.result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // 変更後の設定選択はまだ保存してないので保存
            yield return CommonApi.EquipSetSaveStart(
                (EquipSetSaveResponse dst) =>
                {
                }, CurrentEquipAvatarSetInfo().setNo, CurrentSelectedEquipmentList, CurrentSelectedAvatarList);

            yield return CommonApi.EquipSetEquipStart(
                (EquipSetEquipResponse arg) => res = arg, CurrentAvatarSetNo, false, true);
        }

        yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket arg) => equipListRes = arg);

        SetEquipmentList(equipListRes);
    }

    public class EquipSet
    {
        public EquipSet()
        {
            // Fixed sizes of 10 equipment slots and 9 avatar slots. Set writes into these arrays
            // by index.
            equipItemList = new long[10];
            avatarItemList = new long[9];
        }
        public int setNo { get; private set; }
        public long[] equipItemList { get; set; }
        public long[] avatarItemList { get; set; }

        /// <summary>
        /// The slot order differs between the two arrays. Avatar slots put tops at 0, bottoms at 1,
        /// caps at 2, weapons at 3 and 4, and accessories at 5 to 8.
        /// </summary>
        public void Set(int _setNo, EquipSetLoadResponse response)
        {
            setNo = _setNo;

            //装備用
            equipItemList[0] = response.Weapon1UID;//武器1
            equipItemList[1] = response.Weapon2UID;//武器2
            equipItemList[2] = response.CapsUID;//帽子
            equipItemList[3] = response.TopsUID;//アウター
            equipItemList[4] = response.BottomsUID;//パンツ
            equipItemList[5] = response.Accessory1UID;//アクセ1
            equipItemList[6] = response.Accessory2UID;//アクセ2
            equipItemList[8] = response.Accessory3UID;//アクセ3
            equipItemList[9] = response.Accessory4UID;//アクセ4

            //アバター着せ替え用
            avatarItemList[3] = response.avatarWeapon1UID;//武器1
            avatarItemList[4] = response.avatarWeapon2UID;//武器2
            avatarItemList[2] = response.avatarCapsUID;//帽子
            avatarItemList[0] = response.avatarTopsUID;//アウター
            avatarItemList[1] = response.avatarBottomsUID;//パンツ
            avatarItemList[5] = response.avatarAccessory1UID;//アクセ1
            avatarItemList[6] = response.avatarAccessory2UID;//アクセ2
            avatarItemList[7] = response.avatarAccessory3UID;//アクセ3
            avatarItemList[8] = response.avatarAccessory4UID;//アクセ4
        }

        public void Set(EquipListResponsePacket response)
        {
            // Replaces both arrays with the packet's own arrays, so their lengths follow the
            // packet rather than 10 and 9.
            equipItemList = response.inEquipItemList;
            avatarItemList = response.avatarItemList;
        }
    }

    /// <summary>
    /// Tears down the UI first, then persists both set numbers and saves every set in turn. It
    /// refreshes the equip list that the following steps receive, shows the main UI again and
    /// finally destroys this object.
    /// </summary>
    IEnumerator Close()
    {
        Destroy(equipSetWindow.gameObject);
        // The Unity bool check skips a controller that was never added, since only the one for the
        // current mode exists.
        if (equipCtrl)
            equipCtrl.ResourcesDestroy();
        if (avatarCtrl)
            avatarCtrl.ResourcesDestroy();
        
        PlayerPrefs.SetInt("EquipSetNo" + PlayerController.inst.fieldPlayer.playerNo, CurrentEquipSetNo);
        PlayerPrefs.SetInt("AvatarSetNo" + PlayerController.inst.fieldPlayer.playerNo, CurrentAvatarSetNo);

        CommonUtilBase.CreateConnectDialog();

        for (int i = 0; i < equipsetArray.Length; i++)
        {
            EquipSet equipset = equipsetArray[i];
            yield return CommonApi.EquipSetSaveStart(
                (EquipSetSaveResponse dst) =>
                {
                }, equipset.setNo, equipset.equipItemList, equipset.avatarItemList);
        }
        //装備に関する情報
        yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket dst) => equipListRes = dst);

        // One snapshot of the bag is passed to the skill check, the avatar task and the quest
        // update.
        InventoryListResponsePacket.Bag[] bagItemArray = bagItemList.ToArray();
        //スキルを学習しないと装備できないアイテムの確認
        yield return GameSystem.inst.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(bagItemArray, equipListRes, 10f, false));

        //アバター着せ替え処理
        CommonUtilBase.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, equipListRes, bagItemArray));

        // The avatar and quest updates are started without waiting, so they may still be running
        // when this object is destroyed below.
        CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(equipListRes, bagItemArray));
        CommonUtilBase.DeleteConnectDialog();

        CommonApi.ActionInspectionNotifyStart();

        UIManager.MainUIVisible = true;

        //チュートリアルフロー有りの場合、コールする
        if (TutorialFlowManager.instance && equipCtrl && equipCtrl.tutorialState == EquipSetPartsController.TUTORIAL_STATE.CLOSE)
        {
            // Called only when the equipment controller exists, which happens only in EQUIP mode,
            // and its tutorial state is CLOSE.
            TutorialFlowManager.instance.Call(
                null, 8
                );
        }

        // Destroying the GameObject also removes the controllers added with AddComponent.
        Destroy(this.gameObject);
    }
}
