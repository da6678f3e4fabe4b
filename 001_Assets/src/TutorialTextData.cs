/// <summary>
/// Reads tutorial text records keyed by their int id through the DataDicAbstract base, which is
/// given the key reader, element reader and key extractor below. Outside Japanese, msgName and text
/// may be replaced from localized entries.
/// </summary>
public class TutorialTextData : Avabel.DataDicAbstract<int, TutorialTextElement>
{
    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    private int KeyGet(TutorialTextElement element)
    {
        return element.id;
    }
    private int ReadKey(Avabel.BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }
    private TutorialTextElement ReadElement(Avabel.BinaryStreamReader reader)
    {
        TutorialTextElement element = new TutorialTextElement();
		
		element.id = reader.ReadInt();
		element.msgName = reader.ReadShortString();
		element.text = reader.ReadString();

		// 他言語対応.
		if(StringTable.languageType != LanguageType.Japanese) {
			string data;

			// Keys use the plain id with no padding: for id 7, "TutorialText7_1" replaces msgName
			// and "TutorialText7_2" replaces text, each independently.
			if(StringTable.XlsDataDictionary.TryGetValue("TutorialText" + element.id +  "_1", out data)) {
				element.msgName = data;
			}
			if(StringTable.XlsDataDictionary.TryGetValue("TutorialText" + element.id +  "_2", out data)) {
				element.text = data;
			}
		}
		return element;
    }

    public TutorialTextElement find(int textNo)
    {
        return FindInternal(textNo);
    }
    
    public TutorialTextElement find(string msgName)
    {
        // Looks up by message name with an exact string-equality predicate rather than by key.
        return FindInternal((TutorialTextElement element) => (element.msgName == msgName));
    }
}

public class TutorialTextElement
{
	public int id;
	public string msgName;
	public string text;
}
