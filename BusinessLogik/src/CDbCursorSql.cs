/*
 * Thin cursor adapter over CWkDbCursor. CreateTable, DropTable and CreateIndex each pass their
 * statement unchanged to SQLExecute. Open runs SQLQuery, and MoveFirst and then MoveNext step
 * through the rows. Dispose closes the cursor, so it can sit in a using block.
 */
using System;
using WkDbInterface;

namespace BusinessLogik
{
	public class CDbCursorSql : CWkDbCursor, JalreRio.IWkEnumerator, IDisposable
	{
		/// <summary>Results of AddColIfNotExists: the column was there already, or it was added.</summary>
		public static class AddColEnum
		{
			public const int OK_COLEXISTS = 1;
			public const int OK_COLINSERTED = 2;
		}

		public CDbCursorSql()
		{
		}

		public void Dispose()
		{

			Close() ;
		}

		public void CreateTable( string strCreate )
		{	
			SQLExecute( strCreate );
		}

		public void DropTable( string strCreate )
		{
			SQLExecute( strCreate ) ;
		}

		public void CreateIndex(string strCreate)
		{
			SQLExecute( strCreate );
		}

		public string GetValue( string colname )
		{
			return GetString( colname ) ;
		}



		public bool MoveFirst( )
		{
			return MoveToFirst() ;
		}

		public void Open( string sql )
		{
			SQLQuery(sql);
		}

		public bool MoveNext( )
		{
			return MoveToNext();
		}

		#region IWkEnumerator Members

		/// <summary>
		/// Explicit interface members forward to the base cursor, so IWkEnumerator callers can read
		/// columns by index and test for the last row.
		/// </summary>
		object JalreRio.IWkEnumerator.GetObject(int i)
		{
			return base.GetObject(i);
		}

		bool JalreRio.IWkEnumerator.IsLast()
		{
			return base.IsLast();
		}

		#endregion
	}
}
