namespace EnterpriseDT.Net.Ftp.Http {
    /// <summary>
    /// Provides the arguments to an event of this type.
    /// </summary>
    public class ParseHtmlLinkEventArgs : FTPEventArgs {
        private FTPFile ftpFile;
        private string href;
        private string text;
        
        /// <summary>
        /// Arguments are stored as given, with no null checks, so handlers may receive a null
        /// entry, href or text.
        /// </summary>
        public ParseHtmlLinkEventArgs(FTPFile ftpFile, string href, string text) {
            this.ftpFile = ftpFile;
            this.href = href;
            this.text = text;
        }
        
        /// <summary>
        /// The entry that this link links to.
        /// </summary>
        public FTPFile FTPFile { 
            // All three values are fixed at construction and exposed read-only, so handlers cannot
            // change what is reported.
            get {
                return this.ftpFile;
            }
        }
        
        /// <summary>
        /// The href of the link.
        /// </summary>
        public string Href { 
            get {
                return this.href;
            }
        }
        
        /// <summary>
        /// The text of the link.
        /// </summary>
        public string Text { 
            get {
                return this.text;
            }
        }

    }

}
