/*
 * Byte-level helpers for the resource format: blocks carry a 4-byte big-endian length prefix, and
 * strings carry a 2-byte prefix followed by ASCII bytes. Encoders build new arrays with the prefix
 * in front. Decoders read at a position held by the caller and advance it past what they read, so
 * reads must follow the order in which the blocks were written.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

namespace OBMETRO.Resources
{
	class Helper
	{
		private static ASCIIEncoding _ae = new ASCIIEncoding();

		/// <summary>
		/// For 300 bytes the prefix is 00 00 01 2C and the data follows, 304 bytes in all.
		/// </summary>
		internal static byte[] EncodeData(byte[] data)
		{
			byte[] output = new byte[data.Length + 4];
			output[0] = (byte)(data.Length >> 24);
			output[1] = (byte)(data.Length >> 16);
			output[2] = (byte)(data.Length >> 8);
			output[3] = (byte)(data.Length & 0xFF);
			Array.Copy(data, 0, output, 4, data.Length);
			return output;
		}

		internal static byte[] DecodeData(byte[] data, ref long pos)
		{
			int len = (data[pos] << 24) + (data[pos + 1] << 16) + (data[pos + 2] << 8) + (data[pos + 3]);
			pos += 4;
			// If the length runs past the end, ByteSubArray gives an empty array, but pos still
			// moves forward by len.
			byte[] output = ByteSubArray(data, (int)pos, len);
			pos += len;
			return output;
		}

		internal static byte[] EncodeString(string str)
		{
			byte[] header = new byte[2];
			// The two header bytes hold the character count, 0 to 65535. ASCII gives one byte per
			// character, so this count equals the byte count.
			header[0] = (byte)(str.Length >> 8);
			header[1] = (byte)(str.Length % 256);

			return ByteArrayCombine(header, _ae.GetBytes(str));
		}

		internal static string DecodeString(byte[] data, ref long pos)
		{
			int len = (data[pos] << 8) + (data[pos + 1]);
			pos += 2;
			string str = _ae.GetString(data, (int)pos, len);
			pos += len;
			return str;
		}

		internal static byte[] ByteArrayCombine(byte[] b1, byte[] b2)
		{
			byte[] res = new byte[b1.Length + b2.Length];
			Array.Copy(b1, 0, res, 0, b1.Length);
			Array.Copy(b2, 0, res, b1.Length, b2.Length);
			return res;
		}

		internal static byte[] ByteSubArray(byte[] a1, int start, int length)
		{
			if (start < 0 || length < 0 || start > a1.Length - length)
			{
				return new byte[0];
			}
			try
			{
				byte[] res = new byte[length];
				for (int i = 0; i < length; i++)
				{
					res[i] = a1[i + start];
				}
				return res;
			}
			catch (ArithmeticException)
			{
				return new byte[0];
			}
		}
		internal static byte[] ByteSubArray(byte[] a1, int start)
		{
			int length = a1.Length - start;
			byte[] res = new byte[length];
			for (int i = 0; i < length; i++)
			{
				res[i] = a1[start + i];
			}
			return res;
		}

		internal static Image StripTagsFromImage(Image srcImage)
		{
			return new Bitmap(srcImage);
		}

	}
}
