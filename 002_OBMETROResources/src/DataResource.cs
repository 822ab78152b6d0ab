using System;

namespace OBMETRO.Resources
{
    /// <summary>
    /// Represents a non-standard resource.
    /// </summary>
    public class DataResource : Resource
    {
        /// <summary>
        /// Stays null until the block constructor decodes it or the Data setter assigns it.
        /// AsDataBlock passes it to EncodeData as it stands.
        /// </summary>
        private byte[] _data;

        /// <summary>
        /// Reads and creates a new DataResource from a data block
        /// </summary>
        /// <param name="dataBlock"></param>
        public DataResource(byte[] dataBlock)
        {
            //____________________Type
            //| Name Length                    
            //| | Name                         HEAD (5 Bytes)
            //|_____________
            //| Data Length    
            //| | Embedded Data     Body (Variable bytes)
            //|_____________ 

            Type = ResourceType.Data;            
            // Starts past the 5-byte head (type byte plus four-byte body length), which is not
            // read here. The name comes before the data, the same order AsDataBlock writes them.
            long offset = 5;
            Name = Helper.DecodeString(dataBlock,ref offset);            
            _data = Helper.DecodeData(dataBlock, ref offset);       
        }

        /// <summary>
        /// Creates a new Data resource, set the Data and Name
        /// </summary>
        public DataResource()
        {
            Type = ResourceType.Data;
        }

        /// <summary>
        /// Data held in this resource
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// The embedded data, resource name and type encoded in a series of bytes for storage
        /// in a Resource Package
        /// </summary>
        public override byte[] AsDataBlock
        {
            get
            {
                //When encoding and decoding what is vital is that the number and size of these blocks
                //remain consistent
                //____________________Type
                //| Name Length                    
                //| | Name                         HEAD (5 Bytes)
                //|_____________
                //| Data Length    
                //| | Embedded Data     Body (Variable bytes)
                //|_____________ 

                byte[] body = Helper.ByteArrayCombine(Helper.EncodeString(Name),
                                                      Helper.EncodeData(Data));
                // The head is the type byte followed by the body length, most significant byte
                // first. For a 300-byte body the head is Type, 0x00, 0x00, 0x01, 0x2C. Each cast
                // keeps only the low 8 bits of the shifted value.
                byte[] head = new byte[5]
                                {
                                    (byte) Type,
                                    (byte) (body.Length >> 24),
                                    (byte) (body.Length >> 16),
                                    (byte) (body.Length >> 8),
                                    (byte) (body.Length) //<-Fills in LSB
                                };
                // The head must come first, because the block constructor skips exactly these 5
                // bytes.
                return Helper.ByteArrayCombine(head,body);
            }
        }
    }
}
