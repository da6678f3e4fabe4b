/*
 * Runs a confirm-then-request flow for changing the player's gender with a selected item. Create
 * makes a new GameObject holding the controller and stores the close callback, item element and
 * item UID, and Unity then runs Start as a coroutine. Start shows a yes/no dialog. If the player
 * confirms, StartChangeGender sends the item UID to the server while a connecting dialog is shown.
 * The response leads to either ChangeSuccess, which applies the returned gender, hair and face to
 * the player's avatar, or ChangeFailed; both wait for an OK window before Close reports the
 * outcome.
 */
using UnityEngine;
using System.Collections;

namespace ChangeGender
{
    public class ChangeGenderController : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty handler, and Create overwrites it with the caller's callback instead
        /// of adding to it.
        /// </summary>
        public event System.Action<bool> OnClose = (result =>
        {

        });

        long selectItemUID;
        ItemElement selectItemElement;

        static System.Action<bool> gwm;



        /// <summary>
        /// The returned controller has not run Start yet, so the dialog flow begins when Unity
        /// first starts the new component.
        /// </summary>
        public static ChangeGenderController Create(System.Action<bool> onClose, ItemElement itemEle, long itemUID)
        {
            var go = new GameObject();
            ChangeGenderController controller = go.AddComponent<ChangeGenderController>();
            controller.OnClose = onClose;

            controller.selectItemUID = itemUID;
            controller.selectItemElement = itemEle;

            return controller;
        }

        IEnumerator Start()
        {
            // Stays false unless the dialog callback reports true, so closing the dialog without a
            // yes counts as declining.
            bool doChange = false;
            var yesNo = YesNoWindow.Create(
                (result) =>
                {
                    doChange = result;
                });
            yesNo.SetText(StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_12), string.Format(StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_13), selectItemElement.jpName));
            yesNo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_11), StringTable.GetStringTable(StringTable.TableData.COMMON_2));
            // The dialog counts as answered once its GameObject is deactivated.
            yield return new WaitWhile(() =>
            {
                return yesNo.gameObject.activeSelf;
            });
            Destroy(yesNo);

            if (!doChange)
            {
                OnClose(false);
                yield break;
            }

            yield return StartChangeGender();
        }

        IEnumerator StartChangeGender()
        {
            CommonApi.CreateConnectDialog();

            ChrGenderChangeResponse resultPacket = null;
            // Yields until the exchange finishes; resultPacket stays null if the callback never
            // fires, and the check below treats that as failure.
            yield return NetManager.inst.ExchangePacket<ChrGenderChangeResponse>(
                (dst) =>
                {
                    resultPacket = dst;
                }
                , new ChrGenderChangeRequestPacket(selectItemUID));

            CommonApi.DeleteConnectDialog();

            // A missing response or any result other than OK goes to ChangeFailed.
            if (resultPacket != null && resultPacket.result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                yield return ChangeSuccess(resultPacket);
            }
            else
            {
                yield return ChangeFailed(resultPacket);
            }
        }

        IEnumerator ChangeSuccess(ChrGenderChangeResponse response)
        {
            var okw = OkWindowExec.Create(
                (bool result) =>
                {

                }
                , StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_14), StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_15));
            // A destroyed Unity object converts to false, so this waits until the OK window is
            // gone.
            yield return new WaitWhile(() =>
            {
                return okw;
            });

            AvatarDisplay avatarInfo = PlayerController.inst.GetAvatar;
            // SetFromIds rebuilds the avatar from these ids, so all three fields must be set
            // before it is called.
            avatarInfo.sex_no = response.gender;
            avatarInfo.hairId = response.hair_type;
            avatarInfo.faceId = response.face_type;
            avatarInfo.SetFromIds();


            Close(true);

        }

        IEnumerator ChangeFailed(ChrGenderChangeResponse response)
        {
            var okw = OkWindowExec.Create(
                (bool result) =>
                {
                }
                , StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_16), string.Format(StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_17), selectItemElement.jpName));

            yield return new WaitWhile(() =>
            {
                return okw;
            });

            Close(false);
        }

        /// <summary>
        /// Raises OnClose with the outcome, then destroys this controller's GameObject.
        /// </summary>
        void Close(bool doneChange)
        {
            OnClose(doneChange);
            Destroy(gameObject);
        }
    }
}
