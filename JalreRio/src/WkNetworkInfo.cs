/*
 * Holds an index plus adapter name, type and MAC address strings, and renders them as labelled
 * lines, each ending in CWKLNG.CRLF.
 */
using System;

namespace JalreRio
{
	public class WkNetworkInfo {
		public long index;
		public string MACAddress;
		public string AdapterName;
		public string AdapterType;

		public override string ToString() {

			string s = CWKLNG.NOWKT("Index: ") + index.ToString() + CWKLNG.CRLF;

			// The index line is always written, while a field that is null is left out entirely,
			// label included.
			if (AdapterName != null)
				s += CWKLNG.NOWKT("Adapter Name: ") + AdapterName + CWKLNG.CRLF;

			if (AdapterType != null)
				s += CWKLNG.NOWKT("Adapter Type: ") + AdapterType + CWKLNG.CRLF;

			if (MACAddress != null)
				s += CWKLNG.NOWKT("MACAddress: ") + MACAddress + CWKLNG.CRLF;

			return s;
		}

	}
}
