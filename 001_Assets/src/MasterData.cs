/*
 * Two abstract bases for lazily parsed tables: Create(byte[]) only stores the bytes, and parsing
 * runs on the first read of the elements property. MasterData keeps an array and
 * MasterDataDictionary keeps a CompactDictionary. Both read the header version and element count,
 * then hand the stream to the subclass's abstract Create overload, which fills elements. Storing
 * new bytes makes the next read parse again, and Dispose drops both the parsed data and any
 * pending bytes.
 */
using UnityEngine;
using Avabel;
using System;
using System.Collections.Generic;

public abstract class MasterData<T> : Avabel.ICreate
{
	/// <summary>
	/// Signature for a per-version read step; GetVersionReadExec returns one that does nothing
	/// unless a subclass overrides it.
	/// </summary>
	protected delegate void			ReadExec(T element, FileDataInputStream dis);
	
	protected MasterData()
	{
	}

	protected T[] elements
	{
		get {
			// After a parse m_bytes is null, so later reads return the stored value without
			// parsing again, even if the subclass left it null; a new Create(byte[]) makes the
			// next read replace it.
			if (null == m_elements || null != m_bytes) {
				Create();
			}

			return m_elements;
		}
		set {
			m_elements = value;
		}
	}
	T[] m_elements = null;
	byte[] m_bytes = null;

	public bool Create(byte[] bytes)
	{
		m_bytes = bytes;
		return true;
	}

	protected void Create()
	{
		if (null == m_bytes) {
			return;
		}
		var byteArrayInputStream = new ByteArrayInputStream(m_bytes, m_bytes.Length);
		// Cleared before parsing, so a read of elements made while the subclass fills it does not
		// start a second parse.
		m_bytes = null;
		if (null == byteArrayInputStream) {
			return;
		}

		var fileDataInputStream	= new FileDataInputStream(byteArrayInputStream);

		byteArrayInputStream = null;

		short version;
		fileDataInputStream.readHeader(out version);

		var elementCount = fileDataInputStream.readInt();

		Create(fileDataInputStream, version, elementCount);

		fileDataInputStream = null;
	}
	protected abstract void Create(FileDataInputStream dis, short version, int element_count);

	public virtual void Dispose()
	{
		m_elements = null;
		m_bytes = null;
	}

	/// <summary>
	/// Returns the first match in array order, or default(T) when nothing matches or nothing is
	/// loaded.
	/// </summary>
	protected T Find(Predicate<T> match)
	{
		var elements = this.elements;
		if (null != elements) {
			for (int i = 0; i < elements.Length; ++i) {
				if (match(elements[i])) {
					return elements[i];
				}
			}
		}

		return default(T);
	}

	/// <summary>
	/// Calls dst only for the first match, and never when nothing matches.
	/// </summary>
	protected void Find(Action<T> dst, Predicate<T> match)
	{
		var elements = this.elements;
		if (null != elements) {
			for (int i = 0; i < elements.Length; ++i) {
				if (match(elements[i])) {
					dst(elements[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Collects every match in array order and always calls dst, passing an empty list when nothing
	/// matches.
	/// </summary>
	protected void FindList(Action<List<T>> dst, Predicate<T> match)
	{
		var elements = this.elements;
		var list = new List<T>();

		for (int i=0; i < elements.Length; ++i) {
			if (match(elements[i])) {
				list.Add(elements[i]);
			}
		}

		dst(list);
	}

	protected virtual ReadExec GetVersionReadExec(short version) {
		return (element, dis) => {return;};
	}
}

//////////////////////////////////////////////////////////////////////////////////////////////////////////////

public abstract class MasterDataDictionary<T1, T2> : Avabel.ICreate
{
	protected MasterDataDictionary()
	{
	}

	protected CompactDictionary<T1, T2> elements
	{
		get {
			if (null == m_elements || null != m_bytes) {
				Create();
			}

			return m_elements;
		}
		set {
			m_elements = value;
		}
	}
	CompactDictionary<T1, T2> m_elements = null;
	byte[] m_bytes = null;

	public bool Create(byte[] bytes)
	{
		m_bytes = bytes;
		return true;
	}

	protected void Create()
	{
		if (null == m_bytes) {
			return;
		}

		var byteArrayInputStream = new ByteArrayInputStream(m_bytes, m_bytes.Length);
		m_bytes = null;
		if (null == byteArrayInputStream) {
			return;
		}

		var fileDataInputStream	= new FileDataInputStream(byteArrayInputStream);

		byteArrayInputStream = null;

		short version;
		fileDataInputStream.readHeader(out version);

		var elementCount = fileDataInputStream.readInt();

		Create(fileDataInputStream, version, elementCount);

		fileDataInputStream = null;
	}
	protected abstract void Create(FileDataInputStream dis, short version, int element_count);

	/// <summary>
	/// Clear empties the shared dictionary object before the reference is dropped, so any caller
	/// still holding it also sees it empty.
	/// </summary>
	public virtual void Dispose()
	{
		if (null != m_elements) {
			m_elements.Clear();
		}
		m_elements = null;
		m_bytes = null;
	}

	/// <summary>
	/// TryGetValue's return flag is ignored, so a caller cannot tell a missing key from a stored
	/// value equal to default(T2).
	/// </summary>
	protected T2 FindInternal(T1 key)
	{
		T2 element;
		element = default(T2);
		elements.TryGetValue(key, out element);

		return element;
	}
}
