namespace OBMETRO.Resources
{
    /// <summary>
    /// Represents a text resource
    /// </summary>
    public class TextResource : Resource
    {        
        /// <summary>
        /// Stays null until the block constructor decodes it or the Text setter assigns it.
        /// </summary>
        private string _text;
        
        /// <summary>
        /// Reads and creates a new TextResource from a data block
        /// </summary>
        /// <param name="dataBlock"></param>
        public TextResource(byte[] dataBlock)
        {
            //____________________Type
            //| Name Length                    
            //| | Name                         HEAD (5 Bytes)
            //|_____________
            //| Data Length    
            //| | Embedded Data     Body (Variable bytes)
            //|_____________ 
           
            Type = ResourceType.Text;
            // Skips the 5-byte head (type byte and four-byte body length).
            long offset = 5;
            // The name is decoded first, then the text with the same string encoding. This order
            // must match AsDataBlock.
            Name = Helper.DecodeString(dataBlock,ref offset);            
            _text = Helper.DecodeString(dataBlock, ref offset);      
        }

        /// <summary>
        /// Creates a new Text resource, set the Text and Name
        /// </summary>
        public TextResource()
        {
            // Name and Text are left unset here and must be assigned before AsDataBlock is read.
            Type = ResourceType.Text;
        }

        /// <summary>
        /// Gets/Sets text held in this resource
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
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
                //| Body Length    
                //| | Embedded Data     Body (Variable bytes)
                //|_____________                 

                byte[] body = Helper.ByteArrayCombine(Helper.EncodeString(Name), 
                                                      Helper.EncodeString(Text));
                // The body length is written most significant byte first. For a 70-byte body the
                // head is Type, 0x00, 0x00, 0x00, 0x46.
                byte[] head = new byte[5]
                                {
                                    (byte) Type,
                                    (byte) (body.Length >> 24),
                                    (byte) (body.Length >> 16),
                                    (byte) (body.Length >> 8),
                                    (byte) (body.Length) //<-Fills in LSB
                                };
                // The head goes before the body, since readers skip a fixed 5 bytes to reach the
                // name.
                return Helper.ByteArrayCombine(head, body);
            }
        }
    }
}
