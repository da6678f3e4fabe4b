/*
 * Loads collision entries from a byte buffer and looks them up by an int key. The base class does
 * the parsing with the three delegates given to Create: ReadKey reads an int key, ReadElement
 * reads one record, and KeyGet keys each record by its id.
 */
using Avabel;

public class ObjectCollisionData : DataDicAbstract<int, ObjectCollisionElement> 
{
	public ObjectCollisionData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(ObjectCollisionElement element)
	{
		return element.id;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private ObjectCollisionElement ReadElement(BinaryStreamReader reader)
	{
		return ObjectCollisionElement.ReadElement(reader);
	}

	public ObjectCollisionElement Find(int id)
	{
		return FindInternal(id);
	}
}
