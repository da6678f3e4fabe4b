/// <summary>
/// エモーションショートカット情報定義.
/// </summary>
public interface IEmotionShortcutElement
{
    byte index {get;}
    int emoId {get;}
}
