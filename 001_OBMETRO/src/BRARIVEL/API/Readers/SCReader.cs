/*
 * Represents one named PC/SC reader with an ID that lasts across runs. The constructor looks up a
 * GUID for the reader name under the current user's ReaderIDs key, and creates and saves a new one
 * when none is stored. Open sets up a PC/SC context and gives the reader a new handle, and Close
 * releases that context. Failures are written to LastError rather than thrown.
 */
using System;

namespace OBMETRO.BRARIVEL.API.Readers
{
	internal class SCReader : SCObject
	{
		private int _number;
		private String _name;
		private Guid _id;

		private Guid GetReaderID(string name)
		{
			string valueName = string.Format("{0}", name);

			// Guid.Empty is the fallback and marks the value as not yet stored; a stored string
			// that is not in GUID form makes new Guid throw.
			string g = Helpers.ReadStringSetting(global::BRARIVEL.API.BRARIVELSmartCardAPI.REG_ROOT, "ReaderIDs", valueName, Guid.Empty.ToString());
			Guid retVal = new Guid(g);

			if (retVal.Equals(Guid.Empty))
			{
				retVal = Guid.NewGuid();
				Helpers.SaveStringSetting(global::BRARIVEL.API.BRARIVELSmartCardAPI.REG_ROOT, "ReaderIDs", valueName, retVal.ToString());
			}
			return retVal;
		}

		#region constructor and methods

		public SCReader(string name, int number)
		{
			_number = number;
			_name = name;
			LastError = String.Empty;
			IsOpen = false;
			Handle = 0;
			_id = GetReaderID(name);
		}

		public void Open()
		{

			if (this.IsOpen)
			{
				LastError = "duh! You're opening a reader that is already open!";
				return;
			}

			UInt32 scopeContext = 0;
			UInt32 reserved1 = 0;
			UInt32 reserved2 = 0;
			IntPtr context = IntPtr.Zero;

			UInt32 rv = PCSCImports.SCardEstablishContext(scopeContext, reserved1, reserved2, ref context);
			if (rv != PCSCImports.SCARD_S_SUCCESS)
			{
				LastError = PCSCImports.ErrorString(rv);
				Handle = 0;
				IsOpen = false;
				// If this fails for any reason then we just won't do the connection.
				return;
			}

			// All is well.
			Context = (long)context;
			LastError = string.Empty;
			Handle = Helpers.NextHandle;
			IsOpen = true;
		}

		public void Close()
		{
			if (!this.IsOpen)
			{
				LastError = "Attempt to close a reader that is already closed";
				return;
			}

			// Just close it down. No disconnects protocol messages need to be sent.
			UInt32 rv = PCSCImports.SCardReleaseContext((IntPtr)Context);
			if (rv != PCSCImports.SCARD_S_SUCCESS)
			{
				LastError = PCSCImports.ErrorString(rv);
				// We can't fail here.
			}
			// The reader is marked closed even when the release fails, so it can be opened again.
			Handle = 0;
			IsOpen = false;
		}

		#endregion

		#region properties

		public int Number
		{
			get
			{
				return _number;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public Guid ID
		{
			get
			{
				return _id;
			}
		}

		#endregion

	}
}
