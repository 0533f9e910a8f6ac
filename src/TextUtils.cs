using System;
using System.Text;
using System.Text.RegularExpressions;

public static class TextUtils
{
	/// <summary>
	/// Wraps each CRLF-separated line to at most width characters, breaking at whitespace when
	/// possible. Every output line ends with CRLF: "aaa bbb ccc" at width 5 gives
	/// "aaa\r\nbbb\r\nccc\r\n".
	/// </summary>
	public static string WordWrap(string text, int width)
	{
	    if (width < 1)
	        return text;
	    int start, next, count;
	    // StringBuilder that can grow/shrink as needed
	    StringBuilder sb = new StringBuilder();
	    for (start = 0; start < text.Length; start = next)
	    {
	        int pos = text.IndexOf("\r\n", start);
	        if (pos == -1)
	            pos = next = text.Length;
	        else
	            next = pos + "\r\n".Length;
	        // Is remaining line longer than allowed width?
	        if (pos > start)
	        {
	            do
	            {
	                count = pos - start;
	                if (count > width)
	                {
	                    count = BreakLine(text, start, width);
	                    // 0 means only whitespace precedes the break point, so cut hard at width
	                    // instead.
	                    if (count == 0)
	                        count = width;
	                }
	                sb.Append(text, start, count);
	                sb.Append("\r\n");
	                start += count;
	                // Whitespace at the start of a continuation line is dropped.
	                for (; start < pos && char.IsWhiteSpace(text[start]); start++) ;
	            } while (pos > start);
	        }
	        else
	            sb.Append("\r\n");
	    }
	    return sb.ToString();
	}
	// -----------------------------------------------------------------------------------
	// Find the length of the text to keep on a line so that no word is split
	public static int BreakLine(string text, int pos, int max)
	{
	    // Find last whitespace in line
	    int i = max - 1;
	    while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
	        i--;
	    // If no whitespace found, break at maximum length
	    if (i < 0)
	        return max;
	    // Find start of whitespace
	    while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
	        i--;
	    // Return length of text before whitespace
	    return i + 1;
	}
	
	public static string Unescape(string s) 
	{
    	// Throws ArgumentException on an invalid escape sequence.
    	return Regex.Unescape(s);
	}
}
