using System;

namespace JalreRio {
    /// <summary>
    /// tell SetText not to be checkd on Resizable Fields or Exception...why else?
    /// </summary>
	public interface IWkHasSetText {

		/// <summary>
		/// A single text setter, shared among others by IWkWaitCursor.
		/// </summary>
		void SetText( String text );
	}
}
