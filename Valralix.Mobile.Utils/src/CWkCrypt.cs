/*
 * Encrypts and decrypts byte arrays and strings with Rijndael, and wraps failures in its encrypt
 * and decrypt methods in CWkCryptException. Every public operation funnels into EncryptBytes or
 * DecryptBytes. Both first call Initialize, which derives the key lazily from the key text and the
 * shared static key. The text, Base64 and communication helpers only add encoding on top. The
 * plaintext is framed as a 4-byte length followed by the data, so decryption cuts the result to
 * size without relying on the padding. Dispose only drops the derived key, so the object stays
 * usable and rebuilds the key on the next call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Valralix.Mobile.Utils
{
    public sealed class CWkCrypt : IDisposable
    {
        /// <summary>
        /// Key derived by Initialize; null means it must be derived again before the next
        /// operation, which Dispose and the Key setter rely on.
        /// </summary>
        private byte[] m_arrKey;

        /// <summary>
        /// One Rijndael instance serves both directions; only its padding is changed, so block
        /// size, mode and the rest stay at the library defaults.
        /// </summary>
        private RijndaelManaged m_aCrypt = new RijndaelManaged();
        private ASCIIEncoding m_aASCIIConverter = new ASCIIEncoding();
        private UnicodeEncoding m_aUnicodeConverter = new UnicodeEncoding();


        /// <summary>
        /// Key text mixed into the shared key by Initialize; only its first 32 ASCII bytes take
        /// part.
        /// </summary>
        private string m_sKey = "";

        /// <summary>
        /// Shared by every instance; CreateEncryptor and CreateDecryptor always receive this same
        /// IV.
        /// </summary>
        private static byte[] s_arrWkIV = new byte[16];

        /// <summary>
        /// Base key that Initialize clones, so the per-instance mixing never alters this shared
        /// array.
        /// </summary>
        private static byte[] s_arrWkKey = new byte[32];

        /// <summary>
        /// Each key-text byte is added into the slot chosen by its value modulo 32. For key text
        /// "AB", 'A' (65) adds 65 to slot 1 and 'B' (66) adds 66 to slot 2. Runs only while
        /// m_arrKey is null, so repeated calls reuse the derived key.
        /// </summary>
        private void Initialize()
        {
            if (m_arrKey == null)
            {
                byte[] bytes = m_aASCIIConverter.GetBytes(m_sKey);
                m_arrKey = (byte[])s_arrWkKey.Clone();
                int num = Math.Min(bytes.Length, m_arrKey.Length);
                for (int i = 0; i < num; i++)
                {
                    m_arrKey[bytes[i] % 32] += bytes[i];
                }
            }
        }

        public CWkCrypt()
        {
            // ISO10126 fills the last block with random bytes ending in a count byte, so
            // encrypting the same data twice can give different final blocks.
            m_aCrypt.Padding = PaddingMode.ISO10126;
        }

        /// <summary>
        /// Changing the text clears the derived key so the next operation derives it from the new
        /// text; assigning the current value keeps the derived key.
        /// </summary>
        private string Key
        {
            set
            {
                if (value != m_sKey)
                {
                    Dispose(disposing: true);
                    m_sKey = value;
                }
            }
        }

        public byte[] EncryptBytes(byte[] arrSrc)
        {
            try
            {
                Initialize();
                using MemoryStream memoryStream = new MemoryStream();
                using ICryptoTransform transform = m_aCrypt.CreateEncryptor(m_arrKey, s_arrWkIV);
                using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                // The 4-byte length prefix lets DecryptBytes recover exactly arrSrc.Length bytes;
                // for 10 input bytes the plaintext is 14 bytes, which the padding extends to one
                // 16-byte block.
                byte[] bytes = BitConverter.GetBytes(arrSrc.Length);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.Write(arrSrc, 0, arrSrc.Length);
                // FlushFinalBlock writes the padded last block; reading memoryStream before it
                // would miss that block.
                cryptoStream.FlushFinalBlock();
                return memoryStream.ToArray();
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Verschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// Returns the ciphertext from EncryptBytes as Base64 text.
        /// </summary>
        public string Encrypt(byte[] arrSrc)
        {
            try
            {
                return Convert.ToBase64String(EncryptBytes(arrSrc));
            }
            catch (CWkCryptException)
            {
                // Already wrapped by EncryptBytes, so it passes through unchanged instead of being
                // nested in a second CWkCryptException.
                throw;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Verschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// UnicodeEncoding gives UTF-16 bytes before encrypting; a null string fails in GetBytes
        /// and is wrapped below.
        /// </summary>
        public string EncryptUnicode(string sSrc)
        {
            try
            {
                return Convert.ToBase64String(EncryptBytes(m_aUnicodeConverter.GetBytes(sSrc)));
            }
            catch (CWkCryptException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Verschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// ASCII encoding turns every character above 127 into '?', so DecryptASCII cannot restore
        /// such text.
        /// </summary>
        public string EncryptASCII(string sSrc)
        {
            try
            {
                return Convert.ToBase64String(EncryptBytes(m_aASCIIConverter.GetBytes(sSrc)));
            }
            catch (CWkCryptException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Verschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        public byte[] DecryptBytes(byte[] arrSrc)
        {
            try
            {
                Initialize();
                using MemoryStream memoryStream = new MemoryStream(arrSrc);
                using ICryptoTransform transform = m_aCrypt.CreateDecryptor(m_arrKey, s_arrWkIV);
                using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);
                // The decrypted plaintext is never longer than the ciphertext, so a buffer of
                // arrSrc.Length bytes holds all of it; the stream strips the padding before it
                // lands here.
                byte[] array = new byte[arrSrc.Length];
                cryptoStream.ReadAtLeast(array, array.Length, throwOnEndOfStream: false);
                // The first 4 bytes hold the length written by EncryptBytes. For a 16-byte
                // ciphertext of 10 data bytes, 14 bytes are read, 10 is found, and bytes 4 to 13
                // are copied. A length that does not fit makes the allocation or Array.Copy throw,
                // which is wrapped below.
                int num = BitConverter.ToInt32(array, 0);
                byte[] destinationArray = new byte[num];
                Array.Copy(array, 4, destinationArray, 0, num);
                return destinationArray;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Entschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// Takes raw ciphertext bytes, not Base64 text, and returns the decrypted bytes as Base64.
        /// </summary>
        public string Decrypt(byte[] arrSrc)
        {
            try
            {
                return Convert.ToBase64String(DecryptBytes(arrSrc));
            }
            catch (CWkCryptException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Entschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// Inverse of EncryptUnicode: Base64 text goes in and the original string comes out;
        /// invalid Base64 throws FormatException, which is wrapped as CWkCryptException.
        /// </summary>
        public string DecryptUnicode(string sSrc)
        {
            try
            {
                byte[] array = DecryptBytes(Convert.FromBase64String(sSrc));
                return m_aUnicodeConverter.GetString(array, 0, array.Length);
            }
            catch (CWkCryptException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Entschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// Inverse of EncryptASCII.
        /// </summary>
        public string DecryptASCII(string sSrc)
        {
            try
            {
                byte[] array = DecryptBytes(Convert.FromBase64String(sSrc));
                return m_aASCIIConverter.GetString(array, 0, array.Length);
            }
            catch (CWkCryptException)
            {
                throw;
            }
            catch (Exception innerException)
            {
                throw new CWkCryptException("Entschlüsseln die Daten ist fehlgeschlagen.", innerException);
            }
        }

        /// <summary>
        /// The "#$" prefix marks the string as encrypted, so DecryptCommunicationData can tell it
        /// apart from plain text.
        /// </summary>
        public void EncryptCommunicationData(ref string sSession)
        {
            sSession = "#$" + EncryptUnicode(sSession);
        }

        /// <summary>
        /// Returns false and leaves sSession unchanged when the prefix is missing. With the prefix,
        /// the rest must be EncryptUnicode output or CWkCryptException is thrown. A null sSession
        /// throws before any wrapping.
        /// </summary>
        public bool DecryptCommunicationData(ref string sSession)
        {
            if (sSession.StartsWith("#$"))
            {
                sSession = DecryptUnicode(sSession.Substring(2));
                return true;
            }
            return false;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only clears the derived key; the Rijndael instance stays, and the next operation derives
        /// the key again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_arrKey = null;
            }
        }

        ~CWkCrypt()
        {
            Dispose(disposing: false);
        }
    }
    /// <summary>
    /// Thrown by the CWkCrypt encrypt and decrypt methods, carrying the original failure as
    /// InnerException.
    /// </summary>
    public class CWkCryptException : Exception
    {
        public CWkCryptException()
        {
        }

        public CWkCryptException(string sMsg)
            : base(sMsg)
        {
        }

        public CWkCryptException(string sMsg, Exception innerException)
            : base(sMsg, innerException)
        {
        }
    }
}
