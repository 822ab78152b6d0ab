using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Media.Imaging;

namespace TelviVia.Utils
{
    internal static class HelperMethods
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// The app's log, in the user's local application data folder.
        /// </summary>
        public static readonly string LogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelviVia", "TelviVia.log");

        /// <summary>
        /// Each value of the enum in its order, with its Description, or its name where it has
        /// none.
        /// </summary>
        public static List<KeyValuePair<T, string>> GetAllEnumValuesAndDescriptions<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>()
                .Select(v => new KeyValuePair<T, string>(v, Description((Enum)(object)v, false)))
                .ToList();
        }

        /// <summary>
        /// The value's Description attribute, else its name (its number when it has none); with
        /// spaced set, the underscores of a name become spaces.
        /// </summary>
        public static string Description(Enum value, bool spaced)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            if (attribute != null)
                return attribute.Description;
            return spaced ? value.ToString().Replace("_", " ") : value.ToString();
        }

        public static byte[] SerializeToBinary<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Throws SerializationException when the bytes are not a serialized T.
        /// </summary>
        public static T DeserializeFromBinary<T>(byte[] data)
        {
            if (data == null)
                throw new System.Runtime.Serialization.SerializationException("No data to deserialize.");
            using (MemoryStream stream = new MemoryStream(data))
            {
                object value = new BinaryFormatter().Deserialize(stream);
                if (!(value is T))
                    throw new System.Runtime.Serialization.SerializationException("The data is not a " + typeof(T).Name + ".");
                return (T)value;
            }
        }

        public static string FormatDateTime(DateTime value)
        {
            return value.ToString("dd/MM/yyyy HH:mm");
        }

        public static BitmapSource GetBitmapSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Appends a time-stamped line to the app's log. A log that can't be written is skipped.
        /// </summary>
        public static void UpdateLogFile(string message)
        {
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                    File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// The part of value from start up to, not including, the first upTo after it; the rest of
        /// value when there is none.
        /// </summary>
        public static string Substring(string value, int start, string upTo)
        {
            int end = value.IndexOf(upTo, start, StringComparison.Ordinal);
            return end < 0 ? value.Substring(start) : value.Substring(start, end - start);
        }

        /// <summary>
        /// Index of the nth (from 1) occurrence of c in value, or -1.
        /// </summary>
        public static int IndexOfNth(string value, char c, int n)
        {
            int index = -1;
            for (int i = 0; i < n; i++)
            {
                index = value.IndexOf(c, index + 1);
                if (index < 0)
                    break;
            }
            return index;
        }

        public static string ExpandPath(string path)
        {
            return Environment.ExpandEnvironmentVariables(path);
        }

        /// <summary>
        /// True when the folder exists or was made.
        /// </summary>
        public static bool CreateFolder(string path)
        {
            try
            {
                return Directory.CreateDirectory(path).Exists;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                UpdateLogFile("CreateFolder: unable to create folder [" + path + "] - " + ex.Message);
                return false;
            }
        }

        public static string Truncate(string value, int maxLength)
        {
            return value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>
        /// Reverses the order of the bytes of a hex string: "001C" gives "1C00".
        /// </summary>
        public static string ReverseLittleEndianString(string hex)
        {
            StringBuilder sb = new StringBuilder(hex.Length);
            for (int i = hex.Length - 2; i >= 0; i -= 2)
            {
                sb.Append(hex, i, 2);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The value of a little-endian hex string: "1C00" gives 28.
        /// </summary>
        public static ushort ConvertLittleEndianStringToUShort(string hex)
        {
            return Convert.ToUInt16(ReverseLittleEndianString(hex), 16);
        }

        public static uint ConvertLittleEndianStringToUInt(string hex)
        {
            return Convert.ToUInt32(ReverseLittleEndianString(hex), 16);
        }

        /// <summary>
        /// The ASCII text of a hex string: "414243" gives "ABC".
        /// </summary>
        public static string GetStringFromAsciiHex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return Encoding.ASCII.GetString(bytes);
        }

        public static bool IsConnectedToInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static string AssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
