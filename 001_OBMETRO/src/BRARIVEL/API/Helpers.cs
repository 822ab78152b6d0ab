using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using BRARIVEL.API;

namespace OBMETRO.BRARIVEL.API
{
	internal static class Helpers
	{

		#region Handle Allocation
		private static UInt64 _lastHandle = 0;
		private static readonly Object _locker = new object();

		/// <summary>
		/// The lock keeps handles unique across threads. The first handle is 1, so 0 stays free to
		/// mean "not open", as SCReader uses it.
		/// </summary>
		public static UInt64 NextHandle
		{
			get
			{
				lock (_locker)
				{
					try
					{
						return (++_lastHandle);
					}
					catch
					{
						_lastHandle = 1;
						return _lastHandle;
					}
				} // Lock
			} // get Property
		}

		#endregion

		#region ByteArray and Hex things

		private static string[] shortMonthNames = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
		private static string[] longMonthNames = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

		public static byte[] ByteArrayCombine(params object[] arrays )
		{
			// Every argument is checked before any size is added, so a wrong type throws before
			// anything is allocated.
			foreach (object o in arrays)
			{
				if (! (o is byte[]))
				{
					throw new ArgumentException("One or more of the params is not a byte[]");
				}
			}

			int size = 0;
			foreach (byte[] ba in arrays)
			{
				size += ba.Length;
			}

			byte[] bigArray = new byte[size];
			int i = 0;
			foreach (byte[] ba in arrays)
			{
				Array.Copy( ba, 0, bigArray, i, ba.Length);
				i += ba.Length;
			}

			return(bigArray);
		}

		public static bool ByteArrayCompare(byte[] a1, byte[] a2)
		{
			if (a1 == null && a2 == null)
			{
				return true;
			}

			if ((a1 == null && a2 != null) || (a2 == null && a1 != null))
			{
				return false;
			}

			if (a1.Length != a2.Length)
			{
				return false;
			}

			for (int i = 0; i < a1.Length; i++)
			{
				if (a1[i] != a2[i])
				{
					return false;
				}
			}

			return true;
		}


		public static string ByteArrayToHexString(byte[] a1)
		{
			return ByteArrayToHexString(a1, false);
		}

		public static string ByteArrayToHexString(byte[] a1, bool dashes)
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();

			// There isn't a byte[].toString() in this .NET version.
			if ((a1 != null) && (a1.Length > 0))
			{
				foreach (byte b in a1)
				{
					buffer.Append(b.ToString("X2"));
					if (dashes)
					{
						buffer.Append("-");
					}
				}

				// Drops the dash appended after the last byte: {0x0A, 0xFF} gives "0A-FF", or
				// "0AFF" without dashes. Null or empty input gives "".
				if (dashes && (buffer[buffer.Length - 1] == '-'))
				{
					return buffer.ToString(0, buffer.Length - 1);
				}
			}


			return buffer.ToString();
		}

		public static string ByteArrayToString(byte[] a1)
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();

			// There isn't a byte[].toString() in this .NET version.
			if ((a1 != null) && (a1.Length > 0))
			{
				foreach (byte b in a1)
				{
					// Stops at the first zero byte. Each byte maps straight to the char with that
					// code.
					if (b == 0)
					{
						break;
					}

					buffer.Append((char)b);
				}
			}
			return buffer.ToString();
		}

		public static UInt32 ByteArrayToUInt32(byte[] ba)
		{
			byte[] newBA = new byte[4];
			if( (ba != null) && (ba.Length > 0) )
			{
				if (ba.Length == 1)
				{
					newBA[3] = ba[0];
				}

				if (ba.Length == 2)
				{
					Array.Copy(ba, 0, newBA, 2, 2);
				}

				if (ba.Length == 3)
				{
					Array.Copy(ba, 0, newBA, 1, 3);
				}

				if (ba.Length > 3)
				{
					Array.Copy(ba, 0, newBA, 0, 4);
				}

			}


			// Big-endian, with shorter input right-aligned: {0x01, 0x02} gives 0x00000102 = 258.
			// Only the first four bytes of longer input are used, and null or empty input gives 0.
			UInt32 uintVal = (UInt32)(newBA[0] << 24) + (UInt32)(newBA[1] << 16) + (UInt32)(newBA[2] << 8) + (UInt32)newBA[3];
			return uintVal;
		}

		public static byte[] ByteSubArray(byte[] a1, int start)
		{
			// Creates a new array, and copies the desired bytes across.
			int l = a1.Length - start;
			byte[] subArray = new byte[l];
			for (int i = 0; i < l; i++)
			{
				subArray[i] = a1[start + i];
			}
			return subArray;
		}

		public static byte[] ByteSubArray(byte[] a1, int start, int length)
		{
			// Overloaded function that creates a sub array from start to start + length
			// Adds some protection against overflowing.
			if (start + length > a1.Length)
			{
				// Out-of-range requests return an empty array instead of throwing.
				return(new byte[0]);
			}

			byte[] subArray = new byte[length];
			for (int i = 0; i < length; i++)
			{
				subArray[i] = a1[i + start];
			}

			return subArray;
		}

		/// <summary>
		/// Returns milliseconds, and "n" takes the number as milliseconds already. "5m" gives
		/// 300000 and "2h" gives 7200000. The suffix is case-insensitive, and an empty string makes
		/// Substring throw.
		/// </summary>
		public static long DecodeInterval(string interval)
		{
			string suffix = interval.Substring(interval.Length - 1, 1);
			string number = interval.Substring(0, interval.Length - 1);

			if (suffix.Equals("n", StringComparison.InvariantCultureIgnoreCase))
			{
				return long.Parse(number);
			}
			else if (suffix.Equals("s", StringComparison.InvariantCultureIgnoreCase))
			{
				return long.Parse(number) * 1000;
			}
			else if (suffix.Equals("m", StringComparison.InvariantCultureIgnoreCase))
			{
				return long.Parse(number) * 60000;
			}
			else if (suffix.Equals("h", StringComparison.InvariantCultureIgnoreCase))
			{
				return long.Parse(number) * 3600000;
			}
			else if (suffix.Equals("d", StringComparison.InvariantCultureIgnoreCase))
			{
				return long.Parse(number) * 86400000;
			}
			else if (suffix.Equals("w", StringComparison.InvariantCultureIgnoreCase))
			{
				return long.Parse(number) * 604800000;
			}

			throw new FormatException(String.Format("Invalid interval type [{0}]. Must be n, s, m, h, d or w.", suffix));
		}

		public static string GetMACAddress()
		{
			System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
			if (nics != null && nics.Length > 0)
			{
				// Only the first interface in enumeration order is used. The address comes back as
				// hex digits with no separators.
				return nics[0].GetPhysicalAddress().ToString();
			}

			return String.Empty;
		}

		public static int GetMonthNumber(string monthName)
		{
			int result = -1;
			if (Int32.TryParse(monthName, out result) == true)
			{
				// Was it a sensible number?
				if (result > 0 && result < 13)
				{
					// Yes - that is the month.
					return result;
				}
			}

			for (int i = 0; i < longMonthNames.Length; i++)
			{
				if (longMonthNames[i].Equals(monthName, StringComparison.InvariantCultureIgnoreCase) == true)
				{
					return i + 1;
				}
			}

			for (int i = 0; i < shortMonthNames.Length; i++)
			{
				if (shortMonthNames[i].Equals(monthName, StringComparison.InvariantCultureIgnoreCase) == true)
				{
					return i + 1;
				}
			}

			// No match returns 13, not -1. Numbers outside 1 to 12 also fall through to the name
			// search and end here.
			return 13;
		}

		private static readonly byte IS_T1_ATR_BYTE1 = 0x81;

		/// <summary>
		/// Registered ATR layout: byte 2 holds the length of the payload that starts at byte 3, so
		/// {a, b, 0x02, x, y, z} gives {x, y}. Input that is too short, or whose length byte
		/// overruns the array, comes back unchanged.
		/// </summary>
		public static byte[] GetSmallATRFromRegistered(byte[] regATR)
		{
			// Take the first 3 bytes, then the number of bytes represented by byte index 2
			if (regATR.Length < 3)
				return regATR;

			// Sanity check.
			if ((3 + regATR[2]) > regATR.Length)
				return regATR;  // Should never happen!

			return ByteSubArray(regATR, 3, regATR[2]);

		}

		/// <summary>
		/// An odd trailing character is ignored. "0AFF" gives {0x0A, 0xFF}, and a non-hex pair
		/// throws FormatException.
		/// </summary>
		public static byte[] HexStringToByteArray(string HexString)
		{
			// Assumes an even number of characters
			int l_NumberChars = HexString.Length / 2;
			byte[] l_Bytes = new byte[l_NumberChars];
			for (int i = 0; i < l_NumberChars; i++)
			{
				l_Bytes[i] = byte.Parse(HexString.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
			}

			return (l_Bytes);
		}

		#endregion

		#region ATR and T1 Block

		/// <summary>
		/// Any one of the three keywords in the message is enough, matched case-insensitively.
		/// </summary>
		public static bool IsProxyException(System.Net.WebException wx)
		{
			// This method attempts to determine if the WebException was caused by
			// some sort of error communicating with a proxy. Useful error so that 
			// code can prompt the user for proxy setup data and so on...
			//
			// It's quite a good idea to call this method when handling a WebException
			// passing in the Exception.

			// There are two messages that get thrown, both are a variant of 
			// "The Remote server returned an error: (407) Proxy Authentication Required."
			// and "The underlying connection was closed: A connection that was expected 
			// to be kept alive was closed by the server."

			// Process the error messages looking for some key words...
			if (wx.Message.ToLower().Contains("407"))
			{
				return true;
			}

			if (wx.Message.ToLower().Contains("proxy"))
			{
				return true;
			}

			if (wx.Message.ToLower().Contains("protocol"))
			{
				return true;
			}
			return false;
		}

		public static bool IsT1(byte[] shortATR)
		{
			// Assumes at least one byte; an empty array throws.
			return (shortATR[0] == IS_T1_ATR_BYTE1);
		}

		#endregion

		#region Get Data From Registers and other places

		private static string ReadString(RegistryKey key, string valueName, string def)
		{
			// A value stored with a non-string type makes the cast throw, and ReadStringSetting
			// turns that into the default.
			string result = (string)key.GetValue(valueName, null);
			if (result == null)
			{
				return def;
			}

			return result;
		}

		public static string ReadStringSetting(string regRoot, string subKey, string settingName, string defaultValue)
		{
			string s = defaultValue; // automatically the default value.

			try
			{
				// Reads from HKEY_CURRENT_USER with the key opened read-only. Any failure returns
				// defaultValue.
				RegistryKey regK = Registry.CurrentUser;
				RegistryKey regKey = regK.OpenSubKey(regRoot + "\\" + subKey, false);
				if (regKey != null)
				{
					// It's okay, it's there - fetch it and turn to string.
					s = ReadString(regKey, settingName, s);
					regKey.Close();
				}
			}
			catch (Exception)
			{
				// No action required - just means that this value isn't currently 
				// set in the registry - use the default.
			}

			return s;
		}

		#endregion

		#region Write data to registry and other places

		public static bool WriteStringSetting(string regRoot, string subKey, string settingName, string value)
		{
			try
			{
				RegistryKey regK = Registry.CurrentUser;
				RegistryKey regKey = regK.OpenSubKey(regRoot + "\\" + subKey, true);

				if (regKey == null)
				{
					// The key is created when it is missing, so a first write succeeds. False
					// comes back only on an exception or a null key.
					regKey = regK.CreateSubKey(regRoot + "\\" + subKey);
				}

				if (regKey != null)
				{
					regKey.SetValue(settingName, value);
					regKey.Close();
					return true;
				}
			}
			catch (Exception)
			{
				// Couldn't write it to the registry so don't try to make this command
				// "safe"
			}

			return false;
		}
		#endregion

		public static bool RegReadBool(RegistryKey key, string valueName, bool def)
		{
			try
			{
				// A missing value comes back as the bool default, whose cast to int fails, so the
				// catch returns def through its string form. A DWORD counts as true when it is
				// non-zero.
				int result = (int)key.GetValue(valueName, def);
				return (result != 0);
			}
			catch
			{
				string s = (string)key.GetValue(valueName, def.ToString());
				// String values must read exactly "True"; the comparison is case-sensitive.
				return (s.Equals(true.ToString()));
			}
		}

		public static void SaveByteArray(byte[] ba, string filename)
		{
			string path = Path.GetDirectoryName(filename);
			// File.WriteAllBytes does not create folders, so the directory is made first.
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			File.WriteAllBytes(filename, ba);
		}

		public static void SaveStringSetting(string regRoot, string subKey, string settingName, string saveValue)
		{
			try
			{
				RegistryKey regK = Registry.CurrentUser;
				RegistryKey regKey = regK.OpenSubKey(regRoot + "\\" + subKey, true);

				if (regKey == null)
				{
					regKey = regK.CreateSubKey(regRoot + "\\" + subKey);
				}

				if (regKey != null)
				{
					// Forces the String kind, unlike WriteStringSetting, and reports no failure.
					regKey.SetValue(settingName, saveValue, RegistryValueKind.String);
					regKey.Close();
				}
			}
			catch (Exception)
			{
				// Couldn't write it to the registry - nothing more to do.
			}
		}

		public static WebService.APDUCommand MakeAPDUFromByteArray(byte[] apduArray)
		{
			WebService.APDUCommand apdu = new WebService.APDUCommand();

			// Layout is CLA, INS, P1, P2, Li, Le, Lr, then Lr bytes of accepted return codes, then
			// Li bytes of data to send. With Lr=4 and Li=3 the array needs 7+4+3=14 bytes.
			if (apduArray.Length >= 7)
			{
				apdu.Class = apduArray[0];
				apdu.Instruction = apduArray[1];
				apdu.Parameter1 = apduArray[2];
				apdu.Parameter2 = apduArray[3];
				apdu.LengthIn = apduArray[4];
				apdu.LengthExpected = apduArray[5];
				apdu.NumReturnBytes = apduArray[6];

				// The return codes follow the header, two bytes each.
				byte[] returnBytes = ByteSubArray(apduArray, 7, apdu.NumReturnBytes);
				List<byte[]> returnValues = new List<byte[]>();
				// Each return code is a pair of bytes, so Lr=4 yields two codes; an odd Lr leaves
				// its last byte unused.
				for (int i = 0; i < apdu.NumReturnBytes / 2; i++)
				{
					returnValues.Add(new byte[] { returnBytes[i * 2], returnBytes[i * 2 + 1] });
				}
				apdu.PositiveReturnValues = returnValues.ToArray();

				int needed = 7 + apdu.NumReturnBytes + apdu.LengthIn;
				if (apdu.LengthIn > 0 && apduArray.Length < needed)
				{
					throw new Exception(string.Format("Not enough bytes to make specified APDU. {0} expected, {1} passed.", needed, apduArray.Length));
				}

				// With Li of zero this gives an empty TX array rather than null.
				apdu.TXData = ByteSubArray(apduArray, 7 + apdu.NumReturnBytes, apdu.LengthIn);
				return apdu;
			}

			throw new Exception("Cannot create APDU from the bytes given - there are too few");
		}

		public static bool WasCommandSuccessful(WebService.SmartcardCommand command)
		{
			// Throws rather than returning false when the command isn't done or has no accepted
			// return codes.
			if (!command.Done)
			{
				throw new Exception("Command hasn't been sent yet");
			}

			if (command.APDU.PositiveReturnValues.Length == 0)
			{
				throw new Exception("No ReturnCode data found - Unable to determine Result");
			}

			// The status word is the last two bytes of RXData, and shorter data returns false. The
			// first accepted pair that matches wins.
			if (command.APDU.RXData.Length >= 2)
			{
				// Get a copy of the status word, the last two bytes in the byte array, whatever
				// the number of return codes (NumReturnBytes counts their bytes).
				// Can't use Buffer.BlockCopy because I want to copy the end of
				// the array, not the start.
				byte[] statusBA = new byte[2];
				int start = command.APDU.RXData.Length - 2;

				for (int i = 0; i < 2; i++)
				{
					statusBA[i] = command.APDU.RXData[start + i];
				}

				// Check against the passed in valid return values
				for (int i = 0; i < command.APDU.PositiveReturnValues.Length; i++)
				{
					bool b = true;
					for (int j = 0; j < command.APDU.PositiveReturnValues[i].Length; j++)
					{
						if (statusBA[j] != command.APDU.PositiveReturnValues[i][j])
						{
							b = false;
						}
					}

					if (b) // If b is true, then it passed this test
					{
						return true;
					}
				}
			}

			return false;
		}

		#region Resource Readers

		/// <summary>
		/// Returns the first manifest name that contains the text, ignoring case, so a short name
		/// can match a longer resource name. Returns null if none matches.
		/// </summary>
		private static string FindResource(Assembly assembly, string lookingFor)
		{
			foreach (string res in assembly.GetManifestResourceNames())
			{
				if (res.ToLower().Contains(lookingFor.ToLower()))
				{
					return res;
				}
			}

			return null;

		}

		public static Icon IconFromResource(Assembly assembly, string resourceName)
		{
			string iconName = FindResource(assembly, resourceName);

			if (!string.IsNullOrEmpty(iconName))
			{
				Stream inStream = assembly.GetManifestResourceStream(iconName);
				if (inStream != null)
				{
					return new Icon(inStream);
				}
			}

			return null;
		}

		public static Bitmap ImageFromResource(Assembly assembly, string resourceName)
		{
			string imageName = FindResource(assembly, resourceName);

			if (!string.IsNullOrEmpty(imageName))
			{
				Stream inStream = assembly.GetManifestResourceStream(imageName);
				if (inStream != null)
				{
					// GDI+ needs the source stream open for the Bitmap's lifetime, so the stream
					// is not disposed here.
					return new Bitmap(inStream);
				}
			}

			return null;
		}

		/// <summary>
		/// The image is re-encoded as JPEG, so the bytes differ from the stored resource. Returns
		/// null when the resource is missing, unlike DataFromImage, which returns an empty array.
		/// </summary>
		public static byte[] DataFromImageResource(Assembly assembly, string resourceName)
		{
			// First, get an Image object.
			System.Drawing.Image img = ImageFromResource(assembly, resourceName);
			if (img != null)
			{
				// Got an image - convert to a byte[]
				MemoryStream tempStream = new MemoryStream();
				img.Save(tempStream, System.Drawing.Imaging.ImageFormat.Jpeg);
				img.Dispose();
				return tempStream.ToArray();
			}
			else
			{
				return null;
			}
		}

		public static byte[] DataFromImage(Image img)
		{
			if (img != null)
			{
				// Got an image - convert to a byte[]
				MemoryStream tempStream = new MemoryStream();
				img.Save(tempStream, System.Drawing.Imaging.ImageFormat.Jpeg);
				return tempStream.ToArray();
			}
			else
			{
				return new byte[] { };
			}

		}

		#endregion

		#region GDI+ Graphics Routines
		// The following Function is called for drawing Rounded Rectangles

		public static System.Drawing.Drawing2D.GraphicsPath RoundedRectangle(int x, int y,
			int width, int height, int radius)
		{
			// Shrinking by one keeps the right and bottom edges inside the given width and height
			// when the path is stroked. The radius is the arc's bounding box size: with width 100
			// and radius 10 the top edge runs from x+10 to x+89.
			height--;
			width--;

			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			gp.StartFigure();
			gp.AddArc(x, y, radius, radius, 180, 90);
			gp.AddLine(x + radius, y, x + width - radius, y);
			gp.AddArc(x + width - radius, y, radius, radius, 270, 90);
			gp.AddLine(x + width, y + radius, x + width, y + height - radius);
			gp.AddArc(x + width - radius, y + height - radius, radius, radius, 0, 90);
			gp.AddLine(x + width - radius, y + height, x + radius, y + height);
			gp.AddArc(x, y + height - radius, radius, radius, 90, 90);
			gp.CloseFigure();

			return gp;
		}

		#endregion

		/// <summary>
		/// The password is hashed as UTF-16 little-endian bytes, so changing the encoding changes
		/// every result compared against. The 20-byte SHA1 digest becomes a 28-character Base64
		/// string.
		/// </summary>
		public static string EncodePasswordToBase64(string password)
		{
			// Encode a string using an SHA1 hash
			byte[] bytesToHash = System.Text.Encoding.Unicode.GetBytes(password);
			byte[] sha1_bytes = System.Security.Cryptography.HashAlgorithm.Create("SHA1").ComputeHash(bytesToHash);

			// Encode as Base64
			return Convert.ToBase64String(sha1_bytes);
		}


	}
}
