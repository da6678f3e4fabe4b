/*
 * Loads emotion effect records from a binary stream and groups them into lists keyed by id,
 * keeping each list in file order. GetRandomEffect picks one record from a group by a weighted
 * draw over the records' probability values.
 */
using System.Collections.Generic;
using Avabel;

public class EmotionEffectData : ICreate {

	public CompactDictionary<int, List<EmotionEffectElement>> m_elements = new CompactDictionary<int, List<EmotionEffectElement>>();

	public EmotionEffectData() { }

	public bool Create(byte[] bytes){ return create(bytes, bytes.Length); }
	public bool create(byte[] bytes, int size) {
		ByteArrayInputStream bytesis;
		bytesis = new ByteArrayInputStream(bytes, size);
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

		int element_count = dis.readInt();

		for(int i = 0; i < element_count; ++i) {
			dis.seekElementAt(i);
			int id = dis.readInt();
			List<EmotionEffectElement> list;
			// Records that share an id are appended to the same list in the order they are read.
			if(m_elements.ContainsKey(id)) {
				list = m_elements[id];
			} else {
				list = new List<EmotionEffectElement>();
				m_elements.Add(id, list);
			}
			
			EmotionEffectElement item	= new EmotionEffectElement();
			item.id						= id;
			item.effect_id				= dis.readUtf8Len1();				// 襨եID
			item.play_time				= dis.readFloat();					// 襨ե⡼
			item.probability			= dis.readFloat();					// ߤ
			list.Add(item);
		}
		return true;
	}

	public void dispose() {
		// Empties each list before clearing the map.
		foreach(var kvp in m_elements.GetEnumerable()) {
			kvp.Value.Clear();
		}
		m_elements.Clear();
	}

	//  δؿ
	public EmotionEffectElement GetRandomEffect(int id, int random_value) {
		if(!m_elements.ContainsKey(id)){
			return null;
		}

		List<EmotionEffectElement> list = m_elements[id];

		// For non-negative input, value falls in 1..1000000, and each probability is scaled by
		// 10000. Example: weights 30 and 70 become 300000 and 700000; value 450000 minus 300000
		// leaves 150000, then minus 700000 reaches zero or less, so the second record is picked.
		// If the weights sum below value, null is returned. A negative input makes value zero or
		// less, so the first record is picked.
		int value = random_value % 1000000 + 1;
		foreach(var element in list) {
			value -= (int)(element.probability * 10000);
			if(value <= 0) {
				return element;
			}
		}
		return null;
	}
}


public class EmotionEffectElement {
	public int id;
	public string effect_id;		// 襨եID
	public float play_time;		// 襨ե⡼
	public float probability;		// ߤ
}
