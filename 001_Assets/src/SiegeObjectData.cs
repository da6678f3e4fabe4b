/*
 * Loads siege object placements into a dictionary keyed by id and offers lookup either by id or by
 * portal number.
 */
using System.Collections.Generic;
using Avabel;

public class SiegeObjectData : DataDicAbstract<int , SiegeObjectElement>
{
	public override bool Create( byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	
	private int KeyGet(SiegeObjectElement element)
	{
		return element.id;
	}
	
	private int ReadKey(BinaryStreamReader  reader)
	{
		return reader.ReadInt();
	}
	
	private SiegeObjectElement ReadElement( BinaryStreamReader reader)
	{
		// Object initializers run in the order written, so the record layout is id, name, field
		// number, position x, y and z, rotation, portal, mob number and two strings.
		SiegeObjectElement element = new SiegeObjectElement()
		{
			id = reader.ReadInt(),
			var_name = reader.ReadShortString(),
			fieldNo = reader.ReadInt (),
			pos = {x = reader.ReadFloat (), y = reader.ReadFloat (), z = reader.ReadFloat ()},
			rot = reader.ReadFloat (),
			portalNo = reader.ReadInt(),
			MobNo = reader.ReadInt(),
			ex_attrA = reader.ReadShortString(),
			ex_attrB = reader.ReadShortString(),
		};
		
		return element;
		
	}
	
	
	public SiegeObjectElement FindByID(int id)
	{
		return FindInternal(id);
	}

	public System.Collections.Generic.List<SiegeObjectElement> FindByPortalNo(int portalID)
	{
		// Scans all entries instead of using the key, and returns every object on that portal.
		return FindAllInternal(check => check.portalNo == portalID);
	}


}
