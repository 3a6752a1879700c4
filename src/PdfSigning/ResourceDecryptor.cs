/*
 * Turns an embedded resource stream into plain bytes: a header byte selects DES decryption,
 * Deflate decompression, both or neither, and the result is returned as one array. DecodeResource
 * is the entry point. It tries DecodeSynchronized, which holds a static lock around
 * DecodeStreamCore because every call reuses the same two static MemoryStream buffers. When
 * decryption runs, its output buffer becomes the input to decompression, so decryption always
 * comes before decompression. GetPublicKeyToken supplies a substitute key taken from the executing
 * assembly's identity.
 */
namespace PdfSigning
{
    internal class ResourceDecryptor
    {
        /// <summary>
        /// Creates the shared buffers and the lock once per AppDomain, before any decode call can
        /// reach them.
        /// </summary>
        static ResourceDecryptor()
        {
            DecryptBuffer = new System.IO.MemoryStream(0);
            InflateBuffer = new System.IO.MemoryStream(0);
            SyncRoot = new object();
        }

        public ResourceDecryptor()
        {
        }

        /// <summary>
        /// Reads the public key token from the assembly display name and returns its eight bytes in
        /// written order. Returns null when no token label is found, when the value starts with n
        /// or N (as in an unsigned assembly's null), or when parsing throws.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                {
                    string fullName = assembly.FullName;
                    int position = fullName.IndexOf("PublicKeyToken=");
                    if (position < 0)
                    {
                        position = fullName.IndexOf("publickeytoken=");
                    }

                    if (position < 0)
                    {
                        return null;
                    }

                    // Skips the 15 characters of the matched label, so position points at the
                    // first hex digit.
                    position = position + 15;
                    if ((fullName[position] == 'n') || (fullName[position] == 'N'))
                    {
                        return null;
                    }

                    string tokenText = fullName.Substring(position, 16);
                    long tokenValue = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
                    // On a little-endian machine GetBytes puts the low byte first, and reversing
                    // restores text order: 0123456789abcdef becomes 01 23 45 67 89 ab cd ef.
                    byte[] tokenBytes = System.BitConverter.GetBytes(tokenValue);
                    System.Array.Reverse(tokenBytes);
                    return tokenBytes;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Serializes decoding so that two callers never interleave their writes into the shared
        /// static buffers.
        /// </summary>
        internal static byte[] DecodeSynchronized(System.IO.Stream stream)
        {
            byte[] result;
            lock (SyncRoot)
            {
                result = DecodeStreamCore(97L, stream);
            }

            return result;
        }

        /// <summary>
        /// Falls back to an unlocked decode if taking the lock raises HostProtectionException. Any
        /// other exception reaches the caller.
        /// </summary>
        internal static byte[] DecodeResource(long seed, System.IO.Stream stream)
        {
            try
            {
                return DecodeSynchronized(stream);
            }
            catch (System.Security.HostProtectionException)
            {
                return DecodeStreamCore(97L, stream);
            }
        }

        internal static byte[] DecodeStreamCore(long seed, System.IO.Stream stream)
        {
            System.IO.Stream source = stream;
            System.IO.MemoryStream output = null;
            {
                // Discards the first three header bytes, which this method does not use.
                for (int i = 1; i < 4; i++)
                {
                    stream.ReadByte();
                }
            }

            // The flag byte is stored inverted. For example, 0xF5 becomes 0xFF0A after the
            // complement, which sets bit 2 (decrypt) and bit 8 (inflate). At end of stream
            // ReadByte returns -1, whose complement truncates to 0, so neither step runs.
            ushort flags = (ushort)stream.ReadByte();
            flags = (ushort)~flags;
            if ((flags & 2) != 0)
            {
                var des = new System.Security.Cryptography.DESCryptoServiceProvider();
                {
                    byte[] iv = new byte[8];
                    stream.Read(iv, 0, 8);
                    des.IV = iv;
                    byte[] key = new byte[8];
                    stream.Read(key, 0, 8);
                    bool keyIsEmpty = true;
                    {
                        foreach (byte keyByte in key)
                        {
                            if (keyByte != 0)
                            {
                                keyIsEmpty = false;
                                break;
                            }
                        }
                    }
                    // When the stored key bytes are all zero, the assembly's public key token is
                    // used as the DES key instead.
                    if (keyIsEmpty)
                    {
                        key = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                    }

                    des.Key = key;
                }

                // Rewinds the shared buffer so that this call's plaintext is written from offset
                // zero.
                DecryptBuffer.Position = 0;
                System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
                {
                    int inputBlockSize = decryptor.InputBlockSize;
                    {
                        byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                        {
                            byte[] inputBlock = new byte[decryptor.InputBlockSize];
                            {
                                int position = (int)stream.Position;
                                {
                                    // Feeds whole blocks while more than one block remains,
                                    // keeping the last chunk for TransformFinalBlock, which strips
                                    // the padding. Example: in a 100-byte stream with the header
                                    // ending at offset 20, nine 8-byte blocks pass through the
                                    // loop and the final 8 bytes go to TransformFinalBlock.
                                    while (position + inputBlockSize < stream.Length)
                                    {
                                        stream.Read(inputBlock, 0, inputBlockSize);
                                        int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                                        DecryptBuffer.Write(outputBlock, 0, written);
                                        position = position + inputBlockSize;
                                    }

                                    stream.Read(inputBlock, 0, (int)(stream.Length - position));
                                    {
                                        byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(stream.Length - position));
                                        DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                                        // Redirects the rest of the method to the plaintext, so
                                        // decompression reads decrypted bytes and the result comes
                                        // from this buffer instead of the raw stream.
                                        source = DecryptBuffer;
                                        source.Position = 0;
                                        output = DecryptBuffer;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            {
                if ((flags & 8) != 0)
                {
                    InflateBuffer.Position = 0;
                    System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress);
                    {
                        {
                            // Reads in 1000-byte chunks and stops at the first read that returns
                            // fewer bytes than requested, including zero.
                            int bufferSize = 1000;
                            byte[] buffer = new byte[bufferSize];
                            int bytesRead;
                            do
                            {
                                bytesRead = deflateStream.Read(buffer, 0, bufferSize);
                                if (bytesRead > 0)
                                {
                                    InflateBuffer.Write(buffer, 0, bytesRead);
                                }
                            }
                            while (bytesRead >= bufferSize);
                            output = InflateBuffer;
                        }
                    }
                }

                // output is set only when decryption or decompression ran. When the flag byte
                // selects neither step, the unread remainder of the original stream is copied out
                // unchanged.
                if (output != null)
                {
                    return output.ToArray();
                }
                else
                {
                    byte[] remaining = new byte[stream.Length - stream.Position];
                    {
                        stream.Read(remaining, 0, remaining.Length);
                        return remaining;
                    }
                }
            }
        }

        /// <summary>
        /// Guards the two buffers below, which every locked decode call shares.
        /// </summary>
        private static readonly object SyncRoot;
        /// <summary>
        /// Holds the plaintext from the DES step. It is reused across calls and read back as the
        /// input to decompression.
        /// </summary>
        private static readonly System.IO.MemoryStream DecryptBuffer;
        /// <summary>
        /// Holds the decompressed bytes and is reused across calls.
        /// </summary>
        private static readonly System.IO.MemoryStream InflateBuffer;
    }
}
