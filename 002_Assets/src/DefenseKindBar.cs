/*
 * Shows one defense element as a clickable bar: its label takes the element's name, Select and
 * NonSelect toggle its background between two looks, and a click raises onClick carrying that
 * element.
 */
using UnityEngine;
using UnityEngine.Events;

public class DefenseKindBar : MonoBehaviour
{

    [SerializeField]
    private UILabel _nameLabel;
    private UILabel nameLabel { get { return _nameLabel; } }

    [SerializeField]
    private UISprite _backSprite;
    private UISprite backSprite { get { return _backSprite; } }

    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    private readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

    private readonly string SELECT_SPRITE = "windowFrameWhite";
    private readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

    private DefenseCreateWindow.BarClickEvent _onClick = new DefenseCreateWindow.BarClickEvent();
    public DefenseCreateWindow.BarClickEvent onClick
    {
        get { return _onClick; }
    }

    private DefenseElement _element;
    public DefenseElement element
    {
        get { return _element; }
        set
        {
            // The value must be non-null, since its name is read at once to fill the label.
            _element = value;
            nameLabel.text = _element.name;
        }
    }

    public void Select()
    {
        // Tint and sprite change together, so each call fully replaces the other state's look.
        backSprite.color = SELECT_COLOR;
        backSprite.spriteName = SELECT_SPRITE;
    }

    public void NonSelect()
    {
        backSprite.color = NON_SELECT_COLOR;
        backSprite.spriteName = NON_SELECT_SPRITE;
    }

    private void OnClick()
    {
        // Passes element as it stands, which is null if it was never assigned.
        onClick.Invoke(element);
    }
}
