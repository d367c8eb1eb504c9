namespace EnterpriseDT.Net.Ftp {
    /// <summary>
	/// An exception thrown by an <see cref="FTPSynchroniser"/> if an error occurred during a synchronisation.
	/// </summary>
	public class FTPSyncException : FTPException {
        /// <summary>
        /// Assigned only in the constructor and never replaced.
        /// </summary>
        private FTPSyncResults theResults;
        
		/// <summary>
		/// Internal, so only this assembly raises it; results is stored unchecked, so Results may
		/// return null.
		/// </summary>
		internal FTPSyncException(string message, FTPSyncResults results) : base(message) {
            theResults = results;
        }

        /// <summary>
        /// Returns the <see cref="FTPSyncResults"/> object reprenting the results of the synchronisation up to
        /// the point the exception occurred.
        /// </summary>
        public FTPSyncResults Results {
            get {
                return this.theResults;
            }
        }
	}
}
