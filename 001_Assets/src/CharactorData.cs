/*
 * Two list types that fill themselves from a binary table. Each Create reads a header and an
 * element count, seeks to each element in turn, decodes its fields into an info object and appends
 * it. The name kept is the second of two consecutive strings. When the language is not Japanese,
 * that name is replaced by any StringTable entry keyed on file name, id and "_1". Part entries
 * also read sex and a resource path.
 */
using System.Collections.Generic;
using Avabel;
using UnityEngine;

public class CharactorColorData : List<CharactorColorInfo>, ICreate {

    private CharactorColorData() { }
    public CharactorColorData( string fileName ) {
        this.fileName = fileName;
    }

    public string fileName {
        get;
        private set;
    }

    public bool Create( byte[] bytes ) {
        ByteArrayInputStream st = new ByteArrayInputStream( bytes, bytes.Length );
        FileDataInputStream fd = new FileDataInputStream( st );
        fd.readHeader();
        int count = fd.readInt();

        for ( int i = 0; i < count; i++ ) {
            // Repositioning before each record means later records do not depend on how many bytes
            // the previous record's reads consumed, including the two strings read and discarded
            // below.
            fd.seekElementAt( i );
            var charColorInfo = new CharactorColorInfo();
            charColorInfo.id = fd.readByte();
            charColorInfo.name = fd.readUtf8Len1();
            charColorInfo.name = fd.readUtf8Len1();
            // Each channel byte is scaled to 0–1, e.g. 128 gives about 0.502, and alpha is fixed
            // at fully opaque.
            charColorInfo.color.r = fd.readByte() / 255.0f;
            charColorInfo.color.g = fd.readByte() / 255.0f;
            charColorInfo.color.b = fd.readByte() / 255.0f;
            charColorInfo.color.a = 1.0f;
            fd.readUtf8Len1();
            fd.readUtf8Len1();

            // 言語ファイルがあれば差し替える
            string tmp_lang;
            // The key concatenates file name, id and suffix, e.g. file "X" with id 3 looks up
            // "X3_1".
            if ( StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue( fileName + charColorInfo.id + "_1", out tmp_lang ) == true ) {
                charColorInfo.name = tmp_lang;
            }
            Add(charColorInfo);
        }
        return true;
    }
}

public class CharactorPartsData : List<CharactorPartsInfo>, ICreate {

    private CharactorPartsData() { }
    public CharactorPartsData( string fileName ) {
        this.fileName = fileName;
    }

    public string fileName {
        get;
        private set;
    }

    public bool Create( byte[] bytes ) {
        ByteArrayInputStream st = new ByteArrayInputStream( bytes, bytes.Length );
        FileDataInputStream fd = new FileDataInputStream( st );
        short _type;
        fd.readHeader(out _type);
        int count = fd.readInt();

        for ( int i = 0; i < count; i++ ) {
            fd.seekElementAt( i );
            var charInfo = new CharactorPartsInfo();
            // Only the "Hairtypes" file stores 16-bit ids, and the ushort cast keeps ids above
            // 32767 positive.
            if ( fileName == "Hairtypes" ) {
                charInfo.id = ( ushort ) fd.readShort();
            }
            else {
                charInfo.id = fd.readByte();
            }
            charInfo.name = fd.readUtf8Len1();
            charInfo.name = fd.readUtf8Len1();
            charInfo.sex = fd.readByte();
            charInfo.resourcePath = fd.readUtf8Len1();
            
            // 言語ファイルがあれば差し替える
            string tmp_lang;
            if ( StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue( fileName + charInfo.id + "_1", out tmp_lang ) == true ) {
                charInfo.name = tmp_lang;
            }
            Add(charInfo);
        }
        return true;
    }
}
