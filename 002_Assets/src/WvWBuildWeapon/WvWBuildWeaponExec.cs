/*
 * Drives the crystal-funded weapon build flow. BuildExec creates and initialises the
 * WvWBuildWeaponManager singleton, then loads the player's crystal count from the server. It then
 * opens the build menu and waits until that menu object is destroyed, and only then destroys the
 * manager. While it waits, the menu calls BuildConfirmExec: it checks the cost, asks for
 * confirmation in a loop and sends the create request through TransferBuild. On success
 * TransferBuild blocks gameplay behind a modal dialog until the mob manager reports the spawned
 * object; otherwise it shows an error window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WvWBuildWeapon
{
    public class WvWBuildWeaponExec
    {
        public WvWBuildWeaponExec() { }

        /// <summary>
        /// The order is required: every later step reads WvWBuildWeaponManager.inst, and the
        /// crystal count must be stored before the menu's Awake fills its bars. Destroy runs only
        /// after the menu object is gone.
        /// </summary>
        public static IEnumerator BuildExec(int wvwObjID)
        {
            WvWBuildWeaponManager.Create();

            WvWBuildWeaponManager.inst.Init(wvwObjID);

            yield return CommonUtilBase.StartCoroutine(UpdatePossessionCrystal());

            yield return CommonUtilBase.StartCoroutine(BuildWeaponMenuExec());

            WvWBuildWeaponManager.Destroy();
        }

        private static IEnumerator BuildWeaponMenuExec()
        {
            // Awake runs during Create, before BuildMenu is assigned, so the crystal label is
            // refreshed in a separate step afterwards.
            var instanceMenu = WvWBuildWeaponMenu.Create();
            WvWBuildWeaponManager.inst.BuildMenu = instanceMenu.GetComponent<WvWBuildWeaponMenu>();

            WvWBuildWeaponManager.inst.BuildMenu.UpdateDispPossessionCrystal();

            // The loop polls once per frame until the menu destroys itself: through the close
            // button, the back key or an OK build result.
            while (instanceMenu != null)
            {
                yield return null;
            }
        }

        private static IEnumerator UpdatePossessionCrystal()
        {
            ChrStatResponsePacket statPacket = null;
            // The coroutine resumes only after the exchange completes, so the callback has stored
            // the response before the next line reads it.
            yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((res) =>
            {
                statPacket = res;
            }, new ChrStatRequestPacket());

            WvWBuildWeaponManager.inst.PossessionCrystal = statPacket.inHaveMoney;
        }

        /// <summary>
        /// dst receives Button2 when the cost check or the confirmation fails, and the menu is
        /// shown again. It receives OK after TransferBuild finishes, whatever the server returned,
        /// so the caller closes the menu in both cases.
        /// </summary>
        public static System.Collections.IEnumerator BuildConfirmExec(System.Action<GameConstants.WindowResult> dst
            , WvWControlObjectMenuElement selectedElement)
        {
            WvWBuildWeaponManager.inst.BuildMenu.gameObject.SetActive(false);

            // Example: a cost of 50 with 40 crystals is rejected here, before any confirmation
            // window opens.
            if (selectedElement.summon_need_cost > WvWBuildWeaponManager.inst.PossessionCrystal)
            {
                dst(GameConstants.WindowResult.Button2);
                WvWBuildWeaponManager.inst.BuildMenu.gameObject.SetActive(true);
                yield break;
            }

            bool isOK = false;
            yield return CommonUtilBase.StartCoroutine(
                BuildConfirmMenuExec(
                (result) =>
                {
                    isOK = result;
                }));

            if (!isOK)
            {
                dst(GameConstants.WindowResult.Button2);
                WvWBuildWeaponManager.inst.BuildMenu.gameObject.SetActive(true);
                yield break;
            }

            yield return CommonUtilBase.StartCoroutine(TransferBuild(selectedElement.id));

            dst(GameConstants.WindowResult.OK);

            UIManager.MainUIVisible = true;
        }

        /// <summary>
        /// Each pass opens a three-button yes/no window. A result of 1 means yes and 0 means no.
        /// Any other result shows an information window, and a true result from that window loops
        /// back to the yes/no window.
        /// </summary>
        private static IEnumerator BuildConfirmMenuExec(System.Action<bool> dst)
        {
            if(dst == null)
            {
                dst = (bool res) => { };
            }

            while (true)
            {
                // If the window closes without calling back, select stays 0 and counts as no.
                sbyte select = 0;
                var instanceWnd = YesNoWindowWithButton.CreateWithButton2((result) => { select = result; });

                instanceWnd.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.STRING_5638), StringTable.GetStringTable(StringTable.TableData.STRING_5639));
                instanceWnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.STRING_5640),
                    StringTable.GetStringTable(StringTable.TableData.STRING_5637),
                    StringTable.GetStringTable(StringTable.TableData.STRING_0001));

                while (instanceWnd != null)
                {
                    yield return null;
                }

                if (select == 1)
                {
                    dst(true);
                    yield break;
                }
                else if(select == 0)
                {
                    dst(false);
                    yield break;
                }

                bool isSelectEnd = false;
                var instanceInfo = OkWindowExec.CreateLabelScrollMenu((res) => { isSelectEnd = res; }
                    , StringTable.GetStringTable(StringTable.TableData.STRING_5641)
                    , StringTable.GetStringTable(StringTable.TableData.STRING_5642));
                while (instanceInfo != null)
                {
                    yield return null;
                }

                if (!isSelectEnd)
                {
                    dst(false);
                    yield break;
                }
            }
        }

        public static IEnumerator TransferBuild(int createWeaponID)
        {
            WvWWeapon.WvWWeaponCreateResponsePacket packet = null;
            // The connect dialog covers only the network exchange and is removed before any result
            // dialog appears.
            CommonUtilBase.CreateConnectDialog();
            yield return NetManager.inst.ExchangePacket<WvWWeapon.WvWWeaponCreateResponsePacket>((res) =>
            {
                packet = res;
            }, new WvWWeapon.WvWWeaponCreateRequestPacket(createWeaponID));
            CommonUtilBase.DeleteConnectDialog(); 
            
            // On success the method does not wait for the object. It hands the rest of the work to
            // mob manager callbacks and returns at once.
            if (packet.Result == ServerApiResult.WVW_PASSIVE_OBJ_CREATE)
            {
                SceneManager.invalidGamePlay = true;
                // SetModal together with invalidGamePlay keeps the player from acting until
                // dstModInfo runs.
                var instanceWaitingCraeteDialog = WaitingDialog.Create(StringTable.GetStringTable(StringTable.TableData.STRING_5649), ".", 0.7f, 4);
                instanceWaitingCraeteDialog.SetModal();

                // A spawned object matches when its check value, compared as an int, equals the
                // seat number from the response.
                SceneManager.mobManager.createCheckMatch = (controller, check) => { return (int)check == (int)packet.MobSeatNo; };
                // Both branches clear invalidGamePlay and destroy the waiting dialog. Only a found
                // weapon starts boarding, using the id and lifetime from the response.
                SceneManager.mobManager.dstModInfo = (weapon) =>
                {
                    if(weapon == null)
                    {
                        //ぬいとなる対象が見つからない場合
                        SceneManager.invalidGamePlay = false;
                        instanceWaitingCraeteDialog.Destroy();
                        return;
                    }

                    SceneManager.invalidGamePlay = false;
                    instanceWaitingCraeteDialog.Destroy();

                    InstallationWeapon.InstallationWeaponExec.InitBoarding(weapon, packet.WvWWeaponId, packet.LifeTime);
                };

                
                UIManager.MainUIVisible = true;
            }
            else
            {
                yield return CommonUtilBase.StartCoroutine(BuildWeaponErrorExec(packet.Result));
            }
        }

        /// <summary>
        /// Both handled results set the same title and message entries. The coroutine waits until
        /// the player closes the OK window.
        /// </summary>
        private static IEnumerator BuildWeaponErrorExec(ServerApiResult result)
        {
            string title = string.Empty;
            string msg = string.Empty;

            switch (result)
            {
                case ServerApiResult.WVW_OBJ_DISABLE:
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.STRING_5643);
                        msg = StringTable.GetStringTable(StringTable.TableData.STRING_5644);
                    }
                    break;
                case ServerApiResult.WVW_CAN_NOT_CREATE_WEAPON:
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.STRING_5643);
                        msg = StringTable.GetStringTable(StringTable.TableData.STRING_5644);

                    }
                    break;
                default:
                    break;
            }

            var instanceErrorWnd = OkWindowExec.Create((res)=> { }, title, msg);
            while (instanceErrorWnd != null)
            {
                yield return null;
            }
        }
    }
}
