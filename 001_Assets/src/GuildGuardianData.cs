/*
 * Loads guild guardian rows, each with a name, a rarity flag, five reward item slots and, from
 * version 1, a mob number. Outside Japanese, localized names replace the names read from the
 * stream. The elements property exposes the base array through a getter only.
 */
using Avabel;

public class GuildGuardianData : MasterData<GuildGuardianElement>
{
	public GuildGuardianData()
	{
	}

	public GuildGuardianElement[] elements
	{
		get
		{
			return base.elements;
		}
	}

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuildGuardianElement[] array;
        GuildGuardianElement[] array2 = new GuildGuardianElement[element_count];
        base.elements = array2;
        array = array2;
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuildGuardianElement ele = array[i] = new GuildGuardianElement();
            ele.id = dis.readInt();
            ele.name = dis.readUtf8Len1();
            ele.rare = (dis.readByte() != 0);

            // Reads one no/amount pair for each of the five slots that the element constructor
            // allocates, so the row layout is tied to that array length.
            for (int j = 0; j < ele.items.Length; j++)
            {
                ele.items[j].no = dis.readInt();
                ele.items[j].amount = dis.readInt();
            }

            if (version >= 1)
            {
                ele.mob_no = dis.readInt();
            }

            string stringTableText;
            if(StringTable.languageType != LanguageType.Japanese &&
                StringTable.XlsDataDictionary.TryGetValue("GuildGuardian" + ele.id + "_1", out stringTableText)) {
                ele.name = stringTableText;
            }
        }
    }
}
