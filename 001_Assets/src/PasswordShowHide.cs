/*
 * Switches a password InputField between masked and plain text and swaps the icon on target to
 * match. Awake takes the starting state from the field's current content type.
 */
using UnityEngine;
using UnityEngine.UI;

public class PasswordShowHide : MonoBehaviour {

    [SerializeField]
    private InputField password;
    [SerializeField]
    private Sprite show;
    [SerializeField]
    private Sprite hide;

    [SerializeField]
    private Image target;

    private bool shown;

    private void Awake()
    {
        shown = password.contentType != InputField.ContentType.Password;

        target.sprite = shown ? show : hide;
    }

    public void ShowHideShift()
    {
        shown = !shown;

        if(shown)
        {
            // The text is cleared before the content type changes and then set again afterwards,
            // so the field displays it again under the new type.
            string temp = password.text;
            password.text = string.Empty;
            password.contentType = InputField.ContentType.Standard;
            // The field is kept on a single line while the text is unmasked.
            password.lineType = InputField.LineType.SingleLine;
            target.sprite = show;
            password.text = temp;
        }
        else
        {
            string temp = password.text;
            password.text = string.Empty;
            password.contentType = InputField.ContentType.Password;
            target.sprite = hide;
            password.text = temp;
        }
    }
}
