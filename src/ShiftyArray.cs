// ReSharper disable once CheckNamespace

using System;

/// <summary>
///     Kind of like a queue, except that empty values are inserted with each shift-left (giving a sense of position),
///     and is indexible, etc.
/// </summary>
public class ShiftyArray<T>
{
    private readonly T[] array;
    private int front;

    public ShiftyArray(T[] array)
    {
        this.array = array;
        front = 0;
    }

    public ShiftyArray(int _size)
    {
        array = new T[_size];
        front = 0;
    }

    /// <summary>
    /// Shifts all positions to the *left*.
    /// </summary>
    public void ShiftLeft()
    {
        // the one that shifts off the left side is now on the right
        // we need to nullify the one that was shifted "out" before we increment the position!
        // and, this IS supposed to be the position of the shifted "out" so it's addressing is correct
        array[front++] = default(T);

        // Wraps front back to 0 after the last slot. Example: length 4, one shift: front 1,
        // this[0] reads array[1] and this[3] reads the cleared array[0].
        if (front > array.Length - 1)
        {
            front = 0;
        }
    }

    public void ShiftLeft(int count)
    {
        for (var i = 0; i < count; i++)
        {
            ShiftLeft();
        }
    }

    /// <summary>
    /// Clears all values (sets all elements to default). DOES NOT RESET THE POSITION!
    /// </summary>
    public void Clear()
    {
        for (var i = array.Length - 1; i >= 0; i--)
        {
            array[i] = default(T);
        }
    }


    public T this[int index]
    {
        get
        {
            // Indexes are relative to front; the modulo maps them onto the ring buffer.
            if (index > (array.Length - 1))
            {
                throw new IndexOutOfRangeException();
            }

            return array[(front + index)%array.Length];
        }
    }

    public int Length
    {
        get { return array.Length; }
    }
}
