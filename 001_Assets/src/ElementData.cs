/*
 * Loads attack-versus-defense element rate rows through DataListAbstract and answers damage-rate
 * lookups. Create passes the key reader, the element reader and the key function to the base
 * loader.
 */
using System.Collections.Generic;
using Avabel;

public class ElementData : DataListAbstract<int, ElementDataElement> {
	public override bool Create(byte[] bytes) { return Create(bytes, ReadKey, ReadElement, KeyGet); }


	/// <summary>
	/// Packs the attack number into the high byte and the defense number into the low byte: attack
	/// 2 and defense 3 give 2*256+3 = 515.
	/// </summary>
	private int KeyGet(ElementDataElement element) {
		return (element.atk_element_no << 8) + element.def_element_no;
	}

	private int ReadKey(BinaryStreamReader reader) { 
		return reader.ReadShort();
	}

	private ElementDataElement ReadElement(BinaryStreamReader reader) {
		return new ElementDataElement() {
			atk_element_no = reader.ReadByte(),
			def_element_no = reader.ReadByte(),
			damage_rate = reader.ReadFloat(),
			recover_rate = reader.ReadFloat()
		};
	}

	/// <summary>
	/// Gets the list for the attack number from FindInternal, then returns its first entry with a
	/// matching defense number.
	/// </summary>
	public ElementDataElement find(byte _atk_element_no, byte _def_element_no) {
		List<ElementDataElement> list = FindInternal(_atk_element_no);

		return list.Find(item => item.def_element_no == _def_element_no);
	}

	/// <summary>禁 </summary>
	public float get_damage_rate(byte _atk_element_no, byte _def_element_no) {
		ElementDataElement ret = this.find(_atk_element_no, _def_element_no);
		// With no matching row the rate is 1, leaving damage unchanged.
		return ret != null ? ret.damage_rate : 1f;
	}
}

/// <summary>
/// Ǯ¤
/// </summary>
public class ElementDataElement 
{
	public const byte ELEMENT_NO_DEFAULT		=	0;


	/// <summary>/ˤθǤֹ</summary>
	public byte		atk_element_no;

	/// <summary>/ˤθǤֹ</summary>
	public byte		def_element_no;

	/// <summary>Ψ</summary>
	public float	damage_rate;

	/// <summary>ҡΨ</summary>
	public float	recover_rate;


	/// <summary>
	/// Defaults are element 0 and neutral rates of 1.0.
	/// </summary>
	public ElementDataElement()
	{
		this.atk_element_no		= ELEMENT_NO_DEFAULT;
		this.def_element_no		= ELEMENT_NO_DEFAULT;
		this.damage_rate		= 1.0f;
		this.recover_rate		= 1.0f;
	}


	public override string ToString()
	{
		return string.Format(
				"atk_element:{0} def_element:{1} damage_rate:{2} recover_rate:{3}\n",
				this.atk_element_no, this.def_element_no, this.damage_rate, this.recover_rate);
	}
}
