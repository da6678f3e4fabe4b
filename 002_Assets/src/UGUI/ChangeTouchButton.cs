/*
 * Shows a one-based page number on a touch button and recolors the background, the number text and
 * the text's Shadow to match the zero-based index it is given. Indexes 0 to 4 each select a fixed
 * color scheme. Any other index updates only the number and leaves the previous colors in place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
public class ChangeTouchButton : TouchButton {
    [SerializeField]
    Image backgroundImage;
    [SerializeField]
    Text pageText;

    Shadow _textEffect;

    Shadow textEffect
    {
        // The Shadow is looked up on first use and then cached. Unity's overloaded bool check also
        // makes a destroyed component trigger a fresh lookup.
        get { return _textEffect ? _textEffect : _textEffect = pageText.GetComponent<Shadow>(); }
    }

    public void ShortCutIndexLabelChange(int index)
    {
        // Shown one-based, so index 2 displays "3".
        pageText.text = (index + 1).ToString();
        switch (index)
        {
            case 0:
                backgroundImage.color = Color.red;
                pageText.color = Color.white;
                textEffect.effectColor = Color.black;
                break;
            case 1:
                backgroundImage.color = Color.blue;
                pageText.color = Color.white;
                textEffect.effectColor = Color.black;
                break;
            case 2:
                backgroundImage.color = Color.yellow;
                pageText.color = Color.black;
                textEffect.effectColor = Color.white;
                break;
            case 3:
                backgroundImage.color = Color.green;
                pageText.color = Color.black;
                textEffect.effectColor = Color.white;
                break;
            case 4:
                backgroundImage.color = Color.white;
                pageText.color = Color.black;
                textEffect.effectColor = Color.white;
                break;
            // Out-of-range indexes keep whatever colors were set last.
            default:
                break;

        }
    }
}
}
