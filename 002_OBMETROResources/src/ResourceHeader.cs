/*
 * Holds the file's leading header: an ASCII tag stored as a two-byte-length string, then major and
 * minor version bytes.
 */
namespace OBMETRO.Resources
{
	class ResourceHeader
	{
		private string _text;
		private byte _verMaj;
		private byte _verMin;

		public ResourceHeader(byte[] dataBlock)
		{
			// The last two bytes are the versions; only the bytes before them are parsed as the
			// string.
			byte[] textBuf = Helper.ByteSubArray(dataBlock, 0, dataBlock.Length - 2);

			long pos = 0;

			_text = Helper.DecodeString(textBuf, ref pos);
			MajorVersion = dataBlock[dataBlock.Length - 2];
			MinorVersion = dataBlock[dataBlock.Length - 1];
		}

		public ResourceHeader()
		{
			_text = "RPLR";
			_verMaj = 1;
			_verMin = 0;
		}

		public string Text { get { return _text; } }

		public byte MajorVersion
		{
			get { return _verMaj; }
			set { _verMaj = value; }
		}
		public byte MinorVersion
		{
			get { return _verMin; }
			set { _verMin = value; }
		}
		public byte[] AsDataBlock
		{
			get
			{
				// The default header encodes as 00 04, the four tag characters, then 01 00. That
				// is 8 bytes, the two-byte length plus 4 that ResourceFile reads.
				byte[] buf = Helper.EncodeString(this.Text);
				byte[] verBuf = new byte[2];
				verBuf[0] = this.MajorVersion;
				verBuf[1] = this.MinorVersion;
				return Helper.ByteArrayCombine(buf, verBuf);
			}
		}

	}
}
