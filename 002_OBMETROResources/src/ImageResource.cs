using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OBMETRO.Resources
{
    /// <summary>
    /// Represents an Image resource
    /// </summary>
    public class ImageResource : Resource
    {
        /// <summary>
        /// Data held in this resource
        /// </summary>
        private Image _image;        

        /// <summary>
        /// Reads and creates a new ImageResource from a data block
        /// </summary>
        /// <param name="dataBlock"></param>
        public ImageResource(byte[] dataBlock)
        {
            //____________________Type
            //| Name Length                    
            //| | Name                         HEAD (5 Bytes)
            //|_____________
            //| Data Length    
            //| | Embedded Data     Body (Variable bytes)
            //|_____________ 
           
            Type = ResourceType.Image;                        
            // Skips the 5-byte head (type and body length). The name is decoded before the picture
            // bytes, matching the order AsDataBlock writes them.
            long offset = 5;
            Name = Helper.DecodeString(dataBlock, ref offset);
            // When the block came from AsDataBlock, these bytes are a JPEG file.
            var embdData = Helper.DecodeData(dataBlock, ref offset);
            //Need to reconstruct the embedded stream of bytes back into
            //an Image object
            Bitmap image = null;
            using (MemoryStream mem = new MemoryStream(embdData))
            {
                image = new Bitmap(mem);
                //An element of the Bitmap Object remained linked to the PNG debug is enabled
                //by reconstructing here we are sure that this object has no dependancies 
                //to the data memory
                _image = new Bitmap(image.Width,image.Height);
                // The decoded picture is redrawn at the origin onto a new bitmap of the same pixel
                // size. This leaves _image free of any tie to embdData or the stream.
                using(var gra = Graphics.FromImage(_image))
                    gra.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                // Once copied, the decoded bitmap is no longer needed. _image holds its own pixels.
                image.Dispose(); //<-Free alocated memory
            }
        }

        /// <summary>
        /// Creates a new Image resource, set the Image and Name
        /// </summary>
        public ImageResource()
        {
            // Image stays null until set. AsDataBlock calls Image.Save, so the Image must be
            // assigned before encoding.
            Type = ResourceType.Image;
        }

        /// <summary>
        /// The actual image
        /// </summary>
        public Image Image
        {
            // Returns the held instance itself. Disposing it from outside also breaks later calls
            // to AsDataBlock.
            get { return _image;}
            set { _image = value; }
        }

        /// <summary>
        /// The embedded data, resource name and type encoded in a series of bytes for storage
        /// in a Resource Package
        /// </summary>
        public override byte[] AsDataBlock
        {
            get
            {
                //Create the body, note that the embedded data size is likely to be more 
                //than 255 byte and hence is encoded using 4 bytes instead of 1                
                byte[] body = new byte[0];
                using (MemoryStream mem = new MemoryStream())
                {
                    // Always saved as JPEG whatever the source format, so a round trip is lossy
                    // and transparency is not kept.
                    Image.Save(mem, ImageFormat.Jpeg);
                    body = Helper.ByteArrayCombine(Helper.EncodeString(Name),
                                                   Helper.EncodeData(mem.ToArray()));                    
                    mem.Close();
                }
                //Construct header
                //When encoding and decoding what is vital is that the number and size of these blocks
                //remain consistent
                //____________________Type
                //| Name Length                    
                //| | Name                         HEAD (5 Bytes)
                //|_____________
                //| Data Length    
                //| | Embedded Data     Body (Variable bytes)
                //|_____________                                 
                byte[] head = new byte[5]
                                {
                                    (byte) Type,
                                    (byte) (body.Length >> 24),
                                    (byte) (body.Length >> 16),
                                    (byte) (body.Length >> 8),
                                    (byte) (body.Length) //<-Fills in LSB                                    
                                };
                return Helper.ByteArrayCombine(head, body);
            }
        }               
    }
}
