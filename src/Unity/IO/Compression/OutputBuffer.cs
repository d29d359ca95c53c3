using System;

namespace Unity.IO.Compression
{
	/// <summary>
	/// Writes into a caller's byte array. Bits are packed least significant first, as deflate
	/// requires, and multi-byte values are little-endian.
	/// </summary>
	internal class OutputBuffer
	{
		private byte[] byteBuffer;
		private int pos;
		private uint bitBuf;
		private int bitCount;

		public OutputBuffer(byte[] output)
		{
			byteBuffer = output;
		}

		public int BytesWritten
		{
			get { return pos; }
		}

		public int FreeBytes
		{
			get { return byteBuffer.Length - pos; }
		}

		/// <summary>
		/// Bytes needed to flush the bits still held, counted generously: 0 to 7 bits give 1.
		/// </summary>
		public int BitsInBuffer
		{
			get { return (bitCount / 8) + 1; }
		}

		public void WriteBits(int n, uint bits)
		{
			bitBuf |= bits << bitCount;
			bitCount += n;
			if (bitCount >= 16)
			{
				byteBuffer[pos++] = (byte)bitBuf;
				byteBuffer[pos++] = (byte)(bitBuf >> 8);
				bitCount -= 16;
				bitBuf >>= 16;
			}
		}

		public void FlushBits()
		{
			while (bitCount >= 8)
			{
				byteBuffer[pos++] = (byte)bitBuf;
				bitCount -= 8;
				bitBuf >>= 8;
			}

			if (bitCount > 0)
			{
				byteBuffer[pos++] = (byte)bitBuf;
				bitBuf = 0;
				bitCount = 0;
			}
		}

		public void WriteUInt16(ushort value)
		{
			byteBuffer[pos++] = (byte)value;
			byteBuffer[pos++] = (byte)(value >> 8);
		}

		public void WriteBytes(byte[] byteArray, int offset, int count)
		{
			FlushBits();
			Array.Copy(byteArray, offset, byteBuffer, pos, count);
			pos += count;
		}
	}
}
