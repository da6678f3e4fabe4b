/*
 * Disables the button for timeCount seconds after a click and shows the seconds left in a label.
 * The component is enabled only while counting, so Update runs only then.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CountDownButton : MonoBehaviour {

    private Button btn;

    [SerializeField]
    private Text timeLabel;

    private float time;

    [SerializeField]
    private float timeCount = 60f;

    private void Awake()
    {
        btn = gameObject.GetComponent<Button>();
        // Turning this off keeps Update from counting down before the first click.
        enabled = false;
        timeLabel.enabled = false;
    }

    public void OnButtonClick()
    {
        time = timeCount;
        enabled = true;
        btn.interactable = false;
        timeLabel.enabled = true;
        // Adding 0.999 rounds up to whole seconds, so 59.2 seconds left shows as "60" and the
        // label never shows "00" while time is above zero.
        timeLabel.text = string.Format("{0:D2}",(int)(time + 0.999f));
    }

    private void Update()
    {
        time -= Time.deltaTime;

        if(time > 0)
        {
            timeLabel.text = string.Format("{0:D2}", (int)(time + 0.999f));
           
        }
        else
        {
            timeLabel.enabled = false;
            btn.interactable = true;
            enabled = false;
        }

    }

}
