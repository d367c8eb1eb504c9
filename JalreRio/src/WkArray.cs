using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;

namespace JalreRio
{
	/// <summary>
	/// Array kann wegen des unterschied Klassen auf diverse weisen intitalisiert werden.
	/// Die main Datensätze können Cursor und DataTables sein. Beide lasen den direkten Zugriff auf die Datensätze ist aber mit 
	/// an dem Index nicht so einfach möglich. Dazu muss dann auch viel umkopiert werden. Selbst mit ListViewItem wird es zur Tortur.
	/// </summary>
	public class WkArray <T> : IEnumerable
	{
		public int Count { get; private set; }
		private T[] m_Items = null;
		private T m_Data;
        
		public void SetData(T[] data)
		{
			Count = data.Length;
			m_Items = data;
		}

		/// <summary>
		/// A null argument is ignored and leaves any earlier data and Count untouched. Only cursors
		/// and rows set Count; any other type keeps the old Count.
		/// </summary>
		public void SetData(T data)
		{
			if(data == null) return;
			m_Data = data;
			// A cursor is moved to row 0 first so reading starts at the top, and its row count
			// becomes Count.
			if(data is IWkDataCursor)
			{
				((IWkDataCursor)data).MoveToPosition(0); // Set back before read starts.
				Count = ((IWkDataCursor)data).Count();
				return;
			}
			// For a row, Count is the row count of its whole table, so the indexer walks the
			// table, not the row.
			if(data is DataRow)
				{ Count = ((DataRow)((object)data)).Table.Rows.Count; return; }
		}	
        
        public T this[int index]
        {
			get
			{
				// Indexes run from 0 to Count - 1; anything else throws before any data is
				// touched.
				if (index >= Count || index < 0)
					throw new WkException(LNG.DE(CWKLNG.WKT_(73465), index));
					
				// With no single data object set, the plain array from SetData(T[]) is read.
				if(m_Data == null)
					return m_Items[index];
				// The cursor is moved and the same object is returned, so a value taken earlier
				// now shows the new row.
				if(m_Data is IWkDataCursor)
				{
					((IWkDataCursor)m_Data).MoveToPosition(index);
					return m_Data;
				}
				// Returns the table row at the index, cast through object back to T.
				if(m_Data != null && m_Data is DataRow)
					return (T)(object)((DataRow)((object)m_Data)).Table.Rows[index];
				return m_Items[index];
			}
        }

		IEnumerator IEnumerable.GetEnumerator()
        {
            return new ItemsEnumerator(this);
        }

        private class ItemsEnumerator : IEnumerator 
        {
            private readonly WkArray<T> _items;
            private int position = -1;
            public ItemsEnumerator(WkArray<T> items)
            {
                _items = items;
            }
            
            public bool MoveNext()
            {
                position++;
                return (position < _items.Count);
            }

            public void Reset()
            {
                position = -1;
            }

			object IEnumerator.Current
			{
				get { return Current; }
			}
			
            /// <summary>
            /// Out-of-range access throws the indexer's exception, not IndexOutOfRangeException, so
            /// this catch is not reached for that case.
            /// </summary>
            private T Current
            {
                get 
                { 
                    try
                    {
                        return _items[position];
                    }
                    catch (IndexOutOfRangeException)
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }
	}
}
