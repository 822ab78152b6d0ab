/*
 * Builds a ResourceFile in memory and saves it to the file named by the first argument, or to
 * example.rplr. It then reads each resource back through ResourceManager from that file by name,
 * not from the in-memory object.
 */
using System;
using System.Drawing;
using OBMETRO.Resources;

// Writes a .rplr file holding a text, a data and an image resource, then reads them back.
class Program
{
	static void Main(string[] args)
	{
		string fileName = args.Length > 0 ? args[0] : "example.rplr";

		var file = new ResourceFile();
		file.AddResource(new TextResource { Name = "Logo1", Text = "Northwind site logo" });
		file.AddResource(new DataResource { Name = "Logo1", Data = new byte[] { 0x89, 0x50, 0x4E, 0x47 } });
		using (var bmp = new Bitmap(32, 16))
		{
			using (var g = Graphics.FromImage(bmp))
				g.Clear(Color.SteelBlue);
			file.AddResource(new ImageResource { Name = "Banner", Image = bmp });
			// Saving inside the using keeps the bitmap alive while the image resource still refers
			// to it.
			Console.WriteLine("Saved {0}: {1}", fileName, file.SaveFile(fileName));
		}

		Console.WriteLine("Text  Logo1:  {0}", ResourceManager.TextFromResource(fileName, "Logo1"));
		Console.WriteLine("Data  Logo1:  {0}", BitConverter.ToString(ResourceManager.DataFromResource(fileName, "Logo1")));
		Image img = ResourceManager.ImageFromResource(fileName, "Banner");
		Console.WriteLine("Image Banner: {0}x{1}", img.Width, img.Height);
	}
}
