// Stand-in for Android.Database and Android.Database.Sqlite: SQLiteDatabase over Microsoft.Data.Sqlite,
// so the app's database is a real SQLite file in the device folder; a cursor holds its query's rows.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Android.Database
{
	public partial interface ICursor : IDisposable
	{
		int Count { get; }
		int Position { get; }
		bool IsBeforeFirst { get; }
		bool IsLast { get; }
		bool IsClosed { get; }
		void Close();
		int GetColumnIndex(string columnName);
		string[] GetColumnNames();
		string GetString(int columnIndex);
		int GetInt(int columnIndex);
		long GetLong(int columnIndex);
		short GetShort(int columnIndex);
		double GetDouble(int columnIndex);
		bool IsNull(int columnIndex);
		bool Move(int offset);
		bool MoveToPosition(int position);
		bool MoveToFirst();
		bool MoveToLast();
		bool MoveToNext();
		bool MoveToPrevious();
	}

	public partial class SQLException : Java.Lang.RuntimeException
	{
		public SQLException()
		{
		}

		public SQLException(string message) : base(message)
		{
		}
	}

	/// <summary>The rows of one query, read out at once; the position starts before the first row.</summary>
	public class MatrixCursor : Java.Lang.Object, ICursor
	{
		readonly string[] m_Columns;
		readonly List<object[]> m_Rows = new List<object[]>();
		int m_Pos = -1;
		bool m_Closed;

		public MatrixCursor(string[] columnNames)
		{
			m_Columns = columnNames;
		}

		public void AddRow(object[] columnValues)
		{
			m_Rows.Add(columnValues);
		}

		public int Count => m_Rows.Count;
		public int Position => m_Pos;
		public bool IsBeforeFirst => m_Rows.Count == 0 || m_Pos == -1;
		public bool IsLast => m_Rows.Count > 0 && m_Pos == m_Rows.Count - 1;
		public bool IsClosed => m_Closed;

		public void Close()
		{
			m_Closed = true;
		}

		public int GetColumnIndex(string columnName)
		{
			for (int i = 0; i < m_Columns.Length; i++)
				if (string.Equals(m_Columns[i], columnName, StringComparison.OrdinalIgnoreCase))
					return i;
			return -1;
		}

		public string[] GetColumnNames() => (string[])m_Columns.Clone();

		object Value(int columnIndex)
		{
			// Android throws CursorIndexOutOfBoundsException here, but this stub throws a plain
			// RuntimeException with a similar message.
			if (m_Pos < 0 || m_Pos >= m_Rows.Count)
				throw new Java.Lang.RuntimeException("Index " + m_Pos + " requested, with a size of " + m_Rows.Count);
			var v = m_Rows[m_Pos][columnIndex];
			return v is DBNull ? null : v;
		}

		public string GetString(int columnIndex)
		{
			var v = Value(columnIndex);
			switch (v)
			{
				case null: return null;
				case byte[] b: return System.Text.Encoding.UTF8.GetString(b);
				case double d: return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
				default: return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		// Numbers from text are read as SQLite does: the leading number, else 0.
		static double ToDouble(object v)
		{
			switch (v)
			{
				case null: return 0;
				case long l: return l;
				case double d: return d;
				case string s:
					double r;
					return double.TryParse(s.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : 0;
				default: return 0;
			}
		}

		public long GetLong(int columnIndex)
		{
			var v = Value(columnIndex);
			return v is long l ? l : (long)ToDouble(v);
		}

		public int GetInt(int columnIndex) => unchecked((int)GetLong(columnIndex));

		public short GetShort(int columnIndex) => unchecked((short)GetLong(columnIndex));

		public double GetDouble(int columnIndex) => ToDouble(Value(columnIndex));

		public bool IsNull(int columnIndex) => Value(columnIndex) == null;

		public bool MoveToPosition(int position)
		{
			if (position >= m_Rows.Count)
			{
				m_Pos = m_Rows.Count;
				return false;
			}
			if (position < 0)
			{
				m_Pos = -1;
				return false;
			}
			m_Pos = position;
			return true;
		}

		public bool Move(int offset) => MoveToPosition(m_Pos + offset);
		public bool MoveToFirst() => MoveToPosition(0);
		public bool MoveToLast() => MoveToPosition(m_Rows.Count - 1);
		public bool MoveToNext() => MoveToPosition(m_Pos + 1);
		public bool MoveToPrevious() => MoveToPosition(m_Pos - 1);

		protected override void Dispose(bool disposing)
		{
			m_Closed = true;
			base.Dispose(disposing);
		}
	}
}

namespace Android.Database.Sqlite
{
	[Flags]
	public enum DatabaseOpenFlags
	{
		OpenReadwrite = 0,
		OpenReadonly = 1,
		NoLocalizedCollators = 16,
		CreateIfNecessary = 268435456,
	}

	public partial class SQLiteException : SQLException
	{
		public SQLiteException(string message) : base(message)
		{
		}
	}

	/// <summary>An SQLite database: a file, or one in memory when the path is null.</summary>
	public partial class SQLiteDatabase : Java.Lang.Object
	{
		public interface ICursorFactory
		{
		}

		readonly SqliteConnection m_Connection;
		readonly Stack<SqliteTransaction> m_Transactions = new Stack<SqliteTransaction>();
		readonly Stack<bool> m_Successful = new Stack<bool>();

		SQLiteDatabase(string path, bool create)
		{
			Path = path;
			var csb = new SqliteConnectionStringBuilder();
			if (path == null)
				csb.DataSource = ":memory:";
			else
			{
				if (!create && !File.Exists(path))
					throw new SQLiteException("unknown error (code 14): Could not open database " + path);
				if (create)
					Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
				csb.DataSource = path;
				csb.Mode = create ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite;
			}
			csb.Pooling = false;
			m_Connection = new SqliteConnection(csb.ToString());
			m_Connection.Open();
		}

		public string Path { get; }

		public bool IsOpen => m_Connection.State == System.Data.ConnectionState.Open;

		public static SQLiteDatabase OpenDatabase(string path, ICursorFactory factory, DatabaseOpenFlags flags)
		{
			// Only CreateIfNecessary is read here. OpenReadonly is ignored, so the database always
			// opens read-write, whereas Android opens it read-only.
			return new SQLiteDatabase(path, (flags & DatabaseOpenFlags.CreateIfNecessary) != 0);
		}

		public static SQLiteDatabase OpenOrCreateDatabase(string path, ICursorFactory factory)
		{
			return new SQLiteDatabase(path, true);
		}

		internal static SQLiteDatabase Create(string path)
		{
			return new SQLiteDatabase(path, true);
		}

		SqliteCommand Command(string sql, object[] args)
		{
			var cmd = m_Connection.CreateCommand();
			cmd.CommandText = sql;
			// Nested transactions run inside the outermost one.
			foreach (var tx in m_Transactions)
				if (tx != null)
					cmd.Transaction = tx;
			if (args != null)
				for (int i = 0; i < args.Length; i++)
					cmd.Parameters.AddWithValue("@p" + (i + 1), args[i] ?? DBNull.Value);
			return cmd;
		}

		// Android binds "?" placeholders by position; here they become @p1, @p2, ...
		static string NumberPlaceholders(string sql, int count)
		{
			if (count == 0)
				return sql;
			var sb = new System.Text.StringBuilder();
			int n = 0;
			bool inString = false;
			foreach (char c in sql)
			{
				if (c == '\'')
					inString = !inString;
				if (c == '?' && !inString)
					sb.Append("@p").Append(++n);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		public void ExecSQL(string sql)
		{
			try
			{
				using (var cmd = Command(sql, null))
					cmd.ExecuteNonQuery();
			}
			catch (SqliteException ex)
			{
				throw new SQLiteException(ex.Message);
			}
		}

		public void ExecSQL(string sql, Java.Lang.Object[] bindArgs)
		{
			try
			{
				// Every bind argument is passed as its ToString text, with null staying NULL,
				// whereas Android binds numbers and byte arrays as their own types.
				using (var cmd = Command(NumberPlaceholders(sql, bindArgs?.Length ?? 0), bindArgs == null ? null : Array.ConvertAll(bindArgs, a => (object)a?.ToString())))
					cmd.ExecuteNonQuery();
			}
			catch (SqliteException ex)
			{
				throw new SQLiteException(ex.Message);
			}
		}

		public ICursor RawQuery(string sql, string[] selectionArgs)
		{
			try
			{
				// All rows are copied into a MatrixCursor before this returns, unlike Android's
				// SQLiteCursor, which fills a window of rows as it moves.
				using (var cmd = Command(NumberPlaceholders(sql, selectionArgs?.Length ?? 0), selectionArgs))
				using (var reader = cmd.ExecuteReader())
				{
					var names = new string[reader.FieldCount];
					for (int i = 0; i < names.Length; i++)
						names[i] = reader.GetName(i);
					var cursor = new MatrixCursor(names);
					while (reader.Read())
					{
						var row = new object[names.Length];
						reader.GetValues(row);
						cursor.AddRow(row);
					}
					return cursor;
				}
			}
			catch (SqliteException ex)
			{
				throw new SQLiteException(ex.Message);
			}
		}

		public void BeginTransaction()
		{
			m_Transactions.Push(m_Transactions.Count == 0 ? m_Connection.BeginTransaction() : null);
			m_Successful.Push(false);
		}

		public void SetTransactionSuccessful()
		{
			if (m_Successful.Count == 0)
				throw new InvalidOperationException("no transaction pending");
			m_Successful.Pop();
			m_Successful.Push(true);
		}

		/// <summary>Commits when the transaction was marked successful, else rolls it back.</summary>
		public void EndTransaction()
		{
			if (m_Transactions.Count == 0)
				throw new InvalidOperationException("no transaction pending");
			var tx = m_Transactions.Pop();
			bool ok = m_Successful.Pop();
			if (tx == null)
			{
				// A nested transaction that failed fails the outer one.
				if (!ok && m_Successful.Count > 0)
				{
					m_Successful.Pop();
					m_Successful.Push(false);
				}
				return;
			}
			if (ok)
				tx.Commit();
			else
				tx.Rollback();
			tx.Dispose();
		}

		public void Close()
		{
			m_Connection.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_Connection.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>Opens (and creates) the named database in the app's database folder; null: in memory.</summary>
	public abstract partial class SQLiteOpenHelper : Java.Lang.Object
	{
		readonly Android.Content.Context m_Context;
		readonly string m_Name;
		readonly int m_Version;
		SQLiteDatabase m_Db;

		protected SQLiteOpenHelper(Android.Content.Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
		{
			m_Context = context;
			m_Name = name;
			m_Version = version;
		}

		public abstract void OnCreate(SQLiteDatabase db);

		public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);

		/// <summary>
		/// The version given to the constructor is never saved to or read from the file, and
		/// OnUpgrade is never called. Android compares that version with the database's
		/// user_version, calls OnCreate or OnUpgrade, and then stores the new version. Here
		/// OnCreate runs only when the file did not exist or the database is in memory.
		/// </summary>
		public SQLiteDatabase WritableDatabase
		{
			get
			{
				lock (this)
				{
					if (m_Db != null && m_Db.IsOpen)
						return m_Db;
					string path = m_Name == null ? null : System.IO.Path.Combine(Android.DroidStorage.DatabaseDir, m_Name);
					bool isNew = path == null || !File.Exists(path);
					m_Db = SQLiteDatabase.Create(path);
					if (isNew)
						OnCreate(m_Db);
					return m_Db;
				}
			}
		}
	}
}
