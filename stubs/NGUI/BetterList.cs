// Stand-in for the NGUI library: BetterList<T>, a list that exposes its backing buffer and live size.
using System;
using System.Collections.Generic;

/// <summary>
/// The buffer is null until the first Add, starts at 32 slots and doubles when full, so it is
/// usually longer than size; slots past size hold default(T).
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public delegate int CompareFunc(T left, T right);

	public T this[int i]
	{
		get { return buffer[i]; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] newBuffer = new T[buffer == null ? 32 : buffer.Length * 2];
			if (buffer != null) Array.Copy(buffer, newBuffer, size);
			buffer = newBuffer;
		}
		buffer[size++] = item;
	}

	/// <summary>Inserts before index; an index outside 0..size-1 appends.</summary>
	public void Insert(int index, T item)
	{
		if (index < 0 || index >= size)
		{
			Add(item);
			return;
		}
		Add(buffer[size - 1]);
		Array.Copy(buffer, index, buffer, index + 1, size - 2 - index);
		buffer[index] = item;
	}

	public int IndexOf(T item)
	{
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
		{
			if (comparer.Equals(buffer[i], item)) return i;
		}
		return -1;
	}

	public bool Contains(T item)
	{
		return IndexOf(item) >= 0;
	}

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public void Clear()
	{
		if (buffer != null) Array.Clear(buffer, 0, size);
		size = 0;
	}

	/// <summary>Stable ascending sort by the compare method.</summary>
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}

	/// <summary>A new array of exactly size items.</summary>
	public T[] ToArray()
	{
		T[] items = new T[size];
		if (size > 0) Array.Copy(buffer, items, size);
		return items;
	}
}
