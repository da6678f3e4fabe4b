/*
 * Describes the rows of the options screen as plain data objects with no UI of their own. Each
 * element kind stores its labels, a callback for user input and delegates that read the current
 * value and whether the row is editable. ValueUpdate calls those delegates and raises onResetValue
 * and onEditableChanged, so whatever view has subscribed redraws the row. ConfigPage pairs a title
 * with an ordered element array, and ConfigEditManager calls ValueUpdate on every element of the
 * pad page after changes made outside the rows, such as a mapping swap or a reset.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Config
{
/// <summary>
/// Shared event type carrying a row's editability; each element owns its own instance.
/// </summary>
public class EditableChangeEvent : UnityEvent<ConfigEditableType> { }

/// <summary>
/// Blank gap row: space is a size value for the view, and the row has no value or click callback.
/// </summary>
public class ConfigElement_Space : IConfigElement
{
    /// <summary>
    /// The private parameterless constructors here and in the other element classes leave the full
    /// constructor as the only way to build an element from outside.
    /// </summary>
    ConfigElement_Space() { }
    public ConfigElement_Space( System.Func<ConfigEditableType> loadEditable, int space )
    {
        this.loadEditable = loadEditable;
        this.space = space;
    }

    /// <summary>
    /// Created at field initialisation, so subscribers can attach before the first ValueUpdate
    /// without a null check.
    /// </summary>
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public int space { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.Space; } }

    /// <summary>
    /// Does nothing, so unlike the other kinds a spacer never raises onEditableChanged, even though
    /// it stores loadEditable.
    /// </summary>
    public void ValueUpdate() { }
}

/// <summary>
/// Row with a clickable button and a text value; clickAction takes no argument.
/// </summary>
public class ConfigElement_Button : IConfigElement
{
    /// <summary>
    /// Carries the text returned by loadValue.
    /// </summary>
    public class ValueResetEvent : UnityEvent<string> { }

    ConfigElement_Button() { }
    public ConfigElement_Button( UnityAction clickAction, System.Func<string> loadValue,
                                 System.Func<ConfigEditableType> loadEditable, string titleLabel )
    {
        this.clickAction = clickAction;
        this.loadValue = loadValue;
        this.titleLabel = titleLabel;
        this.loadEditable = loadEditable;
    }

    /// <summary>
    /// Created per instance, so subscribing to one row never affects another.
    /// </summary>
    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction clickAction { get; private set; }
    public System.Func<string> loadValue { get; private set; }
    public string titleLabel { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.Button; } }

    /// <summary>
    /// Reads both delegates fresh on each call rather than caching, so the row shows the source
    /// values at the moment of the update; the value event is raised before the editability event.
    /// The delegates are called without a null check, so a null loadValue or loadEditable throws
    /// here.
    /// </summary>
    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Row with an on/off value; clickAction receives a bool.
/// </summary>
public class ConfigElement_Toggle : IConfigElement
{
    public class ValueResetEvent : UnityEvent<bool> { }

    ConfigElement_Toggle() { }
    public ConfigElement_Toggle( UnityAction<bool> clickAction, System.Func<bool> loadValue,
                                 System.Func<ConfigEditableType> loadEditable, string titleLabel )
    {
        this.clickAction = clickAction;
        this.titleLabel = titleLabel;
        this.loadValue = loadValue;
        this.loadEditable = loadEditable;
    }

    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction<bool> clickAction { get; private set; }
    public string titleLabel { get; private set; }
    public System.Func<bool> loadValue { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.Toggle; } }

    /// <summary>
    /// Same two-step refresh as the button row, with the bool from loadValue.
    /// </summary>
    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Row with one choice out of buttonLabels; the int value is passed through as is, and nothing here
/// checks it against the label count.
/// </summary>
public class ConfigElement_RadioBox : IConfigElement
{
    public class ValueResetEvent : UnityEvent<int> { }

    ConfigElement_RadioBox() { }
    /// <summary>
    /// buttonLabels is a params array, so labels can be listed directly after titleLabel; the array
    /// reference is stored, not copied.
    /// </summary>
    public ConfigElement_RadioBox( UnityAction<int> clickAction, System.Func<int> loadValue,
                                   System.Func<ConfigEditableType> loadEditable, string titleLabel, params string[] buttonLabels )
    {
        this.clickAction = clickAction;
        this.loadValue = loadValue;
        this.titleLabel = titleLabel;
        this.buttonLabels = buttonLabels;
        this.loadEditable = loadEditable;
    }

    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction<int> clickAction { get; private set; }
    public System.Func<int> loadValue { get; private set; }
    public string titleLabel { get; private set; }
    public string[] buttonLabels { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.RadioBox; } }

    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Same shape as the radio row, but its label array is a plain parameter, so callers must build the
/// array themselves.
/// </summary>
public class ConfigElement_CheckBox : IConfigElement
{
    public class ValueResetEvent : UnityEvent<int> { }

    ConfigElement_CheckBox() { }
    public ConfigElement_CheckBox( UnityAction<int> clickAction, System.Func<int> loadValue,
                                   System.Func<ConfigEditableType> loadEditable, string titleLabel, string[] buttonLabels )
    {
        this.clickAction = clickAction;
        this.loadValue = loadValue;
        this.titleLabel = titleLabel;
        this.buttonLabels = buttonLabels;
        this.loadEditable = loadEditable;
    }

    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction<int> clickAction { get; private set; }
    public System.Func<int> loadValue { get; private set; }
    public string titleLabel { get; private set; }
    public string[] buttonLabels { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.CheckBox; } }

    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Row with a float value; minLabel and maxLabel are only text, and no range is stored or enforced
/// here.
/// </summary>
public class ConfigElement_Slider : IConfigElement
{
    public class ValueResetEvent : UnityEvent<float> { }

    ConfigElement_Slider() { }
    public ConfigElement_Slider( UnityAction<float> clickAction, System.Func<float> loadValue,
                                 System.Func<ConfigEditableType> loadEditable, string titleLabel, string minLabel, string maxLabel )
    {
        this.clickAction = clickAction;
        this.loadValue = loadValue;
        this.titleLabel = titleLabel;
        this.minLabel = minLabel;
        this.maxLabel = maxLabel;
        this.loadEditable = loadEditable;
    }

    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction<float> clickAction { get; private set; }
    public System.Func<float> loadValue { get; private set; }
    public string titleLabel { get; private set; }
    public string minLabel { get; private set; }
    public string maxLabel { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.Slider; } }

    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Row with an int step value and step labels; as with the radio row, nothing here checks the value
/// against stepLabels.Length.
/// </summary>
public class ConfigElement_StepSlider : IConfigElement
{
    public class ValueResetEvent : UnityEvent<int> { }

    ConfigElement_StepSlider() { }
    public ConfigElement_StepSlider( UnityAction<int> clickAction, System.Func<int> loadValue,
                                     System.Func<ConfigEditableType> loadEditable, string titleLabel, params string[] stepLabels )
    {
        this.clickAction = clickAction;
        this.loadValue = loadValue;
        this.titleLabel = titleLabel;
        this.stepLabels = stepLabels;
        this.loadEditable = loadEditable;
    }

    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction<int> clickAction { get; private set; }
    public System.Func<int> loadValue { get; private set; }
    public string titleLabel { get; private set; }
    public string[] stepLabels { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.StepSlider; } }

    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Row with an editable text field; maxChara, placeHolder and contentType are stored for the view,
/// and the constructor's inputType parameter becomes contentType.
/// </summary>
public class ConfigElement_InputText : IConfigElement
{
    public class ValueResetEvent : UnityEvent<string> { }

    ConfigElement_InputText() { }
    public ConfigElement_InputText( UnityAction<string> clickAction, System.Func<string> loadValue, System.Func<ConfigEditableType> loadEditable,
                                    string titleLabel, int maxChara, string placeHolder, InputField.ContentType inputType )
    {
        this.clickAction = clickAction;
        this.loadValue = loadValue;
        this.titleLabel = titleLabel;
        this.maxChara = maxChara;
        this.placeHolder = placeHolder;
        this.contentType = inputType;
        this.loadEditable = loadEditable;
    }

    private ValueResetEvent _onResetValue = new ValueResetEvent();
    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public ValueResetEvent onResetValue { get { return _onResetValue; } }
    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public UnityAction<string> clickAction { get; private set; }
    public System.Func<string> loadValue { get; private set; }
    public string titleLabel { get; private set; }
    public string placeHolder { get; private set; }
    public int maxChara { get; private set; }
    public InputField.ContentType contentType { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.InputText; } }

    public void ValueUpdate()
    {
        onResetValue.Invoke( loadValue() );
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Label-only row; it has no value, so ValueUpdate raises just the editability event.
/// </summary>
public class ConfigElement_TextLine : IConfigElement
{
    ConfigElement_TextLine() { }
    public ConfigElement_TextLine( System.Func<ConfigEditableType> loadEditable, string titleLabel )
    {
        this.titleLabel = titleLabel;
        this.loadEditable = loadEditable;
    }

    private EditableChangeEvent _onEditableChanged = new EditableChangeEvent();

    public EditableChangeEvent onEditableChanged { get { return _onEditableChanged; } }
    public string titleLabel { get; private set; }
    public System.Func<ConfigEditableType> loadEditable { get; private set; }


    public ConfigType type { get { return ConfigType.TextLine; } }

    public void ValueUpdate()
    {
        onEditableChanged.Invoke( loadEditable() );
    }
}

/// <summary>
/// Named group of rows; the elements array is kept by reference, so changes made to it after
/// construction show up in the page.
/// </summary>
public class ConfigPage
{
    private ConfigPage() { }
    public ConfigPage( string titleLabel, IConfigElement[] elements )
    {
        this.titleLabel = titleLabel;
        this.elements = elements;
    }
    public string titleLabel { get; private set; }
    public IConfigElement[] elements { get; private set; }
}
}
