using System.IO;

namespace CalveNor.SyviRex
{
    public static class MemoryStreamExtensions
    {
        public static char ReadChar(this MemoryStream m)
        {
            // ReadByte returns -1 at the end of the stream, giving char 0xFFFF.
            int i = m.ReadByte();
            return (char)i;
        }
    }
}
