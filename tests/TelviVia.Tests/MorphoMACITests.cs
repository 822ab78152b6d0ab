using System;
using TelviVia;
using TelviVia.Utils;
using Xunit;

public class MorphoMACITests
{
	static BasicFP Finger(int templateSize) => new BasicFP { FingerIndex = FingerTypes.Right_index_finger, TemplateBuffer = new byte[templateSize] };

	// A terminal record takes two templates of 50 to 256 bytes each; any other size gives no record,
	// so nothing is sent to the terminal.
	[Fact]
	public void TerminalRecordTakesOnlyTemplatesOf50To256Bytes()
	{
		var ma = new MorphoMACI("127.0.0.1", 11010, Guid.NewGuid(), "Gate");
		Func<int, int, object> record = (size1, size2) => ma.CreateMARecord("0000120240101", "Ann", "Lee", Guid.NewGuid(), true, Finger(size1), Finger(size2));

		Assert.NotNull(record(50, 256));
		Assert.Null(record(49, 100));
		Assert.Null(record(100, 257));
	}
}
