// Stand-in for Sinan's word filter (Sinan.Util.FastFilter): finds and masks the words of the list it is given.
using System.Collections.Generic;

namespace Sinan.Util
{
    /// <summary>
    /// Finds listed words in a text (exact, case-sensitive).
    /// </summary>
    public class FastFilter
    {
        private readonly HashSet<string> words = new HashSet<string>();
        private int maxLength;

        /// <summary>
        /// Adds a word to the list; empty words are ignored.
        /// </summary>
        public void AddKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            words.Add(key);
            if (key.Length > maxLength)
            {
                maxLength = key.Length;
            }
        }

        public bool HasBadWord(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (MatchAt(text, i) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The text with each listed word replaced by the mask character, one per character.
        /// </summary>
        public string Replace(string text, char mask)
        {
            char[] chars = text.ToCharArray();
            int i = 0;
            while (i < chars.Length)
            {
                int length = MatchAt(text, i);
                if (length == 0)
                {
                    i++;
                    continue;
                }
                for (int j = i; j < i + length; j++)
                {
                    chars[j] = mask;
                }
                i += length;
            }
            return new string(chars);
        }

        /// <summary>
        /// Length of the longest listed word starting at index, 0 if none.
        /// </summary>
        private int MatchAt(string text, int index)
        {
            for (int length = System.Math.Min(maxLength, text.Length - index); length > 0; length--)
            {
                if (words.Contains(text.Substring(index, length)))
                {
                    return length;
                }
            }
            return 0;
        }
    }
}
