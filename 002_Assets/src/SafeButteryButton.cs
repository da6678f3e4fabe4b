/*
 * Exposes the live instance through the static inst property and labels its button from the string
 * table. It shows itself only while the player's auto guide runs the Hunt type. A click starts the
 * safe mode on the main UI.
 */
using Avabel.AutoGuide;
using UnityEngine;
using UnityEngine.UI;

public class SafeButteryButton : MonoBehaviour {

    public static SafeButteryButton inst { get; private set; }

    [SerializeField]
    private Button button = null;
    [SerializeField]
    private Text buttonLabel = null;

    protected void Awake() {
        inst = this;

        button.onClick.AddListener(OnClick);
        buttonLabel.text = UGUI.UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.BATTLE_SAFE_BUTTON_NAME));

        bool isActive = false;
        // With no player controller, isActive stays false and the button starts hidden.
        if (PlayerController.inst)
        {
            var controller = PlayerController.inst.autoGuideController;
            isActive = controller.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt);
        }

        gameObject.SetActive(isActive);
    }

    protected void OnDestroy()
    {
        // The static is cleared only if it still points to this object, so a newer instance is
        // kept.
        if(inst == this) inst = null;
    }

    public void OnClick()
    {
        UIManager.inst.mainUI.StartButterySafe();
    }
}
