/*
 * Checks a resource container that stores named text, data and image resources as typed,
 * length-prefixed blocks. Sample builds a three-resource file and AssertSample checks it. Most
 * tests save Sample to a fresh temp path, then read it back through one of the loaders. Other
 * tests build raw bytes by appending AsDataBlock output to the bytes of a saved empty file, which
 * lets them plant duplicates, unknown types, None blocks and cut-off files that AddResource would
 * not produce. The last tests cover ResourceManager lookups and the conversion of GDI+ property
 * items into typed metadata.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using OBMETRO.Resources;
using Xunit;

public class ResourceFileTests
{
	static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rplr");

	static ResourceFile Sample()
	{
		var file = new ResourceFile();
		file.AddResource(new TextResource { Name = "Greeting", Text = "hello" });
		file.AddResource(new DataResource { Name = "Blob", Data = new byte[] { 1, 2, 3, 0xFF } });
		var bmp = new Bitmap(8, 6);
		file.AddResource(new ImageResource { Name = "Pic", Image = bmp });
		return file;
	}

	// A null resource is what a data block of type None holds: a name and an empty body.
	static byte[] NullBlock(string name)
	{
		// Building the block through DataResource gives correct framing; only the type byte at
		// offset 0 is overwritten, since a block starts with its type.
		byte[] block = new DataResource { Name = name, Data = new byte[0] }.AsDataBlock;
		block[0] = (byte)ResourceType.None;
		return block;
	}

	static void AssertSample(ResourceFile file)
	{
		// The lookup uses "greeting" for a resource added as "Greeting", so this also checks that
		// name matching ignores case.
		Assert.Equal("hello", ((TextResource)file.FindResource("greeting", ResourceType.Text)).Text);
		Assert.Equal(new byte[] { 1, 2, 3, 0xFF }, ((DataResource)file.FindResource("Blob", ResourceType.Data)).Data);
		Image img = ((ImageResource)file.FindResource("Pic", ResourceType.Image)).Image;
		Assert.Equal(new Size(8, 6), img.Size);
	}

	[Fact]
	public void SavedFileReadsBackThroughEveryLoader()
	{
		string name = TempFile();
		Assert.True(Sample().SaveFile(name));

		AssertSample(new ResourceFile(name));
		AssertSample(ResourceFile.Load(name));
		var loaded = new ResourceFile();
		loaded.LoadFile(name);
		AssertSample(loaded);
		Assert.True(loaded.IsSaved);

		// The None block goes after the saved bytes, so fromBytes must keep it as the fourth
		// resource, in file order.
		byte[] bytes = File.ReadAllBytes(name).Concat(NullBlock("Nothing")).ToArray();
		var fromBytes = new ResourceFile(bytes);
		AssertSample(fromBytes);
		Assert.Equal(new[] { ResourceType.Text, ResourceType.Data, ResourceType.Image, ResourceType.None },
			fromBytes.Resources.Select(r => r.Type).ToArray());
		Assert.Equal("Nothing", fromBytes.Resources[3].Name);
		// This file was built from bytes rather than a path, so the parameterless SaveFile returns
		// false here.
		Assert.False(fromBytes.SaveFile());
	}

	[Fact]
	public void SaveFileWithoutNameWritesToTheConstructorsFileAndCutsTheOldTail()
	{
		string name = TempFile();
		Sample().SaveFile(name);
		long longer = new FileInfo(name).Length;
		var file = new ResourceFile(name);
		foreach (Resource r in file.Resources)
			file.RemoveResource(r);
		Assert.False(file.HasResources);
		file.AddResource(new TextResource { Name = "T", Text = "x" });
		Assert.False(file.IsSaved);
		Assert.True(file.SaveFile());
		// One tiny text record gives fewer than 20 bytes, while the old file was longer, so the
		// save must have cut the old tail rather than overwrite only its start.
		Assert.True(new FileInfo(name).Length < 20 && longer > 20);
		Assert.Equal("x", ((TextResource)ResourceFile.Load(name).FindResource("T")).Text);
	}

	[Fact]
	public void AddReplaceAndRemoveFollowTypeAndName()
	{
		var file = Sample();
		// Uniqueness is per type and name: a Text named "GREETING" is refused, but a Data named
		// "Greeting" is accepted.
		Assert.False(file.AddResource(new TextResource { Name = "GREETING", Text = "again" }));
		Assert.True(file.AddResource(new DataResource { Name = "Greeting", Data = new byte[0] }));
		Assert.False(file.AddResource(null));

		// The replacement keeps the count at 4: Greeting text, Blob, Pic and the Greeting data.
		Assert.True(file.AddOrReplaceResource(new TextResource { Name = "Greeting", Text = "replaced" }));
		Assert.Equal("replaced", ((TextResource)file.FindResource("Greeting", ResourceType.Text)).Text);
		Assert.Equal(4, file.Resources.Length);

		// AsBytes skips AddResource's checks, so the bytes can hold two texts whose names differ
		// only by case. The loader keeps both, one RemoveResource call removes both, and the
		// second call finds nothing.
		byte[] twice = new ResourceFile().AsBytes(new TextResource { Name = "Dup", Text = "1" }, new TextResource { Name = "dup", Text = "2" });
		var dup = new ResourceFile(twice);
		Assert.Equal(2, dup.Resources.Length);
		Assert.True(dup.RemoveResource(ResourceType.Text, "DUP"));
		Assert.False(dup.HasResources);
		Assert.False(dup.RemoveResource(ResourceType.Text, "DUP"));
	}

	[Fact]
	public void LoadFileOfMissingFileThrows()
	{
		Assert.Throws<FileNotFoundException>(() => ResourceFile.Load(TempFile()));
	}

	[Fact]
	public void TruncatedFileKeepsTheRecordsBeforeTheCut()
	{
		string name = TempFile();
		Sample().SaveFile(name);
		byte[] all = File.ReadAllBytes(name);
		// The image is the last record, so dropping 10 bytes damages only it; the loader keeps the
		// complete records before it and does not throw.
		var cut = new ResourceFile(all.Take(all.Length - 10).ToArray());
		Assert.Equal(new[] { "Greeting", "Blob" }, cut.Resources.Select(r => r.Name).ToArray());
	}

	[Fact]
	public void RecordOfUnknownTypeIsSkippedAndTheRestStillWork()
	{
		byte[] odd = new DataResource { Name = "Odd", Data = new byte[] { 1 } }.AsDataBlock;
		// Type 9 is no known ResourceType. The loader skips this block by its length, reads After,
		// and holds nothing named Odd, so adding a Data "Odd" succeeds.
		odd[0] = 9;
		byte[] bytes = new ResourceFile().AsBytes(new TextResource { Name = "Before", Text = "1" })
			.Concat(odd).Concat(new TextResource { Name = "After", Text = "2" }.AsDataBlock).ToArray();
		var file = new ResourceFile(bytes);
		Assert.Equal(new[] { "Before", "After" }, file.Resources.Select(r => r.Name).ToArray());
		Assert.Null(file.FindResource("Odd"));
		Assert.True(file.AddResource(new DataResource { Name = "Odd", Data = new byte[0] }));
		Assert.True(file.RemoveResource(ResourceType.Text, "After"));
	}

	[Fact]
	public void FailedSaveSetsLastErrorAndLeavesTheFileAsItWas()
	{
		string name = TempFile();
		Sample().SaveFile(name);
		var file = new ResourceFile(name);
		file.RemoveResource(ResourceType.Text, "Greeting");
		// An ImageResource with no Image cannot be written. SaveFile fails, sets LastError, and
		// the file on disk still holds the full sample, Greeting included.
		file.AddResource(new ImageResource { Name = "NoImage" });
		Assert.False(file.SaveFile());
		Assert.NotEmpty(file.LastError);
		AssertSample(ResourceFile.Load(name));
	}

	[Fact]
	public void RecordLengthsAreBigEndianAndIncludeTheName()
	{
		byte[] block = new DataResource { Name = "ab", Data = new byte[300] }.AsDataBlock;
		// body = 2-byte name length + name + 4-byte data length + data
		int body = 2 + 2 + 4 + 300;
		// Worked: body = 2 + 2 + 4 + 300 = 308 = 0x0134, so after the type byte come 0, 0, 0x01,
		// 0x34. The data length sits at offset 5 + 2 + 2 = 9 as 300 = 0x0000012C.
		Assert.Equal(new byte[] { (byte)ResourceType.Data, 0, 0, (byte)(body >> 8), (byte)body }, block.Take(5).ToArray());
		Assert.Equal(new byte[] { 0, 0, 1, 0x2C }, block.Skip(9).Take(4).ToArray());
		Assert.Equal(5 + body, block.Length);
	}

	[Fact]
	public void ResourceManagerFindsNamedResourcesOfTheRightType()
	{
		string name = TempFile();
		Sample().SaveFile(name);
		Assert.Equal("hello", ResourceManager.TextFromResource(name, "Greeting"));
		Assert.Equal(new byte[] { 1, 2, 3, 0xFF }, ResourceManager.DataFromResource(name, "Blob"));
		Assert.Equal(8, ResourceManager.ImageFromResource(name, "Pic").Width);
		// Lookups also check type: Blob is data, so the text lookup gives null. A missing name or
		// a missing file also gives null instead of an exception.
		Assert.Null(ResourceManager.TextFromResource(name, "Blob"));
		Assert.Null(ResourceManager.DataFromResource(name, "Missing"));
		Assert.Null(ResourceManager.ImageFromResource(TempFile(), "Pic"));
	}

	static PropertyItem Item(int id, ImageMetaType type, byte[] value)
	{
		// PropertyItem has no public constructor, so an uninitialised instance is made and its
		// fields are set directly.
		var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
		item.Id = id;
		item.Type = (short)type;
		item.Len = value.Length;
		item.Value = value;
		return item;
	}

	// GDI+ holds property item values little-endian, and its type codes are 7 for undefined and 9 for signed longs.
	[Fact]
	public void PropertyItemsBecomeTypedMetadata()
	{
		// Little-endian pairs: bytes 2, 1 give 0x0102 = 258, and bytes 7, 0 give 7.
		var width = (ImageMetaUInt16s)ImageMeta.ImageMetaFromPropertyItem(Item(0x0100, ImageMetaType.TypeShorts, new byte[] { 2, 1, 7, 0 }));
		Assert.Equal("ImageWidth", width.TagName);
		Assert.Equal(ImageMetaType.TypeShorts, width.Type);
		Assert.Equal(new ushort[] { 258, 7 }, width.Value);

		var make = (ImageMetaText)ImageMeta.ImageMetaFromPropertyItem(Item(0x010F, ImageMetaType.TypeASCII, new byte[] { (byte)'A', (byte)'B' }));
		Assert.Equal("EquipMake", make.TagName);
		Assert.Equal("AB", make.Text);

		// The two little-endian uints give 72/1, and ToString prints numerator and denominator as
		// "[72.1]".
		var res = (ImageMetaRationals)ImageMeta.ImageMetaFromPropertyItem(Item(0x011A, ImageMetaType.TypeRationals, new byte[] { 72, 0, 0, 0, 1, 0, 0, 0 }));
		Assert.Equal(72u, res.Value[0].Numerator);
		Assert.Equal("[72.1]", res.ToString());

		// Bytes 0x20, 0x03 give 0x0320 = 800.
		var pixX = (ImageMetaUInt32s)ImageMeta.ImageMetaFromPropertyItem(Item(0xA002, ImageMetaType.TypeLongs, new byte[] { 0x20, 3, 0, 0 }));
		Assert.Equal(new uint[] { 800 }, pixX.Value);

		// 0xFFFFFFFE read as signed is -2, so the numerator is -2 over 3.
		var bias = (ImageMetaSRationals)ImageMeta.ImageMetaFromPropertyItem(Item(0x9204, ImageMetaType.TypeSRationals, new byte[] { 0xFE, 0xFF, 0xFF, 0xFF, 3, 0, 0, 0 }));
		Assert.Equal(new[] { -2, 3 }, new[] { bias.Value[0].Numerator, bias.Value[0].Denominator });

		var slong = (ImageMetaInt32s)ImageMeta.ImageMetaFromPropertyItem(Item(0x0001, (ImageMetaType)9, new byte[] { 0xFE, 0xFF, 0xFF, 0xFF }));
		Assert.Equal(ImageMetaType.TypeSLongs, slong.Type);
		Assert.Equal(new[] { -2 }, slong.Value);

		var undefined = ImageMeta.ImageMetaFromPropertyItem(Item(0x9000, (ImageMetaType)7, new byte[] { (byte)'0', (byte)'2', (byte)'2' }));
		Assert.Equal(ImageMetaType.TypeUndefined, undefined.Type);

		// Tag 0x7777 has no name, so TagName falls back to its decimal value, 30583.
		var unknown = ImageMeta.ImageMetaFromPropertyItem(Item(0x7777, ImageMetaType.TypeUndefined, new byte[1]));
		Assert.Equal(ImageMetaType.TypeUndefined, unknown.Type);
		Assert.Equal("30583", unknown.TagName);
	}
}

static class ResourceFileBytes
{
	// The bytes of a file holding the given resources, built from the header and the blocks as SaveFile writes them.
	public static byte[] AsBytes(this ResourceFile file, params Resource[] resources)
	{
		string name = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rplr");
		file.SaveFile(name);
		// Each resource's block is appended in order after the bytes of the saved empty file, with
		// no duplicate or type checks.
		return resources.Aggregate(File.ReadAllBytes(name), (acc, r) => acc.Concat(r.AsDataBlock).ToArray());
	}
}
