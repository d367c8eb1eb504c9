/*
 * Extends MemoryStream with write overloads for a char, a byte, a byte array, another
 * MemoryStream's contents and a string, where each char is stored as one byte; null input writes
 * nothing. ToString maps every stored byte back to one char.
 */
using System.IO;
using System.Text;


namespace JalreRio {
	public class ByteArrayOutputStream : MemoryStream {
		public void Write(char b)
		{
			WriteByte((byte)b);
		}

		public void Write(byte b)
		{
			WriteByte(b);
		}

		public void Write(MemoryStream m)
		{
			if (m == null)
			{
				return;
			}
			Write(m.ToArray());
		}

		public void Write(byte[] b)
		{
			if (b == null)
			{
				return;
			}
			Write(b, 0, b.Length);
		}

		public void Write(string s)
		{
			if (s == null)
			{
				return;
			}
			int sLen = s.Length;
			int b;
			for (int i = 0; i < sLen; ++i)
			{
				b = (s[i]);
				if (b < 0)
				{
					b += 256;
				}
				// The cast keeps only the low eight bits, so 'A' (65) writes 65 and a char above
				// 255 loses its high byte.
				Write((byte)b);
			}
		}

		public int RenameCreate(string newName)
		{
			return 1;
		}

		public int RenameCreate(string newName, int delay)
		{
			return 1;
		}

		public override string ToString()
		{
			byte[] barr = ToArray();
			if (barr == null)
			{
				return null;
			}
			if (barr.Length < 1)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < barr.Length; ++i)
			{
				sb.Append((char)barr[i]);
			}
			return sb.ToString();
		}
	}

}
