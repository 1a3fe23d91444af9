using System;

using System.Text.RegularExpressions;
using System.Linq;


namespace FENRATRA.Talnedor.Git
{
  /// <summary>
  /// Convenience and Helper methods
  /// </summary>
  public static class Extentions {

    /// <summary>
    /// Convert byte array into hex digits (strange separator fix)
    /// </summary>
    /// <param name="bytearray"></param>
    /// <returns></returns>
    public static string ToHexString(this byte[] bytearray)
    {
      // BitConverter writes each byte as two uppercase hex digits joined by dashes, so removing
      // the dashes leaves a plain hex string; for example bytes 0x0A,0xFF give "0AFF".
      return BitConverter.ToString(bytearray).Replace("-", "");
    }

    /// <summary>
    /// Make a byte array from a hex string
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static byte[] ToByteArray(this String hex)
    {
      // Whitespace is stripped first so that output with a trailing newline, such as from
      // rev-parse, still pairs up; an odd remaining length makes Substring throw on the last
      // digit.
      hex = Regex.Replace(hex, @"\s+", string.Empty);
      return Enumerable.Range(0, hex.Length)
                       .Where(x => x % 2 == 0)
                       .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                       .ToArray();

    }

    /// <summary>
    /// split a multi line string into an array of lines
    /// </summary>
    /// <param name="stringWithLines"></param>
    /// <returns></returns>
    public static string[] ToLines(this string stringWithLines)
    {
      // Splitting on both characters with empty entries removed makes "\r\n" act as one break and
      // drops blank lines, so paragraph gaps are lost.
      return stringWithLines.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

    }

    /// <summary>
    /// Extension to easy string isNullOrEmpty check
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool IsNullOrEmpty(this String str)
    {
      return String.IsNullOrEmpty(str);
    }

    /// <summary>
    /// convert a date (typically dentified as when) into a git readable string
    /// </summary>
    /// <param name="dateTimeOffset"></param>
    /// <returns></returns>
    public static string ToGitDateString(this DateTimeOffset dateTimeOffset) {
      // The sortable "s" pattern gives local time with no offset, for example
      // "2024-05-21T09:03:00".
      return dateTimeOffset.ToString("s");
    }
  }
}
