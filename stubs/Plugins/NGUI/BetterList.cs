// Stand-in for NGUI's BetterList<T>: a list that lays its items open as buffer[0..size).
public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length)
		{
			System.Array.Resize(ref buffer, System.Math.Max(8, size * 2));
		}
		buffer[size++] = item;
	}

	public void RemoveAt(int index)
	{
		if (index >= 0 && index < size)
		{
			--size;
			System.Array.Copy(buffer, index + 1, buffer, index, size - index);
			buffer[size] = default(T);
		}
	}

	public void Clear()
	{
		size = 0;
	}

	/// <summary>
	/// Returns a fresh copy; NGUI's ToArray trims and returns buffer itself.
	/// </summary>
	public T[] ToArray()
	{
		T[] items = new T[size];
		System.Array.Copy(buffer, items, size);
		return items;
	}
}
