/*
 * File access contract: existence, length, permission changes returning bool results, and total
 * and usable space as longs.
 */
using JalreRio;

namespace Interfaces
{
	public interface IWkFileHandler
	{
		bool Exists();

		long Length();

        bool SetReadable(bool readable, bool ownerOnly);

        bool SetWritable();

        bool SetWritable(bool writable, bool ownerOnly);

		bool CanRead();

		bool CanWrite();

		long TotalSpace { get; }

		long UsableSpace { get; }
	}
}
