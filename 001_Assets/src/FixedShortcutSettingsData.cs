using Avabel;
using System.Collections.Generic;

/// <summary>
/// Parses per-field shortcut override settings from a byte buffer and resolves a shortcut id
/// against them. The byte overloads wrap the buffer in a stream and call create(InputStream). That
/// method first clears earlier data through dispose and then fills elements by index. find locates
/// the settings row for a field, and ChangeShortcutID applies that row's change list to one
/// shortcut element.
/// </summary>
public class FixedShortcutSettingsData : ICreate
{
	public int element_count;
	public FixedShortcutSettingsElement[] elements;

	public FixedShortcutSettingsData()
	{
		this.element_count = 0;
		this.elements = null;
	}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		var bis = new ByteArrayInputStream(bytes, size);
		if(bis == null)
			return false;
		bool res = create(bis);
		bis = null;
		return res;
	}

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		this.element_count = dis.readInt();
		// With a count of zero or less, elements stays null, and both the loop below and find do
		// nothing.
		if(this.element_count > 0) {
			this.elements = new FixedShortcutSettingsElement[this.element_count];
		}
		for(int i=0; i<element_count; i++)
		{
			dis.seekElementAt(i);
			this.elements[i].fieldid = dis.readInt();
			List<FixedShortcutSettingsElement.ChangeData> changeList = new List<FixedShortcutSettingsElement.ChangeData>();
			// Every row stores exactly three change slots. Slots with kind 0 are still read, so
			// the stream position stays right, but they are dropped. changeList stays null when
			// all three slots have kind 0.
			for(int j=0; j<3; ++j) {
				var changeData = new FixedShortcutSettingsElement.ChangeData();
				changeData.kind         = dis.readByte();
				changeData.targetId     = dis.readInt();
				changeData.originalId   = dis.readInt();
				if(changeData.kind != 0) {
					changeList.Add(changeData);
				}
			}
			if(changeList.Count > 0) {
				this.elements[i].changeList = changeList;
			}
		}

		return true;
	}

	public void dispose()
	{
		if(this.elements != null) {
			for(int j=0; j<element_count; ++j) {
				this.elements[j].fieldid = 0;
				this.elements[j].changeList = null;
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

	public FixedShortcutSettingsElement? find(int fieldId)
	{
		for(int i=0; i<element_count; i++)
		{
			if(this.elements[i].fieldid == fieldId) {
				return this.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns originalId from the first change whose kind and targetId both match the element, and
	/// otherwise the element's own id. For example, a change (kind 2, target 50, original 7) maps
	/// an element of kind 2 and id 50 to 7.
	/// </summary>
	public int ChangeShortcutID(FixedShortcutElement _ele, FixedShortcutSettingsElement _setEle)
	{
		if(_setEle.changeList != null)
		{
			for(int i = 0; i < _setEle.changeList.Count; ++i)
			{
				if(_setEle.changeList[i].kind == _ele.kind)
				{
					if(_setEle.changeList[i].targetId == _ele.id)
					{
						return _setEle.changeList[i].originalId;
					}
				}
			}
		}
		return _ele.id;
	}
}
