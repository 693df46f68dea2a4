/*
 * Converts between arrays of 16-bit register words and 32-bit floats, 32-bit unsigned integers and
 * bit flags, letting callers choose the byte order inside a word and the word order inside a pair.
 * The read methods take two consecutive words per value, starting at a word offset. The write
 * methods take values starting at an element offset and always fill the result from index 0, two
 * words per value. With the same flags on the same host, WriteReal/ReadReal and WriteDInt/ReadDInt
 * round-trip, as do BitPack and BitUnpack for 16 bits. Every method is static and keeps no state,
 * and bytes go through BitConverter, so the default layout follows the host's byte order.
 */
using System;

namespace ShortBus
{

    public sealed class Conversion
    {
        /// <summary>
        /// Builds length floats from 2*length words starting at data[offset]: the word at offset+2i
        /// and the one after it make value i. With no flags, the first word's bytes come first in
        /// the four-byte buffer, so on a little-endian host the first word is the low half.
        /// byteswap swaps the two bytes inside each word, and wordswap puts the second word first.
        /// If fewer than 2*length words follow offset, IndexOutOfRangeException is thrown.
        /// </summary>
        public static float[] ReadReal(ushort length, ushort offset, ushort[] data, bool byteswap = false, bool wordswap = false)
        {
            var returnarray = new float[length];
            // The buffer is reused for every value, but exactly one of the four if blocks below
            // matches and it writes all four bytes, so no byte from the previous value survives.
            var bytearray = new byte[4];

            // length is widened to int, so length 0 makes the bound -1, the loop does not run, and
            // an empty array is returned.
            for (int i = 0; i <= (length - 1); i++)
            {
                var tmp = BitConverter.GetBytes(data[offset + i * 2]);
                var tmp1 = BitConverter.GetBytes(data[offset + (i * 2 + 1)]);

                if (!byteswap & !wordswap)
                {
                    bytearray[0] = tmp[0];
                    bytearray[1] = tmp[1];
                    bytearray[2] = tmp1[0];
                    bytearray[3] = tmp1[1];
                }
                if (byteswap & !wordswap)
                {
                    bytearray[0] = tmp[1];
                    bytearray[1] = tmp[0];
                    bytearray[2] = tmp1[1];
                    bytearray[3] = tmp1[0];
                }
                if (!byteswap & wordswap)
                {
                    bytearray[0] = tmp1[0];
                    bytearray[1] = tmp1[1];
                    bytearray[2] = tmp[0];
                    bytearray[3] = tmp[1];
                }
                if (byteswap & wordswap)
                {
                    bytearray[0] = tmp1[1];
                    bytearray[1] = tmp1[0];
                    bytearray[2] = tmp[1];
                    bytearray[3] = tmp[0];
                }

                returnarray[i] = BitConverter.ToSingle(bytearray, 0);
            }
            return returnarray;

        }        

        /// <summary>
        /// Inverse of ReadReal: splits data[offset] to data[offset+length-1] into two words each,
        /// and value w goes to result indices 2w and 2w+1 whatever offset is. Example: with no
        /// flags on a little-endian host, 1.0f has bytes 00 00 80 3F, giving the words 0x0000 then
        /// 0x3F80; with wordswap the order becomes 0x3F80, 0x0000.
        /// </summary>
        public static ushort[] WriteReal(ushort length, ushort offset, float[] data, bool byteswap = false, bool wordswap = false)
        {
            var returnarray = new ushort[length * 2];
            var outarray = new byte[2];
            var outarray1 = new byte[2];

            for (int w = 0; w <= (length - 1); w++)
            {
                var tmp = BitConverter.GetBytes(data[offset + w]);

                if (!byteswap & !wordswap)
                {
                    outarray[0] = tmp[0];
                    outarray[1] = tmp[1];
                    outarray1[0] = tmp[2];
                    outarray1[1] = tmp[3];
                }
                if (byteswap & !wordswap)
                {
                    outarray[0] = tmp[1];
                    outarray[1] = tmp[0];
                    outarray1[0] = tmp[3];
                    outarray1[1] = tmp[2];
                }
                if (!byteswap & wordswap)
                {
                    outarray[0] = tmp[2];
                    outarray[1] = tmp[3];
                    outarray1[0] = tmp[0];
                    outarray1[1] = tmp[1];
                }
                if (byteswap & wordswap)
                {
                    outarray[0] = tmp[3];
                    outarray[1] = tmp[2];
                    outarray1[0] = tmp[1];
                    outarray1[1] = tmp[0];
                }

                // Both halves are read back through BitConverter in host order, so ReadReal with
                // the same flags puts the four original bytes back in place.
                returnarray[w * 2] = BitConverter.ToUInt16(outarray, 0);
                returnarray[w * 2 + 1] = BitConverter.ToUInt16(outarray1, 0);
            }

            return returnarray;

        }

        /// <summary>
        /// Uses the same word pairing and flag handling as ReadReal, but the four bytes are read as
        /// a uint, so a pattern of all ones comes out as 4294967295, not -1.
        /// </summary>
        public static uint[] ReadDInt(ushort length, ushort offset, ushort[] data, bool byteswap = false, bool wordswap = false)
        {
            var returnarray = new uint[length];
            var bytearray = new byte[4];

            for (int y = 0; y <= (length - 1); y++)
            {
                var tmp = BitConverter.GetBytes(data[offset + y * 2]);
                var tmp1 = BitConverter.GetBytes(data[offset + (y * 2 + 1)]);

                if (!byteswap & !wordswap)
                {
                    bytearray[0] = tmp[0];
                    bytearray[1] = tmp[1];
                    bytearray[2] = tmp1[0];
                    bytearray[3] = tmp1[1];
                }
                if (byteswap & !wordswap)
                {
                    bytearray[0] = tmp[1];
                    bytearray[1] = tmp[0];
                    bytearray[2] = tmp1[1];
                    bytearray[3] = tmp1[0];
                }
                if (!byteswap & wordswap)
                {
                    bytearray[0] = tmp1[0];
                    bytearray[1] = tmp1[1];
                    bytearray[2] = tmp[0];
                    bytearray[3] = tmp[1];
                }
                if (byteswap & wordswap)
                {
                    bytearray[0] = tmp1[1];
                    bytearray[1] = tmp1[0];
                    bytearray[2] = tmp[1];
                    bytearray[3] = tmp[0];
                }

                returnarray[y] = BitConverter.ToUInt32(bytearray, 0);
            }
            return returnarray;

        }

        /// <summary>
        /// Mirror of WriteReal for uint values, with the same meaning for offset, the same output
        /// layout and the same flags, so it round-trips with ReadDInt. Example on a little-endian
        /// host: 0x12345678 gives the words 0x5678, 0x1234 with no flags, and 0x7856, 0x3412 with
        /// byteswap.
        /// </summary>
        public static ushort[] WriteDInt(ushort length, ushort offset, uint[] data, bool byteswap = false, bool wordswap = false)
        {
            var returnarray = new ushort[length * 2];
            var outarray = new byte[2];
            var outarray1 = new byte[2];

            for (int x = 0; x <= (length - 1); x++)
            {
                var tmp = BitConverter.GetBytes(data[offset + x]);

                if (!byteswap & !wordswap)
                {
                    outarray[0] = tmp[0];
                    outarray[1] = tmp[1];
                    outarray1[0] = tmp[2];
                    outarray1[1] = tmp[3];
                }
                if (byteswap & !wordswap)
                {
                    outarray[0] = tmp[1];
                    outarray[1] = tmp[0];
                    outarray1[0] = tmp[3];
                    outarray1[1] = tmp[2];
                }
                if (!byteswap & wordswap)
                {
                    outarray[0] = tmp[2];
                    outarray[1] = tmp[3];
                    outarray1[0] = tmp[0];
                    outarray1[1] = tmp[1];
                }
                if (byteswap & wordswap)
                {
                    outarray[0] = tmp[3];
                    outarray[1] = tmp[2];
                    outarray1[0] = tmp[1];
                    outarray1[1] = tmp[0];
                }

                returnarray[x * 2] = BitConverter.ToUInt16(outarray, 0);
                returnarray[x * 2 + 1] = BitConverter.ToUInt16(outarray1, 0);
            }

            return returnarray;
        }

        /// <summary>
        /// Packs up to 16 flags, data[offset] to data[offset+length-1], into one word. With no
        /// flags, element k becomes bit k. byteswap sends the first eight elements to the high byte
        /// and the rest to the low byte. orderswap reverses bit order within each byte, so element
        /// 0 becomes bit 7 (0x80) and element 8 becomes bit 15. Both together reverse all 16,
        /// putting element 0 at bit 15 (0x8000). Positions at or past length stay zero, and length
        /// 0 returns 0.
        /// </summary>
        public static ushort BitPack(ushort offset, bool[] data, ushort length = 16, bool byteswap = false, bool orderswap = false)
        {
            ushort returnvalue = 0;

            var lowerarray = new bool[8];
            var higherarray = new bool[8];
            // A length of 8 or more fills the whole low byte and part or all of the high byte; a
            // shorter length fills only part of the low byte and leaves the high byte clear.
            if (length >= 8)
            {
                for (int y = 0; y <= 7; y++)
                {
                    lowerarray[y] = data[offset + y];
                }
                // higherarray has eight slots, so a length above 16 indexes past it and throws.
                for (int x = 8; x <= (length - 1); x++)
                {
                    higherarray[x - 8] = data[offset + x];
                }
                if (length < 16)
                {
                    for (int z = length; z <= 15; z++)
                    {
                        higherarray[z - 8] = false;
                    }
                }
            }
            else
            {
                for (int q = 0; q <= (length - 1); q++)
                {
                    lowerarray[q] = data[offset + q];
                }
                for (int w = length; w <= 7; w++)
                {
                    lowerarray[w] = false;
                }
                for (int r = 8; r <= 15; r++)
                {
                    higherarray[r - 8] = false;
                }
            }

            // This loop sets bits 0 to 7 of the result and the next loop sets bits 8 to 15. Each
            // bit is added at most once, so the sum of powers of two acts as a bitwise OR and
            // cannot exceed 65535.
            for (int t = 0; t <= 7; t++)
            {
                if (!byteswap & !orderswap)
                {
                    if (lowerarray[t])
                    {
                        returnvalue += (ushort)(Math.Pow(2, t));
                    }
                }
                if (byteswap & !orderswap)
                {
                    if (higherarray[t])
                    {
                        returnvalue += (ushort)(Math.Pow(2, t));
                    }
                }
                if (!byteswap & orderswap)
                {
                    if (lowerarray[t])
                    {
                        returnvalue += (ushort)(Math.Pow(2, 7 - t));
                    }
                }
                if (byteswap & orderswap)
                {
                    if (higherarray[t])
                    {
                        returnvalue += (ushort)(Math.Pow(2, 7 - t));
                    }
                }
            }

            for (int tt = 8; tt <= 15; tt++)
            {
                if (!byteswap & !orderswap)
                {
                    if (higherarray[tt - 8])
                    {
                        returnvalue += (ushort)(Math.Pow(2, tt));
                    }
                }
                if (byteswap & !orderswap)
                {
                    if (lowerarray[tt - 8])
                    {
                        returnvalue += (ushort)(Math.Pow(2, tt));
                    }
                }
                if (!byteswap & orderswap)
                {
                    if (higherarray[tt - 8])
                    {
                        // tt + (7 - (tt - 8) * 2) equals 23 - tt, so element 8 lands on bit 15 and
                        // element 15 on bit 8.
                        returnvalue += (ushort)(Math.Pow(2, tt + (7 - (tt - 8) * 2)));
                    }
                }
                if (byteswap & orderswap)
                {
                    if (lowerarray[tt - 8])
                    {
                        returnvalue += (ushort)(Math.Pow(2, tt + (7 - (tt - 8) * 2)));
                    }
                }
            }


            return returnvalue;
        }

        /// <summary>
        /// Inverse of BitPack for a full word: it always returns 16 flags, and with the same flags
        /// it gives back the 16 elements that were packed. The four flag combinations are spread
        /// over three loops, and each combination writes all 16 entries across them. Example:
        /// 0x0001 unpacks to element 0 with no flags, element 8 with byteswap, element 7 with
        /// orderswap and element 15 with both.
        /// </summary>
        public static bool[] BitUnpack(ushort data, bool byteswap = false, bool orderswap = false)
        {
            var output = new bool[16];

            for (int y = 0; y <= 15; y++)
            {
                if (!byteswap & !orderswap)
                {
                    output[y] = (data & (ushort)(Math.Pow(2, y))) == (ushort)(Math.Pow(2, y));
                }

                if (byteswap & orderswap)
                {
                    output[15 - y] = (data & (ushort)(Math.Pow(2, y))) == (ushort)(Math.Pow(2, y));
                }
            }

            // Only the byteswap-only and orderswap-only cases are handled here and in the next
            // loop; each loop covers one byte of the input.
            for (int x = 0; x <= 7; x++)
            {
                if (byteswap & !orderswap)
                {
                    output[x + 8] = (data & (ushort)(Math.Pow(2, x))) == (ushort)(Math.Pow(2, x));
                }

                if (!byteswap & orderswap)
                {
                    output[7 - x] = (data & (ushort)(Math.Pow(2, x))) == (ushort)(Math.Pow(2, x));
                }
            }

            for (int z = 8; z <= 15; z++)
            {
                if (byteswap & !orderswap)
                {
                    output[z - 8] = (data & (ushort)(Math.Pow(2, z))) == (ushort)(Math.Pow(2, z));
                }

                if (!byteswap & orderswap)
                {
                    // z + (7 - (z - 8) * 2) equals 23 - z, so bit 15 goes to element 8 and bit 8
                    // to element 15.
                    output[z + (7 - (z - 8) * 2)] = (data & (ushort)(Math.Pow(2, z))) == (ushort)(Math.Pow(2, z));
                }
            }

            return output;
        }

        /// <summary>
        /// Reads only data[0] to data[length-1], with no offset: a nonzero word gives true and zero
        /// gives false, so 0x0002 also reads as true.
        /// </summary>
        public static bool[] IntToBool(ushort length, ushort[] data)
        {
            var outvalues = new bool[length];

            for (int t = 0; t <= (length - 1); t++)
            {
                outvalues[t] = data[t] > 0;
            }

            return outvalues;
        }

        /// <summary>
        /// Turns each of the first length flags into 1 or 0, so IntToBool on the result gives the
        /// same flags back.
        /// </summary>
        public static ushort[] BoolToInt(ushort length, bool[] data)
        {
            var outvalues = new ushort[length];

            for (int y = 0; y <= (length - 1); y++)
            {
                outvalues[y] = data[y] ? (ushort)1 : (ushort)0;
            }
            return outvalues;
        }
    }
}
