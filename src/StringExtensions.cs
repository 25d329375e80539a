/*
 * Spaces out camel case by putting a space before each uppercase letter except the first
 * character, so "NoAds" gives "No Ads".
 */
using System.Text;

public static class StringExtensions
{
    /// <summary>
    /// "HardHat" gives "Hard Hat".
    /// </summary>
    public static string SplitCamelCase(this string str)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < str.Length; ++i)
        {
            if (i > 0 && char.IsUpper(str[i]))
                sb.Append(' ');
            sb.Append(str[i]);
        }
        return sb.ToString();
    }
}
