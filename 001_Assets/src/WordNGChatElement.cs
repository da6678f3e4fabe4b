/// <summary>
/// Holds one chat word entry in its NGWord string.
/// </summary>
public class WordNGChatElement
{
	public string NGWord;
}
