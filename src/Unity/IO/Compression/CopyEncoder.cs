/*
 * Writes one stored deflate block. It writes a 3-bit header carrying the final flag, pads to a
 * byte boundary, then writes LEN and its complement, followed by raw bytes copied from the input.
 * The input is consumed by the amount copied. Null input yields an empty block.
 */
using System;

namespace Unity.IO.Compression
{
    /**
     * Copy encoder block
     *
     *      3 bits:  header
     *      5 bits:  (zero padding to byte boundary)
     *      16 bits: LEN
     *      16 bits: ~LEN
     *      [0..LEN-1]: uncompressed data
     */
    internal class CopyEncoder
    {
        private const Int32 PaddingSize = 5;  // 3 bits header + padding to next byte (1..8bits)

        private const Int32 MaxUncompressedBlockSize = 65536;

        public CopyEncoder()
        {
        }

        public void GetBlock(DeflateInput input, OutputBuffer output, Boolean isFinal)
        {
            Int32 num = 0;
            if (input != null)
            {
                // Limits the copy to what the output can hold after reserving room for the header
                // and length fields. The copy is then capped at 65531, so 70000 waiting bytes with
                // ample space give 65531.
                num = Math.Min(input.Count, output.FreeBytes - 5 - output.BitsInBuffer);
                if (num > 65531)
                {
                    num = 65531;
                }
            }

            if (isFinal)
            {
                output.WriteBits(3, 1U);
            }
            else
            {
                output.WriteBits(3, 0U);
            }

            // The header leaves the output mid-byte, and LEN must start on a byte boundary.
            output.FlushBits();
            WriteLenNLen((UInt16)num, output);
            if (input != null && num > 0)
            {
                output.WriteBytes(input.Buffer, input.StartIndex, num);
                // Advances the input so the next call resumes after the copied bytes.
                input.ConsumeBytes(num);
            }
        }

        private void WriteLenNLen(UInt16 len, OutputBuffer output)
        {
            output.WriteUInt16(len);
            // NLEN is the one's complement of LEN, so 5 (0x0005) becomes 0xFFFA.
            UInt16 val = (UInt16)~len;
            output.WriteUInt16(val);
        }
    }
}
