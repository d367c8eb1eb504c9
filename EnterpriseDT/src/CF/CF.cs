/*
 * Supplies four designer attributes, each keeping its constructor argument in a read-only
 * property. It also supplies a Stream subclass that passes its reads, writes, seeks and flushes to
 * a System.IO.BufferedStream wrapped around a given stream.
 */
using System;
using System.IO;

namespace EnterpriseDT.CF
{
	/// <summary>Designer category of a property or event.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class CategoryAttribute : Attribute
	{
		public CategoryAttribute(string category) { Category = category; }
		public string Category { get; private set; }
	}

	/// <summary>Designer description of a property or event.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DescriptionAttribute : Attribute
	{
		public DescriptionAttribute(string description) { Description = description; }
		public string Description { get; private set; }
	}

	/// <summary>Whether the designer shows a property.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class BrowsableAttribute : Attribute
	{
		public BrowsableAttribute(bool browsable) { Browsable = browsable; }
		public bool Browsable { get; private set; }
	}

	/// <summary>How the designer saves a property.</summary>
	public enum DesignerSerializationVisibility
	{
		Hidden,
		Visible,
		Content
	}

	/// <summary>
	/// Carries one DesignerSerializationVisibility value, fixed where the attribute is applied.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DesignerSerializationVisibilityAttribute : Attribute
	{
		public DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility visibility) { Visibility = visibility; }
		public DesignerSerializationVisibility Visibility { get; private set; }
	}

	/// <summary>
	/// A buffering stream over another stream (System.IO.BufferedStream is sealed, the callers
	/// need a Stream they can name here).
	/// </summary>
	public class BufferedStream : Stream
	{
		/// <summary>
		/// Owned by this wrapper: disposing the wrapper disposes the inner buffer, and that in turn
		/// disposes the wrapped stream.
		/// </summary>
		private readonly System.IO.BufferedStream inner;

		public BufferedStream(Stream stream)
		{
			// Uses the framework's default buffer size of 4096 bytes.
			inner = new System.IO.BufferedStream(stream);
		}

		public override bool CanRead { get { return inner.CanRead; } }
		public override bool CanSeek { get { return inner.CanSeek; } }
		public override bool CanWrite { get { return inner.CanWrite; } }
		public override long Length { get { return inner.Length; } }
		public override long Position { get { return inner.Position; } set { inner.Position = value; } }
		public override void Flush() { inner.Flush(); }
		/// <summary>
		/// Reads are served from the inner buffer; written data stays there until Flush, a seek or
		/// disposal passes it on to the wrapped stream.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
		public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
		public override void SetLength(long value) { inner.SetLength(value); }
		public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }

		/// <summary>
		/// The inner stream is disposed only on an explicit Dispose; from a finalizer (disposing
		/// false), managed objects are left alone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
