/*
 * Bit set spread over an array of longs, 64 bits per element, for flags that need more than one
 * long. Bit index lives in element index / 64 at position index % 64. count limits the valid
 * indices and can be smaller than the storage.
 */
using UnityEngine;
using System.Collections;
using System;

/*
 * Storage Facility class (BitArray)
 */
public class PGBitArray {
	public const int LongSize = sizeof(long) * 8;
	public const int DefaultArraySize = 2;
	public long[] LongValues;
	protected long zero = 0;
	protected int count = sizeof(long) * 8;
	protected long one = 1;

	/// <summary>
	/// The params array is stored as passed, so an existing array handed in is shared with the
	/// caller.
	/// </summary>
	public PGBitArray(params long[] values)
	{
		LongValues = values;
		count = LongSize * values.Length;
	}

	public PGBitArray()
	{
		LongValues = new long[DefaultArraySize];
		count = LongSize * DefaultArraySize;
	}

	public PGBitArray(int size)
	{
		// Rounds storage up to whole longs: size 100 needs two, and bits 100 to 127 exist but the
		// indexer rejects them.
		int arraySize = Mathf.CeilToInt(size * 1.0f / LongSize);
		LongValues = new long[arraySize];
		count = size;
	}

	public bool this[int index]
	{
		get
		{
			//Check array index
			if (index >= count)
			{
				throw new IndexOutOfRangeException("Array index is out of range. Input index " + index + ".");
			}

			// % binds tighter than >>, so this shifts by index % 64; index 70 reads bit 6 of
			// element 1.
			return ((LongValues[index / LongSize] >> index % LongSize) & one) == 1;
		}
		set
		{
			//Check array index
			if (index >= count)
			{
				throw new IndexOutOfRangeException("Array index is out of range. Input index " + index + ".");
			}

			int element = index / LongSize;
			int bit = index % LongSize;
			if (value)
			{
				//Set index to true
				LongValues[element] = LongValues[element] | (one << bit);
			}
			else
			{
				//Set index to false
				LongValues[element] = LongValues[element] & ~(one << bit);
			}
		}
	}

	/// <summary>
	/// Inverse and SetAllTrue work on whole elements, so any bits past count in the last element
	/// change too.
	/// </summary>
	public void Inverse()
	{
		for (int i = 0; i < LongValues.Length; i++)
		{
			LongValues[i] = ~LongValues[i];
		}
	}

	public void SetAllTrue()
	{
		for (int i = 0; i < LongValues.Length; i++)
		{
			LongValues[i] = ~zero;
		}
	}

	public int Count { get { return count; } }
}
