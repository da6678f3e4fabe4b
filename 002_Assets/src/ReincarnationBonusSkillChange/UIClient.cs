/*
 * Asks the server whether the bonus skill change may start, then either shows an end notice whose
 * OK button reports false to the caller, or wires the operations and UI factory together and opens
 * the skill select window with dst passed on.
 */
using System;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public class UIClient
    {
        public void Start(Action<bool> dst, string use_item_name, long use_item_uid)
        {
            // Any server result other than GAMEAPIRESULT_OK counts as not enabled.
            IsEnableChangeBonusSkill((bool enable) => {
                if (!enable)
                {
                    OKWindowWithMultiMessage.Create(() =>
                    {
                        dst(false);
                    },
                    StringTable.GetStringTable(StringTable.TableData.CommonNotice), StringTable.GetStringTable(StringTable.TableData.ReincarnationBonusSkillChange_End_Message));
                }
                else
                {
                    var operations = new Operations();
                    operations.CreateOperations(new OperationFactory());
                    operations.skill_type_change_manager.use_item_uid = use_item_uid;
                    var factory = new UIFactory(dst);
                    factory.use_item_name = use_item_name;
                    factory.operations = operations;
                    ConnectCounter.GetInstance().ResetCount();
                    factory.CreateSkillSelectWindow();
                }
            });
        }

        private Coroutine IsEnableChangeBonusSkill(Action<bool> dst)
        {
            // Raised before the request and lowered inside its callback, so the counter covers
            // this call while it is pending.
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.ReincarnationBonusSkillChangeCheckStart((obj) => {
                ConnectCounter.GetInstance().MinusCount();
                dst(obj.result == ServerApiResult.GAMEAPIRESULT_OK);
            });
        }
    }
}
