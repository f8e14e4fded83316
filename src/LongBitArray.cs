/*
 * Wraps one long as a 64-entry bit set: the indexer reads or writes single bits, and Inverse and
 * SetAllTrue change all bits at once. IntValue is public, so the whole set can be stored and
 * restored as one number.
 */
using System;

public class LongBitArray
{
	public long IntValue;
	protected long zero = 0;
	protected int count = sizeof(long) * 8;
	protected long one = 1;

	public LongBitArray()
	{
		IntValue = 0;
	}

	public LongBitArray(long intValue)
	{
		IntValue = intValue;
	}

	public void Inverse()
	{
		IntValue = ~IntValue;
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

			// Shifts the wanted bit down to position 0 and masks it, so IntValue 8 with index 3
			// gives true.
			return ((IntValue >> index) & one) == 1;
		}
		set
		{
			//Check array index
			if (index >= count)
			{
				throw new IndexOutOfRangeException("Array index is out of range. Input index " + index + ".");
			}

			//BitArray
			if (value)
			{
				//Set index to true
				IntValue = IntValue | (one << index);
			}
			else
			{
				//Set index to false
				IntValue = IntValue & ~(one << index);
			}
		}
	}

	public void SetAllTrue()
	{
		IntValue = ~zero;
	}

	public int Count { get { return count; } }
}
