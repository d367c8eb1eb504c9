/*
 * Holds a version string tagged with a module name, module id and build time, and keeps one static
 * process version created when the class is first used. Build time comes from GetBuildDateTime,
 * which reads the last write time of the entry, calling and executing assemblies, combines them
 * through WkUtil.DateTimeMostRecent and caches the outcome in static fields. The Parse overloads
 * attach that time, one falling back to a caller-supplied date when none is found; ToString joins
 * version, assembly version, build time and module.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;



namespace JalreRio {
	public class WkVersion {

		/// <summary>
		/// Static initializers run in declaration order, so this calls GetBuildDateTime before the
		/// three fields below are initialised; their initializers then reset the cache to 0 and
		/// NODATE, and the next GetBuildDateTime call computes again.
		/// </summary>
		private static WkVersion m_PVersion =
				Parse(CWKLNG.NOWKT("1.3.1"), CWKLNG.NOWKT("Android"), 100);
		private static String m_AssemblyVersion = null;
		/// <summary>
		/// 0 means not yet tried, 1 a date was found, -1 none was found; any nonzero value makes
		/// GetBuildDateTime return the cached m_sBuildDateTime at once.
		/// </summary>
		private static int m_CanAccessBuildDatetime = 0;
		private static DateTime m_sBuildDateTime = WkUtil.NODATE;

		private String m_Version;

		public static WkVersion GetVersion() {
			return m_PVersion;
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first callers assign
		/// one after another; the inner null check repeats the caller's for that reason. The value
		/// set is "", so GetAssemblyVersion returns an empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
        private static void SetAssemblyVersion() {
			if (m_AssemblyVersion != null) {
				return;
			}         
			m_AssemblyVersion = "";               
		}

		 public static String GetAssemblyVersion() {
			if (m_AssemblyVersion != null) {
				return m_AssemblyVersion;
			}
			SetAssemblyVersion();
			return m_AssemblyVersion;
		 }


		//getlastwritetime, returns the most recent write time of the entry, calling and executing assembly
		public static DateTime GetBuildDateTime() {
			if (m_CanAccessBuildDatetime != 0) {
				return m_sBuildDateTime;
			}
			DateTime d1 = WkUtil.NODATE;
			DateTime d2 = WkUtil.NODATE;
			DateTime d3 = WkUtil.NODATE;
			try
			{
				var perm = new ReflectionPermission(PermissionState.Unrestricted);
			}
			catch
			{
			}
			try
			{
				var perm = new FileIOPermission(PermissionState.Unrestricted);
			}
			catch
			{
			}
			// Each lookup has its own try so one failure does not stop the others;
			// GetEntryAssembly can return null and Location can be empty, and either makes this
			// step throw.
			try
			{
				d1 = new FileInfo(
						Assembly.GetEntryAssembly().Location).LastWriteTime;
				m_CanAccessBuildDatetime = 1;
			}
			catch {
			}
			try {
				d2 = new FileInfo(
					  Assembly.GetCallingAssembly().Location).LastWriteTime;
				m_CanAccessBuildDatetime = 1;
			}
			catch {
			}
			try {
				d3 = new FileInfo(
					  Assembly.GetExecutingAssembly().Location).LastWriteTime;
				m_CanAccessBuildDatetime = 1;
			}
			catch {
			}
			m_sBuildDateTime = WkUtil.DateTimeMostRecent(d1, d2, d3);
			if (m_sBuildDateTime != WkUtil.NODATE) {
				return m_sBuildDateTime;
			}
			m_CanAccessBuildDatetime = -1; //try only once, shortcut in upper part with -1
			m_sBuildDateTime = WkUtil.NODATE;
			return m_sBuildDateTime;
		}




		/// <summary>
		/// Parse the v.
		/// </summary>
		/// <param name="v">V.</param>
		/// <param name="module">Module.</param>
		/// <param name="moduleId">Module identifier.</param>
		public static WkVersion Parse(String v, String module, Int32 moduleId) {
			return new WkVersion(v) {
				m_Module = module,
				m_ModuleId = moduleId,
				m_BuildDateTime = GetBuildDateTime()
			};
		}

		/// <summary>
		/// Parse the v.
		/// </summary>
		/// <param name="v">V.</param>
		/// <param name="module">Module.</param>
		/// <param name="moduleId">Module identifier.</param>
		/// <param name="buildDateTime">Build date time.</param>
		public static WkVersion Parse(String v, String module, Int32 moduleId, DateTime buildDateTime) {
			// The assembly time wins; buildDateTime is used only when GetBuildDateTime returns
			// NODATE.
			WkVersion version = new WkVersion(v);
			version.m_Module = module;
			version.m_ModuleId = moduleId;
			version.m_BuildDateTime = GetBuildDateTime();
			if (version.m_BuildDateTime == WkUtil.NODATE ) {
				version.m_BuildDateTime = buildDateTime;
			}
			return version;
		}

		/// <summary>
		/// Parse the specified v, module, moduleId and buildDateTime.
		/// </summary>
		/// <param name="module">Module.</param>
		/// <param name="moduleId">Module identifier.</param>
		/// <param name="buildDateTime">Build date time.</param>
		public static WkVersion Parse(String v, String module, Int32 moduleId, String buildDateTime) {
			// A null string falls back to the three-argument Parse; otherwise the converted date
			// serves only as the fallback above.
			if(buildDateTime == null)
				return Parse(v, module, moduleId);
			return Parse( v, module, moduleId,  WkUtil.toDateTimeNoTimeZone(buildDateTime));
		}

        private String m_Module = "";
        private WkVersion(String version) {
            m_Version = version;
        }

        /// <summary>
        /// With m_Version null, ToString returns only the assembly version and module, without
        /// build time.
        /// </summary>
        public WkVersion() {
            m_Version = null;
        }

        public int GetMajorVersion() {
            return -1;
        }

        public int GetMinorVersion() {
            return -1;
        }

        public string GetUserVersion() {
            return "UNDEF";
        }

        public int GetModuleId() {
            return m_ModuleId;
        }

        public void SetMajorVersion(int majorVersion) {
        }


        public void SetMinorVersion(int minorVersion) {

        }


        public void SetUserVersion(string userVersion) {
        }

        /// <summary>
        /// Example: version "1.3.1", module "Android" and the empty assembly version give "1.3.1/
        /// [build time] Android"; the bracketed part appears only when the build time is set and
        /// later than WkUtil.DATETIME_1970.
        /// </summary>
        public override String ToString() {
            String t = m_Module;
            if (t.Length > 0) {
                t = " " + t;
            }
            String s = "";
            if (m_BuildDateTime != WkUtil.NODATE 
					&& m_BuildDateTime > WkUtil.DATETIME_1970) {
                s = " [" + m_BuildDateTime.ToString() + "]" ;
            }
			if (m_Version != null)
			{
                return m_Version + "/" + WkVersion.GetAssemblyVersion() + s + t;
            }
			return WkVersion.GetAssemblyVersion() + t;
        }

        private int m_ModuleId;

	// build date time of this assembly
	private DateTime m_BuildDateTime;
	}
}
