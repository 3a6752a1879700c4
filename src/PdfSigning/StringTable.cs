/*
 * Keeps strings in one decoded byte block, loaded once from an embedded resource, and returns a
 * string given the byte offset of its length-prefixed entry. The static constructor resolves the
 * resource name and hands the stream to ResourceDecryptor.DecodeResource before any ReadString
 * call can run.
 */
namespace PdfSigning
{
    internal class StringTable
    {
        static StringTable()
        {
            if (StringData == null)
            {
                // The resource name is stored Base64-encoded and is decoded to UTF-8 text before
                // the lookup.
                var resourceName = "VkdDQVNpZ25Ub29sJA==";
                var nameBytes = System.Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                var resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                StringData = ResourceDecryptor.DecodeResource(97L, resourceStream);
            }
        }

        public StringTable()
        {
        }

        /// <summary>
        /// index is a byte offset. A first byte below 128 is the length itself. A first byte of the
        /// form 10xxxxxx starts a two-byte length and 11xxxxxx starts a four-byte length, with the
        /// marker bits masked off. For example, bytes 0x81 0x04 give a length of 260 bytes, read as
        /// 130 UTF-16 characters starting two bytes later.
        /// </summary>
        internal static string ReadString(int index)
        {
            int length;
            if ((StringData[index] & 128) == 0)
            {
                length = StringData[index];
                index++;
            }
            else if ((StringData[index] & 64) == 0)
            {
                length = (StringData[index] & -129) << 8;
                length |= StringData[index + 1];
                index += 2;
            }
            else
            {
                length = (StringData[index] & -193) << 24;
                length |= StringData[index + 1] << 16;
                length |= StringData[index + 2] << 8;
                length |= StringData[index + 3];
                index += 4;
            }

            if (length < 1)
            {
                return string.Empty;
            }

            var text = System.Text.Encoding.Unicode.GetString(StringData, index, length);
            // Interning makes repeated reads of the same entry return one shared string instance.
            return string.Intern(text);
        }

        internal static readonly byte[] StringData;
    }
}
