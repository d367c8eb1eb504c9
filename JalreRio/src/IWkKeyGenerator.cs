/*
 * Turns a data item into a string key and back, and exposes the keys.
 */
using System;

namespace JalreRio {
	public interface IWkKeyGenerator {
		String GenKey( IWkDataItem d );
		IWkDataItem DecodeKey( String key );
		String [] Keys
		{
			get;
		}
	}
}
