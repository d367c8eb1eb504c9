// Part of the Mono.Android stand-in (java.io, java.util, java.util.zip, java.lang extras,
// java.lang.reflect): files and streams over System.IO, zip files over System.IO.Compression,
// Java reflection on a peer over .NET reflection (field smallestScreenWidthDp → SmallestScreenWidthDp).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Java.Lang
{
	public partial class Object
	{
		/// <summary>getClass(): the peer's class.</summary>
		public Class Class => Class.ForType(GetType());
	}

	public sealed partial class Class
	{
		Type m_Type;

		internal static Class ForType(Type type)
		{
			return new Class(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer) { m_Type = type };
		}

		/// <summary>A declared field, found as the peer's property or field of the same name (first letter upper case).</summary>
		public Reflect.Field GetDeclaredField(string name)
		{
			var netName = char.ToUpperInvariant(name[0]) + name.Substring(1);
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			// Without BindingFlags.DeclaredOnly, inherited public members are found too, unlike
			// Java's getDeclaredField, which sees only the class's own fields.
			var member = (System.Reflection.MemberInfo)m_Type?.GetProperty(netName, flags) ?? m_Type?.GetField(netName, flags) ?? (System.Reflection.MemberInfo)m_Type?.GetField(name, flags);
			if (member == null)
				throw new NoSuchFieldException(name);
			return new Reflect.Field(member);
		}
	}

	public partial class NoSuchFieldException : Exception
	{
		public NoSuchFieldException(string message) : base(message)
		{
		}
	}

	public partial class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message)
		{
		}
	}

	public partial class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message)
		{
		}
	}

	public partial interface ICharSequence : IEnumerable<char>
	{
		char CharAt(int index);

		int Length();

		string ToString();
	}

	public sealed partial class String : ICharSequence
	{
		public char CharAt(int index) => ToString()[index];

		public int Length() => ToString().Length;

		public IEnumerator<char> GetEnumerator() => ToString().GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public static partial class Math
	{
		public static double Log(double a) => System.Math.Log(a);
	}

	public sealed partial class Runtime
	{
		public long FreeMemory() => System.Math.Max(0, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false));

		/// <summary>
		/// TotalMemory and MaxMemory both give the GC's total available memory here, whereas in
		/// Java totalMemory is the heap now held and maxMemory is the most it may grow to.
		/// </summary>
		public long TotalMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;

		public long MaxMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;

		/// <summary>Runs a program of the phone; commands are run on the host only for chmod on the phone's files.</summary>
		public Process Exec(string[] cmdarray)
		{
			// Starts no process: a chmod command gives exit value 0 and anything else gives 127,
			// whereas Java runs the program and throws IOException when it can't be started.
			if (cmdarray != null && cmdarray.Length > 0 && cmdarray[0] == "chmod")
				return new Process(0);
			return new Process(127);
		}

		public Process Exec(string command) => Exec(command?.Split(' '));
	}

	public partial class Process : Object
	{
		readonly int m_Exit;

		internal Process(int exit)
		{
			m_Exit = exit;
		}

		public int WaitFor() => m_Exit;

		public int ExitValue() => m_Exit;

		/// <summary>
		/// Always an empty stream, unlike Java's Process, whose input stream carries the process's
		/// output.
		/// </summary>
		public Stream InputStream => new MemoryStream();
	}
}

namespace Java.Lang.Reflect
{
	public partial class AccessibleObject : Java.Lang.Object
	{
		public bool Accessible { get; set; }
	}

	public sealed partial class Field : AccessibleObject
	{
		readonly System.Reflection.MemberInfo m_Member;

		internal Field(System.Reflection.MemberInfo member)
		{
			m_Member = member;
		}

		public Java.Lang.Object Get(Java.Lang.Object obj)
		{
			var v = GetRaw(obj);
			// A value that is not a Java object comes back as a Java string of its text, whereas
			// Java's Field.get wraps a primitive in its wrapper class, such as Integer.
			return v as Java.Lang.Object ?? (v == null ? null : new Java.Lang.String(Convert.ToString(v)));
		}

		object GetRaw(object obj)
		{
			switch (m_Member)
			{
				case System.Reflection.PropertyInfo p: return p.GetValue(obj);
				case System.Reflection.FieldInfo f: return f.GetValue(obj);
				default: return null;
			}
		}

		public int GetInt(Java.Lang.Object obj) => Convert.ToInt32(GetRaw(obj));

		public void Set(Java.Lang.Object obj, Java.Lang.Object value)
		{
			switch (m_Member)
			{
				case System.Reflection.PropertyInfo p: p.SetValue(obj, value); break;
				case System.Reflection.FieldInfo f: f.SetValue(obj, value); break;
			}
		}
	}
}

namespace Java.IO
{
	public partial class IOException : Java.Lang.Exception
	{
		public IOException()
		{
		}

		public IOException(string message) : base(message)
		{
		}
	}

	public partial class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message)
		{
		}
	}

	/// <summary>A path on the phone: an absolute Android path is kept inside the phone's folder.</summary>
	public partial class File : Java.Lang.Object
	{
		public static readonly string Separator = "/";

		readonly string m_Path;

		public File(string pathname)
		{
			m_Path = Android.DroidStorage.Map(pathname ?? throw new ArgumentNullException(nameof(pathname)));
		}

		public File(string parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent, child))
		{
		}

		public File(File parent, string child) : this(parent?.m_Path, child)
		{
		}

		public string Path => m_Path;
		public string AbsolutePath => System.IO.Path.GetFullPath(m_Path);
		public string CanonicalPath => System.IO.Path.GetFullPath(m_Path).TrimEnd('/');
		public string Name => System.IO.Path.GetFileName(m_Path.TrimEnd('/'));
		public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath.TrimEnd('/'));
		public File ParentFile => Parent == null ? null : new File(Parent);
		public File AbsoluteFile => new File(AbsolutePath);

		public bool Exists() => System.IO.File.Exists(m_Path) || Directory.Exists(m_Path);
		public bool IsDirectory => Directory.Exists(m_Path);
		public virtual bool CanRead() => Exists();
		public virtual bool CanWrite()
		{
			if (Directory.Exists(m_Path))
				return true;
			return System.IO.File.Exists(m_Path) && (System.IO.File.GetAttributes(m_Path) & FileAttributes.ReadOnly) == 0;
		}

		public long Length() => System.IO.File.Exists(m_Path) ? new FileInfo(m_Path).Length : 0;

		DriveInfo Drive => new DriveInfo(System.IO.Path.GetPathRoot(AbsolutePath) ?? "/");
		public long TotalSpace => Exists() ? Drive.TotalSize : 0;
		public long UsableSpace => Exists() ? Drive.AvailableFreeSpace : 0;

		public long LastModified() => Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(m_Path)).ToUnixTimeMilliseconds() : 0;

		public bool Mkdirs()
		{
			if (Directory.Exists(m_Path))
				return false;
			Directory.CreateDirectory(m_Path);
			return true;
		}

		public bool Delete()
		{
			if (System.IO.File.Exists(m_Path))
			{
				System.IO.File.Delete(m_Path);
				return true;
			}
			if (Directory.Exists(m_Path) && !Directory.EnumerateFileSystemEntries(m_Path).Any())
			{
				Directory.Delete(m_Path);
				return true;
			}
			return false;
		}

		public bool RenameTo(File dest)
		{
			try
			{
				if (System.IO.File.Exists(m_Path))
					System.IO.File.Move(m_Path, dest.m_Path, true);
				else
					Directory.Move(m_Path, dest.m_Path);
				return true;
			}
			catch (System.IO.IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		public bool SetReadable(bool readable) => SetReadable(readable, true);
		/// <summary>
		/// This and SetExecutable below change no permission and ignore both arguments, giving only
		/// whether the path exists; Java sets the permission and reports whether that worked.
		/// </summary>
		public bool SetReadable(bool readable, bool ownerOnly) => Exists();
		public bool SetExecutable(bool executable) => SetExecutable(executable, true);
		public bool SetExecutable(bool executable, bool ownerOnly) => Exists();
		public bool SetWritable(bool writable) => SetWritable(writable, true);

		public bool SetWritable(bool writable, bool ownerOnly)
		{
			if (!System.IO.File.Exists(m_Path))
				return Directory.Exists(m_Path);
			var attr = System.IO.File.GetAttributes(m_Path);
			System.IO.File.SetAttributes(m_Path, writable ? attr & ~FileAttributes.ReadOnly : attr | FileAttributes.ReadOnly);
			return true;
		}

		public File[] ListFiles()
		{
			if (!Directory.Exists(m_Path))
				return null;
			return Directory.EnumerateFileSystemEntries(m_Path).OrderBy(p => p, StringComparer.Ordinal).Select(p => new File(p)).ToArray();
		}

		public override string ToString() => m_Path;
	}

	public abstract partial class Reader : Java.Lang.Object
	{
		public abstract int Read();

		public virtual void Close()
		{
		}
	}

	public partial class FileReader : Reader
	{
		readonly StreamReader m_Reader;

		public FileReader(File file) : this(file.Path)
		{
		}

		public FileReader(string fileName)
		{
			if (!System.IO.File.Exists(fileName))
				throw new FileNotFoundException(fileName);
			m_Reader = new StreamReader(fileName);
		}

		internal TextReader TextReader => m_Reader;

		public override int Read() => m_Reader.Read();

		public override void Close() => m_Reader.Dispose();
	}

	public partial class BufferedReader : Reader
	{
		readonly Reader m_In;

		public BufferedReader(Reader @in) : this(@in, 8192)
		{
		}

		public BufferedReader(Reader @in, int sz)
		{
			// The size is ignored and no buffer is kept; Java's BufferedReader throws
			// IllegalArgumentException when sz is zero or less.
			m_In = @in;
		}

		public override int Read() => m_In.Read();

		public string ReadLine()
		{
			if (m_In is FileReader fr)
				return fr.TextReader.ReadLine();
			var sb = new StringBuilder();
			int c;
			while ((c = m_In.Read()) >= 0 && c != '\n')
				if (c != '\r')
					sb.Append((char)c);
			return c < 0 && sb.Length == 0 ? null : sb.ToString();
		}

		public override void Close() => m_In.Close();
	}

	/// <summary>An output stream writing to a .NET stream.</summary>
	public partial class OutputStream : Java.Lang.Object
	{
		protected readonly Stream BaseStream;

		protected OutputStream(Stream stream)
		{
			BaseStream = stream;
		}

		public virtual void Write(byte[] buffer) => BaseStream.Write(buffer, 0, buffer.Length);

		public virtual void Write(byte[] buffer, int offset, int count) => BaseStream.Write(buffer, offset, count);

		public virtual void Write(int oneByte) => BaseStream.WriteByte((byte)oneByte);

		public virtual void Flush() => BaseStream.Flush();

		public virtual void Close() => BaseStream.Dispose();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				BaseStream.Dispose();
			base.Dispose(disposing);
		}
	}

	public partial class FileOutputStream : OutputStream
	{
		public FileOutputStream(string name) : this(name, false)
		{
		}

		public FileOutputStream(string name, bool append) : base(Open(Android.DroidStorage.Map(name), append))
		{
		}

		public FileOutputStream(File file) : this(file.Path, false)
		{
		}

		public FileOutputStream(File file, bool append) : this(file.Path, append)
		{
		}

		static Stream Open(string path, bool append)
		{
			try
			{
				return new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
			}
			catch (DirectoryNotFoundException)
			{
				throw new FileNotFoundException(path + " (No such file or directory)");
			}
		}
	}

	public partial class DataOutputStream : OutputStream
	{
		public DataOutputStream(Stream @out) : base(@out)
		{
		}

		/// <summary>Writes each char as one byte (its low eight bits), as Java does.</summary>
		public void WriteBytes(string s)
		{
			var bytes = new byte[s.Length];
			for (int i = 0; i < s.Length; i++)
				bytes[i] = (byte)s[i];
			Write(bytes);
		}
	}

	public partial class ByteArrayOutputStream : OutputStream
	{
		public ByteArrayOutputStream() : this(32)
		{
		}

		public ByteArrayOutputStream(int size) : base(new MemoryStream(size))
		{
		}

		public byte[] ToByteArray() => ((MemoryStream)BaseStream).ToArray();

		public int Size() => (int)BaseStream.Length;

		public override string ToString() => Encoding.UTF8.GetString(ToByteArray());
	}
}

namespace Java.Util
{
	public sealed partial class Locale : Java.Lang.Object
	{
		readonly System.Globalization.CultureInfo m_Culture;

		Locale(System.Globalization.CultureInfo culture)
		{
			m_Culture = culture;
		}

		public Locale(string language) : this(new System.Globalization.CultureInfo(language))
		{
		}

		public Locale(string language, string country) : this(new System.Globalization.CultureInfo(language + "-" + country))
		{
		}

		public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);

		/// <summary>
		/// This gives de_DE; Java's Locale.GERMAN is the language alone, de, with no country (de_DE
		/// is Locale.GERMANY).
		/// </summary>
		public static Locale German => new Locale("de", "DE");

		public string Language => m_Culture.TwoLetterISOLanguageName;

		public string Country => m_Culture.Name.Contains('-') ? m_Culture.Name.Substring(m_Culture.Name.IndexOf('-') + 1) : "";

		/// <summary>
		/// The culture's DisplayName, which names the country too for a culture such as de-DE,
		/// unlike Java's getDisplayLanguage, which gives the language alone.
		/// </summary>
		public string DisplayLanguage => m_Culture.DisplayName;

		public override string ToString() => m_Culture.Name.Replace('-', '_');
	}

	public sealed partial class UUID : Java.Lang.Object
	{
		readonly Guid m_Guid;

		UUID(Guid guid)
		{
			m_Guid = guid;
		}

		public static UUID FromString(string name) => new UUID(Guid.Parse(name));

		public override string ToString() => m_Guid.ToString();

		public override bool Equals(object obj) => obj is UUID u && u.m_Guid == m_Guid;

		public override int GetHashCode() => m_Guid.GetHashCode();
	}
}

namespace Java.Util.Zip
{
	public partial class ZipEntry : Java.Lang.Object
	{
		internal readonly ZipArchiveEntry Entry;

		internal ZipEntry(ZipArchiveEntry entry)
		{
			Entry = entry;
		}

		public string Name => Entry.FullName;
		public bool IsDirectory => Entry.FullName.EndsWith("/");
		public long CompressedSize => Entry.CompressedLength;
		public long Size => Entry.Length;
	}

	public partial class ZipFile : Java.Lang.Object
	{
		readonly ZipArchive m_Archive;

		public ZipFile(string name)
		{
			m_Archive = ZipFile2.Open(Android.DroidStorage.Map(name));
		}

		public ZipEntry GetEntry(string name)
		{
			var e = m_Archive.GetEntry(name);
			return e == null ? null : new ZipEntry(e);
		}

		public Stream GetInputStream(ZipEntry entry) => entry.Entry.Open();

		public void Close() => m_Archive.Dispose();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_Archive.Dispose();
			base.Dispose(disposing);
		}
	}

	static class ZipFile2
	{
		public static ZipArchive Open(string path) => System.IO.Compression.ZipFile.OpenRead(path);
	}
}

namespace Java.Interop
{
	/// <summary>Exports a method to Java under the given name (used with JavaScript interfaces).</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed partial class ExportAttribute : Attribute
	{
		public ExportAttribute()
		{
		}

		public ExportAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}
}

namespace Java.Net
{
	public partial class URLEncoder : Java.Lang.Object
	{
		/// <summary>application/x-www-form-urlencoded in the given charset (space as '+').</summary>
		public static string Encode(string s, string enc)
		{
			var encoding = Encoding.GetEncoding(enc);
			var sb = new StringBuilder();
			foreach (byte b in encoding.GetBytes(s ?? ""))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == '-' || c == '*' || c == '_')
					sb.Append(c);
				else if (c == ' ')
					sb.Append('+');
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}
}
