using System;

namespace JalreRio {

	/// <summary>
	/// as it says, see IDisposable,
	/// and e.g. http://msdn.microsoft.com/de-de/library/fs2xkftw(v=vs.110).aspx
	/// WkBitmap is very large and native RAM for bitmaps must be released even in DalvikVM
	/// </summary>
	public interface IWkDisposable : IDisposable {
		/// <summary>
		/// Lets holders test an instance before use instead of relying on a failure.
		/// </summary>
		bool InstanceIsInvalid
		{
			get;
		}
	}
}
