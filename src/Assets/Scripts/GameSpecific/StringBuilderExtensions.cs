// Number-to-text helpers for the score, coin and timer texts.
using System.Text;

public static class StringBuilderExtensions
{
    public static string AddInt(this string text, uint value) { return text + value; }
    /// <summary>
    /// Appends through StringBuilder.Append(int) and returns the same builder.
    /// </summary>
    public static StringBuilder Concat(this StringBuilder sb, int value) { return sb.Append(value); }
}
