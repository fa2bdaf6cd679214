/*
 * A cursor over a string, where pos is the index of the next character. The read methods advance
 * pos and the peek methods do not. TryReadToSeparator collects characters up to a separator and
 * can step past it; ReadToSeparator and ReadToEnd are built on it.
 */
using Newtonsoft.Json;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

#nullable enable

namespace CalveNor.SyviRex
{
    public class MyStringReader
    {
        public int pos;

        public string? s;

        public MyStringReader(string s)
        {
            this.s = s;
        }

        public char ReadChar()
        {
            // Only the string indexer checks bounds, so reading past the end throws
            // IndexOutOfRangeException.
            return s![pos++];
        }
        public char Read()
        {
            return s![pos++];
        }
        public char PeekChar()
        {
            return s![pos];
        }
        public char Peek()
        {
            return s![pos];
        }
        public bool Finished
        {
            get
            {
                return pos >= s!.Length;
            }
        }

        public bool TryReadToSeparator(out string result, char separator = ' ', bool consumeSeparator = true)
        {
            Assert.IsTrue(s!.Length < 99999999);
            // At the end of the string it returns false with an empty result. Otherwise it returns
            // true even when no separator is found, and the result is the rest of the string.
            if(pos >= s.Length)
            {
                result = "";
                return false;
            }
            string res = "";
            while(pos < s!.Length)
            {
                // For s = "ab cd" at pos 0 with separator ' ', the result is "ab" and pos becomes
                // 3, or stays at 2 without consuming. A later call from 2 then returns "" at once.
                if(s![pos] == separator)
                {
                    if (consumeSeparator)
                    {
                        pos++;
                    }
                    result = res;
                    return true;
                }
                res += Read();
            }
            result = res;
            return true;
        }

        public string ReadToSeparator(char separator = ' ', bool consumeSeparator = true)
        {
            string tmp;
            TryReadToSeparator(out tmp, separator, consumeSeparator);
            return tmp;
        }

        public string ReadToEnd()
        {
            // Reads up to a '~' but leaves it unread, so any text after it stays unread; with no
            // '~', it returns the rest of the string.
            return ReadToSeparator('~', false);
        }
    }
}
