/*
 * Routes the garage count-input panel's clicks, submits and presses to
 * GuildGarageManager.m_inst.garageInput. Holding Up or Down sets pressFlag and a direction, and
 * FixedUpdate then calls CountPress each step. CountPress repeats NumberChange every timeMax
 * seconds and, once held for 3 seconds, shortens timeMax until it drops below 0.1. Releasing
 * clears pressFlag, and FixedUpdate zeroes the timers when countTime is non-zero.
 */
using UnityEngine;
using System.Collections;

public class GuildGarageInputWindow : UiPanelControl {
    /// <summary>
    /// countTime measures time since the last repeat, and speadUpTime measures the total hold time
    /// that gates the speed-up.
    /// </summary>
    float countTime  ;
    float speadUpTime  ;
    float timeMax = 0.25f;

    bool pressFlag  ;
    bool upDownFlag;

    public override void OnChildClick(GameObject component) {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Runs as a coroutine so that the OK branch can wait on OkExec.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component) {
        switch (component.name) {
            case "OKButton":
                yield return GuildGarageManager.m_inst.garageInput.OkExec();
                break;

            case "CancelButton":
                GuildGarageManager.m_inst.GarageWindowMove();
                break;

            case "UpButton":
                // Clearing pressFlag stops any hold-repeat, so the click applies its own single
                // step.
                if (pressFlag == true) {
                    pressFlag = false;
                }
                GuildGarageManager.m_inst.garageInput.NumberChange(true);
                break;

            case "DownButton":
                if (pressFlag == true) {
                    pressFlag = false;
                }
                GuildGarageManager.m_inst.garageInput.NumberChange(false);
                break;

            default:
                break;
        }
    }

    public override void OnChildSubmit(GameObject component) {
        switch (component.name) {
            case "CountKeyInput":
                GuildGarageManager.m_inst.garageInput.CountCheck();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Resets timeMax to its starting 0.25 s interval when not pressed, so the next hold starts
    /// slow again.
    /// </summary>
    void FixedUpdate() {
        if (pressFlag == true) {
            CountPress(upDownFlag);
        } else {
            if (countTime != 0) {
                countTime = 0;
                speadUpTime = 0;
                timeMax = 0.25f;
            }
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed) {
        OnPressTask( component, isPressed );
    }

    private void OnPressTask( GameObject component, bool isPressed ) {
        if (isPressed == true) {
            switch (component.name) {
            case "UpButton":
                pressFlag = isPressed;
                upDownFlag = true;
                break;

            case "DownButton":
                pressFlag = isPressed;
                upDownFlag = false;
                break;

            default:
                break;
            }
        } else {
            if( pressFlag == true ){
                // Only the release clears the flag, and the name is not checked, so releasing
                // either button stops the repeat.
                pressFlag = isPressed;
            }
        }
    }

    private void CountPress(bool in_UpDownFlag) {
        countTime += Time.deltaTime;
        speadUpTime += Time.deltaTime;
        // At a 0.02 s step and timeMax 0.25, the first repeat comes after 13 steps (0.26 ≥ 0.25).
        if (countTime >= timeMax) {
            GuildGarageManager.m_inst.garageInput.NumberChange(in_UpDownFlag);
            countTime = 0;
        }
        // After 3 s, each step removes 0.003, so about 50 steps take 0.25 down to roughly 0.1,
        // where the check stops further cuts.
        if (speadUpTime >= 3 && timeMax >= 0.1f) {
            timeMax -= 0.003f;
        }
    }
}
