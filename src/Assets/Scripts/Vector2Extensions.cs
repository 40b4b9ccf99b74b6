/*
 * Converts a Vector2 to the integer Vector2Int struct by rounding each component with
 * Mathf.RoundToInt.
 */
using UnityEngine;

public static class Vector2Extensions {
    public static Vector2Int ToIntVector2(this Vector2 vector2)
    {
        int[] rounded = new int[2];
        for (int i=0; i<2; ++i)
            rounded[i] = Mathf.RoundToInt(vector2[i]);

        return new Vector2Int(rounded);
    }
}

public struct Vector2Int
{
    public int x;
    public int y;

    /// <summary>
    /// Reads only the first two entries; a shorter array throws.
    /// </summary>
    public Vector2Int(int[] xy)
    {
        x = xy[0];
        y = xy[1];
    }

    public Vector2Int(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
