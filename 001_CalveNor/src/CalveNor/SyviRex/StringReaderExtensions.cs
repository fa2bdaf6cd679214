using System.IO;

namespace CalveNor.SyviRex
{
    public static class StringReaderExtensions
    {
        public static char ReadChar(this StringReader sr)
        {
            // Read returns -1 at the end of the text, so the cast then gives char 0xFFFF.
            int i = sr.Read();
            return (char)i;
        }
    }
}
