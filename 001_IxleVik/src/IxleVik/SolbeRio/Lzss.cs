/*
 * Expands LZSS-compressed data into a buffer of a given size; CampaignBytes.Expand in the campaign
 * reader calls it. Decompress allocates the output and runs LZSS_Expand, which reads flag bytes
 * whose bits, lowest first, choose between a literal byte and a two-byte back-reference. The
 * back-reference points into a window whose indices are masked to 4096 positions.
 */
using System.Windows.Forms;
using BMSUtils;

namespace IxleVik.SolbeRio
{
    public class Lzss
    {
        /// <summary>
        /// Output past what LZSS_Expand writes stays zero, since expansion stops early on short
        /// input.
        /// </summary>
        public static byte[] Decompress(byte[] compressed, int size)
        {
            byte[] array = new byte[size];
            LZSS_Expand(compressed, array, size);
            return array;
        }

        /// <summary>
        /// Returns the input position reached, less one. length counts the output bytes still
        /// wanted and is clipped to the output's size.
        /// </summary>
        public static int LZSS_Expand(byte[] input, byte[] output, int length)
        {
            if (length > output.Length)
            {
                length = output.Length;
            }

            if (input.Length == 0)
            {
                return 0;
            }

            int mask = 1;
            int inPos = 1;
            // A set bit means a literal and a clear bit means a reference; mask walks from 1 to
            // 128, and at 256 the next input byte becomes the flag byte.
            byte flags = input[0];
            int outPos = 0;
            byte[] window = new byte[53260];
            // Window writes start at position 1 and wrap with & 4095.
            int windowPos = 1;
            while (length > 0)
            {
                int flagsReloaded = 0;
                if (mask == 256)
                {
                    if (inPos >= input.Length)
                    {
                        return inPos - 1;
                    }

                    mask = 1;
                    flags = input[inPos];
                    flagsReloaded = 1;
                }

                int nextMask = mask * 2;
                if ((nextMask >> 1 & flags) != 0)
                {
                    if (flagsReloaded == 1)
                    {
                        inPos++;
                    }

                    if (inPos >= input.Length)
                    {
                        return inPos - 1;
                    }

                    byte literal = input[inPos];
                    length--;
                    window[windowPos] = literal;
                    output[outPos++] = literal;
                    inPos++;
                    windowPos = windowPos + 1 & 4095;
                }
                else
                {
                    if (flagsReloaded == 1)
                    {
                        inPos++;
                    }

                    if (inPos + 1 >= input.Length)
                    {
                        return inPos - 1;
                    }

                    // The low nibble of the first byte and the whole second byte form a 12-bit
                    // window position, and the high nibble plus one is count. Example: 0x31, 0x05
                    // gives position 261 and count 4, and the loop below copies 5 bytes.
                    int offset = ((input[inPos] & 0xF) << 8) | input[inPos + 1];
                    int count = (input[inPos] >> 4) + 1;
                    inPos += 2;
                    // A reference is expanded only while more than count bytes are still wanted;
                    // otherwise expansion stops here.
                    if (count >= length)
                    {
                        return inPos - 1;
                    }

                    length -= count + 1;
                    if (count >= 0)
                    {
                        // relative + outPos starts at offset and rises by one per byte, so the
                        // copy reads successive window positions and can reread bytes it has just
                        // written.
                        int relative = offset - outPos;
                        int remaining = count + 1;
                        do
                        {
                            byte copied = window[relative + outPos & 4095];
                            window[windowPos] = copied;
                            output[outPos++] = copied;
                            windowPos = windowPos + 1 & 4095;
                            remaining--;
                        } while (remaining > 0);
                    }
                }

                mask = nextMask;
            }

            return inPos - 1;
        }
    }
}
