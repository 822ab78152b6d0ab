/*
 * Loads a binary licence file that sits beside the executable and checks it when the Licencing
 * class is first used. If the file is missing, invalid, expired or for the wrong version, it shows
 * a message and exits the process with a different code for each case. FileLicence reads the whole
 * file in its constructor. It walks fixed-size GUIDs and length-prefixed strings in order, then
 * recomputes a SHA-512 hash over those fields plus the running assembly's name and compares it
 * with the 64-byte hash stored in the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
namespace OBMETRO
{
    [Obfuscation(Feature = "rename symbol names with printable characters", Exclude = true)]
    [DebuggerNonUserCode()]
    internal static class Licencing
    {
        /// <summary>
        /// This initializer runs on first use of the class, so the licence is loaded and checked,
        /// and the process may exit, before any Licencing member returns.
        /// </summary>
        private static FileLicence _licence = GetLicence();
        /// <summary>
        /// Calling Check forces the type initializer to run; GetLicence runs again only if the
        /// field is still null.
        /// </summary>
        public static void Check() { if (_licence == null) { _licence = GetLicence(); } }
        private static FileLicence GetLicence()
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            // CodeBase is a URI, so only its last segment is kept. GetFullPath then resolves that
            // name against the current working directory, not the assembly's folder, so
            // OBMETRO.exe becomes <cwd>\OBMETRO.obmetro.
            string fname = Path.GetFileName(ass.GetName().CodeBase);
            fname = Path.GetFullPath(fname);
            fname = Path.ChangeExtension(fname, ".obmetro");
            FileLicence fl = new FileLicence(fname, ass);
            // Missing is tested first because a missing file also leaves IsValid false. Each
            // failure exits, so every later check sees only a file that passed the earlier ones.
            if (fl.LicenceMissing)
            {
                MessageBox.Show("Your licence is Missing. Process is now exiting. " + fname);
                Environment.Exit(-3);
            }
            if (!fl.IsValid)
            {
                MessageBox.Show("Your licence is Invalid. Process is now exiting." , Path.GetFileName(fname));
                Environment.Exit(-1);
            }
            if (fl.IsExpired)
            {
                // IsExpired is true only when an expiry was read, so Expiry has a value here.
                MessageBox.Show("Your licence has Expired. It Expired on " + fl.Expiry.Value.ToString("yyyy-MMM-dd") + ". Process is now exiting.");
                Environment.Exit(-2);
            }
            if (fl.WrongVersion)
            {
                MessageBox.Show("Your licence is not for this version. Process is now exiting.");
                Environment.Exit(-4);
            }
            return (fl);
        }//GetLicence
        public static FileLicence Licence { get { return (_licence); } }
    }//Licence
    [Obfuscation(Feature = "rename symbol names with printable characters", Exclude = true)]
    [DebuggerNonUserCode()]
    internal sealed class FileLicence
    {
        private string _appName;
        private string _clientName;
        private DateTime? _expiry;
        private string _licNo;
        private string _extras;
        private string _version;
        private bool _isValid;
        private bool _isExpired;
        private bool _licMissing;
        private bool _wrongVer;
        private Version _ver;
        private Guid _clientId;
        private Guid _appId;
        private Guid _licId;
        public FileLicence(string fileName, Assembly assembly)
        {
            // If the assembly yields an empty name, nothing is parsed and the licence stays
            // invalid without being marked missing, which GetLicence reports as Invalid.
            _isValid = false;
            _appName = GetApplicationName(assembly);
            if (File.Exists(fileName))
            {
                if (!string.IsNullOrEmpty(_appName))
                {
                    byte[] fd = File.ReadAllBytes(fileName);
                    int point = 0;
                    byte[] appid = ByteSubArray(fd, point, 16);
                    point += 16;
                    // The two-byte length prefixes are big-endian: bytes 0x00 0x0C give 12.
                    int cnt = (fd[point] << 8) + fd[point + 1];
                    point += 2;
                    byte[] clientName = ByteSubArray(fd, point, cnt);
                    point += cnt;
                    byte[] clientId = ByteSubArray(fd, point, 16);
                    point += 16;
                    byte[] expBytes = ByteSubArray(fd, point, 4);
                    point += 4;
                    cnt = (fd[point] << 8) + fd[point + 1];
                    point += 2;
                    byte[] version = ByteSubArray(fd, point, cnt);
                    point += cnt;
                    cnt = (fd[point] << 8) + fd[point + 1];
                    point += 2;
                    byte[] licNoBytes = ByteSubArray(fd, point, cnt);
                    point += cnt;
                    byte[] licId = ByteSubArray(fd, point, 16);
                    point += 16;
                    cnt = (fd[point] << 8) + fd[point + 1];
                    point += 2;
                    byte[] extras = ByteSubArray(fd, point, cnt);
                    point += cnt;
                    // The SHA-512 digest is the last field read; any bytes after it are ignored.
                    byte[] hash = ByteSubArray(fd, point, 64);
                    point += 64;

                    _appId = new Guid(appid);
                    _clientId = new Guid(clientId);
                    _licId = new Guid(licId);
                    ASCIIEncoding ae = new ASCIIEncoding();
                    _clientName = ae.GetString(clientName);
                    _licNo = ae.GetString(licNoBytes);
                    _version = ae.GetString(version);
                    _extras = ae.GetString(extras);
                    // Expiry is stored as year low byte, year high byte, month, day, so bytes 0x01
                    // 0x08 give year 0x0801. A year of 0 means no expiry, and a non-zero year with
                    // an impossible month or day makes the DateTime constructor throw.
                    int tmp = expBytes[1] << 8;
                    tmp += expBytes[0];
                    if (tmp == 0) { _expiry = null; } else { _expiry = new DateTime(tmp, expBytes[2], expBytes[3]); }
                    // The hash uses the running assembly's name, not anything read from the file,
                    // so a licence file validates only under the application title it was issued
                    // for.
                    byte[] calcHash = CalculateHash();

                    _isValid = ByteArrayCompare(calcHash, hash);
                    // The check compares dates only and uses a strict greater-than, so the licence
                    // still works on its expiry day.
                    if (_expiry != null) { _isExpired = DateTime.Now.Date > _expiry.Value; } else { _isExpired = false; }
                    DecodeVersion();
                    _wrongVer = false;
                }
            }
            else { _licMissing = true; }
        }//ctor
        public string ApplicationName { get { return (this._appName); } }
        public string ClientName { get { return (this._clientName); } }
        public bool LicenceMissing { get { return (this._licMissing); } }
        public bool IsValid { get { return (this._isValid); } }
        public bool IsExpired { get { return (this._isExpired); } }
        public DateTime? Expiry { get { return (this._expiry); } }
        public string LicenceNumber { get { return (this._licNo); } }
        public string VersionString { get { return (this._version); } }
        public Version Version { get { return (this._ver); } }
        public string Extras { get { return this._extras; } }
        public string GetExtra(string name)
        {
            // Extras are split on CR and LF separately, blank pieces are skipped, and each piece
            // is read as name=value with the name matched case-insensitively. For example, extras
            // "Mode=Full" with GetExtra("mode") returns "Full". Returns null when extras are empty
            // or no name matches.
            if (!string.IsNullOrEmpty(Extras))
            {
                string[] ext = Extras.Split("\r\n".ToCharArray());
                foreach (string e in ext)
                {
                    if (!string.IsNullOrEmpty(e))
                    {
                        string[] vals = e.Split('=');
                        if (vals[0].Equals(name, StringComparison.OrdinalIgnoreCase)) { return (vals[1]); }
                    }
                }
            }
            return (null);
        }//GetExtra
        public bool WrongVersion { get { return (_wrongVer); } }
        private void DecodeVersion()
        {
            int maj = 0;
            int mnr = 0;
            int bld = 0;
            int rel = 0;
            // Asterisks are dropped and up to four dot-separated parts are parsed, with missing or
            // empty parts becoming 0. For example, "2.1.*" becomes "2.1." and gives 2.1.0.0. A
            // non-numeric part makes int.Parse throw.
            string[] vers = _version.Replace("*", "").Split('.');
            if (vers.Length > 0 && !string.IsNullOrEmpty(vers[0])) { maj = int.Parse(vers[0]); };
            if (vers.Length > 1 && !string.IsNullOrEmpty(vers[1])) { mnr = int.Parse(vers[1]); };
            if (vers.Length > 2 && !string.IsNullOrEmpty(vers[2])) { bld = int.Parse(vers[2]); };
            if (vers.Length > 3 && !string.IsNullOrEmpty(vers[3])) { rel = int.Parse(vers[3]); };
            _ver = new Version(maj, mnr, bld, rel);
        }//DecodeVersion
        private string GetApplicationName(Assembly assembly)
        {//as compiled
            // Uses the AssemblyTitle attribute when one is present, otherwise the assembly's
            // simple name; this string feeds the hash.
            object[] attrs = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            AssemblyTitleAttribute attr
                    = attrs.Length > 0 ? attrs[0] as AssemblyTitleAttribute : null;
            if (attr != null) { return (attr.Title); }
            return assembly.GetName().Name;
        }//GetApplicationName
        private byte[] CalculateHash()
        {
            // Rebuilds the hashed data in file order: app name and id, client name and id, expiry,
            // version, licence number and id, extras. Each string carries a two-byte big-endian
            // length prefix and each GUID its 16 bytes from ToByteArray, the same layout the
            // constructor read.
            byte[] appBytes = EncodeStringGuid(_appName, _appId);
            byte[] clientBytes = EncodeStringGuid(_clientName, _clientId);
            // With no expiry the hash covers four zero bytes, whatever month and day bytes the
            // file held after its zero year.
            byte[] expBytes = new byte[4];
            if (_expiry != null)
            {
                expBytes = new byte[4];
                expBytes[0] = (byte)(_expiry.Value.Year % 256);
                expBytes[1] = (byte)((_expiry.Value.Year) >> 8);
                expBytes[2] = (byte)(_expiry.Value.Month);
                expBytes[3] = (byte)(_expiry.Value.Day);
            }
            byte[] verBytes = EncodeString(_version);
            byte[] licBytes = EncodeStringGuid(_licNo, _licId);
            byte[] extraBytes = EncodeString(_extras);
            byte[] data = ByteArrayCombine(appBytes, ByteArrayCombine(clientBytes, ByteArrayCombine(expBytes, ByteArrayCombine(verBytes, ByteArrayCombine(licBytes, extraBytes)))));
            System.Security.Cryptography.SHA512Managed sha = new System.Security.Cryptography.SHA512Managed();
            return sha.ComputeHash(data);
        }//CalculateHash
        private static int FirstByteOfFrom(byte lookFor, byte[] ba, int start)
        {
            for (int i = start; i < ba.Length; i++)
            {
                if (ba[i] == lookFor) { return (i); }
            }
            return (-1);
        }//FirstByteOf
        private static byte[] ByteSubArray(byte[] a1, int start, int length)
        {
            // A range that runs past the end returns an empty array instead of throwing, so a
            // short file yields empty fields.
            if ((start + length) > a1.Length) { return (new byte[0]); }
            byte[] retVal = new byte[length];
            for (int i = 0; i < length; i++) { retVal[i] = a1[i + start]; }
            return (retVal);
        }//ByteSubArray
        private static byte[] ByteSubArray(byte[] a1, int start)
        {
            int length = a1.Length - start;
            byte[] retVal = new byte[length];
            for (int i = 0; i < length; i++) { retVal[i] = a1[start + i]; }
            return (retVal);
        }//ByteSubArray
        private static byte[] EncodeStringGuid(string str, Guid guid)
        {
            byte[] sgid = ByteArrayCombine(EncodeString(str), guid.ToByteArray());
            return (sgid);
        }//EncodeString
        private static byte[] EncodeString(string str)
        {
            // The prefix counts characters, which equals the ASCII byte count; the cast drops the
            // high bits of a length above 65535.
            byte len1 = (byte)(str.Length >> 8);
            byte len2 = (byte)(str.Length % 256);
            byte[] bLen = new byte[2] { len1, len2 };
            return (ByteArrayCombine(bLen, _ae.GetBytes(str)));
        }//EncodeString
        private static byte[] ByteArrayCombine(byte[] b1, byte[] b2)
        {
            byte[] retVal = new byte[b1.Length + b2.Length];
            Array.Copy(b1, 0, retVal, 0, b1.Length);
            Array.Copy(b2, 0, retVal, b1.Length, b2.Length);
            return (retVal);
        }//ByteArrayCombine
        private static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            // The arrays are equal only when they have the same length and every byte matches; the
            // loop stops at the first difference.
            if (a1 == null && a2 != null) { return (false); }
            if (a2 == null && a1 != null) { return (false); }
            if (a1.Length != a2.Length) { return (false); }
            for (int i = 0; i < a1.Length; i++) { if (a1[i] != a2[i]) { return (false); } }
            return (true);
        }//ByteArrayCompare
        private static ASCIIEncoding _ae = new ASCIIEncoding();
    }//FileLicence
}
