/*
 * Breaks a text into tokens for comparison, keeping each punctuation and whitespace character as a
 * token of its own rather than dropping it.
 */
using System.Text;
using System;

namespace DictationTool.Common
{
    internal static class SplitWord
    {
        /// <summary>
        /// Split content word for compare.
        /// </summary>
        /// <param name="str">sentence of content</param>
        /// <returns></returns>
        public static string[] SplitTo(this string str)
        {
            var input = str.Replace("\r\n", "\n");

            StringBuilder builder = new StringBuilder(input.Length*3/2);
            foreach(var ch in input)
            {
                if (Char.IsPunctuation(ch) || Char.IsWhiteSpace(ch))
                {
                    // Bars around a separator split it out, so "hi, you" builds "hi|,|| |you" and
                    // splits into hi, comma, empty, space, you.
                    builder.AppendFormat("|{0}|", ch);
                }
                else
                {
                    builder.Append(ch);
                }
            }

            return builder.ToString().Split('|');
        }
    }
}
