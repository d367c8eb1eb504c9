/*
 * Provides helpers for slash-separated remote paths and a table-driven CRC-32 of a local file. The
 * CRC table is built once, when the class is first used, and CalculateCRC streams the file through
 * it in blocks.
 */
using System;
using System.IO;

namespace EnterpriseDT.Util
{
	/// <summary>Helpers for remote (slash separated) paths.</summary>
	public class PathUtil
	{
		public static bool IsAbsolute(string path)
		{
			return path != null && path.StartsWith("/");
		}

		public static string Combine(string dir, string path)
		{
			if (string.IsNullOrEmpty(dir))
				return path;
			if (string.IsNullOrEmpty(path))
				return dir;
			if (IsAbsolute(path))
				return path;
			// For example, Combine("/a", "b") and Combine("/a/", "b") both give "/a/b", while
			// Combine("/a", "/x") gives "/x" because an absolute path replaces the directory.
			return dir.EndsWith("/") ? dir + path : dir + "/" + path;
		}
	}

	/// <summary>CRC-32 (IEEE) of a local file.</summary>
	public class CRC32
	{
		private static readonly uint[] table = MakeTable();

		private static uint[] MakeTable()
		{
			uint[] t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}

		public uint CalculateCRC(string path)
		{
			// The register starts with all bits set and is inverted at the end, so an empty file
			// yields 0.
			uint crc = 0xFFFFFFFF;
			byte[] buffer = new byte[65536];
			using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				int count;
				while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
					for (int i = 0; i < count; i++)
						crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFF;
		}
	}
}

namespace EnterpriseDT.Util.Socks
{
	/// <summary>SOCKS proxy settings (obsolete form; ProxySettings replaced it).</summary>
	public class SocksContext
	{
	}
}
