using System;

namespace JalreRio {
	/// <summary>
	/// Static registry of error texts keyed by type name and code. The first registration of a pair
	/// wins.
	/// </summary>
	public class IEH {
		private static ObjectMatrix m_ErrorTable = new ObjectMatrix();

		/// <summary>
		/// register err code for a given type
		/// </summary>
		public static int Err(Type type, int errCode, String explain) {
			// A code with empty text is returned without being stored.
			if (string.IsNullOrEmpty(explain)) {
				return errCode;
			}
			String typeS;
			// A null type maps to "UNKNOWN" here and in GetErrText, so lookups match
			// registrations.
			if (type == null) {
				typeS = CWKLNG.NOWKT("UNKNOWN");
			}
			else {
				typeS = type.ToString();
			}
			if (m_ErrorTable.Contains( typeS, errCode.ToString())) {
				return errCode; //double regist in same file, does nothing more
			}
			m_ErrorTable.Put(typeS, errCode.ToString(), explain);
			return errCode;
		}


		/// <summary>
		/// get the error text that has been registered for given type and errCode
		/// </summary>
		public static String GetErrText(Type type, int errCode) {
			String typeS;
			if (type == null) {
				typeS = "UNKNOWN";
			}
			else {
				typeS = type.ToString();
			}
			return WkUtil.ToString(m_ErrorTable.Get(typeS, errCode.ToString()));
		}




	}
}
