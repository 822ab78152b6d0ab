/*
 * Wraps .NET Triple DES and single DES in CBC mode with no padding as one-shot byte-array encrypt
 * and decrypt helpers. Each method builds a fresh provider and sets its IV, mode, padding and key.
 * It then writes all of Source through a write-mode CryptoStream into a MemoryStream and returns
 * the collected bytes. The two-argument methods use a fixed IV of eight zero bytes; the
 * three-argument encrypt takes the caller's IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// DES Coder<br/>
    /// </summary>
    public static class DES
    {
        /// <summary>
        /// Key must be a length Triple DES accepts (16 or 24 bytes), and with PaddingMode.None
        /// Source is expected to be whole 8-byte blocks, so the output is the same length as the
        /// input.
        /// </summary>
        public static byte[] TDESEncrypt(byte[] Source, byte[] Key)
        {
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            byte[] IV = { 0, 0, 0, 0, 0, 0, 0, 0 }; DES.IV = IV;
            DES.Mode = CipherMode.CBC;
            DES.Padding = PaddingMode.None;
            DES.Key = Key;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateEncryptor(), CryptoStreamMode.Write);
            cStream.Write(Source, 0, Source.Length);
            // The bytes are copied before Close, so the result holds what Write has already pushed
            // through the transform.
            byte[] ret = mStream.ToArray();
            cStream.Close();
            mStream.Close();
            return ret;
        }
        /// <summary>
        /// Works like the two-argument form, except that the caller supplies the IV, which must be
        /// 8 bytes, the Triple DES block size.
        /// </summary>
        public static byte[] TDESEncrypt(byte[] Source, byte[] Key, byte[] IV)
        {
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            DES.IV = IV;
            DES.Mode = CipherMode.CBC;
            DES.Padding = PaddingMode.None;
            DES.Key = Key;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateEncryptor(), CryptoStreamMode.Write);
            cStream.Write(Source, 0, Source.Length);
            byte[] ret = mStream.ToArray();
            cStream.Close();
            mStream.Close();
            return ret;
        }
        /// <summary>
        /// Undoes the two-argument TDESEncrypt: the same key and zero IV give back the original
        /// blocks.
        /// </summary>
        public static byte[] TDESDecrypt(byte[] Source, byte[] Key)
        {
            TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
            DES.Mode = CipherMode.CBC;
            byte[] IV = { 0, 0, 0, 0, 0, 0, 0, 0 };
            DES.IV = IV;
            DES.Padding = PaddingMode.None;
            DES.Key = Key;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(), CryptoStreamMode.Write);
            cStream.Write(Source, 0, Source.Length);
            byte[] ret = mStream.ToArray();
            cStream.Close();
            mStream.Close();
            return ret;
        }
        /// <summary>
        /// Only the first 8 bytes of Key are used, so a 16-byte key k0..k15 encrypts with k0..k7
        /// alone; a Key shorter than 8 bytes makes Array.Copy throw.
        /// </summary>
        public static byte[] DESEncrypt(byte[] Source, byte[] Key)
        {
            byte[] Key1 = new byte[8];
            Array.Copy(Key, 0, Key1, 0, 8);
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Mode = CipherMode.CBC;
            byte[] IV = { 0, 0, 0, 0, 0, 0, 0, 0 };
            DES.IV = IV;
            DES.Padding = PaddingMode.None;
            DES.Key = Key1;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateEncryptor(), CryptoStreamMode.Write);
            cStream.Write(Source, 0, Source.Length);
            byte[] ret = mStream.ToArray();
            cStream.Close();
            mStream.Close();
            return ret;
        }
        /// <summary>
        /// Uses the same first 8 bytes of Key as DESEncrypt, so passing one Key to both round-trips
        /// the data.
        /// </summary>
        public static byte[] DESDecrypt(byte[] Source, byte[] Key)
        {
            byte[] Key1 = new byte[8];
            Array.Copy(Key, 0, Key1, 0, 8);
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Mode = CipherMode.CBC;
            byte[] IV = { 0, 0, 0, 0, 0, 0, 0, 0 };
            DES.IV = IV;
            DES.Padding = PaddingMode.None;
            DES.Key = Key1;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(), CryptoStreamMode.Write);
            cStream.Write(Source, 0, Source.Length);
            byte[] ret = mStream.ToArray();
            cStream.Close();
            mStream.Close();
            return ret;
        }
    }
}
