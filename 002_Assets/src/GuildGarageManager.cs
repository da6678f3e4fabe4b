/*
 * Acts as a singleton that creates the deposit, drawer and count-input windows under "UI Root
 * (2D)" on Awake and toggles between them. GarageWindowMove shows the two list windows and hides
 * the input. InputWindowMove places the input beside the chosen side, fills it in and disables the
 * lists. MessageCreate shows an error label that Update removes on any key or mouse input.
 * GarageChangeTask refreshes the drawer unless isGarageTouch is set, and it consumes that flag
 * once.
 */
using UnityEngine;
using System.Collections;

public class GuildGarageManager : MonoBehaviour {
    private GameObject m_messagePre;
    private UILabel m_messageLabel;
    private GameObject m_message;
    private bool m_messageFlag;

    public bool isGarageTouch;
    public GuildGarageDepositExec garageDeposit;
    public GuildGarageDrawerExec garageDrawer;
    public GuildGarageInputExec garageInput;

    public EquipElementData[] m_equipElementData;
    public ItemBagUIManager.EquipStatus m_equipStatus;

    /// <summary>
    /// Set in Awake, so the last manager to wake is the one other scripts such as the input panel
    /// reach.
    /// </summary>
    public static GuildGarageManager m_inst;

    private void Awake() {
        m_inst = this;
        garageDeposit = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildGarageDepositWindow").GetComponent<GuildGarageDepositExec>();
        garageDrawer = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildGarageDrawerWindow").GetComponent<GuildGarageDrawerExec>();
        garageInput = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildGarageCountInputWindow").GetComponent<GuildGarageInputExec>();
        m_messagePre = (GameObject)Resources.Load("ui/PlayerTower/TowerChallenge/ErrorMessage");
        // The label lives on the loaded prefab itself, so text set here before cloning is carried
        // by each new message.
        m_messageLabel = m_messagePre.transform.Find("Label").GetComponent<UILabel>();
    }

    private void Update() {
        if (m_messageFlag == true && Input.anyKey) {
            DestroyImmediate(m_message);
            m_messageFlag = false;
        }
    }

    public void AllDelete() {
        // The windows are created under the UI root, not as children of this object, so each one
        // is destroyed explicitly.
        DestroyImmediate(garageDeposit.gameObject);
        DestroyImmediate(garageDrawer.gameObject);
        DestroyImmediate(garageInput.gameObject);
        DestroyImmediate(gameObject);
    }

    //  倉庫選択窓
    public void GarageWindowMove() {
        garageDeposit.Exec(true);
        garageDrawer.Exec(true);

        CommonUtilBase.SetActiveRecursively(garageInput.gameObject, false);
    }

    //  数値入力窓
    public void InputWindowMove(GuildGarageInputExec.GarageKind in_kind, ItemInfo in_itemInfo,string in_detailText,string in_itemEffect) {
        float posX = 0;
        if ( in_kind == GuildGarageInputExec.GarageKind.Deposit ) {
            // The input sits 225 units in from the left edge for Deposit and from the right edge
            // otherwise, e.g. a 1280-wide root gives -415 or 415. Y and Z are copied from this
            // manager.
            posX = -GameSystemBase.UIRootWidth * 0.5f + 225;
        } else {
            posX = GameSystemBase.UIRootWidth * 0.5f - 225;
        }
        garageInput.transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);

        CommonUtilBase.SetActiveRecursively(garageInput.gameObject, true);
        garageInput.SetInfo( in_kind, in_itemInfo, in_detailText, in_itemEffect );
        garageDeposit.Exec(false);
        garageDrawer.Exec(false);
    }

    public void MessageCreate(string in_errorMessage) {
        m_messageLabel.text = in_errorMessage;
        m_message = CommonApiBase.CreatePreUI(m_messagePre, transform);
        m_messageFlag = true;
    }
    
    public void BarParentInit() {
        garageDeposit.BarParentInit();
        garageDrawer.BarParentInit();
    }

    public void GarageChangeTask() {
        // When isGarageTouch is false, this shows the update notice and reloads the drawer. When
        // it is true, it skips this one change and resets the flag.
        if (isGarageTouch == false) {
            GuildManager.m_inst.createOkWindowTask("倉庫更新", "倉庫内のアイテムが変動した為、\n倉庫を更新します。");
            m_inst.GarageUpdate();
        } else {
            isGarageTouch = false;
        }
    }

    /// <summary>
    /// Starts the coroutine on this MonoBehaviour and returns its handle, which GarageChangeTask
    /// discards.
    /// </summary>
    private Coroutine GarageUpdate() {
        return (StartCoroutine(garageUpdate()));
    }

    private IEnumerator garageUpdate() {
        if (garageDrawer != null) {
            yield return garageDrawer.InfoUpdate();
        }
    }
}
