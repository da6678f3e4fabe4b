/*
 * Loads the placement slot table from a binary stream and answers lookups over it. Each slot holds
 * a category bit set, a number, a position, an angle and camera settings. Every lookup filters by
 * a bitwise AND with a category mask, so a mask with several bits matches slots of any of those
 * categories.
 */
using UnityEngine;

public class FurniturePlacementData : Avabel.ICreate {
	public FurniturePlacementElement[] m_elements = new FurniturePlacementElement[0];

	public FurniturePlacementData() {}

	public FurniturePlacementElement[] elements { get { return m_elements; } }

	public bool Create (byte[] bytes) {
		return create (bytes, bytes.Length);
	}

	public bool create (byte[] bytes, int size)
	{
		ByteArrayInputStream _is = new ByteArrayInputStream (bytes, size);
		if (_is == null) {
			return false;
		}
		bool result = create (_is);
		_is = null;
		return result;
	}

	public bool create (InputStream ist)
	{
		// dispose leaves m_elements null, so a file with no records leaves it null; every lookup
		// below checks for that.
		dispose ();

		FileDataInputStream fis = new FileDataInputStream (ist);
		short version;
		fis.readHeader (out version);

		//データの件数を読み込む
		int max = fis.readInt ();
		//データを格納するための配列を生成する
		if (0 < max) {
			m_elements = new FurniturePlacementElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			// Field order must match the record layout; this reader does not use the header
			// version.
			fis.seekElementAt(i);
			FurniturePlacementElement element = m_elements [i] = new FurniturePlacementElement ();
			element.placement_category = fis.readByte ();
			element.placement_no = fis.readInt ();
			element.position = new Vector3 (fis.readFloat (), fis.readFloat (), fis.readFloat ());
			element.angle = fis.readFloat ();
			element.camera_position = new Vector3 (fis.readFloat (), fis.readFloat (), fis.readFloat ());
			element.camera_rotate_x = fis.readFloat ();
		}
		return true;
	}
	
	public void dispose ()
	{
		if (m_elements != null) {
			for (int i = m_elements.Length - 1; 0 <= i; i--) {
				if (m_elements [i] != null) {
					m_elements [i] = null;
				}
			}
			m_elements = null;
		}
	}

	/// <summary>
	/// Returns the first slot that shares a category bit with the mask and has the given number, or
	/// null.
	/// </summary>
	public FurniturePlacementElement Find (int placement_no, byte placement_category)
	{
		if (m_elements != null) {
			foreach (var element in m_elements) {
				if ((element.placement_category & placement_category) == 0) {
					continue;
				}
				if (element.placement_no != placement_no) {
					continue;
				}
				return element;
			}
		}
		return null;
	}

	public FurniturePlacementElement FindInPosition (Vector3 position, byte placement_category)
	{
		if (m_elements != null) {
			foreach (var element in m_elements) {
				if ((element.placement_category & placement_category) == 0) {
					continue;
				}
				// Compares squared distance with 0.01 to avoid a square root; an offset of (0.05,
				// 0, 0.05) gives 0.005 and matches, while (0.1, 0, 0.1) gives 0.02 and is skipped.
				const float eps = 0.1f;
				if ((element.position - position).sqrMagnitude > eps * eps) {
					continue;
				}
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts slots that share any bit with the mask; with mask 6 (wall and floor), every wall or
	/// floor slot is counted. Returns 0 when nothing is loaded.
	/// </summary>
	public int GetNumberPlaced(byte placement_category) {
		int placed = 0;
		if (m_elements == null) {
			return placed;
		}
		foreach (var element in m_elements) {
			if ((element.placement_category & placement_category) > 0) {
				++placed;
			}
		}
		return placed;
	}
}
