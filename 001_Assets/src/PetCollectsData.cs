/*
 * Loads pet collection entries keyed by pet number. Only pet_no is read from each record. A single
 * entry can be found by number, or all entries listed.
 */
using System.Collections.Generic;
using Avabel;
using UnityEngine;

public class PetCollectsData : DataDicAbstract<int, PetCollectsElement>
{
	public PetCollectsData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, this.ReadKey, this.ReadElement, this.KeyGet);
	}

	private int KeyGet(PetCollectsElement element)
	{
		return element.pet_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private PetCollectsElement ReadElement(BinaryStreamReader reader)
	{
		PetCollectsElement element = new PetCollectsElement();

		element.pet_no = reader.ReadInt();

		return element;
	}

	public PetCollectsElement find(int pet_no)
	{
		return this.FindInternal(pet_no);
	}

	public List<PetCollectsElement> AllData()
	{
		// The predicate accepts every entry, so the result holds all loaded entries.
		return this.FindAllInternal((check) =>
		{
			return true;
		});
	}
}
