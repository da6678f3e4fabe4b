/*
 * Loads gacha definitions into a dictionary keyed by id, and replaces their name and title with
 * localized text when the game language is not Japanese. Create hands the base class three
 * callbacks: ReadKey reads a row's key, ReadElement reads the full row, and KeyGet returns the id
 * used for the stored entry. find looks up one id, and FindShopNoElements filters entries by shop
 * number. GameGachasElement holds one row and compares its sendLocation byte with the
 * SEND_LOCATION values.
 */
using Avabel;
using System.Collections.Generic;

public class GameGachasData : DataDicAbstract<int, GameGachasElement>
{
    public GameGachasData()
    {
    }

    public override bool Create(byte[] bytes)
    {
        return this.Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    int KeyGet(GameGachasElement element) {
        return element.id;
    }

    int ReadKey(BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    GameGachasElement ReadElement(BinaryStreamReader reader)
    {

        var element = new GameGachasElement();
        element.id = reader.ReadInt();
        element.name = reader.ReadShortString();
        element.box_id = reader.ReadInt();
        element.cost_item = reader.ReadInt();
        element.cost_amount = reader.ReadShort();
        element.set_count = reader.ReadByte();
        element.set_cost_amount = reader.ReadShort();
        element.title = reader.ReadShortString();
        element.shopNo = reader.ReadInt();
        // Any nonzero byte counts as true.
        element.petGachaFlg = reader.ReadByte() != 0 ? true : false;
        element.sendLocation = reader.ReadByte();

        // Each lookup tries a six-digit zero-padded key first, then the unpadded one. For id 42
        // that is GameGachas000042_1, then GameGachas42_1. Suffix _1 feeds name and _2 feeds
        // title. When neither key is found, the text read from the stream is kept.
        if(StringTable.languageType != LanguageType.Japanese) {
            string stringTableText;
            if(StringTable.XlsDataDictionary.TryGetValue("GameGachas" + string.Format("{0:000000}", element.id) + "_1", out stringTableText) ||
                StringTable.XlsDataDictionary.TryGetValue("GameGachas" + element.id + "_1", out stringTableText)) {
                element.name = stringTableText;
            }
            if(StringTable.XlsDataDictionary.TryGetValue("GameGachas" + string.Format("{0:000000}", element.id) + "_2", out stringTableText) ||
                StringTable.XlsDataDictionary.TryGetValue("GameGachas" + element.id + "_2", out stringTableText)) {
                element.title = stringTableText;
            }
        }
        return element;
    }

    public GameGachasElement find(int id)
    {
        return this.FindInternal(id);
    }

    /// <summary>
    /// Passes the base class a predicate that matches shopNo exactly and returns the resulting
    /// list.
    /// </summary>
    public List<GameGachasElement> FindShopNoElements(int shopNo)
    {
        return this.FindAllInternal((check) => {
            return check.shopNo == shopNo;
        });
    }
}

public class GameGachasElement
{
    public int id;
    public string name;
    public int box_id;
    public int cost_item;
    public short cost_amount;
    public byte set_count;
    public short set_cost_amount;
    public string title;
    public int shopNo;
    public bool petGachaFlg;
    public byte sendLocation;

    public GameGachasElement()
    {
        this.id = 0;
        this.name = string.Empty;
        this.box_id = 0;
        this.cost_item = 0;
        this.cost_amount = 0;
        this.set_count = 0;
        this.set_cost_amount = 0;
        this.title = string.Empty;
        this.shopNo = 0;
        this.petGachaFlg = false;
        // Defaults to INVALID, so isSendLocationInvalid is true until a row sets another value.
        this.sendLocation = (byte)SEND_LOCATION.INVALID;
    }

    public bool isSendLocationInvalid {
        get { return this.sendLocation == (byte)SEND_LOCATION.INVALID; }
    }
    public bool isSendLocationGmMail {
        get { return this.sendLocation == (byte)SEND_LOCATION.GM_MAIL; }
    }
    public bool isSendLocationBagGarage {
        get { return this.sendLocation == (byte)SEND_LOCATION.BAG_GARAGE; }
    }

    public enum SEND_LOCATION : byte {
        INVALID     = 0,
        GM_MAIL     = 1,
        BAG_GARAGE  = 2,
    }
}
