/*
 * Resolves the application's working directories and creates each one the first time it is asked
 * for. Each resolved path is cached in a private field with a trailing separator, so later calls
 * return the field without touching the disk. Logs and the database sit under the home "files"
 * folder from GetAppHomeFiles. App, Update, Drawable and, except on Windows, Attachments sit under
 * the resident writable app home. Some getters depend on others: the log and database getters call
 * GetAppHomeFiles, and on Windows the attachment getter calls GetDrawableDir, so those parents are
 * created first.
 */
using System;
using System.IO;
using JalreRio;


namespace BusinessLogik
{
    /// <summary>
    /// Abstract, so a subclass must supply the WkEnvironment members not overridden here, such as
    /// the home and resident app home roots that these paths build on.
    /// </summary>
    public abstract class BusinessImplEnvironment : JalreRio.WkEnvironment
    {
        private string ValralixRoot;
        private string ResidentAppHome;

        /// <summary>
        /// Per-instance caches of the resolved paths; null or empty means not yet resolved.
        /// </summary>
        private string ApplicationRoot;
        private string ApplicationDir;
        private string AttachmentDir;
        private string UpdateDir;
        private string LogDir;
        private string DrawableDir;
        private string DatabaseDir;

        public override string GetAppHomeFiles()
        {
            if (!string.IsNullOrEmpty(this.ApplicationRoot))
                return this.ApplicationRoot;
            // If GetHome returns H and FileSep is "/", the folder "H/files" is passed to
            // CreateIfNotExists and "H/files/" is cached.
            string s = GetHome() + this.FileSep + CWKLNG.NOWKT("files");
            this.CreateIfNotExists(s);
            this.ApplicationRoot = s + this.FileSep;
            return this.ApplicationRoot;
        }

        public override string GetApplicationDir()
        {
            if (!string.IsNullOrEmpty(this.ApplicationDir))
                return this.ApplicationDir;
            // The folder is passed to CreateIfNotExists without a trailing separator, and FileSep
            // is appended only to the cached value. Update and Drawable follow the same pattern.
            this.CreateIfNotExists(GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("App"));
            this.ApplicationDir = GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("App") + this.FileSep;
            return this.ApplicationDir;
        }

        public override string GetAttachmentDir()
        {
            if (!string.IsNullOrEmpty(this.AttachmentDir))
                return this.AttachmentDir;
            string strAttachDir;
            // On Windows attachments live inside the Drawable folder, so this call resolves and
            // creates Drawable first.
            if (WkEnvironment.Instance.OS == WkEnvironment.OS_WINDOWS)
                strAttachDir = Path.Combine(GetDrawableDir(), CWKLNG.NOWKT("Attachments"));
            else
                strAttachDir = Path.Combine(GetResidentWritableAppHome(), CWKLNG.NOWKT("Attachments"));
            this.CreateIfNotExists(strAttachDir);
            // Path.Combine with a single element returns it as given, so the cached value is
            // strAttachDir plus FileSep.
            this.AttachmentDir = Path.Combine(new String[] { strAttachDir + this.FileSep });
            return this.AttachmentDir;
        }

        public override string GetAttachmentUrlWebView()
        {
            if (WkEnvironment.Instance.OS == WkEnvironment.OS_WINDOWS)
                return CWKLNG.NOWKT("Attachments") + CWKLNG.NOWKT("/");
            else
                return CWKLNG.NOWKT("file://") + GetAttachmentDir();
        }

        public override string GetUpdateDir()
        {
            if (!string.IsNullOrEmpty(this.UpdateDir))
                return this.UpdateDir;
            this.CreateIfNotExists(GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("Update"));
            this.UpdateDir = GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("Update") + this.FileSep;
            return this.UpdateDir;
        }

        public override string GetDrawableDir()
        {
            if (!string.IsNullOrEmpty(this.DrawableDir))
                return this.DrawableDir;
            this.CreateIfNotExists(GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("Drawable"));
            this.DrawableDir = GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("Drawable") + this.FileSep;
            return this.DrawableDir;
        }

        public override string GetLogDir()
        {
            if (!string.IsNullOrEmpty(this.LogDir))
                return this.LogDir;
            string s = GetAppHomeFiles() + CWKLNG.NOWKT("Log");
            this.CreateIfNotExists(s);
            this.LogDir = s + this.FileSep;
            return this.LogDir;
        }

        public override string GetLogDirPattern()
        {
            // Only a file name pattern with no directory part; callers combine it with GetLogDir.
            return CWKLNG.NOWKT("log_*.txt");
        }

        public override string GetDatabaseDirectory()
        {
            if (!string.IsNullOrEmpty(this.DatabaseDir))
                return this.DatabaseDir;
            this.CreateIfNotExists(GetAppHomeFiles() + CWKLNG.NOWKT("Database"));
            this.DatabaseDir = GetAppHomeFiles() + CWKLNG.NOWKT("Database") + this.FileSep;
            return this.DatabaseDir;
        }
    }
}
