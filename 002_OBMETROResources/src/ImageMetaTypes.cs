/*
 * Turns GDI+ PropertyItem records into typed metadata objects. ImageMetaFromPropertyItem picks a
 * subclass by the item's type code. Each subclass decodes the raw little-endian Value bytes into
 * its own list in its constructor, while the base class stores the tag id and type code. ToString
 * on each subclass shows the values as hex or as comma-separated numbers, and Rational and
 * SRational keep numerator and denominator pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Imaging;

namespace OBMETRO.Resources
{
	/// <summary>
	/// Values follow the GDI+ property type codes. The factory maps eight of them to subclasses;
	/// TypeNotUsed and TypeUndefined have no subclass.
	/// </summary>
	public enum ImageMetaType : int
	{
		TypeBytes = 1,
		TypeASCII = 2,
		TypeShorts = 3,
		TypeLongs = 4,
		TypeRationals = 5,
		TypeDataBytes = 6,
		TypeSLongs = 9,
		TypeNotUsed = 8,
		TypeUndefined = 7,
		TypeSRationals = 10,
	}

	public class ImageMeta
	{
		#region Variables

		private int _id;
		#endregion

		/// <summary>
		/// Stays TypeUndefined unless a subclass constructor sets it, which every subclass here
		/// does first.
		/// </summary>
		private ImageMetaType _type = ImageMetaType.TypeUndefined;


		#region Properties

		public ImageMeta()
		{
		}

		public int ID { get { return _id; } }

		public ImageMetaType Type { get { return _type; } }

		public string TagName
		{
			get
			{
				// For an id not named in MetaTag, ToString gives its decimal digits. A name
				// starting with PropertyTag loses those 11 characters.
				string propText = ((MetaTag)_id).ToString();
				if (!string.IsNullOrEmpty(propText) && propText.StartsWith("PropertyTag"))
				{
					return propText.Substring(11);
				}
				return propText;
			}
		}
		#endregion

		internal void SetID(int id)
		{
			_id = id;
		}

		internal void SetType(ImageMetaType type)
		{
			_type = type;
		}


		#region Factory

		public static ImageMeta ImageMetaFromPropertyItem(System.Drawing.Imaging.PropertyItem propItem)
		{
			ImageMeta meta = new ImageMeta();
			// propItem.Type is a short code. Codes outside the switch, such as 7 or 8, leave the
			// plain ImageMeta created above, with type TypeUndefined.
			ImageMetaType type = (ImageMetaType)propItem.Type;
			switch (type)
			{
				case ImageMetaType.TypeASCII:
					meta = new ImageMetaText(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeBytes:
					meta = new ImageMetaBytes(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeDataBytes:
					meta = new ImageMetaDataBytes(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeLongs:
					meta = new ImageMetaUInt32s(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeRationals:
					meta = new ImageMetaRationals(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeShorts:
					meta = new ImageMetaUInt16s(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeSLongs:
					meta = new ImageMetaInt32s(propItem.Value, propItem.Len);
					break;
				case ImageMetaType.TypeSRationals:
					meta = new ImageMetaSRationals(propItem.Value, propItem.Len);
					break;
			}
			// The id is set after the switch so that it goes on whichever object the switch chose.
			meta.SetID(propItem.Id);
			return meta;
		}

		#endregion
		/// <summary>
		/// Through an ImageMeta reference this is always null. Subclasses declare their own Value,
		/// which hides this one and is seen only through the subclass type.
		/// </summary>
		public object Value { get { return null; } }
	}

	public class ImageMetaText : ImageMeta
	{
		private string _text;

		public ImageMetaText(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeASCII);
			// Decodes exactly length bytes from the start of data; bytes above 127 become '?'.
			_text = new System.Text.ASCIIEncoding().GetString(data, 0, length);
		}

		public string Text { get { return _text; } }

		public override string ToString()
		{
			return Text;
		}
	}

	public class ImageMetaBytes : ImageMeta
	{
		private byte[] _data;

		public ImageMetaBytes(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeBytes);
			// Keeps the caller's array itself, so Value and ToString show any later change made to
			// it.
			_data = data;
		}
		public byte[] Value { get { return _data; } }

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (byte b in _data)
			{
				// Each byte gives two hex digits, so 10 becomes 0A and 255 becomes FF.
				sb.Append(b.ToString("X").PadLeft(2, '0'));
			}
			return sb.ToString();
		}

	}

	public class ImageMetaDataBytes : ImageMeta
	{
		private byte[] _data;
		public ImageMetaDataBytes(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeDataBytes);
			_data = data;
		}
		public byte[] Value { get { return _data; } }

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (byte b in _data)
			{
				sb.Append(b.ToString("X").PadLeft(2, '0'));
			}
			return sb.ToString();
		}

	}

	public class ImageMetaUInt32s : ImageMeta
	{
		/// <summary>
		/// Filled once by the constructor. Value returns a new array each time, so changing that
		/// array leaves this list as it was.
		/// </summary>
		private List<uint> _data = new List<uint>();
		/// <summary>
		/// Reads little-endian 32-bit words, as GDI+ holds them, for example bytes 02 01 00 00 give
		/// 258. A length that is not a multiple of 4 reads past the last full word and throws
		/// IndexOutOfRangeException.
		/// </summary>
		public ImageMetaUInt32s(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeLongs);
			for (int i = 0; i < length; i += 4)
			{
				uint val = (uint)((data[i + 3] << 24) + (data[i + 2] << 16) + (data[i + 1] << 8) + (data[i] & 0xFF));
				_data.Add(val);
			}
		}

		public uint[] Value { get { return _data.ToArray(); } }

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (uint num in _data)
			{
				sb.Append(num.ToString() + ",");
			}
			// Drops the trailing comma: values 1 and 2 give 1,2. With no values, Length - 1 is -1
			// and the call throws ArgumentOutOfRangeException.
			return sb.ToString(0, sb.Length - 1);
		}
	}

	public class ImageMetaRationals : ImageMeta
	{
		private List<Rational> _data = new List<Rational>();

		/// <summary>
		/// Each value takes 8 bytes, a little-endian numerator followed by a little-endian
		/// denominator, as GDI+ holds them.
		/// </summary>
		public ImageMetaRationals(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeRationals);
			for (int i = 0; i < length; i += 8)
			{
				uint numerator = (uint)((data[i + 3] << 24) + (data[i + 2] << 16) + (data[i + 1] << 8) + (data[i] & 0xFF));
				// Bytes 48 00 00 00 01 00 00 00 give numerator 72 and denominator 1.
				uint denominator = (uint)((data[i + 7] << 24) + (data[i + 6] << 16) + (data[i + 5] << 8) + (data[i + 4] & 0xFF));
				_data.Add(new Rational(numerator, denominator));
			}
		}

		public Rational[] Value { get { return _data.ToArray(); } }

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (Rational num in _data)
			{
				sb.Append(num.ToString() + ",");
			}
			return sb.ToString(0, sb.Length - 1);
		}

	}

	public class ImageMetaSRationals : ImageMeta
	{
		private List<SRational> _data = new List<SRational>();

		public ImageMetaSRationals(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeSRationals);
			for (int i = 0; i < length; i += 8)
			{
				// Bytes are read as little-endian, as GDI+ holds them. The shift of the last byte into
				// the top bits yields the sign, so FF FF FF FF gives -1.
				int numerator = (data[i + 3] << 24) + (data[i + 2] << 16) + (data[i + 1] << 8) + (data[i] & 0xFF);
				int denominator = (data[i + 7] << 24) + (data[i + 6] << 16) + (data[i + 5] << 8) + (data[i + 4] & 0xFF);
				_data.Add(new SRational(numerator, denominator));
			}
		}

		public SRational[] Value { get { return _data.ToArray(); } }


		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (SRational num in _data)
			{
				sb.Append(num.ToString() + ",");
			}
			return sb.ToString(0, sb.Length - 1);
		}

	}

	public class ImageMetaInt32s : ImageMeta
	{
		private List<Int32> _data = new List<Int32>();

		public ImageMetaInt32s(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeSLongs);
			for (int i = 0; i < length; i += 4)
			{
				// The top byte shifted left by 24 sets the sign, so bytes 00 00 00 80 give
				// int.MinValue.
				Int32 val = (data[i + 3] << 24) + (data[i + 2] << 16) + (data[i + 1] << 8) + (data[i] & 0xFF);
				_data.Add(val);
			}
		}

		public Int32[] Value { get { return _data.ToArray(); } }

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (Int32 num in _data)
			{
				sb.Append(num.ToString() + ",");
			}
			return sb.ToString(0, sb.Length - 1);
		}

	}

	public class ImageMetaUInt16s : ImageMeta
	{
		private List<UInt16> _data = new List<UInt16>();

		public ImageMetaUInt16s(byte[] data, int length)
		{
			SetType(ImageMetaType.TypeShorts);
			for (int i = 0; i < length; i += 2)
			{
				// Two bytes per value, low byte first: 01 02 gives 513.
				UInt16 val = (UInt16)((data[i + 1] << 8) + (data[i] & 0xFF));
				_data.Add(val);
			}
		}

		public UInt16[] Value { get { return _data.ToArray(); } }


		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (UInt16 num in _data)
			{
				sb.Append(num.ToString() + ",");
			}
			return sb.ToString(0, sb.Length - 1);
		}

	}

	/// <summary>
	/// Keeps the unsigned pair as read. No division is done here, so a zero denominator is kept as
	/// it is.
	/// </summary>
	public class Rational
	{
		#region Variables
		private uint _numerator;
		private uint _denominator;
		#endregion

		#region Properties
		public Rational(uint numerator, uint denominator)
		{
			_numerator = numerator;
			_denominator = denominator;
		}
		public uint Numerator { get { return _numerator; } }

		public uint Denominator { get { return _denominator; } }

		public override string ToString()
		{
			// Prints as [numerator.denominator], so 72 over 1 gives [72.1].
			return string.Format("[{0}.{1}]", this.Numerator, this.Denominator);
		}
		#endregion
	}

	/// <summary>
	/// Signed counterpart of Rational, filled by ImageMetaSRationals.
	/// </summary>
	public class SRational
	{
		#region Variables
		private int _numerator;
		private int _denominator;
		#endregion

		#region Properties
		public SRational(int numerator, int denominator)
		{
			_numerator = numerator;
			_denominator = denominator;
		}

		public int Numerator { get { return _numerator; } }
		public int Denominator { get { return _denominator; } }

		public override string ToString()
		{
			return string.Format("[{0}.{1}]", this.Numerator, this.Denominator);
		}
		#endregion
	}

}
