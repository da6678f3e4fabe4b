namespace Config
{
/// <summary>
/// 設定項目の種類 (部品プレハブ "UGUI/Config/ConfigComponent_" + 種類名)
/// </summary>
public enum ConfigType
{
    Space,
    Button,
    Toggle,
    RadioBox,
    CheckBox,
    Slider,
    StepSlider,
    InputText,
    TextLine,
}
}
