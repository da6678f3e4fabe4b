/*
 * Loads effect definitions from a binary stream and answers id lookups and filtered lists over
 * them. EffectData.create first calls dispose, then reads the header version and element count.
 * For each element it reads the id, builds effect_path and an optional low_effect_path from a
 * directory and a file name joined by the resource separator, and reads the flags. From version 5
 * on it also reads the camera look settings. EffectElement.GetLooksPosition turns those settings
 * into a position. GetAfterLoadElements caches its list until the next dispose.
 */
using System.Collections.Generic;
using UnityEngine;
using Avabel;

[System.Diagnostics.DebuggerDisplayAttribute("Id = {effect_id}")]
public class EffectElement {
	/// <summary>
	/// Values for camera_look_type, which GetLooksPosition switches on.
	/// </summary>
	public  const byte POSITION_TYPE_NONE            = 0;
	public  const byte POSITION_TYPE_COORDINATES     = 1;	// ؤκɸ
	public  const byte POSITION_TYPE_VECTOR_LENGTH   = 2;	// ۳ʸŤɸ

	public string effect_id;
	public string effect_path;					// ƥԥѥ.tmrkp
	public string low_effect_path;				// ֥륢ƥԥѥ.tmrkp
	public bool   necessary_pvp;				// ɬ⤦PvP
	public bool	 is_sys_effect;				// 襨ե
	public byte	 camera_look_type;			// ޤξ
	public Vector3 camera_look;				// 󥭥 
	public bool	   is_load_first = true;	// ɤƥե(32chackĹ)

	public EffectElement() {
		effect_id = string.Empty;		effect_path = string.Empty;
		low_effect_path = string.Empty;
		necessary_pvp = false;
		is_sys_effect = false;
		camera_look_type = POSITION_TYPE_NONE;
		camera_look = Vector3.zero;
	}

	/// <summary>
	/// NONE and unknown types give Vector3.zero. For type 2, camera_look.z is the radius, y is
	/// theta and x is phai, both in degrees. For example, (0, 90, 5) passes radius 5, theta π/2 and
	/// phai 0 to the polar helper.
	/// </summary>
	public Vector3 GetLooksPosition() {
		Vector3 pos = Vector3.zero;
		switch(camera_look_type) {
			case POSITION_TYPE_NONE :		break; // ʤ
			case POSITION_TYPE_COORDINATES: //ޤξ
				pos = camera_look;
				break;
			case POSITION_TYPE_VECTOR_LENGTH:		//ۤޤ
				float theta = camera_look.y * Mathf.Deg2Rad;
				float phai  = camera_look.x * Mathf.Deg2Rad;
				pos = AttackTest.polarCoord2cartesianCoord(camera_look.z, theta, phai);
				break;
			default : break;
		}

		return pos;
	}
}

public class EffectData : ICreate {
	public int element_count;				// Ǥο
	public EffectElement[] elements;		// Ǥ
	/// <summary>
	/// Cache filled by GetAfterLoadElements; dispose clears it, so a reload rebuilds the list.
	/// </summary>
	private List<EffectElement> m_after_load_elements;

	public EffectData() {
		element_count = 0;
		elements = null;
	}
	
	public bool Create(byte[] bytes){ return create(bytes, bytes.Length); }
	public bool create(byte[] bytes, int size) {
		ByteArrayInputStream bytesis = new ByteArrayInputStream(bytes, size);
		if(bytesis == null) {
			return false;
		}
		bool isSuccess = create(bytesis);
		bytesis = null;
		return isSuccess;
	}

	public bool create(InputStream ist) {
		// ɤ  			
		this.dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);

		//the number of element
		element_count = dis.readInt();
		
		// With a count of zero or less, elements stays null after dispose and the loop body never
		// runs.
		if(element_count > 0){ elements = new EffectElement[element_count]; }
		//the element of elements
		for(int i=0; i<element_count; i++) {
			dis.seekElementAt(i);
			EffectElement item = elements[i] = new EffectElement();
			item.effect_id		  = dis.readUtf8Len1();		// ID
			string effect_dir     = dis.readUtf8Len1();		// path1
			string effect_file    = dis.readUtf8Len1();		// path2
			item.effect_path      = effect_dir + GameConstants.RESOURCE_PATH_SLASH + effect_file;
			item.necessary_pvp    = dis.readByte() == 1 ? true : false;	// ɬ⤦PvP
			// 羮
			effect_dir = dis.readUtf8Len1();	// dir
			effect_file = dis.readUtf8Len1();	// path
			// The low path is set only when both parts are non-empty. A directory of "fx" with an
			// empty file name gives an empty path.
			if ((effect_dir != string.Empty) && (effect_file != string.Empty)) {
				item.low_effect_path  = effect_dir + GameConstants.RESOURCE_PATH_SLASH + effect_file;
			} else {
				item.low_effect_path  = string.Empty;
			}
			item.is_sys_effect		= (dis.readByte() == 1 ? true : false);	// 襨ե
			item.is_load_first		= (dis.readByte() == 1 ? true : false);	// ɤƥե(true : 32chackĹ)
			// Files older than version 5 keep the constructor's NONE type and zero vector.
			if(version >= 5) {											
				item.camera_look_type = dis.readByte(); //޵ޤξ
				System.Single x = dis.readFloat();
				System.Single y = dis.readFloat();
				System.Single z = dis.readFloat();
				item.camera_look.x = x;
				item.camera_look.y = y;
				item.camera_look.z = z;
			}
		}
		return true;
	}
			
	/// <summary> 򾡤</summary>
	public void dispose() {
		if(elements != null) {
			for(int i=0; i<element_count; i++) { 
				if(elements[i] != null) {
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
		m_after_load_elements = null;
	}

	//禁 IDǸ
	public EffectElement find(string effect_id) {
		// Returns the first element with an equal id; an empty id returns null without scanning.
		if(effect_id == string.Empty) return null;
		for(int i=0; i<element_count; i++) {
			if (elements[i].effect_id == effect_id) {
				return elements[i];
			}
		}
		return null;
	}

	//禁 IDǸ
	public int findIndex(string effect_id) {
		if(effect_id == string.Empty) return -1;
		for(int i=0; i<element_count; i++) {
			if (elements[i].effect_id == effect_id) {
				return i;
			}
		}
		return -1;
	}

	public EffectElement findElement(int index) {
		// -1 is the not-found value from findIndex; any other index goes straight to the array.
		if(index == -1) { return null; }
		return elements[index];
	}

	/// <summary> ɬ׾PvPǤå </summary>
	public List<EffectElement> GetNecessaryPvPEffects() {
		List<EffectElement> list = new List<EffectElement>();
		for (int count = 0; count < elements.Length; count++) {
			if(elements[count].necessary_pvp == false) continue;
			list.Add(elements[count]);
		}
		return list;
	}

	/// <summary> ɬ׾ƥե⤷å </summary>
	public List<EffectElement> GetSystemEffects() {
		List<EffectElement> list = new List<EffectElement>();
		for (int count = 0; count < elements.Length; count++) {
			if(elements[count].is_sys_effect == false) continue;
			list.Add(elements[count]);
		}
		return list;
	}
	public List<EffectElement> GetFirstLoadElements() {
		List<EffectElement> list = new List<EffectElement>();
		for (int count = 0, total_cnt = elements.Length; count < total_cnt; count++) {
			if(elements[count].is_load_first == false) continue;
			list.Add(elements[count]);
		}
		return list;
	}
	public List<EffectElement> GetAfterLoadElements() {
		if(m_after_load_elements != null) return m_after_load_elements;
		List<EffectElement> list = new List<EffectElement>();
		for (int count = 0, total_cnt = elements.Length; count < total_cnt; count++) {
			// Keeps only system effects that are not load-first. An element with is_sys_effect
			// true and is_load_first false is included, and one with both true is skipped.
			if (!elements[count].is_sys_effect || elements[count].is_load_first )continue;
			list.Add(elements[count]);
		}
		m_after_load_elements = list;
		return list;
	}
}
