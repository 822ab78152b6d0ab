/*
 * A record is one type byte and a 4-byte big-endian body length, followed by the body: a
 * length-prefixed name, then a length-prefixed data block. ResourceFromData picks the subclass
 * from the first byte.
 */
using System;
using System.Drawing;

namespace OBMETRO.Resources
{
	public abstract class Resource
	{
		private string _name;
		private ResourceType _type;
	
		public ResourceType Type 
		{ 
			get { return _type; }
			set { _type=value; }
		}
		public string Name 
		{ 
			get { return _name; }
			set { _name=value; }
		}
		public abstract byte[] AsDataBlock { get;}

		public static Resource ResourceFromData(byte[] dataBlock)
		{
			// Types not matched below give null, and the file reader skips those records.
			ResourceType type = (ResourceType)dataBlock[0];
			switch (type)
			{
				case ResourceType.Image:
					return new ImageResource(dataBlock);
				case ResourceType.Data:
					return new DataResource(dataBlock);
				case ResourceType.Text:
					return new TextResource(dataBlock);
				case ResourceType.None:
					return new NullResource(dataBlock);
				default:
					return null;
			}
		}
		public override string ToString()
		{
 			return string.Format ("{0} ({1})", this.Name, this.Type);
		}
	}

	public class NullResource : Resource
	{
		public NullResource(byte[] dataBlock)
		{
			this.Type = ResourceType.None;
			// Skips the type byte and the four length bytes; the empty data block after the name
			// is never read.
			long pos = 5;
			Name = Helper.DecodeString(dataBlock, ref pos);
		}

		public override byte[] AsDataBlock
		{
			get
			{
				// For name "ab", the body is 00 02 61 62 then 00 00 00 00, which is 8 bytes, so
				// the header is the type byte then 00 00 00 08.
				byte[] body = Helper.ByteArrayCombine(Helper.EncodeString(this.Name), Helper.EncodeData(new byte[0]));
				byte[] hdr = new byte[5];
				hdr[0] = (byte)this.Type;
				hdr[1] = (byte)(body.Length >> 24);
				hdr[2] = (byte)(body.Length >> 16);
				hdr[3] = (byte)(body.Length >> 8);
				hdr[4] = (byte)(body.Length & 0xFF);
				return Helper.ByteArrayCombine(hdr, body);
			}
		}

	}

}
