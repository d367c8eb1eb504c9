namespace JalreRio {

	/// <summary>
	/// a row of a cursor
	/// for content-oriented and generic access depending onf columns (aka. names), NOT field offset
	/// </summary>
	public interface IWkDataItem  {
		/// <summary>
		/// Fields are read by column name, so column order in the result does not matter.
		/// </summary>
		string [] GetColumnNames();
		string GetString( string strFieldName);
		long GetLong( string strFieldName);
		int GetInt( string strFieldName);
		double GetDouble( string strFieldName);
		COleDateTime GetDateTime( string strFieldName);
	}

}
