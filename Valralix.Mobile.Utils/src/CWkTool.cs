/*
 * Static helpers for version strings, for string encryption through one shared CWkCrypt with its
 * default key text, and for reading a whole stream into a byte array. GlobalEncrypt and
 * GlobalDecrypt invert each other because they use the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Valralix.Mobile.Utils
{
    public class CWkTool
    {
        /// <summary>
        /// Holds one 4096-byte read and how many bytes of it were filled.
        /// </summary>
        private class CBuffBlock
        {
            public byte[] m_arrBuff;

            public int m_nLen;

            public CBuffBlock()
            {
                m_arrBuff = new byte[4096];
                m_nLen = 0;
            }
        }

        private static CWkCrypt m_aCrypt = new CWkCrypt();

        /// <summary>
        /// Starts as the CWkCppInterop string; SetWkVersion replaces it for every later
        /// GetWkVersion call.
        /// </summary>
        private static string m_WkVersion = CWkCppInterop.GetWkVersion();

        public static void SetWkVersion(string strWkVersion)
        {
            m_WkVersion = strWkVersion;
        }

        public static string GetWkVersion()
        {
            return m_WkVersion;
        }

        public static string GetWkBuildVersion()
        {
            return CWkBuildVersion.GetWkBuildVersion();
        }

        public static string GlobalEncrypt(string sString)
        {
            return m_aCrypt.EncryptUnicode(sString);
        }

        public static string GlobalDecrypt(string sEncryptedString)
        {
            return m_aCrypt.DecryptUnicode(sEncryptedString);
        }

        /// <summary>
        /// Reads from the current position until Read returns 0, keeping each chunk, then copies
        /// them once into an array of the exact total; an empty stream gives an empty array.
        /// </summary>
        public static byte[] ReadBytes(Stream aStream)
        {
            List<CBuffBlock> list = new List<CBuffBlock>();
            int nTotalLen = 0;
            while (true)
            {
                CBuffBlock cBuffBlock = new CBuffBlock();
                cBuffBlock.m_nLen = aStream.Read(cBuffBlock.m_arrBuff, 0, cBuffBlock.m_arrBuff.Length);
                if (cBuffBlock.m_nLen <= 0)
                {
                    break;
                }
                nTotalLen += cBuffBlock.m_nLen;
                list.Add(cBuffBlock);
            }
            byte[] array = new byte[nTotalLen];
            int nOffset = 0;
            foreach (CBuffBlock item in list)
            {
                Array.Copy(item.m_arrBuff, 0, array, nOffset, item.m_nLen);
                nOffset += item.m_nLen;
            }
            return array;
        }

        /// <summary>
        /// Reads BaseStream directly, so bytes the reader has already buffered are not included;
        /// call it before reading through the reader.
        /// </summary>
        public static byte[] ReadBytes(StreamReader aStreamReader)
        {
            return ReadBytes(aStreamReader.BaseStream);
        }
    }
}
