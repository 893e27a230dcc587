// Stand-in for NGUI's BetterList<T>: public buffer and size, unchecked indexer, Clear keeps the buffer.
using System;
using System.Collections.Generic;

/// <summary>
/// Unlike NGUI's BetterList, there is no GetEnumerator, so foreach does not compile, and no Insert,
/// Pop or ToArray.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void AllocateMore ()
	{
		T[] newList = (buffer != null) ? new T[Math.Max(buffer.Length << 1, 32)] : new T[32];
		if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
		buffer = newList;
	}

	public void Add (T item)
	{
		if (buffer == null || size == buffer.Length) AllocateMore();
		buffer[size++] = item;
	}

	public void Clear () { size = 0; }

	public bool Contains (T item)
	{
		for (int i = 0; i < size; ++i) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return true;
		return false;
	}

	public bool Remove (T item)
	{
		for (int i = 0; i < size; ++i)
			if (EqualityComparer<T>.Default.Equals(buffer[i], item)) { RemoveAt(i); return true; }
		return false;
	}

	public void RemoveAt (int index)
	{
		if (buffer != null && index > -1 && index < size)
		{
			--size;
			for (int b = index; b < size; ++b) buffer[b] = buffer[b + 1];
			buffer[size] = default(T);
		}
	}
}
