using System;

namespace JalreRio {
	/// <summary>
	/// common interface for being a connection that sends data
	/// </summary>
	public interface IWkIsWritable {

		/// <summary>
		/// Write the specified buffer, length and timeout.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="length">Length.</param>
		/// <param name="timeout">Timeout.</param>
		int Write( byte [] buffer, int length, int timeout );

	}
}
