/*
 * Parses event definition records with a BinaryStreamReader through the base dictionary's Create,
 * with each element keyed by its id. Lookup by id and predicate search are forwarded to the base
 * class. In non-Japanese languages, the display message is replaced from the string table when an
 * entry exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Avabel;

public class EventDefinesData : DataDicAbstract<int, EventDefinesElement>
{
    public EventDefinesData() : base(){}

	/// <summary>
	/// Hands the key reader, the element reader and the key selector to the base Create.
	/// </summary>
	public override bool Create(byte[] bytes) { return Create (bytes, ReadKey, ReadElement, KeyGet); }

	private int KeyGet (EventDefinesElement element) {
		return element.id;
	}

	private int ReadKey (BinaryStreamReader reader) {
		return reader.ReadInt ();
	}

	private EventDefinesElement ReadElement (BinaryStreamReader reader) {
		EventDefinesElement element = new EventDefinesElement ();
		element.id = reader.ReadInt ();
		// The byte is cast directly, so a value outside the enum stays as its plain number.
		element.eventType = ( EventDefinesElement.EventType ) reader.ReadByte ();
		element.targetId = reader.ReadInt ();
		element.designatedIconType = ( EventDefinesElement.DesignatedIconType ) reader.ReadByte ();
		element.designatedId = reader.ReadInt ();
		element.displayMessage = reader.ReadString ();
		/*
		 * ReadInt ʹߤΥǡϡColoredTip.cs <br />
		 * TipController.cs <br />
		 * ľ٤˻֤ΤǡڤȤƪäƤࡡ
		 */
		if ( !reader.endOfStream ) {
			// This field is read only when bytes remain in the stream; otherwise it keeps its
			// default of 0.
			element.skipAchievementId = reader.ReadInt ();
		}

		// The key is built from the id, e.g. id 5 gives "EventDefines5_1".
		if ( StringTable.languageType != LanguageType.Japanese ) {
			string s = string.Empty;
			if ( (StringTable.XlsDataDictionary.TryGetValue ( "EventDefines" + element.id + "_1", out s ) ) ) {
				element.displayMessage = s;
			}
		}

		return element;
	}

	public EventDefinesElement Find ( int id ) {
		return FindInternal ( id );
	}

	public List<EventDefinesElement> FindAll ( System.Predicate<EventDefinesElement> predicate ) {
		return FindAllInternal ( predicate );
	}
}
