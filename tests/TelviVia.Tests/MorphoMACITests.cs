using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TelviVia;
using TelviVia.Utils;
using Xunit;

public class MorphoMACITests
{
	// Test helper. A terminal that answers every call with 0 and keeps the access value of its
	// last AccessOK call.
	sealed class Terminal : RealProxy
	{
		public int? Access;

		public Terminal() : base(typeof(ACTIVE_MACILib.MATerminal)) { }

		public override IMessage Invoke(IMessage msg)
		{
			var call = (IMethodCallMessage)msg;
			if (call.MethodName == "AccessOK")
				Access = (int)call.Args[1];
			return new ReturnMessage((short)0, null, 0, call.LogicalCallContext, call);
		}
	}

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

	// The terminal's accesOk parameter: 0 turns the light on with the relay active (the door opens),
	// above 0 the light on with the relay inactive.
	[Fact]
	public void DoorControlOpensTheDoorOnlyWhenAccessIsGranted()
	{
		var ma = new MorphoMACI("127.0.0.1", 11010, Guid.NewGuid(), "Gate");
		var terminal = new Terminal();
		typeof(MorphoMACI).GetField("_oMAterminal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ma, terminal.GetTransparentProxy());

		Assert.Equal(0, ma.MA_DoorControl(true));
		Assert.Equal(0, terminal.Access);
		Assert.Equal(0, ma.MA_DoorControl(false));
		Assert.True(terminal.Access > 0);
	}
}
